/*
 * Carries the business's styling, chat and cart-timer settings as plain settable properties with
 * no logic of their own. Most entries are mobile* strings. Beside them sit four opacity doubles,
 * three image-source strings, the chat flags and texts, one check-in and one check-out time per
 * weekday, and the timer switch and length. Unset members keep the language defaults: null
 * strings, 0 numbers and false flags.
 */
namespace BaseXamarinApp.Model
{
    /// <summary>
    /// The business's app styling and chat settings. The mobile* colours are hex strings for
    /// Color.FromHex; an empty one leaves the app's default resource.
    /// </summary>
    public class AppStylesModel
    {
        /// <summary>
        /// Values take the same "#RRGGBB" form that ColorUtility passes to Color.FromHex, e.g.
        /// "#1F5F8B".
        /// </summary>
        public string mobileAlternateItemContentBorderColor { get; set; }
        public string mobileBackgroundColor { get; set; }
        public string mobileCalendarDateTextColor { get; set; }
        public string mobileCalendarNADateTextColor { get; set; }
        public string mobileCalendarNADisplayTextColor { get; set; }
        public string mobileCancelButtonColor { get; set; }
        public string mobileCancelButtonFontColor { get; set; }
        public string mobileDangerFontColor { get; set; }
        public string mobileDashboardAlternateColor { get; set; }
        public string mobileDashboardAlternateRowTextColor { get; set; }
        public string mobileDashboardFirstColor { get; set; }
        public string mobileDashboardFirstRowTextColor { get; set; }
        public string mobileDatesBackgroundColorOutsideMonth { get; set; }
        public string mobileDatesTextColorOutsideMonth { get; set; }
        public string mobileDefaultBorderColor { get; set; }
        public string mobileDefaultFont { get; set; }
        public string mobileDefaultFrameOutlineColor { get; set; }
        public string mobileHeaderBackground { get; set; }
        public string mobileHeaderContentBorderColor { get; set; }
        public string mobileHeaderFont { get; set; }
        public string mobileItemContentAlternateColor { get; set; }
        public string mobileItemContentAlternateFontColor { get; set; }
        public string mobileItemContentBorder { get; set; }
        public string mobileMenuColor { get; set; }
        public string mobileMenuFontColor { get; set; }
        public string mobileModuleListAlternateColor { get; set; }
        public string mobileModuleListAlternateRowTextColor { get; set; }
        public string mobileModuleListFirstColor { get; set; }
        public string mobileModuleListFirstRowTextColor { get; set; }
        public string mobilePageHeaderSectionColor { get; set; }
        public string mobilePageHeaderSectionTextColor { get; set; }
        public string mobilePageItemSectionColor { get; set; }
        public string mobilePageItemSectionHeadingColor { get; set; }
        public string mobilePageItemSectionHeadingTextColor { get; set; }
        public string mobilePageItemSectionTextColor { get; set; }
        public string mobilePriceFontColor { get; set; }
        public string mobilePrimaryButton { get; set; }
        public string mobilePrimaryButtonBorderColor { get; set; }
        public string mobilePrimaryButtonFont { get; set; }
        public string mobileSearchBarBackgroundColor { get; set; }
        public string mobileSearchBarTextColor { get; set; }
        public string mobileSecondaryButton { get; set; }
        public string mobileSecondaryButtonBorderColor { get; set; }
        public string mobileSecondaryButtonFont { get; set; }
        public string mobileSelectedDateBackgroundColor { get; set; }
        public string mobileSelectedDateTextColor { get; set; }
        public string mobileSelectedSlotBackgroundColor { get; set; }
        public string mobileSelectedSlotFontColor { get; set; }
        public string mobileSideMenuBackgroundColor { get; set; }
        public string mobileSideMenuFontColor { get; set; }
        public string mobileSideMenuIconColor { get; set; }
        public string mobileSlotBackgroundColor { get; set; }
        public string mobileSlotCalendarTitleFontColor { get; set; }
        public string mobileSlotCalendarTitleLeftandRightArrowFontColor { get; set; }
        public string mobileSlotCalendarWeekDaysFontColor { get; set; }
        public string mobileSlotFontColor { get; set; }
        public string mobileSubHeaderAlternateBackground { get; set; }
        public string mobileSubHeaderAlternateFont { get; set; }
        public string mobileSubHeaderBackground { get; set; }
        public string mobileSubHeaderFont { get; set; }
        public string mobileUserSelectedListItemColor { get; set; }
        /// <summary>
        /// The one mobile* name written entirely in lower case; code reading or setting it must use
        /// this exact spelling.
        /// </summary>
        public string mobilesignupforgotpasswordlinkfontcolor { get; set; }

        /// <summary>
        /// Opacity from 0 to 1 for list and dashboard cells; 0 keeps the default.
        /// </summary>
        public double mobileDashboardOpacityForAlternateColor { get; set; }
        /// <summary>
        /// Read with the note above: 0.5 lies in its 0-to-1 range, while an unset value stays 0 and
        /// so keeps the default.
        /// </summary>
        public double mobileDashboardOpacityForFirstColor { get; set; }
        public double mobileOpacityForAlternateColor { get; set; }
        public double mobileOpacityForFirstColor { get; set; }

        /// <summary>
        /// Shares its name with Constants.backgroundImageSource, the Application.Properties key, so
        /// nameof of either gives the same text.
        /// </summary>
        public string backgroundImageSource { get; set; }
        public string backgroundLoginImageSource { get; set; }
        public string logoImageSource { get; set; }

        /// <summary>
        /// This flag and allowChatoutOfWorkingHours are separate, so setting one leaves the other
        /// as it was; both read false until set.
        /// </summary>
        public bool disableMobileChat { get; set; }
        public string chatTimingsText { get; set; }
        public string chatPhoneNumber { get; set; }
        public string initialChatResponseText { get; set; }
        public string resourceNotRespondText { get; set; }

        /// <summary>
        /// Whether chat may be used outside the CheckIn*/CheckOut* hours.
        /// </summary>
        public bool allowChatoutOfWorkingHours { get; set; }

        /// <summary>
        /// Time zone code of the chat working hours, matched against TimeZoneCode.
        /// </summary>
        public string ChatTimeZone { get; set; }

        /// <summary>
        /// Chat working hours per weekday, as times that DateTime.Parse reads.
        /// </summary>
        public string CheckInMon { get; set; }
        /// <summary>
        /// Pairs with CheckInMon as Monday's hours, and each later day repeats the CheckIn/CheckOut
        /// pair. DateTime.Parse puts a time-only value such as "09:00" on today's date at 09:00,
        /// and it throws on null or unreadable text, so each value must be set and readable.
        /// </summary>
        public string CheckOutMon { get; set; }
        public string CheckInTue { get; set; }
        public string CheckOutTue { get; set; }
        public string CheckInWed { get; set; }
        public string CheckOutWed { get; set; }
        public string CheckInThu { get; set; }
        public string CheckOutThu { get; set; }
        public string CheckInFri { get; set; }
        public string CheckOutFri { get; set; }
        public string CheckInSat { get; set; }
        public string CheckOutSat { get; set; }
        public string CheckInSun { get; set; }
        public string CheckOutSun { get; set; }

        /// <summary>
        /// Whether the cart timer runs; timerminutes is its length in minutes.
        /// </summary>
        public bool istimeron { get; set; }
        /// <summary>
        /// Read together with istimeron. When handed to CountDownTimer.CountDownMinutes, 5 becomes
        /// 300 seconds shown as "05:00", while 0 or less starts no countdown.
        /// </summary>
        public int timerminutes { get; set; }
    }
}
