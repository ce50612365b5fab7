/*
 * Builds a customer's home dashboard of tiles from a server-side configuration and sends taps on
 * those tiles to feature pages. The constructor reads session values from
 * Application.Current.Properties, shows the greeting and membership badge, then starts
 * GetDashboardList without awaiting it. That method calls the dashboard business service one call
 * after another for configuration, schedules, notifications, barcode data and balance. It then
 * builds one tile per enabled feature, orders the tiles by Sequence and packs them into list rows.
 * Barcode results are kept in fields so the two tap handlers can decide whether the barcode page
 * may open.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Common;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.MyAccount;
using BaseXamarinApp.Views.Notification;
using BaseXamarinApp.Views.PopUp;
using Newtonsoft.Json;
using Plugin.LatestVersion;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace BaseXamarinApp.Views.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardNewPage : ContentPage
    {
        private readonly IDashboardBusiness _dashboardBusiness;
        /// <summary>
        /// Resolved through DependencyService when the page is created, before the constructor body
        /// runs.
        /// </summary>
        private readonly SQLiteAsyncConnection _connection = DependencyService.Get<ISQLiteDB>().GetConnection();
        public string _username, _apiKey, _customerId,_providerId;
        public bool _fromDahsboard;
        /// <summary>
        /// Holds the configuration that decides which tiles exist, their display names and their
        /// Sequence order; it is set only once the configuration call in GetDashboardList returns.
        /// </summary>
        public DashboardConfigurationModel _dashboardConfigurationModel;
        /// <summary>
        /// Shared between GetDashboardList and both tap handlers: it stays null until the barcode
        /// call returns, and that call is made only when the configuration enables Barcode. The
        /// handlers test it for null before reading it.
        /// </summary>
        DashboardMembershipBarCodeModel _dashboardMembershipBarCodeModel;
        List<DashboardMembershipBarCodeModel> _dashboardMembershipBarCodeModelList;
        /// <summary>
        /// Passed to the barcode page on a barcode tap; filled in the same Barcode-enabled branch,
        /// so it stays null when that feature is off.
        /// </summary>
        List<CustomerFamilyMembershipBarcodeModel> _customerFamilyMembershipBarcodeModelList;
        /// <summary>
        /// The Properties indexer throws KeyNotFoundException for a missing key, so every key read
        /// here must already be stored before this page is built.
        /// </summary>
        public DashboardNewPage(IDashboardBusiness dashboardBusiness)
        {
            _dashboardBusiness = dashboardBusiness;


            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            _fromDahsboard = true;
            InitializeComponent();

            NavigationPage.SetHasBackButton(this, false);

            // The greeting always uses CustomerFullName, while the service calls use CustomerName
            // as the user name.
            customerName.Text = "Hi, " + Application.Current.Properties["CustomerFullName"].ToString();
            // An empty membership name hides both the name and the star. Any other value shows
            // them, and the status picks the star colour.
            if (Application.Current.Properties["CustomerMembershipName"].ToString() != "")
            {
                memberShip.Text = Application.Current.Properties["CustomerMembershipName"].ToString();
                memberShip.IsVisible = true;
                memberStar.IsVisible = true;
                if (Application.Current.Properties["CustomerMembershipStatus"].ToString() == "Active")
                {
                    starLabel.TextColor = Color.Green;
                }
                else if (Application.Current.Properties["CustomerMembershipStatus"].ToString() == "Expired")
                {
                    starLabel.TextColor = Color.Red;
                }
                else if (Application.Current.Properties["CustomerMembershipStatus"].ToString() == "Pending" || Application.Current.Properties["CustomerMembershipStatus"].ToString() == "On Hold")
                {
                    starLabel.TextColor = Color.Orange;
                }
            }
            else
            {
                memberShip.IsVisible = false;
                memberStar.IsVisible = false;
            }

            // Runs as async void and is not awaited, so the constructor returns at the first await
            // inside it; the loader stays visible until the list is bound.
            GetDashboardList();
        }

        /// <summary>
        /// Runs on every appearance of the page, including a return from a pushed page, so the
        /// location check below is repeated each time.
        /// </summary>
        protected override void OnAppearing()
        {
            // The location label and selection only apply when the stored ProviderId equals this
            // exact string; every other provider skips this block.
            if (_providerId =="2669")
            {
                if (Application.Current.Properties.ContainsKey("SelectedLocationName"))
                {
                    locationNameLbl.IsVisible = true;
                    selectedLocationName.Text = Application.Current.Properties["SelectedLocationName"].ToString();
                }
                else
                {
                    locationNameLbl.IsVisible = false;
                    Navigation.PushAsync(new SelectOrChangeLocationPage(App.Resolve<IAddressBusiness>(),false));
                }
                
            }
        }
        /// <summary>
        /// Fetches every piece of dashboard data, turns the enabled features into tiles and binds
        /// them as rows. The service calls run one after another, so the loader shows for their
        /// combined time.
        /// </summary>
        private async void GetDashboardList()
        {
            DashboardLoader.IsRunning = true;
            DashboardLoader.IsVisible = true;

            // The background image is applied only when a source was stored earlier; otherwise the
            // XAML background stays.
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }


            // Every tile below depends on the flags and names in this configuration.
            var dashboardConfigResponse = await _dashboardBusiness.GetDashboardConfigurationList(_username, _apiKey,"");
            _dashboardConfigurationModel = dashboardConfigResponse;
            string SchedulesList = "";

            #region UpComming Schedule List
            // Schedules are fetched only when their tile is enabled; otherwise SchedulesList stays
            // empty and is never shown.
            if (_dashboardConfigurationModel.UpcomingSchedules == true)
            {
                

                string parms = "&customerId=" + _customerId + "&getCount=1&appointment=1&class=1";

                var serviceresult = await _dashboardBusiness.GetUpCommingSchedulesList(_username, _apiKey, parms);
                var upCommingSchedulesListModel = serviceresult.ToList();

                foreach (var item in upCommingSchedulesListModel)
                {
                    // Joins entries with ";\r\n" so each entry sits on its own line. For example,
                    // two items give "A - d1;\r\nB - d2", while one item gives "A - d1" with no
                    // separator.
                    SchedulesList = string.IsNullOrEmpty(SchedulesList) ? item.ItemName + " - " + item.ScheduleDate : SchedulesList + ";\r\n" + item.ItemName + " - " + item.ScheduleDate;
                }
            }
            #endregion

            #region Notification List
            // Notifications are fetched whether or not the announcements tile is enabled, because
            // the unread count is also stored for the rest of the app.
            var serviceResultNotificationList = await _dashboardBusiness.GetNotificationList(_username, _apiKey, "&customerId=" + _customerId);

            // Counts the items whose IsNew is true and stores that number as a string. For
            // example, 3 new items store "3", and none store "0".
            if (serviceResultNotificationList.ToList().Where(c => c.IsNew == true).Count() > 0)
            {
                Application.Current.Properties["NotificationCount"] = serviceResultNotificationList.ToList().Where(c => c.IsNew == true).Count().ToString();
            }
            else
            {
                Application.Current.Properties["NotificationCount"] = "0";
            }
            #endregion

            // A stored "0" turns into an empty string, so with no unread items the announcements
            // tile reads "Unread Notifications - " with nothing after the dash.
            string announcementsText = Application.Current.Properties["NotificationCount"].ToString() != "0" ? Application.Current.Properties["NotificationCount"].ToString() : "";
            string barCodeLabelText = "";
            if (_dashboardConfigurationModel.Barcode == true)
            {
                #region Membership BarCode
                // The barcode text below depends on the profile's membership name and on this
                // result. A member with an idNumber and a barcodeUrl gets the scan text; with an
                // idNumber but no barcodeUrl, the "no memberships" text; with no idNumber, a
                // prompt to add the MemberId.
                _dashboardMembershipBarCodeModel = await _dashboardBusiness.GetDashboardMembershipBarcode(_username, _apiKey, "&customerId=" + _customerId);

                if (Application.Current.Properties["CustomerMembershipName"].ToString() == "")
                {
                    barCodeLabelText = "You don't have any memberships";
                }
                else
                {
                    // A null result for a customer who has a membership name leaves
                    // barCodeLabelText empty, so the barcode tile shows no description and no tag.
                    if (_dashboardMembershipBarCodeModel != null)
                    {
                        if (!string.IsNullOrEmpty(_dashboardMembershipBarCodeModel.idNumber))
                        {
                            if (!string.IsNullOrEmpty(_dashboardMembershipBarCodeModel.barcodeUrl))
                            {
                                barCodeLabelText = "Open to scan barcode and checkin";
                            }
                            else
                            {
                                barCodeLabelText = "You don't have any memberships";
                            }
                        }
                        else if (Application.Current.Properties["CustomerMembershipName"].ToString() != "" && string.IsNullOrEmpty(_dashboardMembershipBarCodeModel.idNumber))
                        {
                            barCodeLabelText = "Please add your MemberId in your profile.";
                        }

                    }
                }

                // The family barcode list is what the barcode page receives on a tap.
                var serviceResultCustomerFamilyMembershipBarcode = await _dashboardBusiness.GetCustomerFamilyMembershipBarcode(_username, _apiKey, "&customerId=" + _customerId);
                _customerFamilyMembershipBarcodeModelList = serviceResultCustomerFamilyMembershipBarcode.ToList();
                #endregion
            }

            #region outStanding Balance
            // Fetched unconditionally, even when the outstanding balance tile is disabled.
            var serviceCustomerOutstandingBalance = await _dashboardBusiness.GetCustomerOutstandingBalance(_username, _apiKey, "&customerId=" + _customerId);
            #endregion

            #region  title, name, description, TextTransform, IconFamily, IconSize, Icon, Sequence, Visible
            Application.Current.Resources.TryGetValue("FontAwesomeSolid", out object icon);
            Application.Current.Resources.TryGetValue("FontAwesomeRegular", out object icon1);
            Application.Current.Resources.TryGetValue("FontAwesomettfSolid", out object icon2);
            // Every tile below takes icon4 as its icon family; TryGetValue leaves it null when the
            // key is not in the application resources.
            Application.Current.Resources.TryGetValue(IconFontKey, out object icon4);

            // Tiles are added in a fixed order here, but only their Sequence values decide where
            // they appear. The glyph characters are code points in the icon font.
            var dashboardList = new List<DashboardModel>();
            if (_dashboardConfigurationModel.OutStandingBalance == true)
            {
                dashboardList.Add(new DashboardModel
                {
                    Title = _dashboardConfigurationModel.OutStandingBalanceDisplayName,
                    Name = "outstandingbalance",
                    Description = string.Format("{0:C2}", serviceCustomerOutstandingBalance),
                    IconFamily = icon4,
                    Tag = "TAP TO SHOW OUTSTANDING BALANCE",
                    Icon = '\ue924'.ToString(),
                    IconSize = 30,
                    DescTextFontSize = 25,
                    Sequence = _dashboardConfigurationModel.OutStandingBalanceSequence,
                    Visible = _dashboardConfigurationModel.OutStandingBalance == true
                });
            }

            if (_dashboardConfigurationModel.PendingFroms == true)
            {
                dashboardList.Add(new DashboardModel
                {
                    Title = _dashboardConfigurationModel.PendingFromsDisplayName,
                    Name = "pendingforms",
                    IconFamily = icon4,
                    Tag = "CLICK TO VIEW",
                    IconSize = 30,
                    Icon = '\ue930'.ToString(),
                    Sequence = _dashboardConfigurationModel.PendingFromsSequence,
                    Visible = _dashboardConfigurationModel.PendingFroms == true
                });
            }

            if (_dashboardConfigurationModel.Annoucements == true)
            {
                dashboardList.Add(new DashboardModel
                {
                    Title = _dashboardConfigurationModel.AnnoucementsDisplayName,
                    Name = "announcements",
                    Description = "Unread Notifications - " + announcementsText,
                    IconFamily = icon4,
                    Tag = "CLICK TO VIEW",
                    IconSize = 30,
                    Icon = '\ue92e'.ToString(),
                    Sequence = _dashboardConfigurationModel.AnnoucementsSequence,
                    Visible = _dashboardConfigurationModel.Annoucements == true
                });
            }
            if (_dashboardConfigurationModel.UpdateCreditcard == true)
            {
                dashboardList.Add(new DashboardModel
                {
                    Title = _dashboardConfigurationModel.UpdateCreditcardDisplayName,
                    Name = "updatecard",
                    Description = "Expiring/Expired Credit Cards",
                    IconFamily = icon4,
                    Tag = "TAP TO UPDATE CREDIT CARDS",
                    IconSize = 30,
                    Icon = '\ue92f'.ToString(),
                    Sequence = _dashboardConfigurationModel.UpdateCreditcardSequence,
                    Visible = _dashboardConfigurationModel.UpdateCreditcard == true
                });
            }
            if (_dashboardConfigurationModel.UpcomingSchedules == true)
            {
                dashboardList.Add(new DashboardModel
                {
                    Title = _dashboardConfigurationModel.UpcomingSchedulesDisplayName,
                    Name = "upcomingschedules",
                    Description = string.IsNullOrEmpty(SchedulesList) ? "No upcoming schedule " : SchedulesList,
                    Icon = '\ue931'.ToString(),
                    IconFamily = icon4,
                    IconSize = 30,
                    Sequence = _dashboardConfigurationModel.UpcomingSchedulesSequence,
                    Visible = _dashboardConfigurationModel.UpcomingSchedules == true
                });
            }

            if (_dashboardConfigurationModel.Barcode == true)
            {
                dashboardList.Add(new DashboardModel
                {
                    Title = _dashboardConfigurationModel.BarcodeDisplayName,
                    Name = "barcode",
                    Description = barCodeLabelText,
                    IconFamily = icon4,
                    IconSize = 30,
                    Tag = barCodeLabelText.ToUpper() == "OPEN TO SCAN BARCODE AND CHECKIN" ? "CLICK TO VIEW" : null,
                    Icon = '\ue92d'.ToString(),
                    Sequence = _dashboardConfigurationModel.BarcodeSequence,
                    Visible = _dashboardConfigurationModel.Barcode == true

                });
            }
            if (_dashboardConfigurationModel.SocialMedia == true)
            {
                dashboardList.Add(new DashboardModel
                {
                    Title = _dashboardConfigurationModel.SocialMediaDisplayName,
                    Name = "socialmedia",
                    Icon = '\uea91'.ToString(),
                    IconFamily = icon4,
                    IconSize = 30,
                    Sequence = _dashboardConfigurationModel.SocialMediaSequence,
                    IsSocialMedia = true,
                    Visible = _dashboardConfigurationModel.SocialMedia == true
                });
            }
            if (_dashboardConfigurationModel.ContactandHours == true)
            {
                dashboardList.Add(new DashboardModel
                {
                    Title = _dashboardConfigurationModel.ContactandHoursDisplayName,
                    Name = "contactandhours",
                    Icon = '\ue932'.ToString(),
                    IconFamily = icon4,
                    Tag = "CLICK TO VIEW",
                    IsTagVisible = _dashboardConfigurationModel.ContactandHoursSequence % 3 == 0,
                    IconSize = 30,
                    Sequence = _dashboardConfigurationModel.ContactandHoursSequence,
                    Visible = _dashboardConfigurationModel.ContactandHours == true
                });
            }

            if (_dashboardConfigurationModel.MembershipInformation == true)
            {
                dashboardList.Add(new DashboardModel
                {
                    Title = _dashboardConfigurationModel.MembershipInformationDisplayName,
                    Name = "membershipinfo",
                    Icon = '\ue904'.ToString(),
                    IconFamily = icon4,
                    Tag = "CLICK TO VIEW",
                    IconSize = 30,
                    Sequence = _dashboardConfigurationModel.MembershipInformationSequence,
                    Visible = _dashboardConfigurationModel.MembershipInformation == true
                });
            }
            if (_dashboardConfigurationModel.FormsOrAgreements == true)
            {
                dashboardList.Add(new DashboardModel
                {
                    Title = _dashboardConfigurationModel.FormsOrAgreementsDisplayName,
                    Name = "formsagreements",
                    Icon = '\ue91e'.ToString(),
                    IconFamily = icon4,
                    Tag = "CLICK TO VIEW",
                    IsTagVisible = _dashboardConfigurationModel.FormsOrAgreementsSequence % 3 == 0,
                    IconSize = 28,
                    Sequence = _dashboardConfigurationModel.FormsOrAgreementsSequence,
                    Visible = _dashboardConfigurationModel.FormsOrAgreements == true
                });
            }
            // Packs the sorted tiles into rows that repeat a pattern of two tiles, then one tile.
            // Here i counts the position in the current pattern, and j counts the tiles processed
            // so far.
            var newDashboardList = new List<DashboardLeftRightItemModel>();
            var i = 1;
            int j = 1;
            DashboardLeftRightItemModel lstItem = null;

            // OrderBy is a stable sort, so tiles with equal Sequence keep the order in which they
            // were added above.
            foreach (var item in dashboardList.ToList().OrderBy(c => c.Sequence))
            {
                if (i <= 2)
                {
                    // The first tile of a pair starts a new row, which is added at once only if it
                    // is the very last tile. Otherwise it waits for its partner in the next pass.
                    if (i == 1)
                    {
                        lstItem = new DashboardLeftRightItemModel();
                        lstItem.Title = item.Title;
                        lstItem.Name = item.Name;
                        lstItem.IconFamily = item.IconFamily;
                        lstItem.Description = item.Description;
                        lstItem.IconSize = item.IconSize;
                        lstItem.DescTextFontSize = item.DescTextFontSize;
                        lstItem.Icon = item.Icon;
                        lstItem.Sequence = item.Sequence;
                        lstItem.Visible = item.Visible;
                        lstItem.IsSocialMedia = item.IsSocialMedia;
                        lstItem.Tag = item.Tag;
                        lstItem.IsDescription = item.IsDescription;
                        lstItem.IsTag = item.IsTagVisible;
                        lstItem.IsLeftBox = item.IsLeftBox;
                        lstItem.IsMiddleBox = item.IsMiddleBox;
                        lstItem.IsFirstLine = item.IsFirstLine;
                        lstItem.IsSecondLine = item.IsSecondLine;
                        // Example with four tiles: tiles 1 and 2 form one row, tile 3 forms a row
                        // alone, and tile 4 starts a row that is added here because j equals the
                        // count of 4.
                        if (j == dashboardList.Count)
                            newDashboardList.Add(lstItem);
                    }
                    else
                    {
                        lstItem.Item2Title = item.Title;
                        lstItem.Item2Name = item.Name;
                        lstItem.Item2IconFamily = item.IconFamily;
                        lstItem.Item2Description = item.Description;
                        lstItem.Item2IconSize = item.IconSize;
                        lstItem.Item2DescTextFontSize = item.DescTextFontSize;
                        lstItem.Item2Icon = item.Icon;
                        lstItem.Item2Sequence = item.Sequence;
                        lstItem.Item2Visible = item.Visible;
                        lstItem.Item2IsSocialMedia = item.IsSocialMedia;
                        lstItem.Item2Tag = item.IsTagVisible;
                        lstItem.Item2IsDescription = item.IsDescription;
                        lstItem.Item2IsTag = item.IsTag;
                        lstItem.IsRightBox = item.IsRightBox;
                        lstItem.Item2IsFirstLine = item.IsFirstLine;
                        lstItem.Item2IsSecondLine = item.IsSecondLine;
                        newDashboardList.Add(lstItem);
                    }
                    i++;
                }
                else
                {
                    lstItem = new DashboardLeftRightItemModel();
                    lstItem.Title = item.Title;
                    lstItem.Name = item.Name;
                    lstItem.IconFamily = item.IconFamily;
                    lstItem.Description = item.Description;
                    lstItem.IconSize = item.IconSize;
                    lstItem.DescTextFontSize = item.DescTextFontSize;
                    lstItem.Icon = item.Icon;
                    lstItem.Sequence = item.Sequence;
                    lstItem.Visible = item.Visible;
                    lstItem.IsSocialMedia = item.IsSocialMedia;
                    lstItem.Tag = item.Tag;
                    lstItem.IsDescription = item.IsDescription;
                    lstItem.IsTag = item.IsTagVisible;
                    lstItem.IsLeftBox = item.IsLeftBox;
                    lstItem.IsMiddleBox = item.IsMiddleBox;
                    lstItem.IsFirstLine = item.IsFirstLine;
                    lstItem.IsSecondLine = item.IsSecondLine;
                    i = 1;
                    newDashboardList.Add(lstItem);
                }
                j++;
            }
            #endregion
            // Binds a copy of the row list as the list's items; the provider-specific location row
            // is shown only for the same ProviderId value checked in OnAppearing.
            Dashboardlist.ItemsSource = newDashboardList.ToList();
            if(_providerId == "2669")
            {
                locationSelection.IsVisible = true;
            }
            DashboardLoader.IsRunning = false;
            DashboardLoader.IsVisible = false;
        }

        /// <summary>
        /// The sender's BindingContext is the row, and this handler dispatches on the left tile's
        /// Name. Names are compared in lower case against the fixed names given when the tiles were
        /// built.
        /// </summary>
        public async void TapGestureRecognizerFirstBox_Tapped(object sender, EventArgs e)
        {
            var item = (DashboardLeftRightItemModel)((StackLayout)sender).BindingContext;
            switch (item.Name.ToLower())
            {
                case "barcode":
                    // Navigation needs both an idNumber and a barcodeUrl, the same condition that
                    // produced the "Open to scan" text. In every other barcode case the tap does
                    // nothing.
                    if (_dashboardMembershipBarCodeModel != null && !string.IsNullOrEmpty(_dashboardMembershipBarCodeModel.idNumber))
                    {
                        if (!string.IsNullOrEmpty(_dashboardMembershipBarCodeModel.barcodeUrl))
                        {
                            await Navigation.PushAsync(new BarcodeImagPage(_customerFamilyMembershipBarcodeModelList));
                        }

                    }
                    break;
                case "announcements":
                    // From the left tile, the notification page gets a resolved
                    // NotificationListModel and true.
                    await Navigation.PushAsync(new ReceiveNotificationPage(App.Resolve<IChatBusiness>(), App.Resolve<NotificationListModel>(),true));
                    break;
                case "contactandhours":
                    await Navigation.PushAsync(new ContactandHoursPage(App.Resolve<IAddressBusiness>(), true, true));
                    break;
                case "membershipinfo":
                     await Navigation.PushAsync(new MyPurchaseNewPage(App.Resolve<IFeatureListBusiness>(), App.Resolve<IMyAccountBusiness>(),true));
                    break;
                case "upcomingschedules":
                    // The pageType property is set before the push so that the purchase page is
                    // told it was opened for upcoming schedules.
                    var myPurchasePage = new MyPurchaseNewPage(App.Resolve<IFeatureListBusiness>(), App.Resolve<IMyAccountBusiness>(),false);
                    myPurchasePage.pageType = "upcomingschedules";
                    await Navigation.PushAsync(myPurchasePage,true);
                    break;
                case "updatecard":
                    await Navigation.PushAsync(new ManageCreditCardPage(App.Resolve<IPaymentBusiness>()));
                    break;
                case "formsagreements":
                    await Navigation.PushAsync(new CustomerFromsNotesPage(App.Resolve<IMyAccountBusiness>()));
                    break;
                case "outstandingbalance":
                    await Navigation.PushAsync(new OutstandingBalancePage(App.Resolve<IMyAccountBusiness>(), App.Resolve<IPaymentBusiness>()));
                    break;
                case "pendingforms":
                    await Navigation.PushAsync(new PendingFormsAgreements(App.Resolve<IDashboardBusiness>()));
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Dispatches on the right tile's Item2Name, which is set only on rows that hold a pair.
        /// </summary>
        public async void TapGestureRecognizerSecondBox_Tapped(object sender, EventArgs e)
        {
            var item = (DashboardLeftRightItemModel)((StackLayout)sender).BindingContext;
            switch (item.Item2Name.ToLower())
            {
                case "barcode":
                    if (_dashboardMembershipBarCodeModel != null && !string.IsNullOrEmpty(_dashboardMembershipBarCodeModel.idNumber))
                    {
                        if (!string.IsNullOrEmpty(_dashboardMembershipBarCodeModel.barcodeUrl))
                        {
                            await Navigation.PushAsync(new BarcodeImagPage(_customerFamilyMembershipBarcodeModelList));
                        }
                    }
                    break;
                case "announcements":
                    // From the right tile, the notification page gets null and false instead of a
                    // resolved model and true.
                    await Navigation.PushAsync(new ReceiveNotificationPage(App.Resolve<IChatBusiness>(),null,false));
                    break;
                case "contactandhours":
                    await Navigation.PushAsync(new ContactandHoursPage(App.Resolve<IAddressBusiness>(), true, true));
                    break;
                case "membershipinfo":
                    await Navigation.PushAsync(new MyPurchaseNewPage(App.Resolve<IFeatureListBusiness>(), App.Resolve<IMyAccountBusiness>(),true));
                    break;
                case "upcomingschedules":
                    // Here the purchase page is pushed without setting pageType.
                    await Navigation.PushAsync(new MyPurchaseNewPage(App.Resolve<IFeatureListBusiness>(), App.Resolve<IMyAccountBusiness>(),false));
                    break;
                case "updatecard":
                    await Navigation.PushAsync(new ManageCreditCardPage(App.Resolve<IPaymentBusiness>()));
                    break;
                case "formsagreements":
                    await Navigation.PushAsync(new CustomerFromsNotesPage(App.Resolve<IMyAccountBusiness>()));
                    break;
                case "outstandingbalance":
                    await Navigation.PushAsync(new OutstandingBalancePage(App.Resolve<IMyAccountBusiness>(), App.Resolve<IPaymentBusiness>()));
                    break;
                case "pendingforms":
                    await Navigation.PushAsync(new PendingFormsAgreements(App.Resolve<IDashboardBusiness>()));
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Clearing the selection keeps a row from staying highlighted and lets the same row be
        /// chosen again. Clearing it raises this event again with null, which the early return
        /// ignores.
        /// </summary>
        public void Dashboardlist_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
                return;
            ((ListView)sender).SelectedItem = null;
        }
        /// <summary>
        /// Acts only on labels that already carry a tooltip.
        /// </summary>
        public async void Handle_Tapped(object sender, EventArgs e)
        {
            Label selected = sender as Label;
            if (TooltipEffect.GetHasTooltip(selected))
            {
                // After a half-second pause, the attached value is set to false and then back to
                // true. A setter given the value already held would register no change, so the
                // value is toggled instead.
                await Task.Delay(500);
                TooltipEffect.SetHasTooltip(selected, false);
                TooltipEffect.SetHasTooltip(selected, true);
            }
        }
    }
}
