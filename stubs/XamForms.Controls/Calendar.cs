// Stand-in for the XamForms.Controls.Calendar package, which NuGet does not serve here: a month
// calendar holding the settings, dates and events the app uses. Nothing is drawn; a host with no
// renderer acts as the user through ClickDate, ClickLeftArrow and ClickRightArrow.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace XamForms.Controls
{
    public class Calendar : ContentView
    {
        public static readonly BindableProperty MultiSelectDatesProperty =
            BindableProperty.Create(nameof(MultiSelectDates), typeof(bool), typeof(Calendar), false);

        public static readonly BindableProperty DisabledFontSizeProperty =
            BindableProperty.Create(nameof(DisabledFontSize), typeof(double), typeof(Calendar), 14d);

        public static readonly BindableProperty DatesFontSizeProperty =
            BindableProperty.Create(nameof(DatesFontSize), typeof(double), typeof(Calendar), 14d);

        public static readonly BindableProperty SelectedFontSizeProperty =
            BindableProperty.Create(nameof(SelectedFontSize), typeof(double), typeof(Calendar), 14d);

        public static readonly BindableProperty WeekdaysFontSizeProperty =
            BindableProperty.Create(nameof(WeekdaysFontSize), typeof(double), typeof(Calendar), 14d);

        public static readonly BindableProperty TitleLabelFontSizeProperty =
            BindableProperty.Create(nameof(TitleLabelFontSize), typeof(double), typeof(Calendar), 14d);

        public static readonly BindableProperty TitleLeftArrowFontSizeProperty =
            BindableProperty.Create(nameof(TitleLeftArrowFontSize), typeof(double), typeof(Calendar), 14d);

        public static readonly BindableProperty TitleRightArrowFontSizeProperty =
            BindableProperty.Create(nameof(TitleRightArrowFontSize), typeof(double), typeof(Calendar), 14d);

        public static readonly BindableProperty TitleLabelFontFamilyProperty =
            BindableProperty.Create(nameof(TitleLabelFontFamily), typeof(string), typeof(Calendar), null);

        public static readonly BindableProperty WeekdaysFontFamilyProperty =
            BindableProperty.Create(nameof(WeekdaysFontFamily), typeof(string), typeof(Calendar), null);

        public static readonly BindableProperty SelectedBackgroundColorProperty =
            BindableProperty.Create(nameof(SelectedBackgroundColor), typeof(Color), typeof(Calendar), Color.Default);

        public static readonly BindableProperty SelectedTextColorProperty =
            BindableProperty.Create(nameof(SelectedTextColor), typeof(Color), typeof(Calendar), Color.Default);

        public static readonly BindableProperty TitleLabelTextColorProperty =
            BindableProperty.Create(nameof(TitleLabelTextColor), typeof(Color), typeof(Calendar), Color.Default);

        public static readonly BindableProperty TitleLeftArrowTextColorProperty =
            BindableProperty.Create(nameof(TitleLeftArrowTextColor), typeof(Color), typeof(Calendar), Color.Default);

        public static readonly BindableProperty TitleRightArrowTextColorProperty =
            BindableProperty.Create(nameof(TitleRightArrowTextColor), typeof(Color), typeof(Calendar), Color.Default);

        public static readonly BindableProperty DatesTextColorProperty =
            BindableProperty.Create(nameof(DatesTextColor), typeof(Color), typeof(Calendar), Color.Default);

        public static readonly BindableProperty WeekdaysTextColorProperty =
            BindableProperty.Create(nameof(WeekdaysTextColor), typeof(Color), typeof(Calendar), Color.Default);

        public static readonly BindableProperty DatesTextColorOutsideMonthProperty =
            BindableProperty.Create(nameof(DatesTextColorOutsideMonth), typeof(Color), typeof(Calendar), Color.Default);

        public static readonly BindableProperty DatesBackgroundColorOutsideMonthProperty =
            BindableProperty.Create(nameof(DatesBackgroundColorOutsideMonth), typeof(Color), typeof(Calendar), Color.Default);

        public static readonly BindableProperty WeekdaysFontAttributesProperty =
            BindableProperty.Create(nameof(WeekdaysFontAttributes), typeof(FontAttributes), typeof(Calendar), FontAttributes.None);

        public static readonly BindableProperty DatesFontAttributesOutsideMonthProperty =
            BindableProperty.Create(nameof(DatesFontAttributesOutsideMonth), typeof(FontAttributes), typeof(Calendar), FontAttributes.None);

        public static readonly BindableProperty ShowOutOfMonthDatesProperty =
            BindableProperty.Create(nameof(ShowOutOfMonthDates), typeof(bool), typeof(Calendar), true);

        public static readonly BindableProperty ShowNumberOfWeekProperty =
            BindableProperty.Create(nameof(ShowNumberOfWeek), typeof(bool), typeof(Calendar), false);

        public static readonly BindableProperty MonthNavigationShowProperty =
            BindableProperty.Create(nameof(MonthNavigationShow), typeof(bool), typeof(Calendar), true);

        public static readonly BindableProperty ShowInBetweenMonthLabelsProperty =
            BindableProperty.Create(nameof(ShowInBetweenMonthLabels), typeof(bool), typeof(Calendar), true);

        public static readonly BindableProperty SelectedBorderWidthProperty =
            BindableProperty.Create(nameof(SelectedBorderWidth), typeof(int), typeof(Calendar), 0);

        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create(nameof(BorderWidth), typeof(int), typeof(Calendar), 0);

        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(Calendar), Color.Default);

        public static readonly BindableProperty StartDayProperty =
            BindableProperty.Create(nameof(StartDay), typeof(DayOfWeek), typeof(Calendar), DayOfWeek.Sunday);

        /// <summary>
        /// SelectedDate and StartDate are plain properties here, not bindable properties as in the
        /// package. Setting them raises no property-changed notice, so a XAML binding to either one
        /// is not updated when ClickDate or an arrow click changes it.
        /// </summary>
        private DateTime? _selectedDate;

        public event EventHandler<DateTimeEventArgs> LeftArrowClicked;

        public event EventHandler<DateTimeEventArgs> RightArrowClicked;

        public event EventHandler<DateTimeEventArgs> DateClicked;

        public bool MultiSelectDates
        {
            get => (bool)GetValue(MultiSelectDatesProperty);
            set => SetValue(MultiSelectDatesProperty, value);
        }

        public double DisabledFontSize
        {
            get => (double)GetValue(DisabledFontSizeProperty);
            set => SetValue(DisabledFontSizeProperty, value);
        }

        public double DatesFontSize
        {
            get => (double)GetValue(DatesFontSizeProperty);
            set => SetValue(DatesFontSizeProperty, value);
        }

        public double SelectedFontSize
        {
            get => (double)GetValue(SelectedFontSizeProperty);
            set => SetValue(SelectedFontSizeProperty, value);
        }

        public double WeekdaysFontSize
        {
            get => (double)GetValue(WeekdaysFontSizeProperty);
            set => SetValue(WeekdaysFontSizeProperty, value);
        }

        public double TitleLabelFontSize
        {
            get => (double)GetValue(TitleLabelFontSizeProperty);
            set => SetValue(TitleLabelFontSizeProperty, value);
        }

        public double TitleLeftArrowFontSize
        {
            get => (double)GetValue(TitleLeftArrowFontSizeProperty);
            set => SetValue(TitleLeftArrowFontSizeProperty, value);
        }

        public double TitleRightArrowFontSize
        {
            get => (double)GetValue(TitleRightArrowFontSizeProperty);
            set => SetValue(TitleRightArrowFontSizeProperty, value);
        }

        public string TitleLabelFontFamily
        {
            get => (string)GetValue(TitleLabelFontFamilyProperty);
            set => SetValue(TitleLabelFontFamilyProperty, value);
        }

        public string WeekdaysFontFamily
        {
            get => (string)GetValue(WeekdaysFontFamilyProperty);
            set => SetValue(WeekdaysFontFamilyProperty, value);
        }

        public Color SelectedBackgroundColor
        {
            get => (Color)GetValue(SelectedBackgroundColorProperty);
            set => SetValue(SelectedBackgroundColorProperty, value);
        }

        public Color SelectedTextColor
        {
            get => (Color)GetValue(SelectedTextColorProperty);
            set => SetValue(SelectedTextColorProperty, value);
        }

        public Color TitleLabelTextColor
        {
            get => (Color)GetValue(TitleLabelTextColorProperty);
            set => SetValue(TitleLabelTextColorProperty, value);
        }

        public Color TitleLeftArrowTextColor
        {
            get => (Color)GetValue(TitleLeftArrowTextColorProperty);
            set => SetValue(TitleLeftArrowTextColorProperty, value);
        }

        public Color TitleRightArrowTextColor
        {
            get => (Color)GetValue(TitleRightArrowTextColorProperty);
            set => SetValue(TitleRightArrowTextColorProperty, value);
        }

        public Color DatesTextColor
        {
            get => (Color)GetValue(DatesTextColorProperty);
            set => SetValue(DatesTextColorProperty, value);
        }

        public Color WeekdaysTextColor
        {
            get => (Color)GetValue(WeekdaysTextColorProperty);
            set => SetValue(WeekdaysTextColorProperty, value);
        }

        public Color DatesTextColorOutsideMonth
        {
            get => (Color)GetValue(DatesTextColorOutsideMonthProperty);
            set => SetValue(DatesTextColorOutsideMonthProperty, value);
        }

        public Color DatesBackgroundColorOutsideMonth
        {
            get => (Color)GetValue(DatesBackgroundColorOutsideMonthProperty);
            set => SetValue(DatesBackgroundColorOutsideMonthProperty, value);
        }

        public FontAttributes WeekdaysFontAttributes
        {
            get => (FontAttributes)GetValue(WeekdaysFontAttributesProperty);
            set => SetValue(WeekdaysFontAttributesProperty, value);
        }

        public FontAttributes DatesFontAttributesOutsideMonth
        {
            get => (FontAttributes)GetValue(DatesFontAttributesOutsideMonthProperty);
            set => SetValue(DatesFontAttributesOutsideMonthProperty, value);
        }

        public bool ShowOutOfMonthDates
        {
            get => (bool)GetValue(ShowOutOfMonthDatesProperty);
            set => SetValue(ShowOutOfMonthDatesProperty, value);
        }

        public bool ShowNumberOfWeek
        {
            get => (bool)GetValue(ShowNumberOfWeekProperty);
            set => SetValue(ShowNumberOfWeekProperty, value);
        }

        public bool MonthNavigationShow
        {
            get => (bool)GetValue(MonthNavigationShowProperty);
            set => SetValue(MonthNavigationShowProperty, value);
        }

        public bool ShowInBetweenMonthLabels
        {
            get => (bool)GetValue(ShowInBetweenMonthLabelsProperty);
            set => SetValue(ShowInBetweenMonthLabelsProperty, value);
        }

        public int SelectedBorderWidth
        {
            get => (int)GetValue(SelectedBorderWidthProperty);
            set => SetValue(SelectedBorderWidthProperty, value);
        }

        public int BorderWidth
        {
            get => (int)GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public DayOfWeek StartDay
        {
            get => (DayOfWeek)GetValue(StartDayProperty);
            set => SetValue(StartDayProperty, value);
        }

        public bool TitleRightArrowIsVisible { get; set; } = true;

        public bool EnableTitleMonthYearView { get; set; }

        /// <summary>The first day of the month on show.</summary>
        public DateTime StartDate { get; private set; } = FirstDayOfMonth(DateTime.Today);

        /// <summary>Setting a date also shows its month.</summary>
        public DateTime? SelectedDate
        {
            get => _selectedDate;
            set
            {
                _selectedDate = value;
                if (value.HasValue)
                {
                    StartDate = FirstDayOfMonth(value.Value);
                }
            }
        }

        public List<DateTime> SelectedDates { get; } = new List<DateTime>();

        public DateTime? MinDate { get; set; }

        public List<SpecialDate> SpecialDates { get; set; } = new List<SpecialDate>();

        /// <summary>
        /// Acts as a user tapping a date. A date before MinDate or marked by a special date that is
        /// not Selectable is refused: nothing changes and false is answered. Otherwise the date
        /// becomes SelectedDate and DateClicked is raised.
        /// </summary>
        public bool ClickDate(DateTime date)
        {
            date = date.Date;
            if (MinDate.HasValue && date < MinDate.Value.Date)
            {
                return false;
            }
            if (SpecialDates != null && SpecialDates.Any(special => special.Date.Date == date && !special.Selectable))
            {
                return false;
            }
            // This stub ignores MultiSelectDates. Each accepted click replaces SelectedDate and
            // never adds the date to SelectedDates, which stays as the app fills it. In the
            // package, taps in multi-select mode are collected in SelectedDates.
            SelectedDate = date;
            DateClicked?.Invoke(new CalendarButton { Text = date.Day.ToString() }, new DateTimeEventArgs(date));
            return true;
        }

        /// <summary>
        /// Acts as a user tapping the left arrow: shows the month before and raises LeftArrowClicked
        /// with its first day. Refused (false) when the arrows are hidden or that whole month lies
        /// before MinDate.
        /// </summary>
        public bool ClickLeftArrow()
        {
            var month = StartDate.AddMonths(-1);
            if (!MonthNavigationShow || (MinDate.HasValue && month.AddMonths(1) <= MinDate.Value.Date))
            {
                return false;
            }
            StartDate = month;
            LeftArrowClicked?.Invoke(new CalendarButton { Text = "<" }, new DateTimeEventArgs(month));
            return true;
        }

        /// <summary>
        /// Acts as a user tapping the right arrow: shows the month after and raises
        /// RightArrowClicked with its first day. Refused (false) when the arrow is hidden.
        /// </summary>
        public bool ClickRightArrow()
        {
            if (!MonthNavigationShow || !TitleRightArrowIsVisible)
            {
                return false;
            }
            var month = StartDate.AddMonths(1);
            StartDate = month;
            RightArrowClicked?.Invoke(new CalendarButton { Text = ">" }, new DateTimeEventArgs(month));
            return true;
        }

        private static DateTime FirstDayOfMonth(DateTime date)
        {
            return new DateTime(date.Year, date.Month, 1);
        }
    }
}
