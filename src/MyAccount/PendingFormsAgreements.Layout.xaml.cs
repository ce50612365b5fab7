/*
 * Builds the page's view tree in code: a full-size background image under a grid stacking a
 * header, search bar, "Signature History" button, hidden loader and list.
 */
using System;
using System.Collections.Generic;
using BaseXamarinApp.Model;
using BaseXamarinApp.Business;
using Xamarin.Forms;
using BaseXamarinApp.Views;

namespace BaseXamarinApp.Views.MyAccount
{
    public partial class PendingFormsAgreements : ContentPage
    {
        private Image bgImage;
        private SearchBar searchBar;
        /// <summary>
        /// Created hidden and not running, so it shows only once its visibility and running state
        /// are set.
        /// </summary>
        private ActivityIndicator pendingformsandagreementsLoader;
        /// <summary>
        /// Rows come from LoadAgreementCell and may vary in height.
        /// </summary>
        private ListView pendinglistview;

        public PendingFormsAgreements()
        {
            InitializeComponent();           
        }

        private void InitializeComponent()
        {
            SetDynamicResource(BackgroundColorProperty, "pagebackgroundColor");
            NavigationPage.SetTitleView(this, new NavigationContentView());

            RelativeLayout relativeLayout = new RelativeLayout
            {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0)
            };

            bgImage = new Image { Aspect = Aspect.AspectFill };
            relativeLayout.Children.Add(bgImage, null, null,
                Constraint.RelativeToParent(parent => parent.Width),
                Constraint.RelativeToParent(parent => parent.Height));

            Grid grid = new Grid();

            StackLayout mainStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(5),
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            StackLayout headerOuter = new StackLayout { Padding = new Thickness(1) };
            StackLayout headerStack = new StackLayout
            {
                Padding = new Thickness(10, 5, 5, 5),
                HeightRequest = 30
            };
            headerStack.SetDynamicResource(BackgroundColorProperty, "PageHeaderSectionColor");
            Label headerLabel = new Label
            {
                Text = "PENDING FORMS/AGREEMENTS",
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Start
            };
            headerLabel.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");
            headerStack.Children.Add(headerLabel);
            headerOuter.Children.Add(headerStack);
            mainStack.Children.Add(headerOuter);

            BoxView topSeparator = new BoxView { HeightRequest = 5 };
            topSeparator.SetDynamicResource(StyleProperty, "ListGroupSeprator");
            mainStack.Children.Add(topSeparator);

            Frame searchFrame = new Frame
            {
                HasShadow = false,
                Margin = new Thickness(0),
                OutlineColor = Color.LightGray,
                BorderColor = Color.LightGray,
                Padding = new Thickness(0)
            };
            searchBar = new SearchBar
            {
                Placeholder = "Search...",
                PlaceholderColor = new Color(0, 0, 0, 1),
                Margin = new Thickness(1),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            searchBar.SetDynamicResource(StyleProperty, "SearchBarStyle");
            searchFrame.Content = searchBar;
            mainStack.Children.Add(searchFrame);

            BoxView middleSeparator = new BoxView { HeightRequest = 5 };
            middleSeparator.SetDynamicResource(StyleProperty, "ListGroupSeprator");
            mainStack.Children.Add(middleSeparator);

            StackLayout titleBar = new StackLayout
            {
                Opacity = 0.9,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0),
                Padding = new Thickness(10, 1, 3, 1),
                HeightRequest = 45
            };
            titleBar.SetDynamicResource(BackgroundColorProperty, "PageHeaderSectionColor");

            StackLayout titleStack = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 2),
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Label titleLabel = new Label
            {
                Text = "Forms/Agreements to be signed",
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            titleLabel.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");
            titleStack.Children.Add(titleLabel);
            titleBar.Children.Add(titleStack);

            Frame historyFrame = new Frame
            {
                Padding = new Thickness(5, 0, 5, 0),
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 7
            };
            historyFrame.SetDynamicResource(StyleProperty, "ThemeButtonFrameStyle");
            TapGestureRecognizer historyTap = new TapGestureRecognizer();
            historyTap.Tapped += TapGestureRecognizer_Tapped;
            historyFrame.GestureRecognizers.Add(historyTap);

            StackLayout historyStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 1,
                Padding = new Thickness(0, 0, 5, 0)
            };
            Label historyLabel = new Label
            {
                Text = "Signature History",
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(8, 0, 0, 0)
            };
            historyLabel.SetDynamicResource(StyleProperty, "ThemeFrameLabel");
            historyStack.Children.Add(historyLabel);
            historyFrame.Content = historyStack;
            titleBar.Children.Add(historyFrame);
            mainStack.Children.Add(titleBar);

            BoxView bottomSeparator = new BoxView { HeightRequest = 5 };
            bottomSeparator.SetDynamicResource(StyleProperty, "ListGroupSeprator");
            mainStack.Children.Add(bottomSeparator);

            pendingformsandagreementsLoader = new ActivityIndicator
            {
                IsVisible = false,
                IsRunning = false
            };
            pendingformsandagreementsLoader.SetDynamicResource(StyleProperty, "ActivityIndicatorStyle");
            mainStack.Children.Add(pendingformsandagreementsLoader);

            StackLayout listStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            pendinglistview = new ListView
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never
            };
            pendinglistview.ItemTemplate = new DataTemplate(LoadAgreementCell);
            listStack.Children.Add(pendinglistview);
            mainStack.Children.Add(listStack);

            grid.Children.Add(mainStack);
            relativeLayout.Children.Add(grid, null, null,
                Constraint.RelativeToParent(parent => parent.Width),
                Constraint.RelativeToParent(parent => parent.Height));
            Content = relativeLayout;
        }
    }


}
