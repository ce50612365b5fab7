/*
 * Builds the appointment slot page entirely in code: a header, a time zone picker, a Monday-first
 * calendar, a scrollable slot area with a load-more label, a loader and a proceed button. Picker,
 * calendar and tap events go to the page's handlers, and everything sits over a full-size
 * background image.
 */
using System;
using System.Drawing;
using BaseXamarinApp.Common;
using BaseXamarinApp.Custom;
using BaseXamarinApp.Repository;
using CarouselView.FormsPlugin.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Essentials;
using XamForms.Controls;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;
using Plugin.LatestVersion;

namespace BaseXamarinApp.Views.Appointment
{
    public partial class AppointmentSlotListNewPage : ContentPage
    {
        /// <summary>
        /// Added to the root layout before the content grid, so it is drawn behind the page
        /// content.
        /// </summary>
        private Xamarin.Forms.Image bgImage;
        private Frame timezoneFrame;
        private CustomPicker txtTimeZone;
        private CustomCalander startDate;
        private Label dateSelected;
        private Label noRecordsMessage;
        private Label lblDateandClick;
        private StackLayout slSelectDateClick;
        /// <summary>
        /// Starts empty; its children wrap into rows from left to right.
        /// </summary>
        private FlexLayout slotlayout;
        private Label lblmore;
        private ScrollView listScrollView;
        private ActivityIndicator AppointmentSlotListLoader;
        private Frame Buttonframe;
        private StackLayout slNext;

        /// <summary>
        /// Assigns every field above, so it must run before any handler reads them.
        /// </summary>
        private void InitializeComponent()
        {
            this.SetDynamicResource(BackgroundColorProperty, "pagebackgroundColor");
            NavigationPage.SetTitleView(this, new NavigationContentView(false, false, true));
            Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 0, 0, 0) : default(Thickness);

            // Page header
            var headerLabel = new Label
            {
                Text = "APPOINTMENT",
                FontSize = 15,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            headerLabel.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");

            var headerLayout = new StackLayout
            {
                Padding = new Thickness(12, 5, 5, 5),
                HeightRequest = 30
            };
            headerLayout.SetDynamicResource(BackgroundColorProperty, "PageHeaderSectionColor");
            headerLayout.Children.Add(headerLabel);

            // Time zone selection
            txtTimeZone = new CustomPicker
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                ItemDisplayBinding = new Binding("TimeZone"),
                MinimumWidthRequest = 400,
                MinimumHeightRequest = 50,
                Title = "Select TimeZone"
            };
            txtTimeZone.SetValue(CustomPicker.ImageProperty, "ic_arrow_drop_down");
            txtTimeZone.SetDynamicResource(Picker.FontSizeProperty, "TextSizeNormalSmall");
            txtTimeZone.SelectedIndexChanged += timeZone_SelectedIndexChanged;
            txtTimeZone.WidthRequest = Device.RuntimePlatform == Device.Android ? 393
                : Device.RuntimePlatform == Device.iOS ? 420
                : default(double);
            txtTimeZone.Margin = Device.RuntimePlatform == Device.Android ? new Thickness(7, 0, 0, 0)
                : Device.RuntimePlatform == Device.iOS ? new Thickness(0, 0, 0, 0)
                : default(Thickness);

            var timeZonePickerFrame = new Frame
            {
                BorderColor = Xamarin.Forms.Color.Black,
                Padding = new Thickness(0),
                HeightRequest = 60,
                HasShadow = false,
                Margin = new Thickness(0),
                BackgroundColor = Xamarin.Forms.Color.White,
                Content = txtTimeZone
            };

            var timeZoneLayout = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 35,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            timeZoneLayout.Children.Add(timeZonePickerFrame);

            timezoneFrame = new Frame
            {
                Padding = new Thickness(0, 4, 0, 0),
                Margin = new Thickness(0),
                IsClippedToBounds = true,
                BorderColor = Xamarin.Forms.Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HasShadow = false,
                CornerRadius = 3,
                BackgroundColor = Xamarin.Forms.Color.Transparent,
                IsVisible = true,
                Content = timeZoneLayout
            };

            var topSeparator = new BoxView { HeightRequest = 5 };
            topSeparator.SetDynamicResource(StyleProperty, "ListGroupSeprator");

