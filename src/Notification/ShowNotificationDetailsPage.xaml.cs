/*
 * Shows a notification's linked web page in a web view, opens native list pages when the page
 * sends a keyword, and marks the notification as read on the server once a load finishes. The
 * constructor reads the session values from the application properties and sets the web view's
 * source. OnAppearing registers the keyword callback. The navigating and navigated handlers toggle
 * the loading indicators and send the read status. The back and forward buttons move through the
 * web history before the page itself is left.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using BaseXamarinApp.Business;
using BaseXamarinApp.Custom;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.Appointment;
using BaseXamarinApp.Views.Class;
using BaseXamarinApp.Views.GiftCard;
using BaseXamarinApp.Views.Membership;
using BaseXamarinApp.Views.Package;
using BaseXamarinApp.Views.Product;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Notification
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShowNotificationDetailsPage : ContentPage
    {
        SQLiteAsyncConnection _connection = DependencyService.Get<ISQLiteDB>().GetConnection();
        private NotificationListModel _notificationShowModel;
        public string _username;
        public string _apiKey;
        public string _providerId;
        public string _customerId;
        private readonly IChatBusiness _chatBusiness;
        public ShowNotificationDetailsPage(NotificationListModel notificationModel)
        {
            _chatBusiness = App.Resolve<IChatBusiness>();
            // Each of these four property keys must already be set before the page is built,
            // because the dictionary indexer throws KeyNotFoundException for a missing key.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _notificationShowModel = notificationModel;
            InitializeComponent();
            // Going through Uri makes a null or non-absolute URL throw here, before the web view
            // gets its source.
            Uri uri = new Uri(notificationModel.URL);
            wvUrl.Source = uri.ToString();
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // The progress bar is awaited to 0.9 over 900 ms, so the callback below is registered
            // only after the animation ends.
            await progress.ProgressTo(0.9, 900, Easing.SpringIn);
            // The callback is posted to the main thread so that the page push runs on the UI
            // thread.
            wvUrl.RegisterAction(data => Device.BeginInvokeOnMainThread(async () =>
            {
                // Matching ignores case, so "Class" and "CLASS" both open the class list, and any
                // unlisted keyword does nothing.
                switch (data.ToLower())
                {
                    case "appointment":
                        await Navigation.PushAsync(new AppointmentListPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>()));
                        break;
                    case "class":
                        await Navigation.PushAsync(new ClassListPage(App.Resolve<IClassBusiness>(), App.Resolve<ICartBusiness>()));
                        break;
                    case "membership":
                        await Navigation.PushAsync(new MembershipListPage(App.Resolve<IMembershipBusiness>(), App.Resolve<ICartBusiness>()));
                        break;
                    case "product":
                        await Navigation.PushAsync(new ProductListPage(App.Resolve<IProductBusiness>(), App.Resolve<ICartBusiness>()));
                        break;
                    // The package and gift card pages are built without the cart business.
                    case "package":
                        await Navigation.PushAsync(new PackageListPage(App.Resolve<IPackageBusiness>()));
                        break;
                    case "giftcard":
                        await Navigation.PushAsync(new GIftCardListPage(App.Resolve<IGiftCardBusiness>()));
                        break;
                }
            }));
        }
        void OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            progress.IsVisible = true;
            notificationLoader.IsRunning = true;
            notificationLoader.IsVisible = true;
        }
        async void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            progress.IsVisible = false;
            notificationLoader.IsRunning = false;
            notificationLoader.IsVisible = false;
            // This runs after every completed load, including back and forward moves inside the
            // web view. With customer 42 and page 7, the query suffix is
            // "&customerId=42&pageId=7".
            await _chatBusiness.SetNotificationReadStatus(_username, _apiKey, "&customerId=" + _customerId + "&pageId=" + _notificationShowModel.NotificationPageId);
        }
        private async void OnBackButtonClicked(object sender, EventArgs e)
        {
            // Back first steps through the web history and pops the page only when none is left.
            if (wvUrl.CanGoBack)
            {
                wvUrl.GoBack();
            }
            else
            {
                await Navigation.PopAsync();
            }
        }

        private void OnForwardButtonClicked(object sender, EventArgs e)
        {
            // With no forward history the button does nothing.
            if (wvUrl.CanGoForward)
            {
                wvUrl.GoForward();
            }
        }
    }
}
