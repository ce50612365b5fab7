/*
 * Builds the dashboard page's layout in code: a full-size background image behind a grid that
 * stacks a member header, a loader, a scrollable location panel with the entry list, and a booking
 * button.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Dashboard
{
    public partial class DashboardNewPage : ContentPage
    {
        private Image bgImage;
        private StackLayout stkmember;
        private Label customerName;
        private Label memberShip;
        private Frame memberStar;
        private Label starLabel;
        private ActivityIndicator DashboardLoader;
        private ScrollView scrlview;
        private StackLayout locationSelection;
        private Label locationNameLbl;
        /// <summary>
        /// Bold second span of locationNameLbl, following the fixed "Location: " span, so its text
        /// alone can be changed.
        /// </summary>
        private Span selectedLocationName;
        private ListView Dashboardlist;

        /// <summary>
        /// Colours and styles are bound with SetDynamicResource, so they follow later changes to
        /// those resource keys.
        /// </summary>
        private void InitializeComponent()
        {
            SetDynamicResource(VisualElement.BackgroundColorProperty, "pagebackgroundColor");
            NavigationPage.SetTitleView(this, new NavigationContentView(false, true, true));
            Padding = new Thickness(0);

            var mainLayout = new RelativeLayout
            {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0)
            };

            bgImage = new Image { Aspect = Aspect.AspectFill };
            mainLayout.Children.Add(bgImage,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            var mainGrid = new Grid();

            var mainStack = new StackLayout
            {
                Padding = new Thickness(7, 5, 7, 5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Member header
            stkmember = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0),
                Padding = new Thickness(10, 3, 10, 3),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            stkmember.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHeaderSectionColor");

            var memberInfoStack = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 2),
                Spacing = 2,
                Orientation = StackOrientation.Vertical,
                WidthRequest = 280,
                MinimumHeightRequest = 50
            };

            customerName = new Label
            {
                Text = "",
                FontSize = 18,
                HeightRequest = 37,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                LineBreakMode = LineBreakMode.NoWrap,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold
            };
            customerName.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");
            memberInfoStack.Children.Add(customerName);

            memberShip = new Label
            {
                Text = "",
                FontSize = 12,
                IsVisible = false,
                Padding = new Thickness(0, 0, 0, 3),
                MinimumHeightRequest = 35,
                LineBreakMode = LineBreakMode.WordWrap,
                MaxLines = 2,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            memberShip.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");
            memberInfoStack.Children.Add(memberShip);

            stkmember.Children.Add(memberInfoStack);

            memberStar = new Frame
            {
                IsVisible = false,
                Padding = new Thickness(0),
                WidthRequest = 73,
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 7
            };
            memberStar.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHeaderSectionTextColor");
            var memberTap = new TapGestureRecognizer();
            memberTap.Tapped += TapGestureRecognizerMember_Tapped;
            memberStar.GestureRecognizers.Add(memberTap);

            var memberBadgeStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 1,
                Padding = new Thickness(0)
            };

            var memberLabel = new Label
            {
                Text = "MEMBER",
                FontSize = 10,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(8, 0, 0, 0)
            };
            memberLabel.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionColor");
            memberBadgeStack.Children.Add(memberLabel);

            starLabel = new Label
            {
                Text = "\uE9D9",
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Green,
                FontSize = 12
            };
            starLabel.SetDynamicResource(Label.FontFamilyProperty, IconFontKey);
            memberBadgeStack.Children.Add(starLabel);

            memberStar.Content = memberBadgeStack;
            stkmember.Children.Add(memberStar);
            mainStack.Children.Add(stkmember);

            DashboardLoader = new ActivityIndicator
            {
                IsVisible = false,
                IsRunning = false
            };
            DashboardLoader.SetDynamicResource(VisualElement.StyleProperty, "ActivityIndicatorStyle");
            mainStack.Children.Add(DashboardLoader);

            // Scrollable content
            scrlview = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                BackgroundColor = Color.Transparent,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var contentStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0),
                Spacing = 4,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Location preference panel
            locationSelection = new StackLayout
            {
                Padding = new Thickness(10),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 65,
                IsVisible = false
            };
            locationSelection.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForDashboardAlternateCell");
            locationSelection.SetDynamicResource(VisualElement.BackgroundColorProperty, "DashboardAlternateColor");
            var selectLocationTap = new TapGestureRecognizer();
            selectLocationTap.Tapped += TapGestureRecognizerSelectLocation_Tapped;
            locationSelection.GestureRecognizers.Add(selectLocationTap);

            var locationIconStack = new StackLayout
            {
                MinimumWidthRequest = 75,
                Padding = new Thickness(0, 0, 5, 0)
            };

            var locationIconFrame = new Frame
            {
                CornerRadius = 25,
                HeightRequest = 50,
                WidthRequest = 50,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(0),
                IsClippedToBounds = true
            };
            locationIconFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "DashboardAlternateRowTextColor");

            var locationIcon = new Label
            {
                Text = "\uE94B",
                FontSize = 24,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            locationIcon.SetDynamicResource(Label.FontFamilyProperty, IconFontKey);
            locationIcon.SetDynamicResource(Label.TextColorProperty, "DashboardAlternateColor");

            locationIconFrame.Content = locationIcon;
            locationIconStack.Children.Add(locationIconFrame);
            locationSelection.Children.Add(locationIconStack);

            var locationTextStack = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(5, 0, 0, 0),
                Margin = new Thickness(0, -3, 0, -3),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                MinimumWidthRequest = 250
            };

            var locationPreferenceLabel = new Label
            {
                Text = "Location Preference",
                FontAttributes = FontAttributes.Bold,
                FontSize = 15,
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start,
                VerticalTextAlignment = TextAlignment.Start
            };
            locationPreferenceLabel.SetDynamicResource(Label.TextColorProperty, "DashboardAlternateRowTextColor");
            locationTextStack.Children.Add(locationPreferenceLabel);

            locationNameLbl = new Label
            {
                Text = "",
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Start,
                MinimumWidthRequest = 245,
                LineBreakMode = LineBreakMode.WordWrap,
                MaxLines = 2,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start,
                VerticalTextAlignment = TextAlignment.Start,
                IsVisible = true
            };
            locationNameLbl.SetDynamicResource(Label.TextColorProperty, "DashboardAlternateRowTextColor");

            var locationText = new FormattedString();
            locationText.Spans.Add(new Span
            {
                Text = "Location: ",
                FontSize = 14
            });
            selectedLocationName = new Span
            {
                Text = "",
                FontSize = 14,
                FontAttributes = FontAttributes.Bold
            };
            locationText.Spans.Add(selectedLocationName);
            locationNameLbl.FormattedText = locationText;
            locationTextStack.Children.Add(locationNameLbl);

            var changeLocationStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 5, 0, 5),
                IsVisible = true,
                BackgroundColor = Color.Transparent
            };

            var changeLocationFrame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0),
                CornerRadius = 4,
                BackgroundColor = Color.Transparent
            };

            var changeLocationLabel = new Label
            {
                Text = "Click here to select\\change location ",
                Padding = new Thickness(5, 3, 5, 3),
                IsVisible = true,
                FontSize = 10,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            changeLocationLabel.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageThemePrimaryButonColor");
            changeLocationLabel.SetDynamicResource(Label.TextColorProperty, "PageThemePrimaryButonTextColor");

            changeLocationFrame.Content = changeLocationLabel;
            changeLocationStack.Children.Add(changeLocationFrame);
            changeLocationStack.Children.Add(new Label { Text = "" });
            locationTextStack.Children.Add(changeLocationStack);
            locationSelection.Children.Add(locationTextStack);

            var locationArrowStack = new StackLayout
            {
                MinimumWidthRequest = 20,
                Padding = new Thickness(0)
            };

            var locationArrow = new Label
            {
                Text = "\uE937",
                FontSize = 18,
                HorizontalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = TextAlignment.Start
            };
            locationArrow.SetDynamicResource(Label.FontFamilyProperty, IconFontKey);
            locationArrow.SetDynamicResource(Label.TextColorProperty, "DashboardAlternateRowTextColor");

            locationArrowStack.Children.Add(locationArrow);
            locationSelection.Children.Add(locationArrowStack);
            contentStack.Children.Add(locationSelection);

            // Dashboard entries
            Dashboardlist = new ListView
            {
                BackgroundColor = Color.Transparent,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never
            };
            Dashboardlist.ItemSelected += Dashboardlist_ItemSelected;

            Dashboardlist.ItemTemplate = new DataTemplate(LoadDataTemplate);

            contentStack.Children.Add(Dashboardlist);
            scrlview.Content = contentStack;
            mainStack.Children.Add(scrlview);

            // Booking button
            var bookingStack = new StackLayout
            {
                Spacing = 5,
                VerticalOptions = LayoutOptions.End,
                Padding = new Thickness(0, 0, 0, 5)
            };

            var bookingFrame = new Frame
            {
                HasShadow = false,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                HeightRequest = 45,
                MinimumHeightRequest = 45
            };
            bookingFrame.SetDynamicResource(VisualElement.StyleProperty, "ThemeButtonFrameStyle");

            var bookingButtonStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                IsClippedToBounds = true
            };
            var bookingTap = new TapGestureRecognizer();
            bookingTap.Tapped += booking_Clicked;
            bookingButtonStack.GestureRecognizers.Add(bookingTap);

            var bookingLabel = new Label
            {
                Padding = new Thickness(2),
                Text = "GO TO BOOKING",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                BackgroundColor = Color.Transparent
            };
            bookingLabel.SetDynamicResource(VisualElement.StyleProperty, "ThemeFrameLabel");

            bookingButtonStack.Children.Add(bookingLabel);
            bookingFrame.Content = bookingButtonStack;
            bookingStack.Children.Add(bookingFrame);
            mainStack.Children.Add(bookingStack);

            mainGrid.Children.Add(mainStack);
            mainLayout.Children.Add(mainGrid,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            Content = mainLayout;
        }
    }
}
