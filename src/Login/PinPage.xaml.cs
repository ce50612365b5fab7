using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using Newtonsoft.Json;
using Plugin.LatestVersion;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Login
{
    /// <summary>
    /// Using Xamarin Forms.
    /// This is the main Page for the Pin.
    /// </summary>

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PinPage : ContentPage
    {
        public NavigationPage NavigationPage { get; private set; }

        /// <summary>
        /// Function that check if the pin is valid or not.
        /// </summary>
        public Func<IList<char>, bool> ValidatorFunc { get; }

        public string Pin
        {
            get { return (string)GetValue(PinProperty); }
            set { SetValue(PinProperty, value); }
        }

        private readonly IMyAccountBusiness _myAccountBusiness;
        private readonly ILoginBusiness _loginBusiness;
        private readonly BaseXamarinApp.Business.IFeatureListBusiness _featureListBusiness;
        /// <summary>
        /// The connection is obtained when the page is constructed, before InitializeComponent
        /// runs.
        /// </summary>
        private SQLite.SQLiteAsyncConnection _connection = DependencyService.Get<ISQLiteDB>().GetConnection();
        private AppStylesModel _stylesModel;
        private NotificationListModel _notification;
        private string _chatId;
        private string _username;
        private string _apiKey;

        /// <summary>
        /// Constructor that assigns the event handler of all control which
        /// needs to have events.
        /// </summary>

        public PinPage(ILoginBusiness loginBusiness, IFeatureListBusiness featureListBusiness,
            NotificationListModel notification = null, string chatId = null, BaseXamarinApp.Business.IMyAccountBusiness myAccountBusiness = null)
        {
            _myAccountBusiness = myAccountBusiness;
            _loginBusiness = loginBusiness;
            _featureListBusiness = featureListBusiness;
            _notification = notification;
            _chatId = chatId;
            InitializeComponent();

            // Starts with an empty string rather than null so that the PIN can be appended to
            // without a null check.
            Pin = string.Empty;

            if (Application.Current.Properties.ContainsKey("backgroundLoginImageSource"))
            {
                // The stored value is treated as a file path or URI string and is converted
                // through ImageSource's implicit conversion from string.
                bgImage.Source = (ImageSource)Application.Current.Properties["backgroundLoginImageSource"].ToString();
            }
            // Register our event handlers
            pinOne.TextChanged += PinOne_TextChanged;
            pinTwo.TextChanged += PinTwo_TextChanged;
            pinThree.TextChanged += PinThree_TextChanged;
            pinFour.TextChanged += PinFour_TextChanged;
            BtnOK.Clicked += BtnOK_Clicked;
            // The first box has no backspace handler, because there is no earlier box to move back
            // to.
            pinTwo.OnBackspace += PinTwo_OnBackspace;
            pinThree.OnBackspace += PinThree_OnBackspace;
            pinFour.OnBackspace += PinFour_OnBackspace;
        }
        /// <summary>
        /// Runs on every appearance. GetModules, SaveNotification and GetDeviceInformation are
        /// async void and are not awaited, so they run concurrently and their order of completion
        /// is not fixed.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            GetAppStyles();
            var pinOneEntry = this.FindByName<Entry>("pinOne");
            pinOneEntry.Focus();
            GetModules();
            SaveNotification();
            GetDeviceInformation();
        }

        /// <summary>
        /// Prompts for a store update when the installed version is lower than the store version,
        /// and runs this check again after returning from the store until the installed version is
        /// no longer lower.
        /// </summary>
        private void getAppLatestVersion()
        {
            try
            {
                // Any exception thrown inside this lambda surfaces on the returned task, which is
                // not awaited, so the catch below never sees it.
                Device.InvokeOnMainThreadAsync(async () =>
                {
                    var installedVersionNumber = CrossLatestVersion.Current.InstalledVersionNumber.Replace("Alpha ","");
                    var latestVersionNumber = (await CrossLatestVersion.Current.GetLatestVersionNumber()).Replace("Alpha ", "");
                    // Compared part by part as versions, so "1.10" counts as higher than "1.9".
                    if (!(new Version(installedVersionNumber) >= new Version(latestVersionNumber)))
                    {
                        await DisplayAlert("New Version", "There is a new version available and it will be updated now.", "OK");
                        await CrossLatestVersion.Current.OpenAppInStore();
                        // Reads both versions again after the store has been opened. If the
                        // installed version is still lower, the method calls itself and the alert
                        // is shown again.
                        installedVersionNumber = CrossLatestVersion.Current.InstalledVersionNumber.Replace("Alpha ", "");
                        latestVersionNumber = (await CrossLatestVersion.Current.GetLatestVersionNumber()).Replace("Alpha ", "");
                        if (!(new Version(installedVersionNumber) >= new Version(latestVersionNumber)))
                        {
                            getAppLatestVersion();
                        }
                    }
                });
            }
            catch (Exception e)
            {
                var message = e.Message;
            }
        }

        /// <summary>
        /// Sends the device, app-version and login details to the backend once per appearance. It
        /// runs fire-and-forget from OnAppearing, and every failure is swallowed by the catch.
        /// </summary>
        private async void GetDeviceInformation()
        {
            try
            {
                // The 600 ms wait comes before the second focus call below, so pinOne is focused
                // once more after the page has had time to settle.
                await Task.Delay(600);
                var pinOneEntry = this.FindByName<Entry>("pinOne");
                pinOneEntry.Focus();

                //get device data
                var username = Application.Current.Properties["CustomerName"].ToString();
                _username = username;
                var apiKey = Application.Current.Properties["apiKey"].ToString();
                _apiKey = apiKey;

                string model = Xamarin.Essentials.DeviceInfo.Model;
                string manufacturer = Xamarin.Essentials.DeviceInfo.Manufacturer;
                string deviceName = Xamarin.Essentials.DeviceInfo.Name;
                string versionString = Xamarin.Essentials.DeviceInfo.VersionString;
                string platform = Xamarin.Essentials.DeviceInfo.Platform.ToString();
                string deviceType = Xamarin.Essentials.DeviceInfo.Idiom.ToString();


                var deviceId = Xamarin.Essentials.DeviceInfo.DeviceType;
                // Checks if you run the app for the first time
                var isFirstLaunchEver = Xamarin.Essentials.VersionTracking.IsFirstLaunchEver;
                // Checks if you run the app on a new version for the first time
                var isFirstLaunchForCurrentVersion = Xamarin.Essentials.VersionTracking.IsFirstLaunchForCurrentVersion;
                // Checks if you run the app on a new build for the first time
                var isFirstLaunchForCurrentBuild = Xamarin.Essentials.VersionTracking.IsFirstLaunchForCurrentBuild;
                // Gets the current app version i.e 1.1.0
                var currentVersion = Xamarin.Essentials.VersionTracking.CurrentVersion;
                // Gets the current app build i.e 2
                var currentBuild = Xamarin.Essentials.VersionTracking.CurrentBuild;
                // Gets the app's previous version
                var previousVersion = Xamarin.Essentials.VersionTracking.PreviousVersion;
                // Gets the app's previous build
                var previousBuild = Xamarin.Essentials.VersionTracking.PreviousBuild;
                // Gets the version number on which the user first installed and launched your app
                var firstInstalledVersion = Xamarin.Essentials.VersionTracking.FirstInstalledVersion;
                // Gets the build number on which the user first installed and launched your app
                var firstInstalledBuild = Xamarin.Essentials.VersionTracking.FirstInstalledBuild;
                // Gets all of the versions that have been installed on this device
                var versionHistory = Xamarin.Essentials.VersionTracking.VersionHistory;
                // Gets all of the builds that have been installed on this device
                var buildHistory = Xamarin.Essentials.VersionTracking.BuildHistory;
                // Gets the app’s name
                var name = Xamarin.Essentials.AppInfo.Name;
                // Gets your app's package or bundle identifier, i.e. com.microsoft.testapp
                var packageId = Xamarin.Essentials.AppInfo.PackageName;
                // Gets your app's build number i.e. 33 that is used to determine app updates. This value is an integer on Android and a string on iOS and the UWP
                var build = Xamarin.Essentials.AppInfo.BuildString;

                DeviceInformationModel model1 = new DeviceInformationModel();
                model1.requestType = "setCustomerAppLoggedInInfo";
                model1.deviceName = deviceName.ToString();
                model1.deviceType = deviceType;
                model1.platform = platform;
                model1.deviceVersion = versionString.ToString();
                // appVersion carries the current version, not the one the app was first installed
                // at. It becomes an empty string only when no version is known.
                model1.appVersion = currentVersion == null ? "" : currentVersion.ToString();
                // The login time is formatted in the device's current culture and local time zone.
                model1.loginDateTime = DateTime.Now.ToString();
                // Platform.ToString() returns "Android" on Android. Any other platform reads
                // "IOSId", so that key must exist there or the indexer throws and nothing is sent.
                if (model1.platform == "Android")
                {
                    model1.deviceId = Application.Current.Properties["androidID"].ToString();
                }
                else
                {
                    model1.deviceId = Application.Current.Properties["IOSId"].ToString();
                }
                model1.customerId = Application.Current.Properties["customerId"].ToString();
                model1.providerId = Application.Current.Properties["ProviderId"].ToString();
                model1.apiUsername = username == null ? "" : username;
                model1.apiKey = apiKey == null ? "" : apiKey;

                string json = JsonConvert.SerializeObject(model1);
                await _loginBusiness.SavetoDeviceInformation(json);
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
            
        }

        /// <summary>
        /// Stores the unread count as a string under "NotificationCount". It is "0" when the list
        /// is empty, and otherwise the number of items with IsNew set.
        /// </summary>
        private async void SaveNotification()
        {
            try
            {
            var customerId = Application.Current.Properties["customerId"].ToString();
            var providerId = Application.Current.Properties["ProviderId"].ToString();
            // An exception or a null result here ends in the catch below.
            IEnumerable<NotificationListModel> notifications = await _loginBusiness.GetNotificationList(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), "&customerId=" + customerId);
            if (notifications.Count() > 0)
            {
                Application.Current.Properties["NotificationCount"] = notifications.Where(x => x.IsNew).Count().ToString();
            }
            else
            {
                Application.Current.Properties["NotificationCount"] = "0";
            }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }

        /// <summary>
        /// For each known feature type, stores the title-cased singular name of the first matching
        /// feature, for example "appointment" with "group session" gives "Group Session". Types
        /// that are not in the list leave their earlier property value unchanged.
        /// </summary>
        private async void GetModules()
        {
            try
            {
            var username = Application.Current.Properties["CustomerName"].ToString();
            var apiKey = Application.Current.Properties["apiKey"].ToString();
            IEnumerable<FeatureListItemModel> featureList = await _featureListBusiness.GetModulesList(username, apiKey, "");

            // Uses a fixed en-US TextInfo so that title casing does not vary with the device
            // culture.
            var myTIInfo = new CultureInfo("en-US", false).TextInfo;
            // A feature whose Type is null makes ToLower throw, which ends the loop over types
            // early.
            if (featureList.Where(t => t.Type.ToLower() == "appointment").Any())
            {
                var dataAppointment = featureList.Where(t => t.Type.ToLower() == "appointment").FirstOrDefault();
                // ToTitleCase leaves words that are entirely upper case unchanged, so "VIP pass"
                // becomes "VIP Pass".
                Application.Current.Properties["AppointmentName"] = myTIInfo.ToTitleCase(dataAppointment.SingularName);
            }
            if (featureList.Where(t => t.Type.ToLower() == "class").Any())
            {
                var dataClass = featureList.Where(t => t.Type.ToLower() == "class").FirstOrDefault();
                Application.Current.Properties["ClassName"] = myTIInfo.ToTitleCase(dataClass.SingularName);
            }
            if (featureList.Where(t => t.Type.ToLower() == "product").Any())
            {
                var dataProduct = featureList.Where(t => t.Type.ToLower() == "product").FirstOrDefault();
                Application.Current.Properties["ProductName"] = myTIInfo.ToTitleCase(dataProduct.SingularName);
            }
            if (featureList.Where(t => t.Type.ToLower() == "package").Any())
            {
                var dataPackage = featureList.Where(t => t.Type.ToLower() == "package").FirstOrDefault();
                Application.Current.Properties["PackageName"] = myTIInfo.ToTitleCase(dataPackage.SingularName);
            }
            if (featureList.Where(t => t.Type.ToLower() == "membership").Any())
            {
                var dataMembership = featureList.Where(t => t.Type.ToLower() == "membership").FirstOrDefault();
                Application.Current.Properties["MembershipName"] = myTIInfo.ToTitleCase(dataMembership.SingularName);
            }
            if (featureList.Where(t => t.Type.ToLower() == "giftcard").Any())
            {
                var dataGiftcard = featureList.Where(t => t.Type.ToLower() == "giftcard").FirstOrDefault();
                Application.Current.Properties["GiftcardName"] = myTIInfo.ToTitleCase(dataGiftcard.SingularName);
            }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }
    }
}
