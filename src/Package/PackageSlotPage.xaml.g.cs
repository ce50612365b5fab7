namespace BaseXamarinApp.Views.Package {
    using System;
    using Xamarin.Forms;
    using XamForms.Controls;
    using BaseXamarinApp.Common;
    
    
    public partial class PackageSlotPage : ContentPage {

        private Image bgImage;
        private Frame relationshipFrame;
        private CustomPicker txtTimeZone;
        private Calendar startDate;
        private Label noRecordsMessage;
        private FlexLayout morningslotlayout;
        private FlexLayout afternoonslotlayout;
        private FlexLayout eveningslotlayout;
        private ActivityIndicator AppointmentSlotListLoader;
        private StackLayout slNext;
        private Frame Buttonframe;

        private void InitializeComponent() {
            this.SetDynamicResource(VisualElement.BackgroundColorProperty, "pagebackgroundColor");
            NavigationPage.SetTitleView(this, new NavigationContentView());
            OnPlatform<Thickness> pagePadding = new OnPlatform<Thickness> {
                iOS = new Thickness(0, 0, 0, 0),
            };
            Padding = pagePadding;

            RelativeLayout rootLayout = new RelativeLayout {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0),
            };

            bgImage = new Image {
                Aspect = Aspect.AspectFill,
            };
            RelativeLayout.SetWidthConstraint(bgImage, Constraint.RelativeToParent(parent => parent.Width));
            RelativeLayout.SetHeightConstraint(bgImage, Constraint.RelativeToParent(parent => parent.Height));
            ((Layout<View>)rootLayout).Children.Add(bgImage);

            Grid contentGrid = new Grid();
            RelativeLayout.SetWidthConstraint(contentGrid, Constraint.RelativeToParent(parent => parent.Width));
            RelativeLayout.SetHeightConstraint(contentGrid, Constraint.RelativeToParent(parent => parent.Height));

            StackLayout pageLayout = new StackLayout {
                Padding = new Thickness(4, 4, 4.5, 4),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
            };

            // Page header
            StackLayout headerLayout = new StackLayout {
                Padding = new Thickness(12, 5, 5, 5),
                HeightRequest = 30,
            };
            headerLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHeaderSectionColor");
            Label headerLabel = new Label {
                Text = "PACKAGE",
                FontSize = 15,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
            };
            headerLabel.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");
            headerLayout.Children.Add(headerLabel);
            pageLayout.Children.Add(headerLayout);

            StackLayout bodyLayout = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 0, 0),
            };

            // Time zone selection
            relationshipFrame = new Frame {
                Padding = new Thickness(0, 7, 0, 0),
                Margin = new Thickness(0),
                IsClippedToBounds = true,
                BorderColor = Color.Transparent,
                HasShadow = false,
                CornerRadius = 3f,
                BackgroundColor = Color.Transparent,
            };
            StackLayout timeZoneLayout = new StackLayout {
                Padding = new Thickness(10, 0, 0, 0),
                Spacing = 10,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 35,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            Label timeZoneLabel = new Label {
                Text = "Timezone: ",
                HorizontalOptions = LayoutOptions.Start,
                MinimumHeightRequest = 40,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
            };
            timeZoneLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
            timeZoneLabel.SetDynamicResource(Label.TextColorProperty, "defaultFont");
            timeZoneLayout.Children.Add(timeZoneLabel);

            Frame timeZoneFrame = new Frame {
                BorderColor = Color.Black,
                Padding = new Thickness(8, 2, 0, 2),
                HasShadow = false,
                Margin = new Thickness(0),
                BackgroundColor = Color.White,
            };
            txtTimeZone = new CustomPicker {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                ItemDisplayBinding = new Binding("TimeZone"),
                WidthRequest = 250,
                MinimumHeightRequest = 40,
                Title = "Select TimeZone",
            };
            txtTimeZone.SetValue(CustomPicker.ImageProperty, "ic_arrow_drop_down");
            txtTimeZone.SetDynamicResource(Picker.FontSizeProperty, "TextSizeNormalSmall");
            txtTimeZone.SelectedIndexChanged += timeZone_SelectedIndexChanged;
            timeZoneFrame.Content = txtTimeZone;
            timeZoneLayout.Children.Add(timeZoneFrame);
            relationshipFrame.Content = timeZoneLayout;
            bodyLayout.Children.Add(relationshipFrame);

            BoxView timeZoneSeparator = new BoxView {
                HeightRequest = 5,
            };
            timeZoneSeparator.SetDynamicResource(VisualElement.StyleProperty, "ListGroupSeprator");
            bodyLayout.Children.Add(timeZoneSeparator);

            // Calendar
            Frame calendarFrame = new Frame {
                BorderColor = Color.Black,
                Padding = new Thickness(0),
                HasShadow = false,
                Margin = new Thickness(0),
                BackgroundColor = Color.White,
            };
            startDate = new Calendar {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent,
                HeightRequest = 290,
                MinimumHeightRequest = 290,
            };
            startDate.SetValue(Calendar.MultiSelectDatesProperty, false);
            startDate.TitleRightArrowIsVisible = true;
            startDate.SetValue(Calendar.DisabledFontSizeProperty, 14d);
            startDate.SetValue(Calendar.DatesFontSizeProperty, 15d);
            startDate.SetValue(Calendar.SelectedFontSizeProperty, 15d);
            startDate.SetValue(Calendar.WeekdaysFontSizeProperty, 14d);
            startDate.SetValue(Calendar.TitleLabelFontSizeProperty, 20d);
            startDate.SetValue(Calendar.TitleLeftArrowFontSizeProperty, 18d);
            startDate.SetValue(Calendar.TitleRightArrowFontSizeProperty, 18d);
            startDate.SetDynamicResource(Calendar.SelectedBackgroundColorProperty, "SelectedDateBackgroundColor");
            startDate.SetDynamicResource(Calendar.SelectedTextColorProperty, "SelectedDateTextColor");
            startDate.SetDynamicResource(Calendar.TitleLabelTextColorProperty, "SlotCalenderTitleLabelTextColor");
            startDate.SetDynamicResource(Calendar.TitleLeftArrowTextColorProperty, "SlotCalenderTitleLeftRightArrowTextColor");
            startDate.SetDynamicResource(Calendar.TitleRightArrowTextColorProperty, "SlotCalenderTitleLeftRightArrowTextColor");
            startDate.SetDynamicResource(Calendar.DatesTextColorProperty, "CalendarDateTextColor");
            startDate.SetDynamicResource(Calendar.WeekdaysTextColorProperty, "SlotCalenderWeekdaysTextColor");
            startDate.SetValue(Calendar.WeekdaysFontAttributesProperty, FontAttributes.Bold);
            startDate.SetValue(Calendar.ShowOutOfMonthDatesProperty, false);
            startDate.SetDynamicResource(Calendar.DatesTextColorOutsideMonthProperty, "DatesTextColorOutsideMonth");
            startDate.SetDynamicResource(Calendar.DatesBackgroundColorOutsideMonthProperty, "DatesBackgroundColorOutsideMonth");
            startDate.SetValue(Calendar.DatesFontAttributesOutsideMonthProperty, FontAttributes.Italic);
            startDate.SetValue(Calendar.SelectedBorderWidthProperty, 2);
            startDate.SetValue(Calendar.ShowNumberOfWeekProperty, false);
            startDate.SetValue(Calendar.BorderColorProperty, new Color(0.30588236451148987, 0.30588236451148987, 0.30588236451148987, 1));
            startDate.EnableTitleMonthYearView = true;
            startDate.SetValue(Calendar.MonthNavigationShowProperty, true);
            startDate.SetValue(Calendar.ShowInBetweenMonthLabelsProperty, true);
            startDate.SetValue(Calendar.StartDayProperty, DayOfWeek.Monday);
            startDate.LeftArrowClicked += startDate_LeftArrowClicked;
            startDate.RightArrowClicked += startDate_RightArrowClicked;
            startDate.DateClicked += DatePicker_DateSelected;
            startDate.SetValue(Calendar.BorderWidthProperty, 0);
            calendarFrame.Content = startDate;
            bodyLayout.Children.Add(calendarFrame);

            BoxView calendarSeparator = new BoxView {
                HeightRequest = 5,
            };
            calendarSeparator.SetDynamicResource(VisualElement.StyleProperty, "ListGroupSeprator");
            bodyLayout.Children.Add(calendarSeparator);

            // Slots header
            StackLayout slotsHeaderLayout = new StackLayout {
                Padding = new Thickness(12, 5, 5, 5),
                HeightRequest = 28,
                IsVisible = false,
            };
            slotsHeaderLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHeaderSectionColor");
            Label slotsHeaderLabel = new Label {
                Text = "Slots",
                FontSize = 15,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
            };
            slotsHeaderLabel.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");
            slotsHeaderLayout.Children.Add(slotsHeaderLabel);
            bodyLayout.Children.Add(slotsHeaderLayout);

            BoxView slotsHeaderSeparator = new BoxView {
                HeightRequest = 4,
            };
            slotsHeaderSeparator.SetDynamicResource(VisualElement.StyleProperty, "ListGroupSeprator");
            bodyLayout.Children.Add(slotsHeaderSeparator);

            // Day part headings
            StackLayout dayPartLayout = new StackLayout {
                Padding = new Thickness(10, 10, 10, 0),
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 28,
            };
            dayPartLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageItemSectionHeadingColor");
            dayPartLayout.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");

            Label morningLabel = new Label {
                Text = "MORNING",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(10, 0, 5, 5),
            };
            morningLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
            morningLabel.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");
            dayPartLayout.Children.Add(morningLabel);

            Label afternoonLabel = new Label {
                Text = "AFTERNOON",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(5, 0, 5, 5),
            };
            afternoonLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
            afternoonLabel.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");
            dayPartLayout.Children.Add(afternoonLabel);

            Label eveningLabel = new Label {
                Text = "EVENING",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(5, 0, 10, 5),
            };
            eveningLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
            eveningLabel.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");
            dayPartLayout.Children.Add(eveningLabel);
            bodyLayout.Children.Add(dayPartLayout);

            BoxView dayPartSeparator = new BoxView {
                HeightRequest = 4,
            };
            dayPartSeparator.SetDynamicResource(VisualElement.StyleProperty, "ListGroupSeprator");
            bodyLayout.Children.Add(dayPartSeparator);

            // Slot lists
            ScrollView slotScrollView = new ScrollView {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            };
            StackLayout slotContentLayout = new StackLayout {
                Spacing = 0,
                Margin = new Thickness(0),
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(5, 0, 5, 5),
            };
            noRecordsMessage = new Label {
                Text = "No slots available on selected date.",
                IsVisible = false,
            };
            noRecordsMessage.SetDynamicResource(VisualElement.StyleProperty, "NoRecordsFound");
            slotContentLayout.Children.Add(noRecordsMessage);

            StackLayout slotColumnsLayout = new StackLayout {
                Padding = new Thickness(0),
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
            };
            morningslotlayout = new FlexLayout {
                Padding = new Thickness(0, 0, 5, 0),
                Direction = FlexDirection.Column,
                AlignItems = FlexAlignItems.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = 100,
            };
            slotColumnsLayout.Children.Add(morningslotlayout);
            afternoonslotlayout = new FlexLayout {
                Padding = new Thickness(0, 0, 5, 0),
                Direction = FlexDirection.Column,
                AlignItems = FlexAlignItems.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 100,
            };
            slotColumnsLayout.Children.Add(afternoonslotlayout);
            eveningslotlayout = new FlexLayout {
                Padding = new Thickness(0, 0, 5, 0),
                Direction = FlexDirection.Column,
                AlignItems = FlexAlignItems.End,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 100,
            };
            slotColumnsLayout.Children.Add(eveningslotlayout);
            slotContentLayout.Children.Add(slotColumnsLayout);
            slotScrollView.Content = slotContentLayout;
            bodyLayout.Children.Add(slotScrollView);

            AppointmentSlotListLoader = new ActivityIndicator {
                IsVisible = false,
                IsRunning = false,
                HeightRequest = 50,
            };
            AppointmentSlotListLoader.SetDynamicResource(VisualElement.StyleProperty, "ActivityIndicatorStyle");
            bodyLayout.Children.Add(AppointmentSlotListLoader);

            // Proceed button
            slNext = new StackLayout {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.EndAndExpand,
            };
            TapGestureRecognizer nextTap = new TapGestureRecognizer();
            nextTap.Tapped += TapGestureRecognizernext_TappedNext;
            nextTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            slNext.GestureRecognizers.Add(nextTap);

            Buttonframe = new Frame {
                HeightRequest = 45,
                MinimumHeightRequest = 45,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.Start,
            };
            Buttonframe.SetDynamicResource(VisualElement.StyleProperty, "ThemeButtonFrameStyle");
            StackLayout buttonLayout = new StackLayout {
                Orientation = StackOrientation.Horizontal,
            };
            Label proceedLabel = new Label {
                Padding = new Thickness(2),
                Text = "PROCEED",
                WidthRequest = 420,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
            };
            proceedLabel.SetDynamicResource(VisualElement.StyleProperty, "ThemeFrameLabel");
            buttonLayout.Children.Add(proceedLabel);
            Buttonframe.Content = buttonLayout;
            slNext.Children.Add(Buttonframe);
            bodyLayout.Children.Add(slNext);

            pageLayout.Children.Add(bodyLayout);
            contentGrid.Children.Add(pageLayout);
            ((Layout<View>)rootLayout).Children.Add(contentGrid);
            Content = rootLayout;
        }
    }
}
