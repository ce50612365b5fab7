/*
 * Shows a customer's forms or agreements one page at a time, with tabs or a picker to switch type,
 * a search box, next/previous paging and pull-to-refresh. The constructor reads session values
 * from the application properties, styles the Forms tab as selected and starts the first fetch.
 * Every handler changes the shared state (type, page number, search text) and then calls
 * GetFormsNotesList, which fetches from page 1, or GetMoreFormsNotesList, which moves between
 * pages. Both fetch methods write the rows into _customerFormsNotesModelList. The local search
 * filter reads that same list before the fresh fetch replaces it. Tapping or selecting a row opens
 * its WebVwURLSource in a web view or PDF page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BaseXamarinApp.Business;
using BaseXamarinApp.Common;
using BaseXamarinApp.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerFromsNotesPage : ContentPage
    {
        private readonly IMyAccountBusiness _myAccountBusiness;        
        /// <summary>
        /// Session values copied once in the constructor from Application.Current.Properties and
        /// sent with every request.
        /// </summary>
        public string _username;
        public string _apiKey;
        public string _customerId;
        public string _providerId;
        /// <summary>
        /// Sent to the server as searchName; an empty string is used rather than null, so the query
        /// fragment never contains the text "null".
        /// </summary>
        public string _searchString;
        public string _formsList;
        /// <summary>
        /// Rows of the page shown now, replaced by every fetch and also read by the local search
        /// filter.
        /// </summary>
        private List<CustomerFormsNotesModel> _customerFormsNotesModelList;
        /// <summary>
        /// Picks the endpoint; the fetch methods act only on the exact values "Forms" and
        /// "Agreements".
        /// </summary>
        public string _typevalue;
        /// <summary>
        /// One-based page number; handlers that change type or search reset it to 1 before
        /// fetching.
        /// </summary>
        public int _pageNo;
        public int _pageLimit;
        /// <summary>
        /// Total row count as text, taken from the FormsCount of the first row of the last
        /// non-empty page.
        /// </summary>
        public string _totalCount;
        public CustomerFromsNotesPage(IMyAccountBusiness myAccountBusiness)
        {
            _myAccountBusiness = myAccountBusiness;
            // The Properties indexer throws KeyNotFoundException when a key is absent, so these
            // four keys must be set before this page is built.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            _typevalue = "Forms";
            _pageNo = 1;
            _pageLimit = 10;
            _searchString = "";
            _totalCount = "0";
            InitializeComponent();

            // The background image is optional, so its key is checked first, unlike the keys
            // above.
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
            object selectedTabColor;
            Application.Current.Resources.TryGetValue("SelectedSlotButtonBackgroundColor", out selectedTabColor);

            object selectedTabTextColor;
            Application.Current.Resources.TryGetValue("SelectedSlotButtonTextColor", out selectedTabTextColor);
            // Unboxing to Color needs each resource key to exist and hold a Color; a missing key
            // leaves null and the cast throws.
            frmForms.BackgroundColor = (Color)selectedTabColor;
            lblForms.TextColor = (Color)selectedTabTextColor;

            object slotButtonKeyColor;
            Application.Current.Resources.TryGetValue("SlotButtonBackgroundColor", out slotButtonKeyColor);

            object slotButtonTextKeyColor;
            Application.Current.Resources.TryGetValue("SlotButtonTextColor", out slotButtonTextKeyColor);
            frmAgreements.BackgroundColor = (Color)slotButtonKeyColor;
            lblAgreements.TextColor = (Color)slotButtonTextKeyColor;

            // Replaces the literal set above with the tab label's text, so the label must read
            // "Forms" for the first fetch to take the Forms branch.
            _typevalue = lblForms.Text;

            // Async void: the constructor returns at the first await, and the list fills in later
            // on the UI thread.
            GetFormsNotesList();
        }

        protected override void OnAppearing()
        {
        }

        private async void GetFormsNotesList()
        {
            try
            {
                // The loader stays visible until both the success path and the catch path hide it
                // again.
                MyFormsNotesListLoader.IsRunning = true;
                MyFormsNotesListLoader.IsVisible = true;
                string selectedMonthFilterId = string.Empty;

                if (_typevalue == "Forms")
                {
                    _customerFormsNotesModelList = new List<CustomerFormsNotesModel>();
                    // Example: customer 42, page 2, limit 10 and empty search give
                    // "&customerId=42&limit=10&page=2&searchName=".
                    selectedMonthFilterId = "&customerId=" + _customerId + "&limit=" + _pageLimit
                           + "&page=" + _pageNo +  "&searchName=" + _searchString;
                    _customerFormsNotesModelList = (await _myAccountBusiness.GetCustomerDynamicFormsList(_username, _apiKey, selectedMonthFilterId)).ToList();

                }
                else if (_typevalue == "Agreements")
                {
                    _customerFormsNotesModelList = new List<CustomerFormsNotesModel>();
                    selectedMonthFilterId = "&customerId=" + _customerId + "&limit=" + _pageLimit
                             + "&page=" + _pageNo + "&searchName=" + _searchString;

                    IEnumerable<CustomerFormsNotesModel> list = (await _myAccountBusiness.GetCustomerDynamicAgreementsList(_username, _apiKey, selectedMonthFilterId));

                    _customerFormsNotesModelList = list.ToList();
                }

                // An empty result hides every paging control and shows the no-records message
                // instead.
                if (_customerFormsNotesModelList.Count() == 0)
                {
                    loadNext.IsVisible = false;
                    loadPrev.IsVisible = false;
                    stackPrevNext.IsVisible = false;
                    noRecordsMessage.IsVisible = true;
                }
                else
                {
                    // The count comes from the first row, so each row is expected to carry the
                    // same server total.
                    _totalCount = _customerFormsNotesModelList.FirstOrDefault().FormsCount;
                    stackPrevNext.IsVisible = true;
                    // Range text: with page 2, limit 10 and 7 rows, the start is (2-1)*10+1 = 11
                    // and the end is 20-(10-7) = 17, giving "11 - 17 of N".
                    totalrecordsset.Text = ((_pageNo - 1) * _pageLimit + 1).ToString() + " - " + (((_pageLimit * _pageNo) - (_pageLimit - _customerFormsNotesModelList.Count))).ToString() + " of " + _totalCount;

                    // A full page means more rows may follow, so Next is shown; a short page past
                    // page 1 shows only Previous.
                    if (_customerFormsNotesModelList.Count >= _pageLimit)
                    {
                        loadNext.IsVisible = true;
                    }
                    else if (_pageNo > 1)
                    {
                        loadPrev.IsVisible = true;
                        loadNext.IsVisible = false;
                    }
                    else
                    {
                        loadNext.IsVisible = false;
                        loadPrev.IsVisible = false;
                    }
                    noRecordsMessage.IsVisible = false;
                }

                // This runs for both result cases, so an empty fetch binds an empty list and
                // clears the rows shown before.
                FormsNotesList.ItemsSource = _customerFormsNotesModelList;
                FormsNotesList.IsRefreshing = false;
                MyFormsNotesListLoader.IsRunning = false;
                MyFormsNotesListLoader.IsVisible = false;                
            }
            catch (Exception exception)
            {
                // Only the message is shown to the user; the list keeps its earlier rows.
                var exceptionError = exception.Message;
                FormsNotesList.IsRefreshing = false;
                MyFormsNotesListLoader.IsRunning = false;
                MyFormsNotesListLoader.IsVisible = false;
                await DisplayAlert("Error", exceptionError, "OK");
            }
        }

        /// <summary>
        /// Restyles both tab frames, sets the type from the tab label and reloads from page 1.
        /// btnAgreements_Clicked does the same with the roles swapped.
        /// </summary>
        private void btnForms_Clicked(object sender, EventArgs e)
        {
            try
            {
                object slotButtonKeyColor;
                Application.Current.Resources.TryGetValue("SlotButtonBackgroundColor", out slotButtonKeyColor);

                object slotButtonTextKeyColor;
                Application.Current.Resources.TryGetValue("SlotButtonTextColor", out slotButtonTextKeyColor);
                frmAgreements.BackgroundColor = (Color)slotButtonKeyColor;
                lblAgreements.TextColor = (Color)slotButtonTextKeyColor;

                object selectedTabColor;
                Application.Current.Resources.TryGetValue("SelectedSlotButtonBackgroundColor", out selectedTabColor);

                object selectedTabTextColor;
                Application.Current.Resources.TryGetValue("SelectedSlotButtonTextColor", out selectedTabTextColor);
                frmForms.BackgroundColor = (Color)selectedTabColor;
                lblForms.TextColor = (Color)selectedTabTextColor;

                _typevalue = lblForms.Text;
                _pageNo = 1;

                GetFormsNotesList();
            }
            catch (Exception exception)
            {
                var exceptionError = exception.Message;
            }
        }

        private void btnAgreements_Clicked(object sender, EventArgs e)
        {
            try
            {
                object slotButtonKeyColor;
                Application.Current.Resources.TryGetValue("SlotButtonBackgroundColor", out slotButtonKeyColor);

                object slotButtonTextKeyColor;
                Application.Current.Resources.TryGetValue("SlotButtonTextColor", out slotButtonTextKeyColor);
                frmForms.BackgroundColor = (Color)slotButtonKeyColor;
                lblForms.TextColor = (Color)slotButtonTextKeyColor;

                object selectedTabColor;
                Application.Current.Resources.TryGetValue("SelectedSlotButtonBackgroundColor", out selectedTabColor);

                object selectedTabTextColor;
                Application.Current.Resources.TryGetValue("SelectedSlotButtonTextColor", out selectedTabTextColor);
                frmAgreements.BackgroundColor = (Color)selectedTabColor;
                lblAgreements.TextColor = (Color)selectedTabTextColor;

                // The Agreements label text must be exactly "Agreements" to match the fetch
                // branch.
                _typevalue = lblAgreements.Text;
                _pageNo = 1;

                GetFormsNotesList();
            }
            catch (Exception exception)
            {
                var exceptionError = exception.Message;
            }
        }

        private void formsAgreements_SelectedIndexChanged(object sender, EventArgs e)
        {
            _pageNo = 1;
            // SelectedIndex is -1 when nothing is chosen; the chosen item's text becomes the type,
            // so picker items must match "Forms" or "Agreements".
            if (formsAgreements.SelectedIndex != -1)
            {
                var selectedValue = formsAgreements.Items[formsAgreements.SelectedIndex];
                _typevalue = selectedValue;
                GetFormsNotesList();
            }
        }

        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            var keyword = ((SearchBar)sender).Text;
            _searchString = keyword ?? "";
            _pageNo = 1;
            // Filters the rows already loaded at once, then fetches page 1 of the filtered results;
            // the server sees the text through _searchString.
            BindFilterResultstoFormsNotesList(_searchString);
            GetFormsNotesList();
        }

        /// <summary>
        /// Filters only the rows of the page in memory, by Type and by a case-insensitive match on
        /// NoteName, then shows them newest first.
        /// </summary>
        private   void BindFilterResultstoFormsNotesList(string searchText = "")
        {
            MyFormsNotesListLoader.IsRunning = true;
            MyFormsNotesListLoader.IsVisible = true;
            List<CustomerFormsNotesModel> serviceFormsNotesList = null;
            if (!string.IsNullOrEmpty(searchText))
            {
                if (_typevalue == "Agreements")
                {
                    // Agreement rows carry the Type "dynamicAgreements"; any other type value,
                    // including "Forms", filters on "dynamicForms".
                    serviceFormsNotesList = _customerFormsNotesModelList.Where(c => c.Type == "dynamicAgreements" && c.NoteName.ToLower().Contains(searchText.ToLower())).ToList();
                }
                else
                {
                    serviceFormsNotesList = _customerFormsNotesModelList.Where(c => c.Type == "dynamicForms" && c.NoteName.ToLower().Contains(searchText.ToLower())).ToList();
                }
            }
            else
            {
                // With no search text the whole current page is kept unfiltered.
                serviceFormsNotesList = _customerFormsNotesModelList;
            }

            // DateTime.Parse uses the current culture and throws on a Date it cannot read; nothing
            // in this method catches that.
            FormsNotesList.ItemsSource =
                           serviceFormsNotesList.ToList()
                           .OrderByDescending(c => DateTime.Parse(c.Date));
            if (serviceFormsNotesList.Count() == 0)
            {
                noRecordsMessage.IsVisible = true;
            }
            else
            {
                noRecordsMessage.IsVisible = false;
            }

            MyFormsNotesListLoader.IsRunning = false;
            MyFormsNotesListLoader.IsVisible = false;
        }

        /// <summary>
        /// Runs on every text change, so each keystroke filters locally, resets to page 1 and
        /// starts a new server fetch.
        /// </summary>
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            var keyword = ((SearchBar)sender).Text;            
            _searchString = keyword ?? "";
            _pageNo = 1;
            BindFilterResultstoFormsNotesList(_searchString);
            GetFormsNotesList();
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so only this pop runs and the
            // default back action does not.
            Navigation.PopAsync();
            return true;
        }

        /// <summary>
        /// This overload has the (object, EventArgs) shape that a TapGestureRecognizer Tapped
        /// handler needs; the sender is the Label, and its BindingContext is the row.
        /// </summary>
        private async void TapGestureRecognizerViewForm_Tapped(object sender, EventArgs e)
        {
            CustomerFormsNotesModel item = (CustomerFormsNotesModel)((Label)sender).BindingContext;
            await Navigation.PushAsync(new FormsNotesWebviewPage(item.WebVwURLSource));
        }

        private async void FormsNotesList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                // Clearing the selection below raises ItemSelected again with null, and this
                // return keeps that second call from navigating.
                if (e.SelectedItem == null)
                {
                    return;
                }

                var vm = e.SelectedItem as CustomerFormsNotesModel;
                // The row's NoteName with " PDF" added becomes the page title.
                await Navigation.PushAsync(new InvoicePDFPage(vm.WebVwURLSource, vm.NoteName + " PDF"));
                // Clearing the selection after returning lets the same row be tapped again.
                FormsNotesList.SelectedItem = null;
            }
            catch (Exception exception)
            {
                var exceptionError = exception.Message;
            }
        }

        /// <summary>
        /// Same name as the handler above but with SelectedItemChangedEventArgs, so the two are
        /// separate overloads.
        /// </summary>
        private async void TapGestureRecognizerViewForm_Tapped(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                CustomerFormsNotesModel item = (CustomerFormsNotesModel)((Label)sender).BindingContext;
                await Navigation.PushAsync(new FormsNotesWebviewPage(item.WebVwURLSource));
            }
            catch (Exception exception)
            {
                var exceptionError = exception.Message;
            }
        }        

        /// <summary>
        /// Fetches the page set by the Next/Previous handlers. Unlike GetFormsNotesList, it steps
        /// back when a page comes back empty and scrolls to the top of a new page.
        /// </summary>
        private async void GetMoreFormsNotesList()
        {
            try
            {
                string selectedMonthFilterId = string.Empty;
                MyFormsNotesListLoader.IsRunning = true;
                MyFormsNotesListLoader.IsVisible = true;
                
                if (_typevalue == "Forms")
                {
                    selectedMonthFilterId = "&customerId=" + _customerId + "&limit=" + _pageLimit
                                   + "&page=" + _pageNo + "&searchName=" + _searchString;
                    // The list is not cleared first, so when the type matches neither branch the
                    // earlier rows stay in place.
                    _customerFormsNotesModelList = (await _myAccountBusiness.GetCustomerDynamicFormsList(_username, _apiKey, selectedMonthFilterId)).ToList();

                }
                else if (_typevalue == "Agreements")
                {
                    selectedMonthFilterId = "&customerId=" + _customerId + "&limit=" + _pageLimit
                             + "&page=" + _pageNo + "&searchName=" + _searchString;

                    var list = (await _myAccountBusiness.GetCustomerDynamicAgreementsList(_username, _apiKey, selectedMonthFilterId));

                    _customerFormsNotesModelList = list.ToList();
                }

                // An empty page means Next went past the last page, so the number steps back;
                // ItemsSource is not reassigned and the earlier rows stay visible.
                if (_customerFormsNotesModelList.Count() == 0)
                {
                    _pageNo--;

                    if (_pageNo > 1)
                    {                       
                        loadPrev.IsVisible = true;
                        loadNext.IsVisible = false;
                        stackPrevNext.IsVisible = true;
                        // The list is empty here, so the end term reduces to
                        // (_pageNo-1)*_pageLimit.
                        totalrecordsset.Text = ((_pageNo - 1) * _pageLimit + 1).ToString() + " - " + (((_pageLimit * _pageNo) - (_pageLimit - _customerFormsNotesModelList.Count))).ToString() + " of " + _totalCount;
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
                    FormsNotesList.ItemsSource = _customerFormsNotesModelList;
                    // ScrollTo needs an item from the bound source, so the first row is taken from
                    // ItemsSource.
                    var firstItem = FormsNotesList.ItemsSource.Cast<object>().FirstOrDefault();
                    FormsNotesList.ScrollTo(firstItem, ScrollToPosition.Start, true);

                    stackPrevNext.IsVisible = true;
                    _totalCount = _customerFormsNotesModelList.FirstOrDefault().FormsCount;
                    totalrecordsset.Text = ((_pageNo - 1) * _pageLimit + 1).ToString() + " - " + (((_pageLimit * _pageNo) - (_pageLimit - _customerFormsNotesModelList.Count))).ToString() + " of " + _totalCount;

                    // Unlike GetFormsNotesList, this sets Previous in every branch, since paging
                    // can land on any page number.
                    if (_customerFormsNotesModelList.Count >= _pageLimit)
                    {
                        loadNext.IsVisible = true;

                        if (_pageNo > 1)
                        {
                            loadPrev.IsVisible = true;
                        }
                        else
                        {
                            loadPrev.IsVisible = false;
                        }
                    }
                    else if (_pageNo > 1)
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

                FormsNotesList.IsRefreshing = false;
                MyFormsNotesListLoader.IsRunning = false;
                MyFormsNotesListLoader.IsVisible = false;
            }
            catch (Exception exception)
            {
                var exceptionError = exception.Message;
                FormsNotesList.IsRefreshing = false;
                MyFormsNotesListLoader.IsRunning = false;
                MyFormsNotesListLoader.IsVisible = false;
                await DisplayAlert("Error", exceptionError, "OK");
            }
        }

        private void loadNext_Clicked(object sender, EventArgs e)
        {
            // The page number goes up before the fetch, and GetMoreFormsNotesList steps it back if
            // that page is empty.
            _pageNo++;
            GetMoreFormsNotesList();
        }

        private void loadPrev_Clicked(object sender, EventArgs e)
        {
            // Keeps the page number at 1 or above; on page 1 the same page is simply fetched
            // again.
            if (_pageNo > 1)
            {
                _pageNo--;
            }

            GetMoreFormsNotesList();
        }

        /// <summary>
        /// Pull-to-refresh reloads the current _pageNo with the current type and search, and
        /// GetFormsNotesList clears IsRefreshing when it finishes.
        /// </summary>
        private void Handle_Refreshing(object sender, EventArgs e)
        {
            try
            {
                MyFormsNotesListLoader.IsRunning = false;
                GetFormsNotesList();
            }
            catch (Exception exception)
            {
                var exceptionError = exception.Message;
            }
        }
    }
}