            // Calendar
            startDate = new CustomCalander
            {
                Margin = new Thickness(0),
                Padding = new Thickness(1),
                BackgroundColor = Xamarin.Forms.Color.Transparent,
                HeightRequest = 290,
                MinimumHeightRequest = 290
            };
            startDate.SetValue(Calendar.MultiSelectDatesProperty, false);
            startDate.TitleRightArrowIsVisible = true;
            startDate.SetValue(Calendar.DisabledFontSizeProperty, 14d);
            startDate.SetValue(Calendar.DatesFontSizeProperty, 15d);
            startDate.SetValue(Calendar.SelectedFontSizeProperty, 15d);
            startDate.SetValue(Calendar.WeekdaysFontSizeProperty, 14d);
            startDate.SetValue(Calendar.TitleLabelFontSizeProperty, 18d);
            startDate.SetDynamicResource(Calendar.TitleLabelFontFamilyProperty, "BoldFont");
            startDate.SetValue(Calendar.TitleLeftArrowFontSizeProperty, 18d);
            startDate.SetValue(Calendar.TitleRightArrowFontSizeProperty, 18d);
            startDate.SetDynamicResource(Calendar.SelectedBackgroundColorProperty, "SelectedDateBackgroundColor");
            startDate.SetDynamicResource(Calendar.SelectedTextColorProperty, "SelectedDateTextColor");
            startDate.SetDynamicResource(Calendar.TitleLabelTextColorProperty, "SlotCalenderTitleLabelTextColor");
            startDate.SetDynamicResource(Calendar.TitleLeftArrowTextColorProperty, "SlotCalenderTitleLeftRightArrowTextColor");
            startDate.SetDynamicResource(Calendar.TitleRightArrowTextColorProperty, "SlotCalenderTitleLeftRightArrowTextColor");
            startDate.SetDynamicResource(Calendar.DatesTextColorProperty, "CalendarDateTextColor");
            startDate.SetDynamicResource(Calendar.WeekdaysTextColorProperty, "SlotCalenderWeekdaysTextColor");
            startDate.SetDynamicResource(Calendar.WeekdaysFontFamilyProperty, "BoldFont");
            startDate.SetValue(Calendar.ShowOutOfMonthDatesProperty, false);
            startDate.SetDynamicResource(Calendar.DatesTextColorOutsideMonthProperty, "DatesTextColorOutsideMonth");
            startDate.SetDynamicResource(Calendar.DatesBackgroundColorOutsideMonthProperty, "DatesBackgroundColorOutsideMonth");
            startDate.SetValue(Calendar.DatesFontAttributesOutsideMonthProperty, FontAttributes.Italic);
            startDate.SetValue(Calendar.SelectedBorderWidthProperty, 0);
            startDate.SetValue(Calendar.ShowNumberOfWeekProperty, false);
            startDate.SetValue(Calendar.BorderColorProperty, Xamarin.Forms.Color.FromHex("#4E4E4E"));
            startDate.EnableTitleMonthYearView = true;
            startDate.SetValue(Calendar.MonthNavigationShowProperty, true);
            startDate.SetValue(Calendar.ShowInBetweenMonthLabelsProperty, true);
            startDate.SetValue(Calendar.StartDayProperty, DayOfWeek.Monday);
            startDate.LeftArrowClicked += startDate_LeftArrowClicked;
            startDate.RightArrowClicked += startDate_RightArrowClicked;
            startDate.DateClicked += DatePicker_DateSelected;
            startDate.SetValue(Calendar.BorderWidthProperty, 0);

            var calendarFrame = new Frame
            {
                BorderColor = Xamarin.Forms.Color.Black,
                Padding = new Thickness(4, 0, 4, 0),
                HasShadow = false,
                Margin = new Thickness(0),
                BackgroundColor = Xamarin.Forms.Color.White,
                Content = startDate
            };

            var calendarSeparator = new BoxView { HeightRequest = 4 };
            calendarSeparator.SetDynamicResource(StyleProperty, "ListGroupSeprator");

