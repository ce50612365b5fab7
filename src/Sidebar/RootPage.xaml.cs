/*
 * Pulls a remotely configured theme through the login business layer each time the side menu is
 * shown or hidden, and pushes it into the running app. The page builds its own LoginBusiness from
 * resolved services in the constructor. The IsPresentedChanged handler awaits GetAppStyles and
 * then asks the shared menu page to rebuild its list, so the menu reads the values that were just
 * applied. GetAppStyles parses hex strings from the fetched model into Color values in
 * Application.Current.Resources, where XAML looks up its keys. It also writes chat, image and
 * cart-timer settings as strings into Application.Current.Properties. Any exception is caught
 * inside GetAppStyles, so the handler always goes on to reload the menu.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Repository;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Sidebar
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RootPage : MasterDetailPage
    {
        #region Private Members
        /// <summary>
        /// Holds the last style model fetched; it starts as an empty model and is replaced,
        /// possibly by null, on every GetAppStyles call, which checks it for null before reading
        /// any field.
        /// </summary>
        private AppStylesModel? _stylesModel;
        /// <summary>
        /// Readonly and set once in the constructor; every style fetch goes through this instance.
        /// </summary>
        private readonly ILoginBusiness _loginBusiness;
        #endregion

        #region Constructor
        /// <summary>
        /// Sets up the split behaviour, subscribes to menu open and close, and builds the business
        /// object before any style fetch can run.
        /// </summary>
        public RootPage()
        {
            InitializeComponent();

            // SplitOnLandscape shows the menu beside the detail page in landscape and as a popover
            // in portrait, which changes how often IsPresented toggles and so how often styles are
            // refetched.
            MasterBehavior = MasterBehavior.SplitOnLandscape;
            // Subscribed once per page instance; the handler runs on every change of IsPresented,
            // both opening and closing the menu.
            IsPresentedChanged += RootPage_IsPresentedChanged;

            // Built here, not injected, from two services resolved through App.Resolve; the third
            // constructor argument is passed as null with the null-forgiving operator.
            _loginBusiness = new LoginBusiness(App.Resolve<DorvevexRepository>(), App.Resolve<CartBusiness>(), null!);

            // Gives the field a non-null starting value; GetAppStyles overwrites it with whatever
            // the fetch returns.
            _stylesModel = new AppStylesModel();

        }

        #endregion

        #region Events
        /// <summary>
        /// async void because it is an event handler, so callers cannot await it; GetAppStyles
        /// catches its own exceptions, so the await here does not throw.
        /// </summary>
        private async void RootPage_IsPresentedChanged(object? sender, EventArgs e)
        {
            // Awaited first so that the resources and properties written below are in place before
            // the menu list reloads.
            await GetAppStyles();

            // menuPage is a static on App that may not be set yet; without this check the first
            // toggle could hit a null reference.
            if (App.menuPage != null)
            {
                App.menuPage.loadMenuList();
            }
        }
        #endregion

        #region Private method
        /// <summary>
        /// Function which handle the appstyles
        /// </summary>
        private async Task GetAppStyles()
        {
            // Everything below sits in one try block, so an exception on any one assignment ends
            // the method there and the values already written before it stay as they are.
            try
            {
                // The fetched model replaces the field; a null result takes the else branch
                // further down, which sets only Properties defaults.
                _stylesModel = await _loginBusiness.GetAppStyles();

                // With a model present, most colour keys are written only when their field is
                // non-empty, so an empty field keeps whatever value the key already had from XAML
                // or an earlier fetch.
                if (_stylesModel != null)
                {
                    // IsNullOrEmpty treats both null and "" as unset; a value made only of spaces
                    // passes this check and goes to Color.FromHex.
                    if (!string.IsNullOrEmpty(_stylesModel.mobileBackgroundColor))
                    {
                        // The page background value is written twice, once for the page background
                        // and once for the list line separator, so both follow the same setting.
                        Application.Current!.Resources["pagebackgroundColor"] = Color.FromHex(_stylesModel.mobileBackgroundColor.ToString());
                        Application.Current.Resources["BoxViewListLineSeperatorColor"] = Color.FromHex(_stylesModel.mobileBackgroundColor.ToString());
                    }

                    // The font setting is stored under its key as a Color parsed from hex, the
                    // same way as the colour fields.
                    if (!string.IsNullOrEmpty(_stylesModel.mobileDefaultFont))
                    {
                        Application.Current!.Resources["defaultFont"] = Color.FromHex(_stylesModel.mobileDefaultFont);
                    }

                    // One menu colour feeds three keys, the shared nav colour and the iOS and
                    // Android navigation bar colours, so all stay in step.
                    if (!string.IsNullOrEmpty(_stylesModel.mobileMenuColor))
                    {
                        Application.Current!.Resources["NavMenuColor"] = Color.FromHex(_stylesModel.mobileMenuColor);
                        Application.Current.Resources["iOSNavigationBarColor"] = Color.FromHex(_stylesModel.mobileMenuColor);
                        Application.Current.Resources["AndroidNavigationBarColor"] = Color.FromHex(_stylesModel.mobileMenuColor);
                    }

                    // Same three-key fan-out as the menu colour, here for the text shown on the
                    // navigation bars.
                    if (!string.IsNullOrEmpty(_stylesModel.mobileMenuFontColor))
                    {
                        Application.Current!.Resources["NavBarLabelTextColor"] = Color.FromHex(_stylesModel.mobileMenuFontColor);
                        Application.Current.Resources["iOSNavigationBarTextColor"] = Color.FromHex(_stylesModel.mobileMenuFontColor);
                        Application.Current.Resources["AndroidNavigationBarTextColor"] = Color.FromHex(_stylesModel.mobileMenuFontColor);
                    }

                    // Sets both the grouping colour and the group border colour; the next block
                    // may then overwrite the border.
                    if (!string.IsNullOrEmpty(_stylesModel.mobileHeaderBackground))
                    {
                        Application.Current!.Resources["DataGroupingColor"] = Color.FromHex(_stylesModel.mobileHeaderBackground);
                        Application.Current.Resources["DataGroupBorderColor"] = Color.FromHex(_stylesModel.mobileHeaderBackground);
                    }

                    // Runs after the header block, so when both fields are set,
                    // DataGroupBorderColor ends up as this border colour and not the header
                    // background.
                    if (!string.IsNullOrEmpty(_stylesModel.mobileHeaderContentBorderColor))
                    {
                        Application.Current!.Resources["DataGroupBorderColor"] = Color.FromHex(_stylesModel.mobileHeaderContentBorderColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileHeaderFont))
                    {
                        Application.Current!.Resources["DataGroupTextColor"] = Color.FromHex(_stylesModel.mobileHeaderFont);
                        Application.Current.Resources["DataGroupTextIconColor"] = Color.FromHex(_stylesModel.mobileHeaderFont);
                    }

                    // The sub-header background and its alternate below fill the first and
                    // alternate grid row keys, used for rows that alternate colours.
                    if (!string.IsNullOrEmpty(_stylesModel.mobileSubHeaderBackground))
                    {
                        Application.Current!.Resources["GridRowFirstColor"] = Color.FromHex(_stylesModel.mobileSubHeaderBackground);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSubHeaderFont))
                    {
                        Application.Current!.Resources["DataGroupItemTextColor"] = Color.FromHex(_stylesModel.mobileSubHeaderFont);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileItemContentBorder))
                    {
                        Application.Current!.Resources["DataGroupItemFrameOutlineColor"] = Color.FromHex(_stylesModel.mobileItemContentBorder);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSubHeaderAlternateBackground))
                    {
                        Application.Current!.Resources["GridRowAlternateColor"] = Color.FromHex(_stylesModel.mobileSubHeaderAlternateBackground);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSubHeaderAlternateFont))
                    {
                        Application.Current!.Resources["DataGroupItemAlternateTextColor"] = Color.FromHex(_stylesModel.mobileSubHeaderAlternateFont);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileAlternateItemContentBorderColor))
                    {
                        Application.Current!.Resources["DataGroupItemFrameAlternateOutlineColor"] = Color.FromHex(_stylesModel.mobileAlternateItemContentBorderColor);
                    }

                    // The primary button colour is also copied to the selected list item and
                    // selected payment option keys; ListItemSelectedColor may be overwritten later
                    // in this method.
                    if (!string.IsNullOrEmpty(_stylesModel.mobilePrimaryButton))
                    {
                        Application.Current!.Resources["PageThemePrimaryButonColor"] = Color.FromHex(_stylesModel.mobilePrimaryButton);
                        Application.Current.Resources["ListItemSelectedColor"] = Color.FromHex(_stylesModel.mobilePrimaryButton);
                        Application.Current.Resources["PaymentOptionsUserSelectedColor"] = Color.FromHex(_stylesModel.mobilePrimaryButton);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobilePrimaryButtonFont))
                    {
                        Application.Current!.Resources["PageThemePrimaryButonTextColor"] = Color.FromHex(_stylesModel.mobilePrimaryButtonFont);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobilePrimaryButtonBorderColor))
                    {
                        Application.Current!.Resources["PageThemePrimaryButtonFrameColor"] = Color.FromHex(_stylesModel.mobilePrimaryButtonBorderColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSecondaryButton))
                    {
                        Application.Current!.Resources["PageThemeSecondaryButtonColor"] = Color.FromHex(_stylesModel.mobileSecondaryButton);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSecondaryButtonFont))
                    {
                        Application.Current!.Resources["PageThemeSecondaryButtonTextColor"] = Color.FromHex(_stylesModel.mobileSecondaryButtonFont);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSecondaryButtonBorderColor))
                    {
                        Application.Current!.Resources["PageThemeSecondaryButtonFrameColor"] = Color.FromHex(_stylesModel.mobileSecondaryButtonBorderColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobilePriceFontColor))
                    {
                        Application.Current!.Resources["PriceColor"] = Color.FromHex(_stylesModel.mobilePriceFontColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileDangerFontColor))
                    {
                        Application.Current!.Resources["ValidationTextMsgColor"] = Color.FromHex(_stylesModel.mobileDangerFontColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSideMenuBackgroundColor))
                    {
                        Application.Current!.Resources["SideMenuColor"] = Color.FromHex(_stylesModel.mobileSideMenuBackgroundColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSideMenuFontColor))
                    {
                        Application.Current!.Resources["SideMenuTextColor"] = Color.FromHex(_stylesModel.mobileSideMenuFontColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileCancelButtonColor))
                    {
                        Application.Current!.Resources["CancelButtonColor"] = Color.FromHex(_stylesModel.mobileCancelButtonColor);
                    }


                    if (!string.IsNullOrEmpty(_stylesModel.mobileCancelButtonFontColor))
                    {
                        Application.Current!.Resources["CancelFontColor"] = Color.FromHex(_stylesModel.mobileCancelButtonFontColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileDefaultFrameOutlineColor))
                    {
                        Application.Current!.Resources["DefaultFrameOutlineColor"] = Color.FromHex(_stylesModel.mobileDefaultFrameOutlineColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileDefaultBorderColor))
                    {
                        Application.Current!.Resources["DefaultOutlineColor"] = Color.FromHex(_stylesModel.mobileDefaultBorderColor);
                    }

                    // Comes after the primary button block, so when this field is set it wins for
                    // ListItemSelectedColor; when empty, the primary button colour set earlier
                    // stays.
                    if (!string.IsNullOrEmpty(_stylesModel.mobileUserSelectedListItemColor))
                    {
                        Application.Current!.Resources["ListItemSelectedColor"] = Color.FromHex(_stylesModel.mobileUserSelectedListItemColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSearchBarBackgroundColor))
                    {
                        Application.Current!.Resources["SearchBarColor"] = Color.FromHex(_stylesModel.mobileSearchBarBackgroundColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSearchBarTextColor))
                    {
                        Application.Current!.Resources["SearchBarTextColor"] = Color.FromHex(_stylesModel.mobileSearchBarTextColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileCalendarNADateTextColor))
                    {
                        Application.Current!.Resources["CalendarNADateTextColor"] = Color.FromHex(_stylesModel.mobileCalendarNADateTextColor);
                    }


                    if (!string.IsNullOrEmpty(_stylesModel.mobileCalendarNADisplayTextColor))
                    {
                        Application.Current!.Resources["CalendarNADisplayTextColor"] = Color.FromHex(_stylesModel.mobileCalendarNADisplayTextColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileDatesBackgroundColorOutsideMonth))
                    {
                        Application.Current!.Resources["DatesBackgroundColorOutsideMonth"] = Color.FromHex(_stylesModel.mobileDatesBackgroundColorOutsideMonth);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileDatesTextColorOutsideMonth))
                    {
                        Application.Current!.Resources["DatesTextColorOutsideMonth"] = Color.FromHex(_stylesModel.mobileDatesTextColorOutsideMonth);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSelectedDateBackgroundColor))
                    {
                        Application.Current!.Resources["SelectedDateBackgroundColor"] = Color.FromHex(_stylesModel.mobileSelectedDateBackgroundColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSelectedDateTextColor))
                    {
                        Application.Current!.Resources["SelectedDateTextColor"] = Color.FromHex(_stylesModel.mobileSelectedDateTextColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileCalendarDateTextColor))
                    {
                        Application.Current!.Resources["CalendarDateTextColor"] = Color.FromHex(_stylesModel.mobileCalendarDateTextColor);
                    }

                    // Slot calendar keys keep their spelling "Calender" as they stand, because
                    // XAML looks them up by this exact key.
                    if (!string.IsNullOrEmpty(_stylesModel.mobileSlotCalendarTitleFontColor))
                    {
                        Application.Current!.Resources["SlotCalenderTitleLabelTextColor"] = Color.FromHex(_stylesModel.mobileSlotCalendarTitleFontColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSlotCalendarTitleLeftandRightArrowFontColor))
                    {
                        Application.Current!.Resources["SlotCalenderTitleLeftRightArrowTextColor"] = Color.FromHex(_stylesModel.mobileSlotCalendarTitleLeftandRightArrowFontColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSlotCalendarWeekDaysFontColor))
                    {
                        Application.Current!.Resources["SlotCalenderWeekdaysTextColor"] = Color.FromHex(_stylesModel.mobileSlotCalendarWeekDaysFontColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSlotBackgroundColor))
                    {
                        Application.Current!.Resources["SlotButtonBackgroundColor"] = Color.FromHex(_stylesModel.mobileSlotBackgroundColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSlotFontColor))
                    {
                        Application.Current!.Resources["SlotButtonTextColor"] = Color.FromHex(_stylesModel.mobileSlotFontColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSelectedSlotBackgroundColor))
                    {
                        Application.Current!.Resources["SelectedSlotButtonBackgroundColor"] = Color.FromHex(_stylesModel.mobileSelectedSlotBackgroundColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSelectedSlotFontColor))
                    {
                        Application.Current!.Resources["SelectedSlotButtonTextColor"] = Color.FromHex(_stylesModel.mobileSelectedSlotFontColor);
                    }


                    // Module list and dashboard colours come as pairs of first and alternate
                    // colours with matching text colours, written to keys of the same names
                    // without the mobile prefix.
                    if (!string.IsNullOrEmpty(_stylesModel.mobileModuleListFirstColor))
                    {
                        Application.Current!.Resources["ModuleListFirstColor"] = Color.FromHex(_stylesModel.mobileModuleListFirstColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileModuleListAlternateColor))
                    {
                        Application.Current!.Resources["ModuleListAlternateColor"] = Color.FromHex(_stylesModel.mobileModuleListAlternateColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileModuleListFirstRowTextColor))
                    {
                        Application.Current!.Resources["ModuleListFirstRowTextColor"] = Color.FromHex(_stylesModel.mobileModuleListFirstRowTextColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileModuleListAlternateRowTextColor))
                    {
                        Application.Current!.Resources["ModuleListAlternateRowTextColor"] = Color.FromHex(_stylesModel.mobileModuleListAlternateRowTextColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileDashboardFirstColor))
                    {
                        Application.Current!.Resources["DashboardFirstColor"] = Color.FromHex(_stylesModel.mobileDashboardFirstColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileDashboardAlternateColor))
                    {
                        Application.Current!.Resources["DashboardAlternateColor"] = Color.FromHex(_stylesModel.mobileDashboardAlternateColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileDashboardFirstRowTextColor))
                    {
                        Application.Current!.Resources["DashboardFirstRowTextColor"] = Color.FromHex(_stylesModel.mobileDashboardFirstRowTextColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileDashboardAlternateRowTextColor))
                    {
                        Application.Current!.Resources["DashboardAlternateRowTextColor"] = Color.FromHex(_stylesModel.mobileDashboardAlternateRowTextColor);
                    }


                    // From here on, the page section keys always get a value: the configured one
                    // or a fixed default, so they never keep values from an earlier fetch.
                    if (!string.IsNullOrEmpty(_stylesModel.mobilePageHeaderSectionColor))
                    {
                        Application.Current!.Resources["PageHeaderSectionColor"] = Color.FromHex(_stylesModel.mobilePageHeaderSectionColor);
                    }
                    else
                    {
                        // Default for an empty field is black, "#000000"; the matching text
                        // default below is white, "#FFFFFF", so the pair contrast.
                        Application.Current!.Resources["PageHeaderSectionColor"] = Color.FromHex("#000000");
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobilePageHeaderSectionTextColor))
                    {
                        Application.Current!.Resources["PageHeaderSectionTextColor"] = Color.FromHex(_stylesModel.mobilePageHeaderSectionTextColor);
                    }
                    else
                    {
                        Application.Current!.Resources["PageHeaderSectionTextColor"] = Color.FromHex("#FFFFFF");
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobilePageItemSectionHeadingColor))
                    {
                        Application.Current!.Resources["PageItemSectionHeadingColor"] = Color.FromHex(_stylesModel.mobilePageItemSectionHeadingColor);
                    }
                    else
                    {
                        Application.Current!.Resources["PageItemSectionHeadingColor"] = Color.FromHex("#000000");
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobilePageItemSectionHeadingTextColor))
                    {
                        Application.Current!.Resources["PageItemSectionHeadingTextColor"] = Color.FromHex(_stylesModel.mobilePageItemSectionHeadingTextColor);
                    }
                    else
                    {
                        Application.Current!.Resources["PageItemSectionHeadingTextColor"] = Color.FromHex("#FFFFFF");
                    }


                    // One field sets both the normal and the alternate section colour, so by
                    // default the alternate rows look the same as the normal ones.
                    if (!string.IsNullOrEmpty(_stylesModel.mobilePageItemSectionColor))
                    {
                        Application.Current!.Resources["PageItemSectionColor"] = Color.FromHex(_stylesModel.mobilePageItemSectionColor);
                        Application.Current.Resources["PageItemSectionAlternateColor"] = Color.FromHex(_stylesModel.mobilePageItemSectionColor);
                    }
                    else
                    {
                        Application.Current!.Resources["PageItemSectionColor"] = Color.FromHex("#FFFFFF");
                        Application.Current.Resources["PageItemSectionAlternateColor"] = Color.FromHex("#FFFFFF");
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobilePageItemSectionTextColor))
                    {
                        Application.Current!.Resources["PageItemSectionTextColor"] = Color.FromHex(_stylesModel.mobilePageItemSectionTextColor);
                        Application.Current.Resources["PageItemSectionAlternateTextColor"] = Color.FromHex(_stylesModel.mobilePageItemSectionTextColor);
                    }
                    else
                    {
                        // Text default is black, matching the white section background default
                        // above.
                        Application.Current!.Resources["PageItemSectionTextColor"] = Color.FromHex("#000000");
                        Application.Current.Resources["PageItemSectionAlternateTextColor"] = Color.FromHex("#000000");
                    }

                    // Runs after the section block, so a non-empty alternate colour overrides the
                    // PageItemSectionAlternateColor just copied from the main section colour.
                    if (!string.IsNullOrEmpty(_stylesModel.mobileItemContentAlternateColor))
                    {
                        Application.Current!.Resources["PageItemSectionAlternateColor"] = Color.FromHex(_stylesModel.mobileItemContentAlternateColor);
                    }

                    // Same override rule for alternate text: an empty field leaves the value
                    // copied from mobilePageItemSectionTextColor.
                    if (!string.IsNullOrEmpty(_stylesModel.mobileItemContentAlternateFontColor))
                    {
                        Application.Current!.Resources["PageItemSectionAlternateTextColor"] = Color.FromHex(_stylesModel.mobileItemContentAlternateFontColor);
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.mobileSideMenuIconColor))
                    {
                        Application.Current!.Resources["SideMenuIconColor"] = Color.FromHex(_stylesModel.mobileSideMenuIconColor);
                    }

                    // The link font colour is stored under ViewMoreTextColor, so every view that
                    // uses that key takes on this colour.
                    if (!string.IsNullOrEmpty(_stylesModel.mobilesignupforgotpasswordlinkfontcolor))
                    {
                        Application.Current!.Resources["ViewMoreTextColor"] = Color.FromHex(_stylesModel.mobilesignupforgotpasswordlinkfontcolor);
                    }

                    // Opacity values are numbers stored directly, not parsed; only values above
                    // zero are used, so 0.5 is stored as 0.5 while 0 or any negative value becomes
                    // 0.9.
                    if (_stylesModel.mobileOpacityForFirstColor > 0)
                    {
                        Application.Current!.Resources["OpacityForFirstCell"] = _stylesModel.mobileOpacityForFirstColor;
                    }
                    else
                    {
                        Application.Current!.Resources["OpacityForFirstCell"] = 0.9;
                    }

                    if (_stylesModel.mobileOpacityForAlternateColor > 0)
                    {
                        Application.Current!.Resources["OpacityForAlternateCell"] = _stylesModel.mobileOpacityForAlternateColor;
                    }
                    else
                    {
                        Application.Current!.Resources["OpacityForAlternateCell"] = 0.9;
                    }

                    // Dashboard cells follow the same rule as the list cells above, with 0.9 as
                    // the fallback for zero or negative values.
                    if (_stylesModel.mobileDashboardOpacityForFirstColor > 0)
                    {
                        Application.Current!.Resources["OpacityForDashboardFirstCell"] = _stylesModel.mobileDashboardOpacityForFirstColor;
                    }
                    else
                    {
                        Application.Current!.Resources["OpacityForDashboardFirstCell"] = 0.9;
                    }

                    if (_stylesModel.mobileDashboardOpacityForAlternateColor > 0)
                    {
                        Application.Current!.Resources["OpacityForDashboardAlternateCell"] = _stylesModel.mobileDashboardOpacityForAlternateColor;
                    }
                    else
                    {
                        Application.Current!.Resources["OpacityForDashboardAlternateCell"] = 0.9;
                    }


                    // From here on, settings go to Application.Current.Properties, not Resources,
                    // and booleans are stored as the strings "True" and "False", so readers must
                    // compare strings.
                    if (_stylesModel.disableMobileChat)
                    {
                        Application.Current!.Properties["DisableTalktoUs"] = "True";
                    }
                    else
                    {
                        Application.Current!.Properties["DisableTalktoUs"] = "False";
                    }

                    // Chat texts are trimmed before storing; an empty or null field falls back to
                    // the fixed default sentence.
                    if (!string.IsNullOrEmpty(_stylesModel.chatTimingsText))
                    {
                        Application.Current!.Properties["ChatTimingsText"] = _stylesModel.chatTimingsText.Trim();
                    }
                    else
                    {
                        Application.Current!.Properties["ChatTimingsText"] = "We are available mon-fri 9:00am to 5:00pm to respond.";
                    }

                    // An empty or null phone number is stored as "", so readers get an empty
                    // string and never a missing key.
                    if (!string.IsNullOrEmpty(_stylesModel.chatPhoneNumber))
                    {
                        Application.Current!.Properties["ChatPhoneNumber"] = _stylesModel.chatPhoneNumber.Trim();
                    }
                    else
                    {
                        Application.Current!.Properties["ChatPhoneNumber"] = "";
                    }

                    // The default texts contain the literal placeholder [ResourceFirstName], left
                    // as written here for the code that shows the message.
                    if (!string.IsNullOrEmpty(_stylesModel.initialChatResponseText))
                    {
                        Application.Current!.Properties["InitialChatResponseText"] = _stylesModel.initialChatResponseText.Trim();
                    }
                    else
                    {
                        Application.Current!.Properties["InitialChatResponseText"] = "Please wait while we try and locate [ResourceFirstName].";
                    }

                    if (!string.IsNullOrEmpty(_stylesModel.resourceNotRespondText))
                    {
                        Application.Current!.Properties["ResourceNotRespondText"] = _stylesModel.resourceNotRespondText.Trim();
                    }
                    else
                    {
                        Application.Current!.Properties["ResourceNotRespondText"] = "[ResourceFirstName] may not be available at this moment. Please leave your message here and [ResourceFirstName] will respond as soon as possible.";
                    }

                    // Image sources are stored untrimmed; an empty field clears the background to
                    // "" so an earlier value does not linger.
                    if (!string.IsNullOrEmpty(_stylesModel.backgroundImageSource))
                    {
                        Application.Current!.Properties["backgroundImageSource"] = _stylesModel.backgroundImageSource;
                    }
                    else
                    {
                        Application.Current!.Properties["backgroundImageSource"] = "";
                    }

                    // With no configured logo, the key falls back to a bundled image file name,
                    // the same one used in the null-model branch.
                    if (!string.IsNullOrEmpty(_stylesModel.logoImageSource))
                    {
                        Application.Current!.Properties["logoImageSource"] = _stylesModel.logoImageSource;
                    }
                    else
                    {
                        Application.Current!.Properties["logoImageSource"] = "dorvevexicon.png";
                    }

                    // The timer flag is stored as a string, the same way as DisableTalktoUs.
                    if (_stylesModel.istimeron)
                    {
                        Application.Current!.Properties["IsCartTimerON"] = "True";
                    }
                    else
                    {
                        Application.Current!.Properties["IsCartTimerON"] = "False";
                    }

                    // Minutes are stored as text, for example 15 becomes "15"; zero or a negative
                    // count becomes "0", so the key always holds a number string.
                    if (_stylesModel.timerminutes > 0)
                    {
                        Application.Current!.Properties["CartTimerMinutes"] = _stylesModel.timerminutes.ToString();
                    }
                    else
                    {
                        Application.Current!.Properties["CartTimerMinutes"] = "0";
                    }
                }
                else
                {
                    // With no model at all, only these Properties get their defaults; every colour
                    // and opacity key in Resources keeps the value it had before.
                    Application.Current!.Properties["IsCartTimerON"] = "False";
                    Application.Current!.Properties["CartTimerMinutes"] = "0";
                    Application.Current!.Properties["logoImageSource"] = "dorvevexicon.png";
                    Application.Current!.Properties["backgroundImageSource"] = "";
                    Application.Current!.Properties["DisableTalktoUs"] = "False";
                    Application.Current!.Properties["ChatTimingsText"] = "We are available mon-fri 9:00am to 5:00pm to respond.";
                    Application.Current!.Properties["InitialChatResponseText"] = "Please wait while we try and locate [ResourceFirstName].";
                    Application.Current!.Properties["ResourceNotRespondText"] = "[ResourceFirstName] may not be available at this moment. Please leave your message here and [ResourceFirstName] will respond as soon as possible.";
                }
            }
            catch (Exception ex)
            {
                // The message is stored in a local and nothing else is done, so the failure goes
                // no further and the calling handler still reloads the menu.
                var error = ex.Message;
            }
        }
        #endregion
    }
}
