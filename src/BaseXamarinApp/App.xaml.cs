/*
 * Sets up the application at launch and picks the first screen from values kept in
 * Application.Current.Properties. A stored apiKey and Pin lead to PinPage, no apiKey leads to
 * LoginPage, and an apiKey without a Pin leads to ConfirmPinPage. RegisterDependency must build
 * the static Unity Container before any Resolve call, because every page is handed business
 * objects pulled from it. A SQLite connection from DependencyService is used to create the
 * NotificationModel table when it is missing. While the app is in the background, OnSleep checks
 * once a minute and swaps MainPage back to PinPage after enough idle time, and OnResume stops
 * those checks from acting.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Repository;
using BaseXamarinApp.Views;
using BaseXamarinApp.Views.Login;
using BaseXamarinApp.Views.Notification;
using BaseXamarinApp.Views.Sidebar;
using Plugin.LatestVersion;
using Rg.Plugins.Popup.Services;
using SQLite;
using Unity;
using Unity.ServiceLocation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp
{
    public partial class App : Xamarin.Forms.Application
    {
        /// <summary>
        /// Fetched once per App instance from the platform's ISQLiteDB implementation;
        /// CreateNotificationTableIfNotExist runs its schema check on this connection.
        /// </summary>
        SQLiteAsyncConnection _connection = DependencyService.Get<ISQLiteDB>().GetConnection();
        public static byte[] CroppedImage;
        public static string DefaultImageId = "default_image";
        public static string ImageIdToSave = null;
        /// <summary>
        /// Null until RegisterDependency runs in the constructor; Resolve and the
        /// CommonServiceLocator provider both read from it.
        /// </summary>
        public static UnityContainer Container { get; set; }
        public NavigationPage NavigationPage { get; private set; }
        Stopwatch stopWatch = new Stopwatch();
        NotificationListModel _model;
        /// <summary>
        /// _model and _chatId keep the launch arguments so that a PinPage rebuilt after an idle
        /// timeout in OnSleep gets the same notification and chat values as the first one.
        /// </summary>
        string _chatId = null;
        /// <summary>
        /// Compared in OnSleep with the value onUserInteraction returns; a value of 10 or more
        /// triggers the PIN lock.
        /// </summary>
        const int defaultTimespan = 10;
        /// <summary>
        /// Set by OnSleep and cleared by OnResume; the repeating timer reads it on each tick, so
        /// ticks while the app is in front do nothing.
        /// </summary>
        public bool isappinBackground = false;
        public static MenuPage menuPage = null;
        public App(NotificationListModel model = null, string chatId = null)
        {
            this.InitializeComponent();
            try
            {
                VersionTracking.Track();
                this._model = model;
                this._chatId = chatId;
                // Must run before any Resolve call below, since Resolve reads the static Container
                // that this method creates.
                RegisterDependency();
                SetCultureToUSEnglish();
                // ProviderId is seeded from app configuration only when Properties has none, so a
                // value stored on an earlier run is kept.
                if (!App.Current.Properties.ContainsKey("ProviderId"))
                { Application.Current.Properties["ProviderId"] = PCLAppConfig.ConfigurationManager.AppSettings["ProviderId"]; }
                // A stored portal address (AppUrlPage's choice, or a former start's default) is
                // the one RestCommonService talks to.
                if (App.Current.Properties.ContainsKey("appurl"))
                { AppConfigs.AppUrl = App.Current.Properties["appurl"].ToString(); }
                // This is an async void call, so the table check is started but not awaited, and
                // page selection below goes on while it runs.
                CreateNotificationTableIfNotExist();
                // A stored apiKey and Pin mean an earlier sign-in with a PIN set: UserLoggedIn is
                // reset to "False" and the user must pass the PIN page first.
                if (App.Current.Properties.ContainsKey("apiKey") && App.Current.Properties.ContainsKey("Pin"))
                {
                    App.Current.Properties["UserLoggedIn"] = "False";
                    MainPage = new NavigationPage(new PinPage(Resolve<ILoginBusiness>(), Resolve<IFeatureListBusiness>(), model, chatId, Resolve<IMyAccountBusiness>()));
                }
                else if (!App.Current.Properties.ContainsKey("apiKey"))
                {
                    // On a first sign-in with no portal stored, the default address is written
                    // both to Properties and to AppConfigs, so later starts load it at the appurl
                    // check above.
                    if (!App.Current.Properties.ContainsKey("appurl"))
                    {
                        App.Current.Properties["appurl"] = "https://www.portal.example";
                        AppConfigs.AppUrl = "https://www.portal.example";
                    }
                    MainPage = new NavigationPage(new LoginPage(Resolve<ILoginBusiness>()));
                }
                else if (App.Current.Properties.ContainsKey("apiKey") && !App.Current.Properties.ContainsKey("Pin"))
                {                    
                    // An apiKey with no Pin means sign-in finished but no PIN was saved, so the
                    // user is sent to create one.
                    MainPage = new NavigationPage(new ConfirmPinPage(Resolve<IFeatureListBusiness>()));
                }
                else
                {
                    MainPage = new ContentPage();
                }
            }
            catch (Exception ex)
            {
                MainPage.DisplayAlert("Constructor", ex.StackTrace, "OK");
            }
        }
        /// <summary>
        /// Asks the store plugin on the main thread whether the installed build is current. If not,
        /// it shows an alert, opens the store page, and if the build is still old afterwards it
        /// calls itself again, repeating the alert until the check passes.
        /// </summary>
        private void getAppLatestVersion()
        {
            try
            {
                Device.InvokeOnMainThreadAsync(async () =>
                {
                    if (!(await CrossLatestVersion.Current.IsUsingLatestVersion()))
                    {
                        await Current.MainPage.DisplayAlert("New Version", "There is an updated version of this App available in the store. Please click ok to update. You will no longer be able to use the older version.", "OK");
                        await Launcher.OpenAsync(new System.Uri("https://store.example/app/id0000000000"));
                        if (!(await CrossLatestVersion.Current.IsUsingLatestVersion()))
                        {
                            getAppLatestVersion();
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                MainPage.DisplayAlert("getAppLatestVersion", ex.StackTrace, "OK");
            }
        }
        private void SetCultureToUSEnglish()
        {
            try
            {
                // Sets the default culture that threads use unless they set their own, so number
                // and date formatting follows en-US rather than the device locale.
                CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-US");
            }
            catch (Exception ex)
            {
                MainPage.DisplayAlert("SetCultureToUSEnglish", ex.StackTrace, "OK");
            }
        }

        private async void CreateNotificationTableIfNotExist()
        {
            try
            {
                // Counts sqlite_master rows for a table named NotificationModel; a count of 0
                // means the table is not there yet, so it is created.
                if (await _connection.ExecuteScalarAsync<int>("SELECT count(*)FROM sqlite_master WHERE type = 'table' AND name = 'NotificationModel'; ") == 0)
                {
                    await _connection.CreateTableAsync<NotificationModel>();
                }
            }
            catch (Exception ex)
            {
                await MainPage.DisplayAlert("CreateNotificationTableIfNotExist", ex.StackTrace, "OK");
            }
        }

        /// <summary>
        /// Pushes onto whichever MainPage is current; the NavigationPage roots set in the
        /// constructor and OnSleep support PushAsync. The null and false arguments are passed to
        /// ReceiveNotificationPage as given.
        /// </summary>
        public static void NavigateToReceiveNotificationPage()
        {
            try
            {
                Current.MainPage.Navigation.PushAsync(new ReceiveNotificationPage(Resolve<IChatBusiness>(), null, false));
            }
            catch (Exception ex)
            {
                Current.MainPage.DisplayAlert("NavigateToReceiveNotificationPage", ex.StackTrace, "OK");
            }
        }

        /// <summary>
        /// Each RegisterType maps an interface to its class with Unity's default transient
        /// lifetime, so every Resolve builds a new instance. The service locator is pointed at the
        /// same container, so code that uses CommonServiceLocator resolves the same mappings.
        /// </summary>
        void RegisterDependency()
        {
            Container = new UnityContainer();

            Container.RegisterType<IDorvevexRepository, DorvevexRepository>();
            Container.RegisterType<IClassBusiness, ClassBusiness>();
            Container.RegisterType<ILoginBusiness, LoginBusiness>();
            Container.RegisterType<IAppointmentBusiness, AppointmentBusiness>();
            Container.RegisterType<IProductBusiness, ProductBusiness>();
            Container.RegisterType<IMembershipBusiness, MembershipBusiness>();
            Container.RegisterType<IAppointmentLocationBusiness, AppointmentLocationBusiness>();
            Container.RegisterType<ICartBusiness, CartBusiness>();
            Container.RegisterType<IAddressBusiness, AddressBusiness>();
            Container.RegisterType<IFamilyMembersBusiness, FamilyMembersBusiness>();
            Container.RegisterType<IPaymentBusiness, PaymentBusiness>();
            Container.RegisterType<IFeatureListBusiness, FeatureListBusiness>();
            Container.RegisterType<IGiftCardBusiness, GiftCardBusiness>();
            Container.RegisterType<IPackageBusiness, PackageBusiness>();
            Container.RegisterType<IMyAccountBusiness, MyAccountBusiness>();
            Container.RegisterType<ICustomerBusiness, CustomerBusiness>();
            Container.RegisterType<IChatBusiness, ChatBusiness>();
            Container.RegisterType<IDashboardBusiness, DashboardBusiness>();
            Container.RegisterType<ICheckoutBusiness, CheckoutBusiness>();
            
            CommonServiceLocator.ServiceLocator.SetLocatorProvider(() => new UnityServiceLocator(Container));
        }

        /// <summary>
        /// When Unity cannot build T, shows the stack trace in an alert and returns null instead of
        /// throwing, so callers such as page constructors receive null.
        /// </summary>
        public static T Resolve<T>() where T : class
        {
            try
            {
                return Container.Resolve<T>();
            }
            catch (ResolutionFailedException exp)
            {
                Current.MainPage.DisplayAlert("Resolve", exp.StackTrace, "OK");
                return null;
            }
        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        /// <summary>
        /// Starts a one-minute timer; returning true keeps it repeating, and resuming does not stop
        /// it, only makes its ticks skip the idle check.
        /// </summary>
        protected override void OnSleep()
        {
            try
            {
                isappinBackground = true;
                Device.StartTimer(TimeSpan.FromMinutes(1), () =>
                {
                    if (isappinBackground)
                    {
                        if (DependencyService.Get<IidealTimeout>().onUserInteraction() >= defaultTimespan)
                        {
                            // Locks only when the visible page is not already a PinPage: either
                            // MainPage is neither a PinPage nor a NavigationPage, or the top of
                            // its navigation stack is not a PinPage. For example, a NavigationPage
                            // whose top page is LoginPage triggers the lock, while one whose top
                            // page is PinPage does not.
                            if (Application.Current.MainPage != null && ((!((Application.Current.MainPage) is PinPage) && !((Application.Current.MainPage) is NavigationPage)) || (Application.Current.MainPage.Navigation != null && Application.Current.MainPage.Navigation.NavigationStack != null && Application.Current.MainPage.Navigation.NavigationStack.Count > 0 && !((Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 1]) is PinPage))))
                            {
                                Device.InvokeOnMainThreadAsync(() =>
                                {
                                    // Replacing MainPage drops the whole current navigation stack;
                                    // the new PinPage gets the launch-time _model and _chatId.
                                    MainPage = new NavigationPage(new PinPage(Resolve<ILoginBusiness>(), Resolve<IFeatureListBusiness>(), _model, _chatId, Resolve<IMyAccountBusiness>()));
                                });
                            }
                        }
                    }
                    return true;
                });
            }
            catch (Exception ex)
            {
                MainPage.DisplayAlert("OnSleep", ex.StackTrace, "OK");
            }
        }

        protected override void OnResume()
        {
            try
            {
                // Clearing the flag makes every running OnSleep timer skip its check until the
                // next sleep; RestIdelTimeInteraction is then called on the platform service.
                isappinBackground = false;
                DependencyService.Get<IidealTimeout>().RestIdelTimeInteraction();
            }
            catch (Exception ex)
            {
                MainPage.DisplayAlert("OnResume", ex.StackTrace, "OK");
            }
        }
    }
}