            // Slots header
            var slotsLabel = new Label
            {
                Text = "Slots",
                IsVisible = false,
                FontSize = 15,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            slotsLabel.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");

            var slotsHeaderLayout = new StackLayout
            {
                Padding = new Thickness(12, 0, 5, 5),
                HeightRequest = 28,
                IsVisible = false
            };
            slotsHeaderLayout.SetDynamicResource(BackgroundColorProperty, "PageHeaderSectionColor");
            slotsHeaderLayout.Children.Add(slotsLabel);

            // Selected date
            dateSelected = new Label
            {
                Text = "Date",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(0, 0, 5, 2)
            };
            dateSelected.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormal");
            dateSelected.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");

            var dateLayout = new StackLayout
            {
                Padding = new Thickness(10, 5, 10, 0),
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 28
            };
            dateLayout.SetDynamicResource(BackgroundColorProperty, "PageItemSectionHeadingColor");
            dateLayout.SetDynamicResource(OpacityProperty, "OpacityForFirstCell");
            dateLayout.Children.Add(dateSelected);

            // Slot list
            noRecordsMessage = new Label
            {
                Text = "No slots available.",
                IsVisible = false
            };
            noRecordsMessage.SetDynamicResource(StyleProperty, "NoRecordsFound");

            lblDateandClick = new Label
            {
                Text = "Select a Date and Click on Proceed",
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 18,
                BackgroundColor = Xamarin.Forms.Color.Transparent
            };
            lblDateandClick.SetDynamicResource(Label.TextColorProperty, "PageItemSectionHeadingColor");

            slSelectDateClick = new StackLayout
            {
                IsVisible = false,
                Padding = new Thickness(5, 40, 10, 8)
            };
            slSelectDateClick.Children.Add(lblDateandClick);

            slotlayout = new FlexLayout
            {
                Direction = FlexDirection.Row,
                Wrap = FlexWrap.Wrap,
                JustifyContent = FlexJustify.Start,
                FlowDirection = FlowDirection.LeftToRight,
                AlignItems = FlexAlignItems.Start,
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(0),
                BackgroundColor = Xamarin.Forms.Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            lblmore = new Label
            {
                Text = "Load More...",
                Padding = new Thickness(5, 0, 10, 8),
                FontAttributes = FontAttributes.Bold,
                IsVisible = false,
                TextDecorations = TextDecorations.Underline,
                BackgroundColor = Xamarin.Forms.Color.Transparent
            };
            lblmore.SetDynamicResource(Label.TextColorProperty, "ViewMoreTextColor");
            lblmore.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
            var moreTap = new TapGestureRecognizer();
            moreTap.Tapped += TapGestureRecognizermore_TappedNext;
            lblmore.GestureRecognizers.Add(moreTap);

            var slotsLayout = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0,
                Orientation = StackOrientation.Vertical
            };
            slotsLayout.Children.Add(slotlayout);
            slotsLayout.Children.Add(lblmore);

            var listLayout = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(0),
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(5, 5, 5, 5)
            };
            listLayout.Children.Add(noRecordsMessage);
            listLayout.Children.Add(slSelectDateClick);
            listLayout.Children.Add(slotsLayout);

            listScrollView = new ScrollView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                Content = listLayout
            };

            AppointmentSlotListLoader = new ActivityIndicator
            {
                IsVisible = false,
                IsRunning = false,
                HeightRequest = 30
            };
            AppointmentSlotListLoader.SetDynamicResource(StyleProperty, "ActivityIndicatorStyle");

            // Proceed button
            var proceedLabel = new Label
            {
                Padding = new Thickness(2),
                Text = "PROCEED",
                WidthRequest = 420,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            proceedLabel.SetDynamicResource(StyleProperty, "ThemeFrameLabel");

            var proceedLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            proceedLayout.Children.Add(proceedLabel);

            Buttonframe = new Frame
            {
                HeightRequest = 45,
                MinimumHeightRequest = 45,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Buttonframe.SetDynamicResource(StyleProperty, "ThemeButtonFrameStyle");
            Buttonframe.Padding = new Thickness(0);
            Buttonframe.Margin = new Thickness(0);
            Buttonframe.VerticalOptions = LayoutOptions.Start;
            Buttonframe.Content = proceedLayout;

            slNext = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 5),
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            var nextTap = new TapGestureRecognizer();
            nextTap.Tapped += TapGestureRecognizernext_TappedNext;
            nextTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            slNext.GestureRecognizers.Add(nextTap);
            slNext.Children.Add(Buttonframe);

            // Body
            var bodyLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 0, 0)
            };
            bodyLayout.Children.Add(timezoneFrame);
            bodyLayout.Children.Add(topSeparator);
            bodyLayout.Children.Add(calendarFrame);
            bodyLayout.Children.Add(calendarSeparator);
            bodyLayout.Children.Add(slotsHeaderLayout);
            bodyLayout.Children.Add(dateLayout);
            bodyLayout.Children.Add(listScrollView);
            bodyLayout.Children.Add(AppointmentSlotListLoader);
            bodyLayout.Children.Add(slNext);

            var pageLayout = new StackLayout
            {
                Padding = new Thickness(5, 4, 5, 4),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Xamarin.Forms.Color.Transparent
            };
            pageLayout.Children.Add(headerLayout);
            pageLayout.Children.Add(bodyLayout);

            var contentGrid = new Grid();
            contentGrid.Children.Add(pageLayout);
            RelativeLayout.SetWidthConstraint(contentGrid, Constraint.RelativeToParent(parent => parent.Width));
            RelativeLayout.SetHeightConstraint(contentGrid, Constraint.RelativeToParent(parent => parent.Height));

            bgImage = new Xamarin.Forms.Image { Aspect = Aspect.AspectFill };
            RelativeLayout.SetWidthConstraint(bgImage, Constraint.RelativeToParent(parent => parent.Width));
            RelativeLayout.SetHeightConstraint(bgImage, Constraint.RelativeToParent(parent => parent.Height));

            var rootLayout = new RelativeLayout
            {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0)
            };
            ((Layout<View>)rootLayout).Children.Add(bgImage);
            ((Layout<View>)rootLayout).Children.Add(contentGrid);

            Content = rootLayout;
        }
    }
}
