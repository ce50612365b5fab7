/*
 * Loads server-driven branding and settings for the PIN page at start-up and applies them
 * app-wide, and moves focus back through the four PIN boxes on backspace. GetAppStyles awaits
 * three calls on _loginBusiness in turn: terms of service, privacy policy, then a style model kept
 * in the _stylesModel field. Colours from that model go into Application.Current.Resources under
 * fixed keys. Flags, chat texts and image names go into Application.Current.Properties as strings.
 * The page's own bgImage is set directly, so its source depends on the order in which the two
 * background image properties are written.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Unity;
using BaseXamarinApp.Model;
using BaseXamarinApp.Repository;
using BaseXamarinApp.Business;
using Rg.Plugins.Popup.Services;
using System.Net.Http;
using Plugin.LatestVersion;
using Xamarin.Essentials;
namespace BaseXamarinApp.Views.Login
{
    public partial class PinPage : ContentPage
    {

        /// <summary>
        /// Runs the three fetches one after another, so each request finishes before the next
        /// starts. It then copies the style model field by field into the shared resource and
        /// property dictionaries, and ends by picking the login background image. Being async void,
        /// callers cannot await it, so code that reads these keys right after calling it may still
        /// see earlier values. Every key is written from this single method, which makes it the
        /// place to add a new themed value.
        /// </summary>
        private async void GetAppStyles()
        {

            // An empty or null result leaves any value already stored under this key in place,
            // rather than clearing it.
            string TOS = await _loginBusiness.GetTermsofService();
            if (!string.IsNullOrEmpty(TOS))
            {
                Application.Current.Properties["TermsofService"] = TOS;
            }
            // Same rule as the terms of service: only a non-empty policy text replaces the stored
            // one.
            string PP = await _loginBusiness.GetPrivacyPolicy();
            if (!string.IsNullOrEmpty(PP))
            {
                Application.Current.Properties["PrivacyPolicy"] = PP;
            }

            // Kept in a field rather than a local, so the rest of the class can read the last
            // model after this returns; a null result skips all theming and runs the fallback
            // branch at the end.
            _stylesModel = await _loginBusiness.GetAppStyles();
            if (_stylesModel != null)
            {




                // Most colour fields below follow one pattern: a non-empty hex string overwrites
                // the named resource, and an empty or null one leaves whatever the XAML or an
                // earlier write put there. Views bound to these keys with DynamicResource pick up
                // the change; values already resolved as StaticResource keep the old colour.
                if (!string.IsNullOrEmpty(_stylesModel.mobileBackgroundColor))
                {
                    Application.Current.Resources["pagebackgroundColor"] = Color.FromHex(_stylesModel.mobileBackgroundColor.ToString());
                    // The page background colour is reused for list separator lines, so both
                    // always change together.
                    Application.Current.Resources["BoxViewListLineSeperatorColor"] = Color.FromHex(_stylesModel.mobileBackgroundColor.ToString());

                }
                if (!string.IsNullOrEmpty(_stylesModel.mobileDefaultFont))
                {
                    Application.Current.Resources["defaultFont"] = Color.FromHex(_stylesModel.mobileDefaultFont);
                }
                if (!string.IsNullOrEmpty(_stylesModel.mobileMenuColor))
                {
                    // One menu colour fans out to three keys, the general menu key plus separate
                    // iOS and Android navigation bar keys, so all three stay in step.
                    Application.Current.Resources["NavMenuColor"] = Color.FromHex(_stylesModel.mobileMenuColor);
                    //setting ios nav bar color
                    Application.Current.Resources["iOSNavigationBarColor"] = Color.FromHex(_stylesModel.mobileMenuColor);
                    //setting android nav bar color
                    Application.Current.Resources["AndroidNavigationBarColor"] = Color.FromHex(_stylesModel.mobileMenuColor);
                }

                // The boolean is stored as the text "True" or "False", and because both branches
                // write, this key is set whenever a model arrives.
                if (_stylesModel.disableMobileChat)
                {
                    Application.Current.Properties["DisableTalktoUs"] = "True";
                }
                else
                {
                    Application.Current.Properties["DisableTalktoUs"] = "False";
                }
                if (!string.IsNullOrEmpty(_stylesModel.mobileMenuFontColor))
                {
                    // As with the menu colour, one font colour feeds the general label key and
                    // both platform navigation bar text keys.
                    Application.Current.Resources["NavBarLabelTextColor"] = Color.FromHex(_stylesModel.mobileMenuFontColor);
                    //setting ios nav bar Font color
                    Application.Current.Resources["iOSNavigationBarTextColor"] = Color.FromHex(_stylesModel.mobileMenuFontColor);
                    //setting android nav bar Font color
                    Application.Current.Resources["AndroidNavigationBarTextColor"] = Color.FromHex(_stylesModel.mobileMenuFontColor);
                }

                if (!string.IsNullOrEmpty(_stylesModel.mobileHeaderBackground))
                {
                    // The header background fills both the grouping colour and its border by
                    // default.
                    Application.Current.Resources["DataGroupingColor"] = Color.FromHex(_stylesModel.mobileHeaderBackground);
                    Application.Current.Resources["DataGroupBorderColor"] = Color.FromHex(_stylesModel.mobileHeaderBackground);
                }
                if (!string.IsNullOrEmpty(_stylesModel.mobileHeaderContentBorderColor))
                {
                    // Must stay after the header background block, because it overwrites the
                    // border key set there. For example, header "#112233" with an empty border
                    // colour gives a border of "#112233", while a border colour of "#445566" wins
                    // and gives "#445566".
                    Application.Current.Resources["DataGroupBorderColor"] = Color.FromHex(_stylesModel.mobileHeaderContentBorderColor);
                }
                if (!string.IsNullOrEmpty(_stylesModel.mobileHeaderFont))
                {
                    // The header font colour is shared by header text and header icons.
                    Application.Current.Resources["DataGroupTextColor"] = Color.FromHex(_stylesModel.mobileHeaderFont);
                    Application.Current.Resources["DataGroupTextIconColor"] = Color.FromHex(_stylesModel.mobileHeaderFont);
                }
                if (!string.IsNullOrEmpty(_stylesModel.mobileSubHeaderBackground))
                {
                    // Sub-header first and alternate backgrounds map to the grid's first and
                    // alternate row colours, giving striped rows.
                    Application.Current.Resources["GridRowFirstColor"] = Color.FromHex(_stylesModel.mobileSubHeaderBackground);
                }
                if (!string.IsNullOrEmpty(_stylesModel.mobileSubHeaderFont))
                {
                    Application.Current.Resources["DataGroupItemTextColor"] = Color.FromHex(_stylesModel.mobileSubHeaderFont);
                }
                if (!string.IsNullOrEmpty(_stylesModel.mobileItemContentBorder))
                {
                    Application.Current.Resources["DataGroupItemFrameOutlineColor"] = Color.FromHex(_stylesModel.mobileItemContentBorder);
                }
                if (!string.IsNullOrEmpty(_stylesModel.mobileSubHeaderAlternateBackground))
                {
                    Application.Current.Resources["GridRowAlternateColor"] = Color.FromHex(_stylesModel.mobileSubHeaderAlternateBackground);
                }
                if (!string.IsNullOrEmpty(_stylesModel.mobileSubHeaderAlternateFont))
                {
                    Application.Current.Resources["DataGroupItemAlternateTextColor"] = Color.FromHex(_stylesModel.mobileSubHeaderAlternateFont);
                }
                if (!string.IsNullOrEmpty(_stylesModel.mobileAlternateItemContentBorderColor))
                {
                    Application.Current.Resources["DataGroupItemFrameAlternateOutlineColor"] = Color.FromHex(_stylesModel.mobileAlternateItemContentBorderColor);
                }
                if (!string.IsNullOrEmpty(_stylesModel.mobilePrimaryButton))
                {
                    // The primary button colour also seeds the list selection colour and the
                    // selected payment option colour.
                    Application.Current.Resources["PageThemePrimaryButonColor"] = Color.FromHex(_stylesModel.mobilePrimaryButton);
                    // This value is provisional: a non-empty user-selected list item colour
                    // further down overwrites the same key.
                    Application.Current.Resources["ListItemSelectedColor"] = Color.FromHex(_stylesModel.mobilePrimaryButton);
                    Application.Current.Resources["PaymentOptionsUserSelectedColor"] = Color.FromHex(_stylesModel.mobilePrimaryButton);
                }
                if (!string.IsNullOrEmpty(_stylesModel.mobilePrimaryButtonFont))
                {
                    Application.Current.Resources["PageThemePrimaryButonTextColor"] = Color.FromHex(_stylesModel.mobilePrimaryButtonFont);
                }
                if (!string.IsNullOrEmpty(_stylesModel.mobilePrimaryButtonBorderColor))
                {
                    Application.Current.Resources["PageThemePrimaryButtonFrameColor"] = Color.FromHex(_stylesModel.mobilePrimaryButtonBorderColor);
                }

                if (!string.IsNullOrEmpty(_stylesModel.mobileSecondaryButton))
                {
                    Application.Current.Resources["PageThemeSecondaryButtonColor"] = Color.FromHex(_stylesModel.mobileSecondaryButton);
                }
                if (!string.IsNullOrEmpty(_stylesModel.mobileSecondaryButtonFont))
                {
                    Application.Current.Resources["PageThemeSecondaryButtonTextColor"] = Color.FromHex(_stylesModel.mobileSecondaryButtonFont);
                }
                if (!string.IsNullOrEmpty(_stylesModel.mobileSecondaryButtonBorderColor))
                {
                    Application.Current.Resources["PageThemeSecondaryButtonFrameColor"] = Color.FromHex(_stylesModel.mobileSecondaryButtonBorderColor);
                }
                if (!string.IsNullOrEmpty(_stylesModel.mobilePriceFontColor))
                {
                    Application.Current.Resources["PriceColor"] = Color.FromHex(_stylesModel.mobilePriceFontColor);
                }
                if (!string.IsNullOrEmpty(_stylesModel.mobileDangerFontColor))
                {
                    Application.Current.Resources["ValidationTextMsgColor"] = Color.FromHex(_stylesModel.mobileDangerFontColor);
                }
                if (!string.IsNullOrEmpty(_stylesModel.mobileSideMenuBackgroundColor))
                {
                    Application.Current.Resources["SideMenuColor"] = Color.FromHex(_stylesModel.mobileSideMenuBackgroundColor);
                }
                if (!string.IsNullOrEmpty(_stylesModel.mobileSideMenuFontColor))
                {
                    Application.Current.Resources["SideMenuTextColor"] = Color.FromHex(_stylesModel.mobileSideMenuFontColor);
                }
                if (!string.IsNullOrEmpty(_stylesModel.mobileCancelButtonColor))
                {
                    Application.Current.Resources["CancelButtonColor"] = Color.FromHex(_stylesModel.mobileCancelButtonColor);
                }

                if (!string.IsNullOrEmpty(_stylesModel.mobileCancelButtonFontColor))
                {
                    Application.Current.Resources["CancelFontColor"] = Color.FromHex(_stylesModel.mobileCancelButtonFontColor);
                }

                if (!string.IsNullOrEmpty(_stylesModel.mobileDefaultFrameOutlineColor))
                {
                    Application.Current.Resources["DefaultFrameOutlineColor"] = Color.FromHex(_stylesModel.mobileDefaultFrameOutlineColor);
                }
                if (!string.IsNullOrEmpty(_stylesModel.mobileDefaultBorderColor))
                {
                    Application.Current.Resources["DefaultOutlineColor"] = Color.FromHex(_stylesModel.mobileDefaultBorderColor);
                }
                if (!string.IsNullOrEmpty(_stylesModel.mobileUserSelectedListItemColor))
                {
                    // Runs after the primary button block, so a non-empty value here replaces the
                    // list selection colour set from the primary button.
                    Application.Current.Resources["ListItemSelectedColor"] = Color.FromHex(_stylesModel.mobileUserSelectedListItemColor);
                }
                if (!string.IsNullOrEmpty(_stylesModel.mobileSearchBarBackgroundColor))
                {
                    Application.Current.Resources["SearchBarColor"] = Color.FromHex(_stylesModel.mobileSearchBarBackgroundColor);
                }
                if (!string.IsNullOrEmpty(_stylesModel.mobileSearchBarTextColor))
                {
                    Application.Current.Resources["SearchBarTextColor"] = Color.FromHex(_stylesModel.mobileSearchBarTextColor);
                }





                // The calendar and slot colour blocks below use the same skip-on-empty rule, each
                // mapping one model field to exactly one resource key.
                if (!string.IsNullOrEmpty(_stylesModel.mobileCalendarNADateTextColor))
                {
                    Application.Current.Resources["CalendarNADateTextColor"] = Color.FromHex(_stylesModel.mobileCalendarNADateTextColor);
                }
                if (!string.IsNullOrEmpty(_stylesModel.mobileCalendarNADisplayTextColor))
                {
                    Application.Current.Resources["CalendarNADisplayTextColor"] = Color.FromHex(_stylesModel.mobileCalendarNADisplayTextColor);
                }


                if (!string.IsNullOrEmpty(_stylesModel.mobileDatesBackgroundColorOutsideMonth))
                {
                    Application.Current.Resources["DatesBackgroundColorOutsideMonth"] = Color.FromHex(_stylesModel.mobileDatesBackgroundColorOutsideMonth);
                }

                if (!string.IsNullOrEmpty(_stylesModel.mobileDatesTextColorOutsideMonth))
                {
                    Application.Current.Resources["DatesTextColorOutsideMonth"] = Color.FromHex(_stylesModel.mobileDatesTextColorOutsideMonth);
                }

                if (!string.IsNullOrEmpty(_stylesModel.mobileSelectedDateBackgroundColor))
                {
                    Application.Current.Resources["SelectedDateBackgroundColor"] = Color.FromHex(_stylesModel.mobileSelectedDateBackgroundColor);
                }

                if (!string.IsNullOrEmpty(_stylesModel.mobileSelectedDateTextColor))
                {
                    Application.Current.Resources["SelectedDateTextColor"] = Color.FromHex(_stylesModel.mobileSelectedDateTextColor);
                }
                if (!string.IsNullOrEmpty(_stylesModel.mobileCalendarDateTextColor))
                {
                    Application.Current.Resources["CalendarDateTextColor"] = Color.FromHex(_stylesModel.mobileCalendarDateTextColor);
                }



                if (!string.IsNullOrEmpty(_stylesModel.mobileSlotCalendarTitleFontColor))
                {
                    Application.Current.Resources["SlotCalenderTitleLabelTextColor"] = Color.FromHex(_stylesModel.mobileSlotCalendarTitleFontColor);
                }

                if (!string.IsNullOrEmpty(_stylesModel.mobileSlotCalendarTitleLeftandRightArrowFontColor))
                {
                    Application.Current.Resources["SlotCalenderTitleLeftRightArrowTextColor"] = Color.FromHex(_stylesModel.mobileSlotCalendarTitleLeftandRightArrowFontColor);
                }

                if (!string.IsNullOrEmpty(_stylesModel.mobileSlotCalendarWeekDaysFontColor))
                {
                    Application.Current.Resources["SlotCalenderWeekdaysTextColor"] = Color.FromHex(_stylesModel.mobileSlotCalendarWeekDaysFontColor);
                }


                if (!string.IsNullOrEmpty(_stylesModel.mobileSlotBackgroundColor))
                {
                    Application.Current.Resources["SlotButtonBackgroundColor"] = Color.FromHex(_stylesModel.mobileSlotBackgroundColor);
                }

                if (!string.IsNullOrEmpty(_stylesModel.mobileSlotFontColor))
                {
                    Application.Current.Resources["SlotButtonTextColor"] = Color.FromHex(_stylesModel.mobileSlotFontColor);
                }

                if (!string.IsNullOrEmpty(_stylesModel.mobileSelectedSlotBackgroundColor))
                {
                    Application.Current.Resources["SelectedSlotButtonBackgroundColor"] = Color.FromHex(_stylesModel.mobileSelectedSlotBackgroundColor);
                }

                if (!string.IsNullOrEmpty(_stylesModel.mobileSelectedSlotFontColor))
                {
                    Application.Current.Resources["SelectedSlotButtonTextColor"] = Color.FromHex(_stylesModel.mobileSelectedSlotFontColor);
                }






                /* New Light & Menu Theme Colors*/

                if (!string.IsNullOrEmpty(_stylesModel.mobileModuleListFirstColor))
                {
                    // From the module list through the dashboard colours, the same
                    // one-field-to-one-key rule applies with no fallback.
                    Application.Current.Resources["ModuleListFirstColor"] = Color.FromHex(_stylesModel.mobileModuleListFirstColor);
                }

                if (!string.IsNullOrEmpty(_stylesModel.mobileModuleListAlternateColor))
                {
                    Application.Current.Resources["ModuleListAlternateColor"] = Color.FromHex(_stylesModel.mobileModuleListAlternateColor);
                }

                if (!string.IsNullOrEmpty(_stylesModel.mobileModuleListFirstRowTextColor))
                {
                    Application.Current.Resources["ModuleListFirstRowTextColor"] = Color.FromHex(_stylesModel.mobileModuleListFirstRowTextColor);
                }

                if (!string.IsNullOrEmpty(_stylesModel.mobileModuleListAlternateRowTextColor))
                {
                    Application.Current.Resources["ModuleListAlternateRowTextColor"] = Color.FromHex(_stylesModel.mobileModuleListAlternateRowTextColor);
                }


                if (!string.IsNullOrEmpty(_stylesModel.mobileDashboardFirstColor))
                {
                    Application.Current.Resources["DashboardFirstColor"] = Color.FromHex(_stylesModel.mobileDashboardFirstColor);
                }

                if (!string.IsNullOrEmpty(_stylesModel.mobileDashboardAlternateColor))
                {
                    Application.Current.Resources["DashboardAlternateColor"] = Color.FromHex(_stylesModel.mobileDashboardAlternateColor);
                }

                if (!string.IsNullOrEmpty(_stylesModel.mobileDashboardFirstRowTextColor))
                {
                    Application.Current.Resources["DashboardFirstRowTextColor"] = Color.FromHex(_stylesModel.mobileDashboardFirstRowTextColor);
                }

                if (!string.IsNullOrEmpty(_stylesModel.mobileDashboardAlternateRowTextColor))
                {
                    Application.Current.Resources["DashboardAlternateRowTextColor"] = Color.FromHex(_stylesModel.mobileDashboardAlternateRowTextColor);
                }

                // From here on, several keys get hard-coded fallbacks when the field is empty, so
                // they are always written once a model arrives. Here the fallback is black for the
                // header section fill.
                if (!string.IsNullOrEmpty(_stylesModel.mobilePageHeaderSectionColor))
                {
                    Application.Current.Resources["PageHeaderSectionColor"] = Color.FromHex(_stylesModel.mobilePageHeaderSectionColor);
                }
                else
                {
                    Application.Current.Resources["PageHeaderSectionColor"] = Color.FromHex("#000000");
                }

                if (!string.IsNullOrEmpty(_stylesModel.mobilePageHeaderSectionTextColor))
                {
                    Application.Current.Resources["PageHeaderSectionTextColor"] = Color.FromHex(_stylesModel.mobilePageHeaderSectionTextColor);
                }
                else
                {
                    // White is the fallback text colour, so the default header reads as white text
                    // on black.
                    Application.Current.Resources["PageHeaderSectionTextColor"] = Color.FromHex("#FFFFFF");
                }

                if (!string.IsNullOrEmpty(_stylesModel.mobilePageItemSectionHeadingColor))
                {
                    Application.Current.Resources["PageItemSectionHeadingColor"] = Color.FromHex(_stylesModel.mobilePageItemSectionHeadingColor);
                }
                else
                {
                    Application.Current.Resources["PageItemSectionHeadingColor"] = Color.FromHex("#000000");
                }

                if (!string.IsNullOrEmpty(_stylesModel.mobilePageItemSectionHeadingTextColor))
                {
                    Application.Current.Resources["PageItemSectionHeadingTextColor"] = Color.FromHex(_stylesModel.mobilePageItemSectionHeadingTextColor);
                }
                else
                {
                    Application.Current.Resources["PageItemSectionHeadingTextColor"] = Color.FromHex("#FFFFFF");
                }

                // One section colour fills both the normal and the alternate key; the alternate
                // one may be replaced again a few lines below.
                if (!string.IsNullOrEmpty(_stylesModel.mobilePageItemSectionColor))
                {
                    Application.Current.Resources["PageItemSectionColor"] = Color.FromHex(_stylesModel.mobilePageItemSectionColor);
                    Application.Current.Resources["PageItemSectionAlternateColor"] = Color.FromHex(_stylesModel.mobilePageItemSectionColor);
                }
                else
                {
                    // With no section colour, both section fills fall back to white and, two
                    // blocks down, the text falls back to black.
                    Application.Current.Resources["PageItemSectionColor"] = Color.FromHex("#FFFFFF");
                    Application.Current.Resources["PageItemSectionAlternateColor"] = Color.FromHex("#FFFFFF");
                }

                if (!string.IsNullOrEmpty(_stylesModel.mobilePageItemSectionTextColor))
                {
                    // The same sharing applies to text colour: normal and alternate start equal.
                    Application.Current.Resources["PageItemSectionTextColor"] = Color.FromHex(_stylesModel.mobilePageItemSectionTextColor);
                    Application.Current.Resources["PageItemSectionAlternateTextColor"] = Color.FromHex(_stylesModel.mobilePageItemSectionTextColor);
                }
                else
                {
                    Application.Current.Resources["PageItemSectionTextColor"] = Color.FromHex("#000000");
                    Application.Current.Resources["PageItemSectionAlternateTextColor"] = Color.FromHex("#000000");
                }

                // Must run after the section colour block to override only the alternate fill. For
                // example, section "#EEEEEE" with alternate "#DDDDDD" gives rows of "#EEEEEE" and
                // "#DDDDDD"; with the alternate empty, both stay "#EEEEEE" (or white if both are
                // empty).
                if (!string.IsNullOrEmpty(_stylesModel.mobileItemContentAlternateColor))
                {
                    Application.Current.Resources["PageItemSectionAlternateColor"] = Color.FromHex(_stylesModel.mobileItemContentAlternateColor);
                }

                if (!string.IsNullOrEmpty(_stylesModel.mobileItemContentAlternateFontColor))
                {
                    // Overrides only the alternate text colour written above, following the same
                    // order rule as the alternate fill.
                    Application.Current.Resources["PageItemSectionAlternateTextColor"] = Color.FromHex(_stylesModel.mobileItemContentAlternateFontColor);
                }
                if (!string.IsNullOrEmpty(_stylesModel.mobileSideMenuIconColor))
                {
                    Application.Current.Resources["SideMenuIconColor"] = Color.FromHex(_stylesModel.mobileSideMenuIconColor);
                }
                if (!string.IsNullOrEmpty(_stylesModel.mobilesignupforgotpasswordlinkfontcolor))
                {
                    Application.Current.Resources["ViewMoreTextColor"] = Color.FromHex(_stylesModel.mobilesignupforgotpasswordlinkfontcolor);
                }
                // Only a positive opacity is used; zero or negative falls back to 0.9. For
                // example, 0.5 is stored as 0.5, while 0 becomes 0.9, so an unset value never
                // makes the cells invisible.
                if (_stylesModel.mobileOpacityForFirstColor > 0)
                {
                    Application.Current.Resources["OpacityForFirstCell"] = _stylesModel.mobileOpacityForFirstColor;
                }
                else
                {
                    Application.Current.Resources["OpacityForFirstCell"] = 0.9;
                }
                // Same positive-or-0.9 rule for alternate cells; the two dashboard opacities below
                // follow it too.
                if (_stylesModel.mobileOpacityForAlternateColor > 0)
                {
                    Application.Current.Resources["OpacityForAlternateCell"] = _stylesModel.mobileOpacityForAlternateColor;
                }
                else
                {
                    Application.Current.Resources["OpacityForAlternateCell"] = 0.9;
                }
                if (_stylesModel.mobileDashboardOpacityForFirstColor > 0)
                {
                    Application.Current.Resources["OpacityForDashboardFirstCell"] = _stylesModel.mobileDashboardOpacityForFirstColor;
                }
                else
                {
                    Application.Current.Resources["OpacityForDashboardFirstCell"] = 0.9;
                }
                if (_stylesModel.mobileDashboardOpacityForAlternateColor > 0)
                {
                    Application.Current.Resources["OpacityForDashboardAlternateCell"] = _stylesModel.mobileDashboardOpacityForAlternateColor;
                }
                else
                {
                    Application.Current.Resources["OpacityForDashboardAlternateCell"] = 0.9;
                }
                // Chat texts are trimmed before storing. A whitespace-only value passes the
                // emptiness check and is stored as an empty string, not replaced by the default.
                if (!string.IsNullOrEmpty(_stylesModel.chatTimingsText))
                {
                    Application.Current.Properties["ChatTimingsText"] = _stylesModel.chatTimingsText.Trim();
                }
                else
                {
                    // The fallback wording matches the one written in the null-model branch, so
                    // both paths leave the same default text.
                    Application.Current.Properties["ChatTimingsText"] = "We are available mon-fri 9:00am to 5:00pm to respond.";
                }

                if (!string.IsNullOrEmpty(_stylesModel.chatPhoneNumber))
                {
                    Application.Current.Properties["ChatPhoneNumber"] = _stylesModel.chatPhoneNumber.Trim();
                }
                else
                {
                    // An empty phone number is stored as an empty string, so the key exists even
                    // when the server sends none.
                    Application.Current.Properties["ChatPhoneNumber"] = "";
                }

                if (!string.IsNullOrEmpty(_stylesModel.initialChatResponseText))
                {
                    Application.Current.Properties["InitialChatResponseText"] = _stylesModel.initialChatResponseText.Trim();
                }
                else
                {
                    // The bracketed [ResourceFirstName] token is stored as-is; nothing here fills
                    // in a name.
                    Application.Current.Properties["InitialChatResponseText"] = "Please wait while we try and locate [ResourceFirstName].";
                }

                if (!string.IsNullOrEmpty(_stylesModel.resourceNotRespondText))
                {
                    Application.Current.Properties["ResourceNotRespondText"] = _stylesModel.resourceNotRespondText.Trim();
                }
                else
                {
                    // Fallback with the same untouched token, used twice in the one message.
                    Application.Current.Properties["ResourceNotRespondText"] = "[ResourceFirstName] may not be available at this moment. Please leave your message here and [ResourceFirstName] will respond as soon as possible.";
                }
                // Must be written before the login image block, because that block's empty case
                // reads this property back to set the page image.
                if (!string.IsNullOrEmpty(_stylesModel.backgroundImageSource))
                {
                    Application.Current.Properties["backgroundImageSource"] = _stylesModel.backgroundImageSource;
                }
                else
                {
                    Application.Current.Properties["backgroundImageSource"] = "";
                }

                if (!string.IsNullOrEmpty(_stylesModel.backgroundLoginImageSource))
                {
                    Application.Current.Properties["backgroundLoginImageSource"] = _stylesModel.backgroundLoginImageSource;
                    // A plain string is assigned to the image source, and Xamarin.Forms converts
                    // it implicitly into a file or URI image source.
                    bgImage.Source = _stylesModel.backgroundLoginImageSource;
                }
                else
                {
                    Application.Current.Properties["backgroundLoginImageSource"] = "";
                    // Falls back to the general background set just above; if that was empty too,
                    // the image gets an empty source.
                    bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
                }

                if (!string.IsNullOrEmpty(_stylesModel.logoImageSource))
                {
                    Application.Current.Properties["logoImageSource"] = _stylesModel.logoImageSource;
                }
                else
                {
                    // With no logo from the server, the bundled default logo file name is stored
                    // instead.
                    Application.Current.Properties["logoImageSource"] = "dorvevexicon.png";
                }

                // The timer flag is stored as "True" or "False", written on both branches like the
                // chat flag.
                if (_stylesModel.istimeron)
                {
                    Application.Current.Properties["IsCartTimerON"] = "True";
                }
                else
                {
                    Application.Current.Properties["IsCartTimerON"] = "False";

                }
                // Minutes are stored as text. For example, 15 becomes "15", while 0 or a negative
                // value becomes "0".
                if (_stylesModel.timerminutes > 0)
                {
                    Application.Current.Properties["CartTimerMinutes"] = _stylesModel.timerminutes.ToString();
                }
                else
                {
                    Application.Current.Properties["CartTimerMinutes"] = "0";
                }
            }
            else
            {
                // With no style model, only these property defaults are written, the same values
                // the non-null branch uses for empty fields. Colour resources, the phone number
                // and the login image key keep whatever values they already had.
                Application.Current.Properties["IsCartTimerON"] = "False";
                Application.Current.Properties["CartTimerMinutes"] = "0";
                Application.Current.Properties["logoImageSource"] = "dorvevexicon.png";
                Application.Current.Properties["backgroundImageSource"] = "";
                // Reads back the empty string written on the line above, so the page image ends up
                // with an empty source, as in the non-null fallback.
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
                Application.Current.Properties["DisableTalktoUs"] = "False";
                Application.Current.Properties["ChatTimingsText"] = "We are available mon-fri 9:00am to 5:00pm to respond.";
                Application.Current.Properties["InitialChatResponseText"] = "Please wait while we try and locate [ResourceFirstName].";
                Application.Current.Properties["ResourceNotRespondText"] = "[ResourceFirstName] may not be available at this moment. Please leave your message here and [ResourceFirstName] will respond as soon as possible.";


            }
        }

        /// <summary>
        /// Backspace handlers walk focus one box back: two goes to one, three to two, four to
        /// three. The first box has no handler here, so backspace there leaves focus where it is.
        /// </summary>
        private void PinTwo_OnBackspace(object sender, EventArgs e)
        {
            pinOne.Focus();
        }

        /// <summary>
        /// Returns focus to the second PIN box when backspace is pressed in the third.
        /// </summary>
        private void PinThree_OnBackspace(object sender, EventArgs e)
        {
            pinTwo.Focus();
        }

        /// <summary>
        /// Returns focus to the third PIN box when backspace is pressed in the fourth.
        /// </summary>
        private void PinFour_OnBackspace(object sender, EventArgs e)
        {
            pinThree.Focus();
        }
    }

   
}
