/*
 * Shows the signed-in customer's purchases as a list, ten per page, filtered by an item-type
 * picker and by search text. The constructor reads the customer's credentials from
 * Application.Current.Properties. OnAppearing builds the picker's type list on the page's first
 * appearance. The picker, search bar and Next/Previous buttons change the shared _purchase,
 * _searchString and _pageNo fields, then call GetPurchaseList or GetMorePurchaseList, which turn
 * those fields into a filter query. Row actions (reschedule, cancel, invoice, package and
 * membership popups) act on the CustomerPurchasesModel bound to the tapped label.
 */
using BaseXamarinApp.Common;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyPurchaseNewPage : ContentPage
    {
        private readonly Business.IMyAccountBusiness _myAccountBusiness;
        private readonly Business.IFeatureListBusiness _featureListBusiness;
        /// <summary>
        /// Rows of the page most recently fetched; it is replaced on every fetch rather than
        /// appended to.
        /// </summary>
        public List<CustomerPurchasesModel> _customerPurchasesModelList;

        public string _username;
        public string _apiKey;
        public string _customerId;
        public string _providerId;
        public string _purchase;
        /// <summary>
        /// One-based page number sent as the "page" filter; every search or type change sets it
        /// back to 1.
        /// </summary>
        public int _pageNo;
        /// <summary>
        /// Page size sent as "limit". It is also used to decide whether a Next page may exist and
        /// to compute the "x - y of z" range text.
        /// </summary>
        public int _pageLimit;
        public string _searchString;
        /// <summary>
        /// Total across all pages, copied from the first row's PurchaseCount after each non-empty
        /// fetch. The total travels on every row rather than in a separate result.
        /// </summary>
        public string _totalCount;
        public bool _fromDashbaord;
        private ObservableCollection<CustomerPurchasesModel> Items = new ObservableCollection<CustomerPurchasesModel>();
        private List<FeatureListItemModel> _featureListItemModel;
        /// <summary>
        /// Compared in OnAppearing: "upcomingschedules" gives the picker a two-entry list instead
        /// of every module plus "All".
        /// </summary>
        public string pageType = string.Empty;

        public MyPurchaseNewPage(Business.IFeatureListBusiness featureListBusiness, Business.IMyAccountBusiness myAccountBusiness,bool showMemberships=false)
        {
            this._myAccountBusiness = myAccountBusiness;
            this._featureListBusiness = featureListBusiness;
            // Each of these keys must already be in Application.Current.Properties; the dictionary
            // indexer throws when a key is missing.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            _purchase = "";
            _pageNo = 1;
            _pageLimit = 10;
            _searchString = "";
            _totalCount = "0";
            // Opening the page for memberships preselects the "membership" type, so OnAppearing
            // selects that picker entry instead of index 0.
            if (showMemberships)
            {
                _fromDashbaord = true;
                _purchase = "membership";
            }
            InitializeComponent();
            // The background image is optional; without the key, the image keeps whatever source
            // the XAML gives it.
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }

        protected async override void OnAppearing()
        {
            try
            {
                // The null check means the module list is fetched and the picker filled only on
                // the first appearance; returning from a pushed page keeps the current picker and
                // list.
                if (_featureListItemModel == null)
                {
                    var modules = await _featureListBusiness.GetModulesList(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), "");
                    _featureListItemModel = modules.ToList();

                    // This branch reads modules [0] and [1] directly. With fewer than two modules
                    // the index throws, and the catch below leaves the picker without items.
                    if (pageType == "upcomingschedules")
                    {
                        var purchaseListType = new List<PurchasePickerItemTypeModel>
                        {  new PurchasePickerItemTypeModel
                            {
                                Name = "Appointments",
                                Type = _featureListItemModel[0].Type
                            },
                            new PurchasePickerItemTypeModel
                            {
                                Name = _featureListItemModel[1].SingularName,
                                Type = _featureListItemModel[1].Type
                            } };

                        // The ordered list holds the same objects as purchaseListType, so the
                        // reference-based SelectedItem lookup below still finds its entry.
                        purchase.ItemsSource = purchaseListType.OrderBy(o => o.Type).ToList();
                        if (_purchase != "")
                        {
                            // FirstOrDefault yields null when no entry has the preset type, which
                            // leaves nothing selected.
                            purchase.SelectedItem = purchaseListType.Where(c => c.Type == _purchase).FirstOrDefault();
                        }
                        else
                        {
                            purchase.SelectedIndex = 0;
                        }
                    }
                    else
                    {
                        var purchaseListType = modules.Select(item => new PurchasePickerItemTypeModel
                        {
                            Name = item.Name,
                            Type = item.Type

                        }).ToList();

                        // "All" carries an empty Type so the list query sends searchItemType with
                        // no value. Because an empty string sorts before any other, "All" lands at
                        // index 0.
                        purchaseListType.Add(new PurchasePickerItemTypeModel
                        {
                            Name = "All",
                            Type = ""
                        });
                        purchase.ItemsSource = purchaseListType.OrderBy(o => o.Type).ToList();
                        if (_purchase != "")
                        {
                            purchase.SelectedItem = purchaseListType.Where(c => c.Type == _purchase).FirstOrDefault();
                        }
                        else
                        {
                            // With no preset type this selects the first entry after sorting,
                            // which is "All" in this branch.
                            purchase.SelectedIndex = 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in fetching modules or building the picker is caught here, so the
                // page stays open with an empty picker.
                var error = ex.Message;
            }
        }
        /// <summary>
        /// Fetches the page given by _pageNo with the current search text and type, then sets the
        /// list, the range text and the paging buttons. The search and picker handlers reset
        /// _pageNo to 1 before calling it, and Cancel_Tapped calls it to refresh after a
        /// cancellation.
        /// </summary>
        private async void GetPurchaseList()
        {
            MyPurchaseListLoader.IsRunning = true;
            MyPurchaseListLoader.IsVisible = true;
            // The filter is appended as raw query parameters. The search text is inserted as
            // typed, with no encoding.
            string filterurl = "&customerId=" + _customerId + "&limit=" + _pageLimit.ToString() + "&page=" + _pageNo.ToString() +
                                "&searchName=" + _searchString + "&searchItemType=" + _purchase;

            _customerPurchasesModelList = (await _myAccountBusiness.GetCustomerPurchaseslList(_username, _apiKey, filterurl)).ToList();
            // An empty result hides all paging controls and shows the no-records message; the list
            // is still bound, so it shows empty.
            if (_customerPurchasesModelList.Count() == 0)
            {
                loadNext.IsVisible = false;
                loadPrev.IsVisible = false;
                stackPrevNext.IsVisible = false;
                noRecordsMessage.IsVisible = true;
            }
            else
            {
                _totalCount = _customerPurchasesModelList.FirstOrDefault().PurchaseCount;
                stackPrevNext.IsVisible = true;
                // Range text, e.g. page 3, limit 10, 4 rows: start (2*10)+1 = 21, end (10*3) -
                // (10-4) = 24, giving "21 - 24 of N".
                totalrecordsset.Text = (((_pageNo - 1) * _pageLimit) + 1).ToString() + " - " + ((_pageLimit * _pageNo) - (_pageLimit - _customerPurchasesModelList.Count())).ToString() + " of " + _totalCount;

                // A full page is the only sign that more rows may follow. When the last page is
                // exactly full, Next leads to an empty fetch, which GetMorePurchaseList handles by
                // stepping back.
                if (_customerPurchasesModelList.Count() >= _pageLimit)
                {
                    loadNext.IsVisible = true;
                }
                else
                {
                    if (_pageNo > 1)
                    {
                        loadPrev.IsVisible = true;
                        loadNext.IsVisible = false;
                    }
                    else
                    {
                        loadNext.IsVisible = false;
                        loadPrev.IsVisible = false;
                    }

                }

                noRecordsMessage.IsVisible = false;
            }


            Purchaselist.ItemsSource = _customerPurchasesModelList;
            MyPurchaseListLoader.IsRunning = false;
            MyPurchaseListLoader.IsVisible = false;

        }

        /// <summary>
        /// Pops the page itself; returning true stops the platform from also handling the back
        /// press.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            base.Navigation.PopAsync();
            return true;
        }

        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            var phoneNumber = ((SearchBar)sender).Text;
            // A cleared search bar can report null text, which becomes an empty search filter.
            _searchString = phoneNumber ?? "";
            _pageNo = 1;
            GetPurchaseList();
        }

        /// <summary>
        /// Reloads on every text change, so each keystroke issues a new request from page 1.
        /// </summary>
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            var phoneNumber = ((SearchBar)sender).Text;
            _searchString = phoneNumber ?? "";
            _pageNo = 1;

            GetPurchaseList();
        }

        private void purchase_SelectedIndexChanged(object sender, EventArgs e)
        {
            _pageNo = 1;
            // SelectedIndex is -1 when nothing is selected, for example while the items are being
            // replaced; no reload happens then.
            if (purchase.SelectedIndex > -1)
            {
                var selected = purchase.Items[purchase.SelectedIndex];
                var pickerSelectedItem = (PurchasePickerItemTypeModel)purchase.SelectedItem;
                // The chosen entry's Type becomes the searchItemType filter. "All" gives an empty
                // string.
                _purchase = pickerSelectedItem.Type.ToString();
                GetPurchaseList();
            }
        }
        private void TapGestureRecognizerExpand_Tapped(object sender, EventArgs e)
        {
            var lblExpand = sender as Label;
            CustomerPurchasesModel selectedModel = (CustomerPurchasesModel)lblExpand.BindingContext;
            // Any toggle of the row's expansion also closes its action menu.
            selectedModel.Expand = !selectedModel.Expand;
            if (selectedModel.Showpopup)
            {
                selectedModel.Showpopup = false;
            }
        }

        private void TapGestureRecognizer3dots_Tapped(object sender, EventArgs e)
        {
            var lblExpand = sender as Label;
            CustomerPurchasesModel selectedModel = (CustomerPurchasesModel)lblExpand.BindingContext;
            // Opening the menu forces the row open, and closing the menu leaves the row expanded.
            selectedModel.Showpopup = !selectedModel.Showpopup;
            if (!selectedModel.Expand)
            {
                selectedModel.Expand = true;
            }
        }

        private void Purchaselist_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null below raises this event again with a null item; this
            // return ends that second call.
            if (e.SelectedItem == null)
            {
                return;
            }

            var items = e.SelectedItem;
            // De-Selected cell
            ((ListView)sender).SelectedItem = null;
        }

        private async void Reschedule_Tapped(object sender, EventArgs e)
        {
            Application.Current.Resources.TryGetValue("PageItemSectionColor", out var color);
            Application.Current.Resources.TryGetValue("PageItemSectionTextColor", out var textColor);
            var lbl_reschedule_tap = (Label)sender;
            // Tints the tapped label with the theme's section colours as visual feedback. Both
            // resources must exist, or the casts fail.
            lbl_reschedule_tap.BackgroundColor = (Color)color;
            lbl_reschedule_tap.TextColor = (Color)textColor;
            CustomerPurchasesModel selectedItem = (CustomerPurchasesModel)((Label)sender).BindingContext;
            ConfirmPopup popup = new ConfirmPopup("Confirm", "Are you sure do you want to reschedule?", "OK", "Cancel");
            var response = await popup.Show();
            // Only appointments move on to rescheduling; confirming for any other item type does
            // nothing further.
            if (response && selectedItem.ItemType == "appointment")
            {
                string penaltyQuery = "&customerId=" + _customerId + "&appointmentId=" + selectedItem.EnrollmentId + "&type=reschedule";
                // An empty result means no penalty. A non-empty one is shown and also passed on to
                // the reschedule page.
                string penalty = await _myAccountBusiness.GetAppointmentPenalityDetails(_username, _apiKey, penaltyQuery);
                if (!string.IsNullOrEmpty(penalty))
                {
                    AlertPopup popupReschedule = new AlertPopup("A", "Applicable reschedule penalty will be" + string.Format(" {0:C2}", penalty) + ".", false, 140, 100);
                    // The alert is not awaited, so navigation to the reschedule page goes ahead
                    // while it is shown.
                    popupReschedule.Show();
                }
                await Navigation.PushAsync(new RescheduleAppointmentPage(App.Resolve<Business.IMyAccountBusiness>(), App.Resolve<Business.IAppointmentBusiness>(), selectedItem.ItemName, selectedItem.Location, selectedItem.StaffResource, selectedItem.ItemId, selectedItem.LocationId, selectedItem.ResourceId, selectedItem.EnrollmentId, penalty));
            }
        }

        private async void Cancel_Tapped(object sender, EventArgs e)
        {
            Application.Current.Resources.TryGetValue("PageItemSectionColor", out var color);
            Application.Current.Resources.TryGetValue("PageItemSectionTextColor", out var textColor);
            CustomerPurchasesModel selectedItem = (CustomerPurchasesModel)((Label)sender).BindingContext;
            var lbl_cancel_tap = (Label)sender;
            lbl_cancel_tap.BackgroundColor = (Color)color;
            lbl_cancel_tap.TextColor = (Color)textColor;

            ConfirmPopup popup = new ConfirmPopup("Confirm", "Are you sure do you want to cancel?", "OK", "Cancel");

            var response = await popup.Show();
            if (response)
            {
                bool isSucess = false;
                // Only appointments are sent for cancellation here; for other types isSucess stays
                // false and nothing visible happens after the first confirmation.
                if (selectedItem.ItemType == "appointment")
                {
                    string penaltyQuery = "&customerId=" + _customerId + "&appointmentId=" + selectedItem.EnrollmentId + "&type=cancel";
                    string penalty = await _myAccountBusiness.GetAppointmentPenalityDetails(_username, _apiKey, penaltyQuery);
                    if (!string.IsNullOrEmpty(penalty))
                    {
                        ConfirmPopup popupCancel = new ConfirmPopup("Confirm", "Applicable cancellation penalty will be" + string.Format(" {0:C2}", penalty) + ".", "OK", "Cancel");
                        // A non-empty penalty needs a second confirmation; declining it ends the
                        // cancellation before any request is made.
                        if (!await popupCancel.Show())
                        {
                            return;
                        }
                    }
                    // The penalty string, empty or not, is sent back with the cancel request.
                    string cancelurl = "&customerId=" + _customerId + "&appointmentId=" + selectedItem.EnrollmentId + "&penalty=" + penalty;
                    string result = await _myAccountBusiness.CancelAppointment(_username, _apiKey, cancelurl);
                    // Only the exact reply "success" counts; any other text is treated as failure
                    // without a message.
                    if (!string.IsNullOrEmpty(result) && result == "success")
                    {
                        isSucess = true;
                    }
                }
                if (isSucess)
                {
                    AlertPopup popupCancelSucess = new AlertPopup("A", "Purchased item has been cancelled.", true, 50, 30);
                    popupCancelSucess.Show();
                    // Reloads the current page (_pageNo is not reset) so the cancelled item's new
                    // state shows.
                    GetPurchaseList();

                    // The calendar removal goes through the platform service registered for
                    // CalendarEventsAddInterface, run on the UI thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        DependencyService.Get<CalendarEventsAddInterface>().deleteCalendarEvent("1");
                    });
                }
            }
        }

        private async void Invoice_Tapped(object sender, EventArgs e)
        {
            CustomerPurchasesModel selectedItem = (CustomerPurchasesModel)((Label)sender).BindingContext;
            Application.Current.Resources.TryGetValue("PageItemSectionColor", out var color);
            Application.Current.Resources.TryGetValue("PageItemSectionTextColor", out var textColor);
            var lbl_invoice_tap = (Label)sender;
            lbl_invoice_tap.BackgroundColor = (Color)color;
            lbl_invoice_tap.TextColor = (Color)textColor;
            // Without an InvoiceId no request is made and an alert is shown instead. An empty link
            // from the server pushes no page and shows no alert.
            if (!string.IsNullOrEmpty(selectedItem.InvoiceId))
            {
                string invoiceurl = "&customerId=" + _customerId + "&invoiceId=" + selectedItem.InvoiceId;
                string invoicelink = await _myAccountBusiness.GetInvoicePdf(_username, _apiKey, invoiceurl);
                if (!string.IsNullOrEmpty(invoicelink))
                {
                    await Navigation.PushAsync(new InvoicePDFPage(invoicelink, null));
                }
            }
            else
            {
                AlertPopup popupInvoiceAlert = new AlertPopup("A", "Invoice not avaialble to display.", true, 50, 30);
                popupInvoiceAlert.Show();
            }
        }

        /// <summary>
        /// Used by Next and Previous after they change _pageNo. Unlike GetPurchaseList, an empty
        /// result keeps the rows already shown and moves _pageNo back one, so the counter again
        /// matches what is displayed.
        /// </summary>
        private async void GetMorePurchaseList()
        {
            MyPurchaseListLoader.IsRunning = true;
            MyPurchaseListLoader.IsVisible = true;
            string filterurl = "&customerId=" + _customerId + "&limit=" + _pageLimit.ToString() + "&page=" + _pageNo.ToString() +
                                "&searchName=" + _searchString + "&searchItemType=" + _purchase;

            _customerPurchasesModelList = (await _myAccountBusiness.GetCustomerPurchaseslList(_username, _apiKey, filterurl)).ToList();
            if (_customerPurchasesModelList.Count() == 0)
            {
                _pageNo--;
                // After stepping back, Previous stays available only if the restored page is
                // beyond the first.
                if (_pageNo > 1)
                {
                    loadPrev.IsVisible = true;
                    loadNext.IsVisible = false;
                    stackPrevNext.IsVisible = true;
                    totalrecordsset.Text = (((_pageNo - 1) * _pageLimit) + 1).ToString() + " - " + ((_pageLimit * _pageNo) - (_pageLimit - _customerPurchasesModelList.Count())).ToString() + " of " + _totalCount;

                }
                else
                {
                    loadNext.IsVisible = false;
                    loadPrev.IsVisible = false;
                    stackPrevNext.IsVisible = false;
                }
            }
            else
            {
                // The list is rebound only for a non-empty page, then scrolled back to its first
                // row so the new page starts at the top.
                Purchaselist.ItemsSource = _customerPurchasesModelList;
                var last = Purchaselist.ItemsSource.Cast<object>().FirstOrDefault();
                Purchaselist.ScrollTo(last, ScrollToPosition.Start, true);

                stackPrevNext.IsVisible = true;
                _totalCount = _customerPurchasesModelList.FirstOrDefault().PurchaseCount;
                totalrecordsset.Text = (((_pageNo - 1) * _pageLimit) + 1).ToString() + " - " + ((_pageLimit * _pageNo) - (_pageLimit - _customerPurchasesModelList.Count())).ToString() + " of " + _totalCount;

                if (_customerPurchasesModelList.Count() >= _pageLimit)
                {
                    loadNext.IsVisible = true;
                    // Previous is shown only past page 1. Note that GetPurchaseList never sets it
                    // in its full-page branch.
                    if (_pageNo > 1)
                    {
                        loadPrev.IsVisible = true;
                    }
                    else
                    {
                        loadPrev.IsVisible = false;
                    }
                }
                else
                {
                    if (_pageNo > 1)
                    {
                        loadPrev.IsVisible = true;
                        loadNext.IsVisible = false;
                    }
                    else
                    {
                        loadNext.IsVisible = false;
                        loadPrev.IsVisible = false;

                    }

                }
            }
            // The spinner is turned off on both branches, but an exception from the fetch would
            // leave it running.
            MyPurchaseListLoader.IsRunning = false;
            MyPurchaseListLoader.IsVisible = false;

        }

        private void loadNext_Clicked(object sender, EventArgs e)
        {
            // The page number grows before the fetch; an empty reply undoes the increment inside
            // GetMorePurchaseList.
            _pageNo++;
            GetMorePurchaseList();

        }
        private void loadPrev_Clicked(object sender, EventArgs e)
        {
            // Keeps _pageNo at 1 or above; pressing Previous on page 1 just fetches page 1 again.
            if (_pageNo > 1)
            {
                _pageNo--;
            }
            GetMorePurchaseList();
        }

        private void TapGestureRecognizerPackageItems_Tapped(object sender, EventArgs e)
        {
            var lblPackageItems = sender as Label;
            CustomerPurchasesModel selectedModel = (CustomerPurchasesModel)lblPackageItems.BindingContext;

            // Opens a popup listing the package contents carried on the tapped row.
            PurchasesPackageItemPopup packageItemPopup = new PurchasesPackageItemPopup(selectedModel.MyPurchasesPackageItemsList);
            packageItemPopup.Show();
        }

        private void TapGestureRecognizerMembershipItems_Tapped(object sender, EventArgs e)
        {
            var lblMembershipItems = sender as Label;
            CustomerPurchasesModel selectedModel = (CustomerPurchasesModel)lblMembershipItems.BindingContext;
            // Same pattern as the package popup, using the row's membership items.
            PurchasesMembershipItemPopup packageItemPopup = new PurchasesMembershipItemPopup(selectedModel.MembershipItemsList);
            packageItemPopup.Show();
        }

    }
}
