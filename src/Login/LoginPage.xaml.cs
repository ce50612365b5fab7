/*
 * Drives a login screen that first themes the whole app from a server style set, then signs the
 * user in and prepares shared session state before moving to a PIN page. The constructor starts
 * GetAppStyles and GetCustomerRegistrationDetails without awaiting them. It then restores a
 * remembered user name and password and wires the login button. Application.Current.Properties is
 * the shared store: styles, chat texts, credentials, customer ids, counts and flags are written
 * there and read back by later steps and other pages. A successful login stores the customer data,
 * updates remember-me storage, registers for push messages when needed, fetches notification,
 * location and cart data, posts device details and then navigates.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Login
{
    [DesignTimeVisible(false)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Business layer supplied by the caller. Every server call on this page goes through it:
        /// styles, terms, registration details, login, notifications, location, cart and device
        /// info.
        /// </summary>
        private readonly ILoginBusiness _loginBusiness;
        /// <summary>
        /// Last style set returned by the business layer. When it is null, GetAppStyles writes
        /// fallback properties only and leaves colour resources untouched.
        /// </summary>
        AppStylesModel _stylesModel;

        /// <summary>
        /// This model holds registration Information
        /// </summary>
        private AppCustomerRegistrationModel _appCustomerRegistrationModel;

        /// <summary>
        /// Password value actually sent to GetLoginData. It is either the typed text or its Base64
        /// form, chosen again on each login in BtnLogin_Clicked.
        /// </summary>
        string encryptNewPassword = string.Empty;
        /// <summary>
        /// These two are refilled from the stored CustomerName and apiKey properties each time
        /// GetDeviceInformation runs. They are sent as the API credentials inside the device
        /// record.
        /// </summary>
        private string _username;
        private string _apiKey;

        /// <summary>
        /// Login Page intialization
        /// </summary>
        /// <param name="loginBusiness"></param>
        public LoginPage(ILoginBusiness loginBusiness)
        {
            // Must be assigned before the two loaders below run, since both call into it straight
            // away.
            _loginBusiness = loginBusiness;
            // InitializeComponent creates the named controls that every later step touches:
            // bgImage, txtCustomerName, txtPassword, chkRemerme, loginLoader and stcSignUp. It
            // therefore has to come before them.
            InitializeComponent();
            // Neither loader is awaited. Each runs until its first server await and then returns,
            // so the constructor carries on while styles and registration details are still
            // loading. Their results are applied later, when the awaited calls complete.
            GetAppStyles();
            GetCustomerRegistrationDetails();
            // This is used to set the page's background image
            if (Application.Current.Properties.ContainsKey("backgroundLoginImageSource"))
            {
                // Shows the login background saved in an earlier session right away. Once
                // GetAppStyles gets its result, it replaces this source either with the new server
                // value or with the general background.
                bgImage.Source = Application.Current.Properties["backgroundLoginImageSource"].ToString();
            }
            // This is used to check if remember me was checked previously
            try
            {
                // Remember-me is restored only when both IsChecked and LoginUserName are stored
                // and IsChecked converts to true. If Convert.ToBoolean cannot read the value, it
                // throws and the empty catch below drops the error, leaving the fields blank.
                if ((Application.Current.Properties.ContainsKey("IsChecked")) &&
                (Application.Current.Properties.ContainsKey("LoginUserName")) &&
                (Application.Current.Properties["IsChecked"] != null) && (Application.Current.Properties["IsChecked"] != (object)string.Empty) && Convert.ToBoolean(Application.Current.Properties["IsChecked"]))
                {
                    // This user name was saved by the last remember-me login, from the server's
                    // CustomerName rather than from the typed text.
                    txtCustomerName.Text = Application.Current.Properties["LoginUserName"].ToString();
                    chkRemerme.IsChecked = Convert.ToBoolean(Application.Current.Properties["IsChecked"]);
                    // Not awaited, so the password field is filled slightly after the page is
                    // built, once secure storage answers.
                    LoadRememberedPassword();
                }
            }
            catch (Exception)
            {
            }
            // Every login attempt runs through this handler.
            btnLogin.Clicked += BtnLogin_Clicked;
        }

        /// <summary>
        /// Loads the remembered password from secure storage, moving any value kept in the app properties there
        /// </summary>
        private async void LoadRememberedPassword()
        {
            // Any failure from secure storage or from saving properties is caught and ignored, so
            // an unreadable password just leaves the field as it was.
            try
            {
                // Secure storage is read first. GetAsync yields null when nothing has been stored
                // under the key.
                string password = await SecureStorage.GetAsync("LoginUserPassword");
                if (Application.Current.Properties.ContainsKey("LoginUserPassword"))
                {
                    string storedPassword = Application.Current.Properties["LoginUserPassword"]?.ToString();
                    // The property value is used only when secure storage had nothing, so an
                    // existing secure value always wins. Example: secure "x" and property "y"
                    // gives "x", and "y" is discarded. Secure null and property "y" gives "y",
                    // which is also copied into secure storage.
                    if (password == null && !string.IsNullOrEmpty(storedPassword))
                    {
                        password = storedPassword;
                        await SecureStorage.SetAsync("LoginUserPassword", storedPassword);
                    }
                    // The property is removed whenever the key exists, even when it was empty or
                    // ignored. The removal is saved at once so the next launch does not read it
                    // again.
                    Application.Current.Properties.Remove("LoginUserPassword");
                    await Application.Current.SavePropertiesAsync();
                }
                // A null password leaves the field unchanged.
                if (password != null)
                {
                    txtPassword.Text = password;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs each time the page comes into view, including when a pushed page is popped back to
        /// it. It re-reads registration details so the sign-up link follows the latest server
        /// setting. It also hides the spinner that a successful login leaves behind and puts the
        /// cursor in the user name field.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            GetCustomerRegistrationDetails();
            loginLoader.IsVisible = false;
            txtCustomerName.Focus();
        }

        /// <summary>
        /// This method is used to get device information and post it to the API
        /// </summary>
        private async void GetDeviceInformation()
        {
            // Needs CustomerName, apiKey, customerId, ProviderId and the platform's device-id
            // property to be stored already. A missing key throws, and the catch below drops the
            // error, so no device record is sent.
            try
            {
                DeviceInformationModel deviceInformation = new DeviceInformationModel();
                string strDeviceInformation = string.Empty;
                // These are the properties that BtnLogin_Clicked writes shortly before starting
                // this method.
                _username = Xamarin.Forms.Application.Current.Properties["CustomerName"].ToString();
                _apiKey = Xamarin.Forms.Application.Current.Properties["apiKey"].ToString();

                string model = DeviceInfo.Model;
                string manufacturer = DeviceInfo.Manufacturer;
                string deviceName = DeviceInfo.Name;
                string version = DeviceInfo.VersionString;
                DevicePlatform platform = DeviceInfo.Platform;
                DeviceIdiom idiom = DeviceInfo.Idiom;
                DeviceType deviceType = DeviceInfo.DeviceType;

                bool isFirstLaunch = VersionTracking.IsFirstLaunchEver;
                bool isFirstLaunchForTheVersion = VersionTracking.IsFirstLaunchForCurrentVersion;
                bool isFirstLaunchForCurrentBuild = VersionTracking.IsFirstLaunchForCurrentBuild;
                string currentVersion = VersionTracking.CurrentVersion;
                string currentBuild = VersionTracking.CurrentBuild;
                string previousVersion = VersionTracking.PreviousVersion;
                string previousBuild = VersionTracking.PreviousBuild;
                string firstInstalledVersion = VersionTracking.FirstInstalledVersion;
                string firstInstalledBuild = VersionTracking.FirstInstalledBuild;
                IEnumerable<string> versionHistory = VersionTracking.VersionHistory;
                IEnumerable<string> buildHistory = VersionTracking.BuildHistory;

                string appName = AppInfo.Name;
                string appPackageName = AppInfo.PackageName;
                string appBuildString = AppInfo.BuildString;

                deviceInformation.requestType = "setCustomerAppLoggedInInfo";
                deviceInformation.deviceName = deviceName.ToString();
                // deviceType carries the idiom, for example Phone or Tablet. It is not
                // DeviceInfo.DeviceType, which separates physical devices from virtual ones.
                deviceInformation.deviceType = idiom.ToString();
                deviceInformation.platform = platform.ToString();
                deviceInformation.deviceVersion = version.ToString();
                // The version reported is the current version, not the first installed one; null
                // becomes an empty string.
                deviceInformation.appVersion = currentVersion == null ? "" : currentVersion;
                // Local device time, formatted with the current culture's default date and time
                // pattern.
                deviceInformation.loginDateTime = DateTime.Now.ToString();
                // DevicePlatform.ToString() gives the platform name, so only Android reads
                // androidID. Every other platform reads IOSId.
                if (deviceInformation.platform == "Android")
                {
                    deviceInformation.deviceId = Xamarin.Forms.Application.Current.Properties["androidID"].ToString();
                }
                else
                {
                    deviceInformation.deviceId = Xamarin.Forms.Application.Current.Properties["IOSId"].ToString();
                }
                // customerId and ProviderId are copied from the session properties as strings,
                // whatever type they were stored with.
                deviceInformation.customerId = Xamarin.Forms.Application.Current.Properties["customerId"].ToString();
                deviceInformation.providerId = Xamarin.Forms.Application.Current.Properties["ProviderId"].ToString();
                deviceInformation.apiUsername = _username;
                deviceInformation.apiKey = _apiKey;
                // Serialized with Newtonsoft.Json, using the model's property names as JSON keys.
                // The result is handed to the business layer as a single string.
                string json = JsonConvert.SerializeObject(deviceInformation);
                await _loginBusiness.SavetoDeviceInformation(json);
            }
            catch (System.Exception ex)
            {
                // A failure ends only this call. The message is kept in a local, and the login
                // flow that started this method is not told.
                string str = ex.Message;
            }

        }

        /// <summary>
        /// This method is used to get customer registration details and terms of service pased on it hide and show SignUp button in login page
        /// </summary>
        private async void GetCustomerRegistrationDetails()
        {
            // The terms and privacy texts are cached in the app properties only when non-empty. A
            // blank reply keeps any text cached earlier.
            string termsofService = await _loginBusiness.GetTermsofService();
            if (!(string.IsNullOrEmpty(termsofService)))
            {
                App.Current.Properties["TermsofService"] = termsofService;
            }
            string privacyPolicy = await _loginBusiness.GetPrivacyPolicy();
            if (!(string.IsNullOrEmpty(privacyPolicy)))
            {
                App.Current.Properties["PrivacyPolicy"] = privacyPolicy;
            }
            // Kept on the field so TapGestureRecognizerNewSignUp_Tapped can pass its
            // RequiredFields to the registration page.
            _appCustomerRegistrationModel = await _loginBusiness.CustomerRegistrationDetails();


            // When no model comes back, stcSignUp keeps whatever visibility it already had.
            if (_appCustomerRegistrationModel != null)
            {
                // OnlineRestriction false shows the sign-up link, and true hides it.
                if (!_appCustomerRegistrationModel.OnlineRestriction)
                {
                    stcSignUp.IsVisible = true;
                }
                else
                {
                    stcSignUp.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// This method is used to get App Styles
        /// </summary>
        private async void GetAppStyles()
        {
            // Any exception, whether from the service call or from any of the assignments, skips
            // the remaining assignments. The catch at the end then shows it in an alert.
            try
            {
                _stylesModel = await _loginBusiness.GetAppStyles();
                if (_stylesModel != null)
                {
                    // Each colour setting replaces its resource only when the server sent a
                    // non-empty hex string. Otherwise that resource is left as it is.
                    if (!string.IsNullOrEmpty(_stylesModel.mobileBackgroundColor))
                    {
                        // The page background colour is reused as the list separator colour.
                        App.Current.Resources["pagebackgroundColor"] = Color.FromHex(_stylesModel.mobileBackgroundColor.ToString());
                        App.Current.Resources["BoxViewListLineSeperatorColor"] = Color.FromHex(_stylesModel.mobileBackgroundColor.ToString());
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileDefaultFont))
                    {
                        // The default font setting is parsed as a hex colour and stored under
                        // defaultFont, like the other settings.
                        App.Current.Resources["defaultFont"] = Color.FromHex(_stylesModel.mobileDefaultFont);
                    }


                    // One menu colour feeds the shared menu key and both platform navigation bar
                    // keys. The menu font colour below does the same for the text keys.
                    if (!string.IsNullOrEmpty(_stylesModel.mobileMenuColor))
                    {
                        App.Current.Resources["NavMenuColor"] = Color.FromHex(_stylesModel.mobileMenuColor);
                        App.Current.Resources["iOSNavigationBarColor"] = Color.FromHex(_stylesModel.mobileMenuColor);
                        App.Current.Resources["AndroidNavigationBarColor"] = Color.FromHex(_stylesModel.mobileMenuColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileMenuFontColor))
                    {
                        App.Current.Resources["NavBarLabelTextColor"] = Color.FromHex(_stylesModel.mobileMenuFontColor);
                        App.Current.Resources["iOSNavigationBarTextColor"] = Color.FromHex(_stylesModel.mobileMenuFontColor);
                        App.Current.Resources["AndroidNavigationBarTextColor"] = Color.FromHex(_stylesModel.mobileMenuFontColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileHeaderBackground))
                    {
                        App.Current.Resources["DataGroupingColor"] = Color.FromHex(_stylesModel.mobileHeaderBackground);
                        App.Current.Resources["DataGroupBorderColor"] = Color.FromHex(_stylesModel.mobileHeaderBackground);
                    }

                    // Runs after the header background block. When both are sent,
                    // DataGroupBorderColor ends up with the content border colour. When only
                    // mobileHeaderBackground is sent, the border matches the header background.
                    if (!string.IsNullOrEmpty(_stylesModel.mobileHeaderContentBorderColor))
                    {
                        App.Current.Resources["DataGroupBorderColor"] = Color.FromHex(_stylesModel.mobileHeaderContentBorderColor);
                    }

                    // The header font colour is used for both group text and group icons.
                    if (!string.IsNullOrEmpty(_stylesModel.mobileHeaderFont))
                    {
                        App.Current.Resources["DataGroupTextColor"] = Color.FromHex(_stylesModel.mobileHeaderFont);
                        App.Current.Resources["DataGroupTextIconColor"] = Color.FromHex(_stylesModel.mobileHeaderFont);
                    }

                    // This colour goes to GridRowFirstColor, and
                    // mobileSubHeaderAlternateBackground further down goes to
                    // GridRowAlternateColor, so rows can alternate between the two.
                    if (!string.IsNullOrEmpty(_stylesModel.mobileSubHeaderBackground))
                    {
                        App.Current.Resources["GridRowFirstColor"] = Color.FromHex(_stylesModel.mobileSubHeaderBackground);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSubHeaderFont))
                    {
                        App.Current.Resources["DataGroupItemTextColor"] = Color.FromHex(_stylesModel.mobileSubHeaderFont);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileItemContentBorder))
                    {
                        App.Current.Resources["DataGroupItemFrameOutlineColor"] = Color.FromHex(_stylesModel.mobileItemContentBorder);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSubHeaderAlternateBackground))
                    {
                        App.Current.Resources["GridRowAlternateColor"] = Color.FromHex(_stylesModel.mobileSubHeaderAlternateBackground);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSubHeaderAlternateFont))
                    {
                        App.Current.Resources["DataGroupItemAlternateTextColor"] = Color.FromHex(_stylesModel.mobileSubHeaderAlternateFont);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileAlternateItemContentBorderColor))
                    {
                        App.Current.Resources["DataGroupItemFrameAlternateOutlineColor"] = Color.FromHex(_stylesModel.mobileAlternateItemContentBorderColor);
                    }

                    // The primary button colour also seeds the selected list item colour and the
                    // selected payment option colour.
                    if (!string.IsNullOrEmpty(_stylesModel.mobilePrimaryButton))
                    {
                        App.Current.Resources["PageThemePrimaryButonColor"] = Color.FromHex(_stylesModel.mobilePrimaryButton);
                        App.Current.Resources["ListItemSelectedColor"] = Color.FromHex(_stylesModel.mobilePrimaryButton);
                        App.Current.Resources["PaymentOptionsUserSelectedColor"] = Color.FromHex(_stylesModel.mobilePrimaryButton);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobilePrimaryButtonFont))
                    {
                        App.Current.Resources["PageThemePrimaryButonTextColor"] = Color.FromHex(_stylesModel.mobilePrimaryButtonFont);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobilePrimaryButtonBorderColor))
                    {
                        App.Current.Resources["PageThemePrimaryButtonFrameColor"] = Color.FromHex(_stylesModel.mobilePrimaryButtonBorderColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSecondaryButton))
                    {
                        App.Current.Resources["PageThemeSecondaryButtonColor"] = Color.FromHex(_stylesModel.mobileSecondaryButton);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSecondaryButtonFont))
                    {
                        App.Current.Resources["PageThemeSecondaryButtonTextColor"] = Color.FromHex(_stylesModel.mobileSecondaryButtonFont);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSecondaryButtonBorderColor))
                    {
                        App.Current.Resources["PageThemeSecondaryButtonFrameColor"] = Color.FromHex(_stylesModel.mobileSecondaryButtonBorderColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobilePriceFontColor))
                    {
                        App.Current.Resources["PriceColor"] = Color.FromHex(_stylesModel.mobilePriceFontColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileDangerFontColor))
                    {
                        App.Current.Resources["ValidationTextMsgColor"] = Color.FromHex(_stylesModel.mobileDangerFontColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSideMenuBackgroundColor))
                    {
                        App.Current.Resources["SideMenuColor"] = Color.FromHex(_stylesModel.mobileSideMenuBackgroundColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSideMenuFontColor))
                    {
                        App.Current.Resources["SideMenuTextColor"] = Color.FromHex(_stylesModel.mobileSideMenuFontColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileCancelButtonColor))
                    {
                        App.Current.Resources["CancelButtonColor"] = Color.FromHex(_stylesModel.mobileCancelButtonColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileCancelButtonFontColor))
                    {
                        App.Current.Resources["CancelFontColor"] = Color.FromHex(_stylesModel.mobileCancelButtonFontColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileDefaultFrameOutlineColor))
                    {
                        App.Current.Resources["DefaultFrameOutlineColor"] = Color.FromHex(_stylesModel.mobileDefaultFrameOutlineColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileDefaultBorderColor))
                    {
                        App.Current.Resources["DefaultOutlineColor"] = Color.FromHex(_stylesModel.mobileDefaultBorderColor);
                    }

                    // When present, this replaces the ListItemSelectedColor set from
                    // mobilePrimaryButton above, so the more specific setting wins.
                    if (!string.IsNullOrEmpty(_stylesModel.mobileUserSelectedListItemColor))
                    {
                        App.Current.Resources["ListItemSelectedColor"] = Color.FromHex(_stylesModel.mobileUserSelectedListItemColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSearchBarBackgroundColor))
                    {
                        App.Current.Resources["SearchBarColor"] = Color.FromHex(_stylesModel.mobileSearchBarBackgroundColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSearchBarTextColor))
                    {
                        App.Current.Resources["SearchBarTextColor"] = Color.FromHex(_stylesModel.mobileSearchBarTextColor);
                    }

                    // The calendar and slot settings below each map onto a single resource key,
                    // with no fallback when missing.
                    if (!string.IsNullOrEmpty(_stylesModel.mobileCalendarNADateTextColor))
                    {
                        App.Current.Resources["CalendarNADateTextColor"] = Color.FromHex(_stylesModel.mobileCalendarNADateTextColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileCalendarNADisplayTextColor))
                    {
                        App.Current.Resources["CalendarNADisplayTextColor"] = Color.FromHex(_stylesModel.mobileCalendarNADisplayTextColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileDatesBackgroundColorOutsideMonth))
                    {
                        App.Current.Resources["DatesBackgroundColorOutsideMonth"] = Color.FromHex(_stylesModel.mobileDatesBackgroundColorOutsideMonth);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileDatesTextColorOutsideMonth))
                    {
                        App.Current.Resources["DatesTextColorOutsideMonth"] = Color.FromHex(_stylesModel.mobileDatesTextColorOutsideMonth);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSelectedDateBackgroundColor))
                    {
                        App.Current.Resources["SelectedDateBackgroundColor"] = Color.FromHex(_stylesModel.mobileSelectedDateBackgroundColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSelectedDateTextColor))
                    {
                        App.Current.Resources["SelectedDateTextColor"] = Color.FromHex(_stylesModel.mobileSelectedDateTextColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileCalendarDateTextColor))
                    {
                        App.Current.Resources["CalendarDateTextColor"] = Color.FromHex(_stylesModel.mobileCalendarDateTextColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSlotCalendarTitleFontColor))
                    {
                        App.Current.Resources["SlotCalenderTitleLabelTextColor"] = Color.FromHex(_stylesModel.mobileSlotCalendarTitleFontColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSlotCalendarTitleLeftandRightArrowFontColor))
                    {
                        App.Current.Resources["SlotCalenderTitleLeftRightArrowTextColor"] = Color.FromHex(_stylesModel.mobileSlotCalendarTitleLeftandRightArrowFontColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSlotCalendarWeekDaysFontColor))
                    {
                        App.Current.Resources["SlotCalenderWeekdaysTextColor"] = Color.FromHex(_stylesModel.mobileSlotCalendarWeekDaysFontColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSlotBackgroundColor))
                    {
                        App.Current.Resources["SlotButtonBackgroundColor"] = Color.FromHex(_stylesModel.mobileSlotBackgroundColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSlotFontColor))
                    {
                        App.Current.Resources["SlotButtonTextColor"] = Color.FromHex(_stylesModel.mobileSlotFontColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSelectedSlotBackgroundColor))
                    {
                        App.Current.Resources["SelectedSlotButtonBackgroundColor"] = Color.FromHex(_stylesModel.mobileSelectedSlotBackgroundColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSelectedSlotFontColor))
                    {
                        App.Current.Resources["SelectedSlotButtonTextColor"] = Color.FromHex(_stylesModel.mobileSelectedSlotFontColor);
                    }

                    // Module list and dashboard colours come in first and alternate pairs, each
                    // with its own text colour.
                    if (!string.IsNullOrEmpty(_stylesModel.mobileModuleListFirstColor))
                    {
                        App.Current.Resources["ModuleListFirstColor"] = Color.FromHex(_stylesModel.mobileModuleListFirstColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileModuleListAlternateColor))
                    {
                        App.Current.Resources["ModuleListAlternateColor"] = Color.FromHex(_stylesModel.mobileModuleListAlternateColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileModuleListFirstRowTextColor))
                    {
                        App.Current.Resources["ModuleListFirstRowTextColor"] = Color.FromHex(_stylesModel.mobileModuleListFirstRowTextColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileModuleListAlternateRowTextColor))
                    {
                        App.Current.Resources["ModuleListAlternateRowTextColor"] = Color.FromHex(_stylesModel.mobileModuleListAlternateRowTextColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileDashboardFirstColor))
                    {
                        App.Current.Resources["DashboardFirstColor"] = Color.FromHex(_stylesModel.mobileDashboardFirstColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileDashboardAlternateColor))
                    {
                        App.Current.Resources["DashboardAlternateColor"] = Color.FromHex(_stylesModel.mobileDashboardAlternateColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileDashboardFirstRowTextColor))
                    {
                        App.Current.Resources["DashboardFirstRowTextColor"] = Color.FromHex(_stylesModel.mobileDashboardFirstRowTextColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileDashboardAlternateRowTextColor))
                    {
                        App.Current.Resources["DashboardAlternateRowTextColor"] = Color.FromHex(_stylesModel.mobileDashboardAlternateRowTextColor);
                    }

                    // From here on, the page and item section colours always get a value whenever
                    // a style set is returned: the server's when sent, otherwise fixed black or
                    // white. Example: with an empty header colour and no text colour, the header
                    // is black with white text.
                    if (!string.IsNullOrEmpty(_stylesModel.mobilePageHeaderSectionColor))
                    {
                        App.Current.Resources["PageHeaderSectionColor"] = Color.FromHex(_stylesModel.mobilePageHeaderSectionColor);
                    }
                    else
                    {
                        App.Current.Resources["PageHeaderSectionColor"] = Color.FromHex("#000000");
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobilePageHeaderSectionTextColor))
                    {
                        App.Current.Resources["PageHeaderSectionTextColor"] = Color.FromHex(_stylesModel.mobilePageHeaderSectionTextColor);
                    }
                    else
                    {
                        App.Current.Resources["PageHeaderSectionTextColor"] = Color.FromHex("#FFFFFF");
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobilePageItemSectionHeadingColor))
                    {
                        App.Current.Resources["PageItemSectionHeadingColor"] = Color.FromHex(_stylesModel.mobilePageItemSectionHeadingColor);
                    }
                    else
                    {
                        App.Current.Resources["PageItemSectionHeadingColor"] = Color.FromHex("#000000");
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobilePageItemSectionHeadingTextColor))
                    {
                        App.Current.Resources["PageItemSectionHeadingTextColor"] = Color.FromHex(_stylesModel.mobilePageItemSectionHeadingTextColor);
                    }
                    else
                    {
                        App.Current.Resources["PageItemSectionHeadingTextColor"] = Color.FromHex("#FFFFFF");
                    }

                    // One value fills both the normal and the alternate section colours. The two
                    // blocks after the text colours then replace only the alternate ones when
                    // their own settings are present.
                    if (!string.IsNullOrEmpty(_stylesModel.mobilePageItemSectionColor))
                    {
                        App.Current.Resources["PageItemSectionColor"] = Color.FromHex(_stylesModel.mobilePageItemSectionColor);
                        App.Current.Resources["PageItemSectionAlternateColor"] = Color.FromHex(_stylesModel.mobilePageItemSectionColor);
                    }
                    else
                    {
                        App.Current.Resources["PageItemSectionColor"] = Color.FromHex("#FFFFFF");
                        App.Current.Resources["PageItemSectionAlternateColor"] = Color.FromHex("#FFFFFF");
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobilePageItemSectionTextColor))
                    {
                        App.Current.Resources["PageItemSectionTextColor"] = Color.FromHex(_stylesModel.mobilePageItemSectionTextColor);
                        App.Current.Resources["PageItemSectionAlternateTextColor"] = Color.FromHex(_stylesModel.mobilePageItemSectionTextColor);
                    }
                    else
                    {
                        App.Current.Resources["PageItemSectionTextColor"] = Color.FromHex("#000000");
                        App.Current.Resources["PageItemSectionAlternateTextColor"] = Color.FromHex("#000000");
                    }

                    // Example: section colour #FFFFFF and alternate #EEEEEE leave
                    // PageItemSectionColor white and PageItemSectionAlternateColor #EEEEEE.
                    if (!string.IsNullOrEmpty(_stylesModel.mobileItemContentAlternateColor))
                    {
                        App.Current.Resources["PageItemSectionAlternateColor"] = Color.FromHex(_stylesModel.mobileItemContentAlternateColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileItemContentAlternateFontColor))
                    {
                        App.Current.Resources["PageItemSectionAlternateTextColor"] = Color.FromHex(_stylesModel.mobileItemContentAlternateFontColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSideMenuIconColor))
                    {
                        App.Current.Resources["SideMenuIconColor"] = Color.FromHex(_stylesModel.mobileSideMenuIconColor);
                    }

                    // The sign-up and forgot-password link colour is stored under
                    // ViewMoreTextColor.
                    if (!string.IsNullOrEmpty(_stylesModel.mobilesignupforgotpasswordlinkfontcolor))
                    {
                        App.Current.Resources["ViewMoreTextColor"] = Color.FromHex(_stylesModel.mobilesignupforgotpasswordlinkfontcolor);
                    }

                    // Each opacity is used only when above zero, otherwise it is replaced by 0.9.
                    // Example: 0 gives 0.9, and 0.5 is kept as 0.5.
                    if (_stylesModel.mobileOpacityForFirstColor > 0)
                    {
                        App.Current.Resources["OpacityForFirstCell"] = _stylesModel.mobileOpacityForFirstColor;
                    }
                    else
                    {
                        App.Current.Resources["OpacityForFirstCell"] = 0.9;
                    }

                    if (_stylesModel.mobileOpacityForAlternateColor > 0)
                    {
                        App.Current.Resources["OpacityForAlternateCell"] = _stylesModel.mobileOpacityForAlternateColor;
                    }
                    else
                    {
                        App.Current.Resources["OpacityForAlternateCell"] = 0.9;
                    }

                    if (_stylesModel.mobileDashboardOpacityForFirstColor > 0)
                    {
                        App.Current.Resources["OpacityForDashboardFirstCell"] = _stylesModel.mobileDashboardOpacityForFirstColor;
                    }
                    else
                    {
                        App.Current.Resources["OpacityForDashboardFirstCell"] = 0.9;
                    }

                    if (_stylesModel.mobileDashboardOpacityForAlternateColor > 0)
                    {
                        App.Current.Resources["OpacityForDashboardAlternateCell"] = _stylesModel.mobileDashboardOpacityForAlternateColor;
                    }
                    else
                    {
                        App.Current.Resources["OpacityForDashboardAlternateCell"] = 0.9;
                    }

                    // The chat and cart timer flags are stored as the strings "True" and "False",
                    // not as booleans, so readers elsewhere get strings.
                    if (_stylesModel.disableMobileChat == true)
                    {
                        App.Current.Properties["DisableTalktoUs"] = "True";
                    }
                    else
                    {
                        App.Current.Properties["DisableTalktoUs"] = "False";
                    }

                    // Chat texts are trimmed before storing. When missing, fixed English defaults
                    // are used, and two of them carry the [ResourceFirstName] token exactly as
                    // written.
                    if (!string.IsNullOrEmpty(_stylesModel.chatTimingsText))
                    {
                        App.Current.Properties["ChatTimingsText"] = _stylesModel.chatTimingsText.Trim();
                    }
                    else
                    {
                        App.Current.Properties["ChatTimingsText"] = "We are available mon-fri 9:00am to 5:00pm to respond.";
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.chatPhoneNumber))
                    {
                        App.Current.Properties["ChatPhoneNumber"] = _stylesModel.chatPhoneNumber.Trim();
                    }
                    else
                    {
                        App.Current.Properties["ChatPhoneNumber"] = "";
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.initialChatResponseText))
                    {
                        App.Current.Properties["InitialChatResponseText"] = _stylesModel.initialChatResponseText.Trim();
                    }
                    else
                    {
                        App.Current.Properties["InitialChatResponseText"] = "Please wait while we try and locate [ResourceFirstName].";
                    }


                    if (!string.IsNullOrEmpty(_stylesModel.resourceNotRespondText))
                    {
                        App.Current.Properties["ResourceNotRespondText"] = _stylesModel.resourceNotRespondText.Trim();
                    }
                    else
                    {
                        App.Current.Properties["ResourceNotRespondText"] = "[ResourceFirstName] may not be available at this moment. Please leave your message here and [ResourceFirstName] will respond as soon as possible.";
                    }

                    // Must come before the login background block, which falls back to this
                    // property.
                    if (!string.IsNullOrEmpty(_stylesModel.backgroundImageSource))
                    {
                        App.Current.Properties["backgroundImageSource"] = _stylesModel.backgroundImageSource;
                    }
                    else
                    {
                        App.Current.Properties["backgroundImageSource"] = "";
                    }

                    // Also saved so the constructor can show it immediately on the next launch.
                    // When it is blank, the page shows the general background stored just above.
                    if (!string.IsNullOrEmpty(_stylesModel.backgroundLoginImageSource))
                    {
                        App.Current.Properties["backgroundLoginImageSource"] = _stylesModel.backgroundLoginImageSource;
                        bgImage.Source = _stylesModel.backgroundLoginImageSource;
                    }
                    else
                    {
                        App.Current.Properties["backgroundLoginImageSource"] = "";
                        // Reads the value written a few lines above, so it always comes from this
                        // same style set.
                        bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
                    }

                    // A blank logo setting falls back to a fixed image file name.
                    if (!string.IsNullOrEmpty(_stylesModel.logoImageSource))
                    {
                        App.Current.Properties["logoImageSource"] = _stylesModel.logoImageSource;
                    }
                    else
                    {
                        App.Current.Properties["logoImageSource"] = "dorvevexicon.png";
                    }

                    // Only an istimeron equal to true stores "True"; anything else stores "False".
                    if (_stylesModel.istimeron == true)
                    {
                        App.Current.Properties["IsCartTimerON"] = "True";
                    }
                    else
                    {
                        App.Current.Properties["IsCartTimerON"] = "False";
                    }

                    // Minutes are stored as a string, and zero or negative becomes "0". Example:
                    // 15 gives "15".
                    if (_stylesModel.timerminutes > 0)
                    {
                        App.Current.Properties["CartTimerMinutes"] = _stylesModel.timerminutes.ToString();
                    }
                    else
                    {
                        App.Current.Properties["CartTimerMinutes"] = "0";
                    }
                }
                else
                {
                    App.Current.Properties["IsCartTimerON"] = "False";
                    App.Current.Properties["CartTimerMinutes"] = "0";
                    App.Current.Properties["logoImageSource"] = "dorvevexicon.png";
                    App.Current.Properties["backgroundImageSource"] = "";
                    bgImage.Source = App.Current.Properties["backgroundImageSource"].ToString();
                    App.Current.Properties["DisableTalktoUs"] = "False";
                    App.Current.Properties["ChatTimingsText"] = "We are available mon-fri 9:00am to 5:00pm to respond.";
                    App.Current.Properties["InitialChatResponseText"] = "Please wait while we try and locate [ResourceFirstName].";
                    App.Current.Properties["ResourceNotRespondText"] = "[ResourceFirstName] may not be available at this moment. Please leave your message here and [ResourceFirstName] will respond as soon as possible.";
                }
            }
            catch (Exception ex)
            {
                // Shows the exception message followed by the base exception's text in a single
                // alert.
                await DisplayAlert("Error", ex.Message + ex.GetBaseException(), "ok");

            }
        }

        /// <summary>
        /// This method is used to process user login 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void BtnLogin_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Validate shows its own warning, so an invalid form simply ends the handler here.
                if (Validate())
                {
                    loginLoader.IsRunning = true;
                    loginLoader.IsVisible = true;
                    // ProviderId must already be stored; if it is missing, the lookup throws and
                    // the outer catch shows an error. For ProviderId 2669 only, the password is
                    // sent as Base64 of its UTF-8 bytes, so "abc" becomes "YWJj". Every other
                    // provider gets the text unchanged.
                    if (Application.Current.Properties["ProviderId"].ToString() == "2669")
                    {
                        encryptNewPassword = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(txtPassword.Text));
                    }

                    else
                    {
                        encryptNewPassword = txtPassword.Text;
                    }

                    // Only the user name is trimmed. The password goes out exactly as typed, or as
                    // the Base64 of it.
                    LoginModel loginModel = await _loginBusiness.GetLoginData(txtCustomerName.Text.Trim(), encryptNewPassword);
                    // A null result is treated as wrong credentials: after the alert, the password
                    // is cleared and the spinner stopped.
                    if (loginModel != null)
                    {
                        // These properties form the session that GetDeviceInformation, the
                        // notification and cart calls below, and later pages read.
                        App.Current.Properties["apiKey"] = loginModel.ApiKey;
                        App.Current.Properties["CustomerName"] = loginModel.CustomerName;
                        App.Current.Properties["customerId"] = loginModel.CustomerId;
                        App.Current.Properties["CustomerFullName"] = loginModel.FullName;
                        App.Current.Properties["CustomerMembershipName"] = loginModel.MembsershipName;
                        App.Current.Properties["CustomerMembershipStatus"] = loginModel.MembsershipStatus;
                        // Remember-me saves the server's CustomerName and puts the typed password,
                        // not the Base64 form, into secure storage. A secure storage failure is
                        // ignored, and IsChecked is still set to true.
                        if (chkRemerme.IsChecked)
                        {
                            App.Current.Properties["LoginUserName"] = loginModel.CustomerName;
                            try
                            {
                                await SecureStorage.SetAsync("LoginUserPassword", txtPassword.Text);
                            }
                            catch (System.Exception ex)
                            {
                                string str = ex.Message;
                            }
                            // The plain-property copy is removed in both branches, so the password
                            // is kept only in secure storage.
                            App.Current.Properties.Remove("LoginUserPassword");
                            App.Current.Properties["IsChecked"] = true;

                        }
                        else
                        {
                            // Unchecking clears both the secure copy and the property copy and
                            // stores IsChecked false, so the next launch shows empty fields.
                            SecureStorage.Remove("LoginUserPassword");
                            App.Current.Properties.Remove("LoginUserPassword");
                            App.Current.Properties["IsChecked"] = false;
                        }

                        // Stored as a "True" or "False" string, matching the other flags.
                        if (loginModel.CustomerDisableChat == true)
                        {
                            App.Current.Properties["CustomerDisableChat"] = "True";
                        }
                        else
                        {
                            App.Current.Properties["CustomerDisableChat"] = "False";
                        }

                        // Saves the session and remember-me state before the network calls below,
                        // so a later failure does not lose them.
                        await App.Current.SavePropertiesAsync();
                        // Push registration runs only when a Token is stored and no non-empty
                        // RegID exists yet, so a device that already has one is not registered
                        // again on each login.
                        if (App.Current.Properties.ContainsKey("Token"))
                        {
                            if (!(App.Current.Properties.ContainsKey("RegID")) || App.Current.Properties["RegID"].ToString() == "")
                            {

                                // DependencyService.Get returns null when no platform
                                // implementation is registered. In that case registration is
                                // skipped.
                                var service = DependencyService.Get<IRegisterTokenforMessaging>();
                                if (service != null)
                                {
                                    // Builds three tags. Example: ProviderId 10, user name user1
                                    // and customer 55 give provider-10-user1, provider-10 and
                                    // customer-55. The list is also cached as JSON under TagsList.
                                    List<string> tags = new List<string>
                                    {
                                        "provider-"+App.Current.Properties["ProviderId"].ToString()+"-"+loginModel.CustomerName,
                                        "provider-"+App.Current.Properties["ProviderId"].ToString(),
                                        "customer-"+App.Current.Properties["customerId"].ToString()
                                    };
                                    string serializedtags = JsonConvert.SerializeObject(tags);
                                    App.Current.Properties["TagsList"] = serializedtags;
                                    // On Android the call runs on a thread-pool task that is
                                    // awaited, with the token converted to a string. On iOS it
                                    // runs on the current thread with the stored token object as
                                    // it is. Any other platform skips it.
                                    if (Device.RuntimePlatform == "Android")
                                    {
                                        await System.Threading.Tasks.Task.Run(() =>
                                        {
                                            service.SendRegistrationToServerFromPCL(App.Current.Properties["Token"].ToString(), tags);
                                        });
                                    }
                                    else if (Device.RuntimePlatform == "iOS")
                                    {
                                        service.SendRegistrationToServerFromPCL(App.Current.Properties["Token"], tags);
                                    }
                                }
                            }
                        }

                        //Getting Notification Count
                        var notficationList = await _loginBusiness.GetNotificationList(loginModel.CustomerName, loginModel.ApiKey, "&customerId=" + App.Current.Properties["customerId"].ToString());
                        // NotificationCount holds, as a string, how many entries have IsNew true.
                        // An empty list stores "0". Example: 5 notifications with 2 new give "2".
                        if (notficationList.Count() > 0)
                        {
                            App.Current.Properties["NotificationCount"] =
                            notficationList.Where(c => c.IsNew == true).Count().ToString();
                        }
                        else
                        {
                            App.Current.Properties["NotificationCount"] = "0";
                        }

                        // Saved again so the notification count survives even if a later step
                        // fails.
                        await App.Current.SavePropertiesAsync();

                        //Getting Location Preferences
                        var prefModel = await _loginBusiness.GetLocationPreference(loginModel.CustomerName, loginModel.ApiKey, "&customerId=" + loginModel.CustomerId);
                        // The location is stored only when a preference exists with an id other
                        // than "0" and a non-empty name. Otherwise any previously selected
                        // location stays.
                        if (prefModel != null && prefModel.LocationId != "0" && prefModel.LocationName != "")
                        {
                            App.Current.Properties["SelectedLocationName"] = prefModel.LocationName;
                            App.Current.Properties["SelectedLocationId"] = prefModel.LocationId;
                        }
                        await App.Current.SavePropertiesAsync();

                        //Getting Cart Item Count
                        var resultCart = await _loginBusiness.GetCartCount(App.Current.Properties["CustomerName"].ToString(), App.Current.Properties["apiKey"].ToString(), "&customerId=" + App.Current.Properties["customerId"].ToString());
                        // The cart count is read with the session values just stored. Any items
                        // left in the cart are deleted at login, and a failed delete is ignored so
                        // login continues.
                        if (resultCart > 0)
                        {

                            try
                            {
                                await _loginBusiness.DeleteAllCartItems(App.Current.Properties["CustomerName"].ToString(), App.Current.Properties["apiKey"].ToString(), "&customerId=" + App.Current.Properties["customerId"].ToString());
                            }
                            catch (System.Exception ex)
                            {
                                string str = ex.Message;
                            }
                        }

                        // Call the method to get device information and post it to the API
                        GetDeviceInformation();
                        // GetDeviceInformation above is started without being awaited, so the
                        // device post may still be running while navigation proceeds.
                        loginLoader.IsVisible = false;
                        // ConfirmPinPage is pushed on top, which leaves this page in the
                        // navigation stack beneath it.
                        await Navigation.PushAsync(new ConfirmPinPage(App.Resolve<IFeatureListBusiness>()));
                    }
                    else
                    {
                        // Awaiting the alert means the password is cleared and the spinner stopped
                        // only after the user dismisses it.
                        await DisplayAlert("Error", "Invalid credentials..", "OK");
                        txtPassword.Text = "";
                        loginLoader.IsRunning = false;
                        loginLoader.IsVisible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message + ex.GetBaseException(), "OK");

            }
        }

        /// <summary>
        /// validation check 
        /// </summary>
        /// <returns></returns>
        private bool Validate()
        {
            // Checks the user name first and stops at the first empty field, so only one warning
            // appears. Example: with both fields empty, only the user id warning shows.
            // Whitespace-only text passes this check.
            var isValid = true;
            if (string.IsNullOrEmpty(txtCustomerName.Text))
            {
                isValid = false;
                // The alerts are not awaited, so false is returned while the warning is still on
                // screen.
                DisplayAlert("Warning", "User Id\\Email can't be empty..", "OK");
            }
            else if (string.IsNullOrEmpty(txtPassword.Text))
            {
                isValid = false;
                DisplayAlert("Warning", "Password can't be empty..", "OK");
            }
            return isValid;
        }

        /// <summary>
        /// Returning true marks the hardware back press as handled, so it does not navigate away
        /// from the login page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        /// <summary>
        /// Moving to registration page with requited field
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void TapGestureRecognizerNewSignUp_Tapped(object sender, EventArgs e)
        {
           // Uses the model stored by GetCustomerRegistrationDetails, and stcSignUp is only made
           // visible after a non-null model has been stored there.
           RequiredFieldsModel requiredFields = _appCustomerRegistrationModel.RequiredFields;
            // The required fields are passed to the registration page together with a newly
            // resolved ICustomerBusiness.
            await Navigation.PushAsync(new CustomerRegistrationPage(App.Resolve<ICustomerBusiness>(), requiredFields));
        }

        /// <summary>
        /// Showing popup for forgot password
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TapGestureRecognizerForgot_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Forgot-password needs a user id first. The raw, untrimmed text is handed to the
                // popup along with a newly resolved ILoginBusiness, not this page's instance.
                if (txtCustomerName.Text != null && txtCustomerName.Text != "")
                {
                    ForgotPasswordPopup forgotPasswordPopup = new ForgotPasswordPopup(App.Resolve<ILoginBusiness>(), txtCustomerName.Text);
                    forgotPasswordPopup.Show();
                }
                else
                {
                    DisplayAlert("Warning", "Enter User Id\\Email to proceed.", "OK");
                }
            }
            catch (Exception ex)
            {
                // Errors from creating or showing the popup are caught, and only their message is
                // kept in a local.
                string str = ex.Message;
            }
        }

        private void TapGestureRecognizercheckAll_Tapped(object sender, EventArgs e)
        {

        }

        private void TapGestureRecognizerunCheckAll_Tapped(object sender, EventArgs e)
        {

        }
    }
}
