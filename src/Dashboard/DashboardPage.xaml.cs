using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BaseXamarinApp.Business;
using BaseXamarinApp.Common;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.MyAccount;
using Rg.Plugins.Popup.Services;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardPage : ContentPage
    {
        private readonly IDashboardBusiness _dashboardBusiness;
        public string _username;
        public string _apiKey;
        public string _customerId;
        public string _providerId;
        public DashboardConfigurationModel _dashboardConfigurationModel;
        private DashboardMembershipBarCodeModel _dashboardMembershipBarCodeModel;
        private List<DashboardUpCommingSchedulesModel> _dashboardUpCommingSchedulesModelList;
        private List<DashboardMembershipBarCodeModel> _dashboardMembershipBarCodeModelList;
        private List<CustomerFamilyMembershipBarcodeModel> _customerFamilyMembershipBarcodeModelList;

        /// <summary>
        /// This field initializer runs before the constructor body, so an ISQLiteDB implementation
        /// must be registered with DependencyService before the page is created.
        /// </summary>
        SQLiteAsyncConnection _connection = DependencyService.Get<ISQLiteDB>().GetConnection();

        public DashboardPage(IDashboardBusiness dashboardBusiness)
        {
            _dashboardBusiness = dashboardBusiness;
            // The Properties indexer throws KeyNotFoundException when a key is absent, so
            // CustomerName, apiKey, customerId and ProviderId must already be stored before this
            // page is constructed.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            InitializeComponent();
        }

        /// <summary>
        /// This runs on every appearance, not only the first, so returning to the dashboard
        /// refetches every tile's data and rebuilds the list. Being async void, an exception from
        /// any await here is not observed by a caller.
        /// </summary>
        protected override async void OnAppearing()
        {
            // The loader is hidden again only after the final ItemsSource assignment, so it stays
            // visible while all the calls below run in sequence.
            DashboardLoader.IsRunning = true;
            DashboardLoader.IsVisible = true;

            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
            DashboardConfigurationModel _dashboardConfigurationModel1 = await _dashboardBusiness.GetDashboardConfigurationList(_username, _apiKey, "");
            _dashboardConfigurationModel = _dashboardConfigurationModel1;

            // Query-string fragment appended by the business layer. It asks for both appointments
            // and classes for this customer.
            string upComingSchedulesParameter = "&customerId=" + _customerId + "&getCount=1&appointment=1&class=1";
            IEnumerable<DashboardUpCommingSchedulesModel> _dashboardUpCommingSchedulesModel = await _dashboardBusiness.GetUpCommingSchedulesList(_username, _apiKey, upComingSchedulesParameter);
            _dashboardUpCommingSchedulesModelList = _dashboardUpCommingSchedulesModel.ToList();
            string SchedulesList = "";
            foreach (var item in _dashboardUpCommingSchedulesModel.ToList())
            {
                // Entries are joined with ";" plus a line break. For example, items "Yoga - 5/1"
                // and "Massage - 5/2" give "Yoga - 5/1;\r\nMassage - 5/2". An empty result leaves
                // the string empty, which the schedules tile turns into "No upcoming schedules ".
                SchedulesList = string.IsNullOrEmpty(SchedulesList) ? item.ItemName + " - " + item.ScheduleDate : SchedulesList + ";\r\n" + item.ItemName + " - " + item.ScheduleDate;
            }

            #region Notification count session
            // Only unread notifications matching both this customer and this provider are counted.
            List<NotificationModel> nomodels = await _connection.Table<NotificationModel>().Where(i => i.CustomerId == _customerId && i.ProviderId == _providerId && i.IsReadDone == false).ToListAsync();
            if (nomodels.ToList().Count() > 0)
            {
                // The count is stored as a string because line 110 compares it with "0".
                Application.Current.Properties["NotificationCount"] = nomodels.ToList().Count().ToString();
            }
            else
            {
                Application.Current.Properties["NotificationCount"] = "0";
            }
            #endregion

            string MembershipBarCodeParameter = "&customerId=" + _customerId;
            DashboardMembershipBarCodeModel _dashboardMembershipBarCodeModel1 = await _dashboardBusiness.GetDashboardMembershipBarcode(_username, _apiKey, MembershipBarCodeParameter);
            _dashboardMembershipBarCodeModel = _dashboardMembershipBarCodeModel1;

            // The list holds either zero or one entry, depending on whether the barcode call
            // returned a model.
            _dashboardMembershipBarCodeModelList = new List<DashboardMembershipBarCodeModel>();
            if (_dashboardMembershipBarCodeModel1 != null)
            {
                _dashboardMembershipBarCodeModelList.Add(_dashboardMembershipBarCodeModel1);
            }

            IEnumerable<CustomerFamilyMembershipBarcodeModel> _customerFamilyMembershipBarcodeModel = await _dashboardBusiness.GetCustomerFamilyMembershipBarcode(_username, _apiKey, MembershipBarCodeParameter);
            _customerFamilyMembershipBarcodeModelList = _customerFamilyMembershipBarcodeModel.ToList();

            string barCodeLabelText = "";
            // If the model is null, barCodeLabelText stays empty. The three branches cover every
            // remaining idNumber/barcodeUrl combination. An idNumber with no barcodeUrl is shown
            // as having no memberships, and a missing idNumber takes priority over the URL.
            if (_dashboardMembershipBarCodeModel != null)
            {
                if (!string.IsNullOrEmpty(_dashboardMembershipBarCodeModel.idNumber) && !string.IsNullOrEmpty(_dashboardMembershipBarCodeModel.barcodeUrl))
                {
                    barCodeLabelText = "Open to scan barcode and checkin";
                }
                else if (!string.IsNullOrEmpty(_dashboardMembershipBarCodeModel.idNumber) && string.IsNullOrEmpty(_dashboardMembershipBarCodeModel.barcodeUrl))
                {
                    barCodeLabelText = "You don't have any memberships";
                }
                else if (string.IsNullOrEmpty(_dashboardMembershipBarCodeModel.idNumber))
                {
                    barCodeLabelText = "Please add your MemberId in your profile.";
                }

            }

            // A count of "0" gives an empty string, so the tile then reads "Unread Notifications:
            // " with no number.
            string announcementsText = Application.Current.Properties["NotificationCount"].ToString() != "0" ? Application.Current.Properties["NotificationCount"].ToString() : "";

            // Formatted below with {0:C2}, so the currency symbol and separators follow the
            // current culture.
            double outStandingBalance = await _dashboardBusiness.GetCustomerOutstandingBalance(_username, _apiKey, "&customerId=" + _customerId);

            #region Dashboard block list binding

            // TryGetValue leaves the out variable null when the key is missing. Of these four,
            // only Fonticomoon is used by the tiles below.
            Application.Current.Resources.TryGetValue("FontAwesomeSolid", out object fontFamilyawsolid);
            Application.Current.Resources.TryGetValue("FontAwesomeRegular", out object fontFamilyawregular);
            Application.Current.Resources.TryGetValue("FontAwesomettfSolid", out object fontFamilyttfsolid);
            Application.Current.Resources.TryGetValue("Fonticomoon", out object Fonticomoon);

            // Sequence is incremented only for tiles that are actually added, so the added tiles
            // are numbered 1..n in the order written below. For example, with balance off and
            // forms on, forms gets 1.
            int seqSrl = 1;
            var _DashboardBlocks = new List<DashboardModel>();
            //To show the balance of the account  
            #region DashBoardModel
            if (_dashboardConfigurationModel.OutStandingBalance)
            {
                _DashboardBlocks.Add(new DashboardModel
                {
                    Title = "Outstanding Balance:",
                    Name = "outstandingbalance",
                    Description = string.Format("Outstanding Balance: {0:C2}", outStandingBalance),
                    IconFamily = Fonticomoon,
                    Tag = "TAP TO SHOW OUTSTANDING BALANCE",
                    Icon = "\ue924",
                    IconSize = 70,
                    Sequence = _dashboardConfigurationModel.OutStandingBalance == true ? seqSrl++ : seqSrl,
                    Visible = _dashboardConfigurationModel.OutStandingBalance == true
                });
            }
            if (_dashboardConfigurationModel.PendingFroms)
            {
                _DashboardBlocks.Add(new DashboardModel
                {
                    Title = "Pending Forms/Agreements:",
                    Name = "pendingforms",
                    Description = "Appointment Form",
                    IconFamily = Fonticomoon,
                    Tag = "TAP TO VIEW PENDING FORM",
                    IconSize = 70,
                    Icon = "\ue930",
                    Sequence = _dashboardConfigurationModel.PendingFroms == true ? seqSrl++ : seqSrl,
                    Visible = _dashboardConfigurationModel.PendingFroms == true
                });
            }

            if (_dashboardConfigurationModel.Annoucements)
            {
                _DashboardBlocks.Add(new DashboardModel
                {
                    Title = "Announcements",
                    Name = "announcements",
                    Description = "Unread Notifications: " + announcementsText,
                    IconFamily = Fonticomoon,
                    Tag = "CLICK TO VIEW",
                    IconSize = 70,
                    Icon = "\ue92e",
                   
                    Sequence = _dashboardConfigurationModel.Annoucements == true ? seqSrl++ : seqSrl,
                    Visible = _dashboardConfigurationModel.Annoucements == true
                });
            }
            if (_dashboardConfigurationModel.UpdateCreditcard)
            {
                _DashboardBlocks.Add(new DashboardModel
                {
                    Title = "Update Credit Card:",
                    Name = "updatecard",
                    Description = "Expiring/Expired Credit Cards",
                    IconFamily = Fonticomoon,
                    Tag = "TAP TO UPDATE CREDIT CARDS",
                    IconSize = 67,
                    Icon = "\ue92f",
                    Sequence = _dashboardConfigurationModel.UpdateCreditcard == true ? seqSrl++ : seqSrl,
                    Visible = _dashboardConfigurationModel.UpdateCreditcard == true
                });
            }
            if (_dashboardConfigurationModel.UpcomingSchedules)
            {
                _DashboardBlocks.Add(new DashboardModel
                {
                    Title = "Upcoming Appointments/Classes:",
                    Name = "upcomingschedules",
                    Description = String.IsNullOrEmpty(SchedulesList) ? "No upcoming schedules " : SchedulesList,
                    Icon = "\ue931",
                    IconFamily = Fonticomoon,
                    IconSize = 67,
                    Sequence = _dashboardConfigurationModel.UpcomingSchedules == true ? seqSrl++ : seqSrl,
                    Visible = _dashboardConfigurationModel.UpcomingSchedules == true
                });

            }

            if (_dashboardConfigurationModel.Barcode)
            {
                _DashboardBlocks.Add(new DashboardModel
                {
                    Title = "Barcode",
                    Name = "barcode",
                    Description = barCodeLabelText,
                    IconFamily = Fonticomoon,
                    IconSize = 70,
                    Tag = barCodeLabelText.ToUpper() == "OPEN TO SCAN BARCODE AND CHECKIN" ? "CLICK TO VIEW" : null,
                    Icon = "\ue92d",
                    Sequence = _dashboardConfigurationModel.Barcode == true ? seqSrl++ : seqSrl,
                    Visible = _dashboardConfigurationModel.Barcode == true
                });
            }

            if (_dashboardConfigurationModel.SocialMedia)
            {
                _DashboardBlocks.Add(new DashboardModel
                {
                    Title = "Social Media",
                    Name = "socialmedia",
                    Icon = "\ueA91",
                    IconFamily = Fonticomoon,
                    IconSize = 63,
                    Sequence = _dashboardConfigurationModel.SocialMedia == true ? seqSrl++ : seqSrl,
                    IsSocialMedia = true,
                    Visible = _dashboardConfigurationModel.SocialMedia == true
                });
            }


            if (_dashboardConfigurationModel.ContactandHours)
            {
                _DashboardBlocks.Add(new DashboardModel
                {
                    Title = "Contact and Hours",
                    Name = "contactandhours",
                    Icon = "\ue932",
                    IconFamily = Fonticomoon,
                    Tag = "CLICK TO VIEW",
                    IconSize = 63,
                    Sequence = _dashboardConfigurationModel.ContactandHours == true ? seqSrl++ : seqSrl,
                    Visible = _dashboardConfigurationModel.ContactandHours == true
                });
            }

            // Only reached when every call above completes. The tiles are bound once, in the order
            // they were added.
            Dashboardlist.ItemsSource = _DashboardBlocks.ToList();

            #endregion
            #endregion
            // Hidden here only after the list is bound.
            DashboardLoader.IsRunning = false;
            DashboardLoader.IsVisible = false;
        }

        /// <summary>
        /// Attached to the inner text StackLayout in the item template. Its BindingContext is the
        /// row's DashboardModel, so the cast relies on that template.
        /// </summary>
        public async void TapGestureRecognizerUpdates_Tapped(object sender, EventArgs e)
        {
            // Name values are lower-case literals set in OnAppearing. Tiles with no case here,
            // such as announcements, updatecard, upcomingschedules and socialmedia, do nothing on
            // tap.
            switch (((DashboardModel)((StackLayout)sender).BindingContext).Name.ToLower())
            {
                case "barcode":
                    // Uses the same test as the "Open to scan" label, so the popup opens only when
                    // the tile offers it. The popup receives the family barcode list, not the
                    // single model.
                    if (_dashboardMembershipBarCodeModel != null && !string.IsNullOrEmpty(_dashboardMembershipBarCodeModel.idNumber) && !string.IsNullOrEmpty(_dashboardMembershipBarCodeModel.barcodeUrl))
                    {
                        await PopupNavigation.Instance.PushAsync(new BaseXamarinApp.Views.PopUp.BarCodeImagePopupPage(_customerFamilyMembershipBarcodeModelList));
                    }
                    break;
                case "contactandhours":
                    await Navigation.PushAsync(new ContactandHoursPage(App.Resolve<IAddressBusiness>(), true, true));
                    break;
                case "outstandingbalance":
                    await Navigation.PushAsync(new OutstandingBalancePage(App.Resolve<IMyAccountBusiness>(), App.Resolve<IPaymentBusiness>()));
                    break;
                case "pendingforms":
                    var source = new Uri("https://www.portal.example/business/landingpage/preview?id=9");
                    await Navigation.PushAsync(new FormSubmitPage(source));
                    break;
            }
        }

        /// <summary>
        /// Mirrors the cases of TapGestureRecognizerUpdates_Tapped, so any change to one switch has
        /// to be copied to the other.
        /// </summary>
        public async void Dashboardlist_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // SelectedItem becomes null when the selection is cleared, which also raises this
            // event.
            if (e.SelectedItem == null) return;
            var selectedDashBlock = e.SelectedItem as DashboardModel;
            switch (selectedDashBlock.Name.ToLower())
            {
                case "barcode":
                    if (_dashboardMembershipBarCodeModel != null && !string.IsNullOrEmpty(_dashboardMembershipBarCodeModel.idNumber) && !string.IsNullOrEmpty(_dashboardMembershipBarCodeModel.barcodeUrl))
                    {
                        await PopupNavigation.Instance.PushAsync(new BaseXamarinApp.Views.PopUp.BarCodeImagePopupPage(_customerFamilyMembershipBarcodeModelList));
                    }
                    break;
                case "contactandhours":
                    await Navigation.PushAsync(new ContactandHoursPage(App.Resolve<IAddressBusiness>(), true, true));
                    break;
                case "outstandingbalance":
                    await Navigation.PushAsync(new OutstandingBalancePage(App.Resolve<IMyAccountBusiness>(), App.Resolve<IPaymentBusiness>()));
                    break;
                case "pendingforms":
                    var source = new Uri("https://www.portal.example/business/landingpage/preview?id=9");
                    await Navigation.PushAsync(new FormSubmitPage(source));
                    break;
            }
        }

        public async void Handle_Tapped(object sender, EventArgs e)
        {
            var label = sender as Label;
            if (TooltipEffect.GetHasTooltip(label))
            {
                // After a short pause, the tooltip flag is turned off and on again so the effect
                // is re-applied on the next tap.
                await Task.Delay(500);
                TooltipEffect.SetHasTooltip(label, false);
                TooltipEffect.SetHasTooltip(label, true);
            }
        }

        /// <summary>
        /// Wired to the "GO TO BOOKING" bar beneath the list.
        /// </summary>
        public async void booking_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new FeatureListPage(App.Resolve<IFeatureListBusiness>(), App.Resolve<ICartBusiness>(), false));
        }

        /// <summary>
        /// Attached to the whole row Frame. This switch has no outstandingbalance case, so that
        /// tile opens its page only through the inner StackLayout handler.
        /// </summary>
        private async void TapGestureRecognizerList_Tapped(object sender, EventArgs e)
        {
            switch (((sender as Frame).BindingContext as DashboardModel).Name.ToLower())
            {
                case "barcode":
                    if (_dashboardMembershipBarCodeModel != null && !string.IsNullOrEmpty(_dashboardMembershipBarCodeModel.idNumber) && !string.IsNullOrEmpty(_dashboardMembershipBarCodeModel.barcodeUrl))
                    {
                        await PopupNavigation.Instance.PushAsync(new BaseXamarinApp.Views.PopUp.BarCodeImagePopupPage(_customerFamilyMembershipBarcodeModelList));
                    }
                    break;
                case "contactandhours":
                    await Navigation.PushAsync(new ContactandHoursPage(App.Resolve<IAddressBusiness>(), true, true));
                    break;
                case "pendingforms":
                    var source = new Uri("https://www.portal.example/business/landingpage/preview?id=9");
                    await Navigation.PushAsync(new FormSubmitPage(source));
                    break;
            }
        }
    }
}
