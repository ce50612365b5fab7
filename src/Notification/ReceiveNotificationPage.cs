/*
 * Shows a customer's notifications in two tabs: app notifications and paged email/text
 * notifications. Each comes from IChatBusiness, with a local SQLite table consulted for the app
 * list. The constructor reads identity values from Application.Current.Properties, colours the
 * first tab as selected and loads it. The tab buttons recolour the tabs, set _typevalue from the
 * chosen label's text and call the shared loader, which branches on that text. Next and Prev
 * change _pageNo and refetch one email page at a time, and tapped rows push a details page or
 * popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.Dashboard;
using SQLite;
using Xamarin.Forms;
namespace BaseXamarinApp.Views.Notification
{
    public partial class ReceiveNotificationPage : ContentPage
    {
        private readonly IChatBusiness _chatBusiness;
        /// <summary>
        /// Rows read from the local NotificationModel table for the current customer and provider;
        /// left null when the table was just created.
        /// </summary>
        private List<NotificationModel> _NotifiationModelList;
        /// <summary>
        /// model is the notification the page was opened with from a device notification (null
        /// otherwise); fromDashbaord is stored in _fromDashboard.
        /// </summary>
        public ReceiveNotificationPage(IChatBusiness chatBusiness, NotificationListModel model = null, bool fromDashbaord = false)
        {
            _notificationModel = model;
            _fromDashboard = fromDashbaord;
            _chatBusiness = chatBusiness;
            // Application.Current.Properties must already hold "CustomerName" and "apiKey"; the
            // indexer throws when a key is absent, while ProviderId and customerId below keep
            // their "0" defaults when missing.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            var date = DateTime.Now;
            if (Application.Current.Properties.ContainsKey("ProviderId")){
                _providerId = Application.Current.Properties["ProviderId"].ToString();
            }
            if (Application.Current.Properties.ContainsKey("customerId")){
                _customerId = Application.Current.Properties["customerId"].ToString();
            }
            _typevalue = "Notification";
            _pageNo = 1;
            // Page size for the email list; the range label and the Next button visibility are
            // computed from it.
            _pageLimit = 10;
            _searchString = "";
            _totalCount = "0";
            // InitializeComponent must run before the named controls (bgImage, frmNotifications,
            // lblNotification, etc.) are touched below.
            InitializeComponent();
            if (Application.Current.Properties.ContainsKey("backgroundImageSource")){
                this.bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
            if (model != null && model != null){
                // Marks that a pushed notification should be opened once the first load finishes.
                isfromDevice = true;
            }
            object value;  
            Application.Current.Resources.TryGetValue("SelectedSlotButtonBackgroundColor", out value);
            object value2;  
            Application.Current.Resources.TryGetValue("SelectedSlotButtonTextColor", out value2);
            // Unboxing to Color requires each of these resource keys to exist in the application
            // resources; a missing key leaves the object null and the cast throws.
            frmNotifications.BackgroundColor = (Color)value;
            lblNotification.TextColor = (Color)value2;
            object value1;  
            Application.Current.Resources.TryGetValue("SlotButtonBackgroundColor", out value1);
            object value3;  
            Application.Current.Resources.TryGetValue("SlotButtonTextColor", out value3);
            frmEmailNoti.BackgroundColor = (Color)value1;
            lblEmailNoti.TextColor = (Color)value3;
            // The loader branches on this string, so the label's text must equal "Notification"
            // for the app-notification branch to run.
            _typevalue = lblNotification.Text;
            // Not awaited: the constructor returns while the fetch continues; _connection is
            // already set because field initializers run before the constructor body.
            GetNotificationAndEmailNotificationList();
        }
        /// <summary>
        /// Left empty, so the list is loaded in the constructor and on tab switches, not each time
        /// the page reappears.
        /// </summary>
        protected override void OnAppearing()
        {
        }
        /// <summary>
        /// Server-side app notifications, the source for the list and the unread count.
        /// </summary>
        List<NotificationListModel> _notificationListModel;
        /// <summary>
        /// True only between construction with a model and the first load that consumes it.
        /// </summary>
        bool isfromDevice;
        private NotificationListModel _notificationModel;
        private bool _fromDashboard;
        public string _username;
        public string _apiKey;
        private string _providerId = "0";
        private string _customerId = "0";
        public int _pageNo;
        public int _pageLimit;
        public string _totalCount;
        public string _searchString;
        public string _typevalue = string.Empty;

        /// <summary>
        /// Single loader for both tabs: it reads _typevalue, fills the matching list and toggles
        /// the loader, paging controls and empty message.
        /// </summary>
        private async void GetNotificationAndEmailNotificationList()
        {
            try
            {
                MyNotificationListLoader.IsRunning = true;
                MyNotificationListLoader.IsVisible = true;
                String queryParamsString = string.Empty;
                if (_typevalue == "Notification")
                {
                    // Queries sqlite_master to learn whether the NotificationModel table exists
                    // before reading from it.
                    var count = await _connection.ExecuteScalarAsync<int>("SELECT count(*) FROM sqlite_master WHERE type='table' AND name='NotificationModel';");
                    if (count == 0)
                    {
                        //Table does not exist hence create new table only once :)
                        await _connection.CreateTableAsync<NotificationModel>();
                    }
                    else
                    { 
                        _NotifiationModelList = await GetItemsAsync();
                    }
                    // The customer filter is passed as a query fragment; with no stored customerId
                    // it sends "0".
                    IEnumerable<NotificationListModel> notifications = await _chatBusiness.GetNotificationList(_username, _apiKey, "&customerId=" + _customerId);
                    this._notificationListModel = notifications.ToList();
                    // Rows are shown newest first by MessageDateTime.
                    this.MyNotificationList.ItemsSource = this._notificationListModel.OrderByDescending(c => c.MessageDateTime);
                    if (_NotifiationModelList != null)
                    {
                        // The unread badge count is the number of server notifications with IsNew
                        // set; it is stored as an int here but as the string "0" below, so readers
                        // of this property get either type.
                        Application.Current.Properties["NotificationCount"] = this._notificationListModel.Where(p => p.IsNew).Count();
                    }
                    else
                    {
                        // Reached on the first run, when the table was only just created and no
                        // local rows were read.
                        Application.Current.Properties["NotificationCount"] = "0";
                    }
                    if (isfromDevice == true)
                    {
                            // Only notifications carrying a URL open the details page.
                            if (!string.IsNullOrEmpty(_notificationModel.URL))
                            {
                                await this.Navigation.PushAsync(new ShowNotificationDetailsPage(_notificationModel));
                            }
                            // Cleared so that later reloads, such as switching back to this tab,
                            // do not open the same notification again.
                            isfromDevice = false;
                    }
                    if (_notificationListModel.Count() == 0)
                    {
                        noRecordsMessage.IsVisible = true;
                    }
                }
                else if (_typevalue == "Email/Text Notification")
                {
                    _emailNotificationListModel = new List<EmailNotificationListModel>();
                    // Builds the paging query from the current page, page size and search text;
                    // _pageNo is not reset here, so switching tabs reloads the page last viewed.
                    queryParamsString = "&customerId=" + _customerId + "&limit=" + _pageLimit.ToString() + "&page=" + _pageNo.ToString() + "&searchName=" + _searchString;
                    _emailNotificationListModel = (await _chatBusiness.GetEmailNotificationList(_username, _apiKey, queryParamsString)).ToList();
                    if (_emailNotificationListModel.Count() == 0)
                    {
                        loadNext.IsVisible = false;
                        loadPrev.IsVisible = false;
                        this.stackPrevNext.IsVisible = false;
                        noRecordsMessage.IsVisible = true;
                    }
                    else
                    {
                        // The total shown in the range label comes from the first row's
                        // EmailNotificationCount.
                        _totalCount = _emailNotificationListModel.FirstOrDefault().EmailNotificationCount;
                        this.stackPrevNext.IsVisible = true;
                        // Range label, start = (page-1)*limit+1 and end = limit*page-(limit-rows);
                        // for page 2, limit 10 and 7 rows with total 17 it reads "11 - 17 of 17".
                        totalrecordsset.Text = ((_pageNo - 1) * _pageLimit + 1).ToString() + " - " + ((_pageLimit * _pageNo) - (_pageLimit - _emailNotificationListModel.Count())).ToString() + " of " + _totalCount;
                        // A full page implies there may be more rows, so Next is offered; a short
                        // page after page 1 offers only Prev.
                        if (_emailNotificationListModel.Count() >= _pageLimit)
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
                    this.EmailNotificationList.ItemsSource = _emailNotificationListModel;
                }
                MyNotificationListLoader.IsRunning = false;
                MyNotificationListLoader.IsVisible = false;
            }
            catch (System.Exception ex)
            {
                string str = ex.Message;
            }
        }

        /// <summary>
        /// Selects the app-notification tab: swaps the selected and unselected colours, shows its
        /// list, hides the email list and reloads.
        /// </summary>
        private void btnNotification_Clicked(object sender, EventArgs e)
        {
            try
            {
                object value;
                Application.Current.Resources.TryGetValue("SlotButtonBackgroundColor", out value);
                object value2;
                Application.Current.Resources.TryGetValue("SlotButtonTextColor", out value2);
                object value1;
                Application.Current.Resources.TryGetValue("SelectedSlotButtonBackgroundColor", out value1);
                object value3;
                Application.Current.Resources.TryGetValue("SelectedSlotButtonTextColor", out value3);

                frmEmailNoti.BackgroundColor = (Color)value;
                lblEmailNoti.TextColor = (Color)value2;
                frmNotifications.BackgroundColor = (Color)value1;
                lblNotification.TextColor = (Color)value3;
                _typevalue = lblNotification.Text;
                this.slMyNotificationList.IsVisible = true;
                this.slEmailNotification.IsVisible = false;
                GetNotificationAndEmailNotificationList();
            }

            catch (System.Exception ex)
            {
                String str = ex.Message;
            }
        }

        /// <summary>
        /// Mirror of btnNotification_Clicked for the email/text tab; the label text becomes
        /// _typevalue, which selects the email branch of the loader.
        /// </summary>
        private void btnEmailNoti_Clicked(object sender, EventArgs e)
        {
            object value;
            Application.Current.Resources.TryGetValue("SlotButtonBackgroundColor", out value);
            object value2;
            Application.Current.Resources.TryGetValue("SlotButtonTextColor", out value2);
            object value1;
            Application.Current.Resources.TryGetValue("SelectedSlotButtonBackgroundColor", out value1);
            object value3;
            Application.Current.Resources.TryGetValue("SelectedSlotButtonTextColor", out value3);
            frmNotifications.BackgroundColor = (Color)value;
            lblNotification.TextColor = (Color)value2;
            frmEmailNoti.BackgroundColor = (Color)value1;
            lblEmailNoti.TextColor = (Color)value3;

             _typevalue = lblEmailNoti.Text;
            this.slMyNotificationList.IsVisible = false;
            this.slEmailNotification.IsVisible = true;
            GetNotificationAndEmailNotificationList();
        }
        /// <summary>
        /// Reads the stored notifications matching the current customer and provider ids, newest
        /// MessageDate first.
        /// </summary>
        public Task<List<NotificationModel>> GetItemsAsync()
        {
            return _connection.Table<NotificationModel>().Where(i => i.CustomerId == _customerId && i.ProviderId == _providerId).OrderByDescending(i => i.MessageDate).ToListAsync();
        }

        private async Task DeleteOLDNotifications()
        {
            // MessageDate is compared as text, so the cutoff is formatted yyyy-MM-dd to match how
            // rows are compared.
            var cutoffDate = DateTime.Now.AddDays(-120).ToString("yyyy-MM-dd");
            // Selects rows whose MessageDate equals the day exactly 120 days before today; the
            // delete runs only when at least one is found.
            var oldNotifications = await _connection.Table<NotificationModel>().Where(i => i.MessageDate == cutoffDate).ToListAsync();
            if (oldNotifications.Count() > 0)
                {
                    await _connection.Table<NotificationModel>().Where(i => i.MessageDate == cutoffDate).DeleteAsync();
                }
        }
        /// <summary>
        /// Refreshes the app list when a new notification arrives while the page exists.
        /// </summary>
        public async void AddMessage(NotificationListModel newNotification)
        {
            // Runs on the UI thread because it reassigns ItemsSource and the list must be updated
            // there.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Notifications without a URL do not trigger a refresh.
                if (!string.IsNullOrEmpty(newNotification.URL))
                {
                    IEnumerable<NotificationListModel> notifications = await _chatBusiness.GetNotificationList(_username, _apiKey, "&customerId=" + _customerId);
                    this._notificationListModel = notifications.ToList();
                    Application.Current.Properties["NotificationCount"] = this._notificationListModel.Where(p => p.IsNew).Count();
                    this.MyNotificationList.ItemsSource = this._notificationListModel.OrderByDescending(c => c.MessageDateTime);
                }
            });
        }
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The tapped element is the row's StackLayout, whose BindingContext is the bound
            // NotificationListModel.
            var data = (NotificationListModel)((StackLayout)sender).BindingContext;
            if (!string.IsNullOrEmpty(data.URL))
            {
                await this.Navigation.PushAsync(new ShowNotificationDetailsPage(data));
            }
        }

        /// <summary>
        /// Fetches the page held in _pageNo after Next or Prev has changed it, then rebuilds the
        /// range label and buttons.
        /// </summary>
        private async void GetMoreEmailNotificationList()
        {
            try
            {
                String queryParamsString = string.Empty;
                MyNotificationListLoader.IsRunning = true;
                MyNotificationListLoader.IsVisible = true;
                queryParamsString = "&customerId=" + _customerId + "&limit=" + _pageLimit.ToString() + "&page=" + _pageNo.ToString() +  "&searchName=" + _searchString;
                _emailNotificationListModel = new List<EmailNotificationListModel>();
                _emailNotificationListModel = (await _chatBusiness.GetEmailNotificationList(_username, _apiKey, queryParamsString)).ToList();
                if (_emailNotificationListModel.Count() == 0)
                {
                    // An empty page means Next went past the end, so the counter steps back to the
                    // last page and the list keeps its previous rows.
                    _pageNo--;
                    if (_pageNo > 1)
                    {
                        loadPrev.IsVisible = true;
                        loadNext.IsVisible = false;
                        this.stackPrevNext.IsVisible = true;
                        // The label is rebuilt using the row count of the empty fetch, which is
                        // zero.
                        totalrecordsset.Text = ((_pageNo - 1) * _pageLimit + 1).ToString() + " - " + ((_pageLimit * _pageNo) - (_pageLimit - _emailNotificationListModel.Count())).ToString() + " of " + _totalCount;

                    }
                    else
                    {
                        loadNext.IsVisible = false;
                        loadPrev.IsVisible = false;
                        this.stackPrevNext.IsVisible = false;
                    }
                }
                else
                {
                        this.EmailNotificationList.ItemsSource = _emailNotificationListModel;
                        // Scrolls back to the first row so a new page starts at its top.
                        var item = this.EmailNotificationList.ItemsSource.Cast<object>().FirstOrDefault();
                        this.EmailNotificationList.ScrollTo(item,ScrollToPosition.Start, true);
                        this.stackPrevNext.IsVisible = true;
                        _totalCount = _emailNotificationListModel.FirstOrDefault().EmailNotificationCount;
                        totalrecordsset.Text = ((_pageNo - 1) * _pageLimit + 1).ToString() + " - " + ((_pageLimit * _pageNo) - (_pageLimit - _emailNotificationListModel.Count())).ToString() + " of " + _totalCount;

                    // Unlike the first load, this path also decides Prev: it is shown whenever the
                    // page is past 1.
                    if (_emailNotificationListModel.Count() >= _pageLimit)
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
                MyNotificationListLoader.IsRunning = false;
                MyNotificationListLoader.IsVisible = false;
            }
            catch (System.Exception ex)
            {
                String str = ex.Message;
            }
        }

        private void loadNext_Clicked(object sender, EventArgs e)
        {
            // Incremented without an upper bound; GetMoreEmailNotificationList undoes it when the
            // new page comes back empty.
            _pageNo++;
            GetMoreEmailNotificationList();
        }

        private void loadPrev_Clicked(object sender, EventArgs e)
        {
            // Keeps _pageNo at 1 or above; on page 1 the same page is fetched again.
            if (_pageNo > 1)
            {
                _pageNo--;
            }
            GetMoreEmailNotificationList();
        }

        private async void EmailNotificationList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                if (e.SelectedItem != null)
                {
                    EmailNotificationListModel item = e.SelectedItem as EmailNotificationListModel;
                    // The popup gets its IChatBusiness from App.Resolve rather than from this
                    // page's field.
                    await Navigation.PushAsync(new BaseXamarinApp.Views.PopUp.EmailNotificationPopup(item.LogId, App.Resolve<Business.IChatBusiness>()));
                    // Clearing the selection lets the same row be tapped again; the resulting null
                    // selection event is ignored by the check above.
                    EmailNotificationList.SelectedItem = null;
                }
            }
            catch (System.Exception ex)
            {
                String str = ex.Message;
            }
        }

        private List<EmailNotificationListModel> _emailNotificationListModel;
        /// <summary>
        /// Connection from the platform ISQLiteDB service, shared by the table check, reads and
        /// deletes above.
        /// </summary>
        private SQLite.SQLiteAsyncConnection _connection = DependencyService.Get<ISQLiteDB>().GetConnection();

        /// <summary>
        /// Returning true consumes the hardware back press; navigation happens inside instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
         // When the menu flag is set, back goes to a new dashboard page instead of popping; both
         // branches leave the flag true.
         if(Sidebar.MenuPage.isBack)
            {
                Navigation.PushAsync(new DashboardNewPage(App.Resolve<IDashboardBusiness>()));
                Sidebar.MenuPage.isBack = true;
            }
            else
            {
                Navigation.PopAsync();
                Sidebar.MenuPage.isBack = true;
            }
            return true;
        }
    }


}
