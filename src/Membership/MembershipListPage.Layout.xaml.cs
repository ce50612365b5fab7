/*
 * Builds the membership page in code: a background image behind a header, search bar, hidden
 * empty-state label, grouped pull-to-refresh list and loader.
 */
using BaseXamarinApp.Model;
using Xamarin.Forms;
using BaseXamarinApp.Common;
using Xamarin.Essentials;

namespace BaseXamarinApp.Views.Membership
{
    public partial class MembershipListPage : ContentPage
    {
        private Image bgImage;
        private SearchBar searchBar;
        private Label noRecordsMessage;
        private ListView MembershipList;
        private ActivityIndicator membershipLoader;

        /// <summary>
        /// Creates all five fields above; they stay null until this runs.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();
            Resources.Add("stringCaseConverter", new StringCaseConverter());

            Title = "Memberships";
            NavigationPage.SetBackButtonTitle(this, "");
            SetDynamicResource(BackgroundColorProperty, "pagebackgroundColor");
            NavigationPage.SetTitleView(this, new NavigationContentView());
            Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(0) : new Thickness();

            var rootLayout = new RelativeLayout
            {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0)
            };

            bgImage = new Image { Aspect = Aspect.AspectFill };
            rootLayout.Children.Add(bgImage,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            var contentGrid = new Grid();

            var contentStack = new StackLayout
            {
                Padding = new Thickness(4),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };

            var headerStack = new StackLayout
            {
                Padding = new Thickness(7, 6, 5, 5),
                HeightRequest = 34
            };
            headerStack.SetDynamicResource(BackgroundColorProperty, "PageHeaderSectionColor");

            var headerLabel = new Label
            {
                Text = "MEMBERSHIP",
                HeightRequest = 30,
                FontSize = 15,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(5, 0, 0, 0)
            };
            headerLabel.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");
            headerStack.Children.Add(headerLabel);
            contentStack.Children.Add(headerStack);

            var searchFrame = new Frame
            {
                HasShadow = false,
                Margin = new Thickness(0),
                BorderColor = Color.LightGray,
                Padding = new Thickness(0)
            };

            searchBar = new SearchBar
            {
                Placeholder = "",
                Margin = new Thickness(1),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            searchBar.SetDynamicResource(StyleProperty, "SearchBarStyle");
            searchBar.SearchButtonPressed += SearchBar_SearchButtonPressed;
            searchBar.TextChanged += SearchBar_TextChanged;
            searchFrame.Content = searchBar;
            contentStack.Children.Add(searchFrame);

            noRecordsMessage = new Label
            {
                Text = "No Records Found.",
                IsVisible = false
            };
            noRecordsMessage.SetDynamicResource(StyleProperty, "NoRecordsFound");
            contentStack.Children.Add(noRecordsMessage);

            MembershipList = new ListView(ListViewCachingStrategy.RecycleElementAndDataTemplate)
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                SeparatorVisibility = SeparatorVisibility.None,
                BackgroundColor = Color.Transparent,
                IsPullToRefreshEnabled = true,
                IsGroupingEnabled = true,
                HasUnevenRows = true,
                GroupHeaderTemplate = new DataTemplate(LoadGroupHeaderTemplate),
                ItemTemplate = (DataTemplate)LoadDataTemplate()
            };
            MembershipList.ItemSelected += MembershipList_ItemSelected;
            MembershipList.Refreshing += Handle_Refreshing;
            contentStack.Children.Add(MembershipList);

            membershipLoader = new ActivityIndicator
            {
                IsRunning = false,
                IsVisible = false
            };
            membershipLoader.SetDynamicResource(StyleProperty, "ActivityIndicatorStyle");
            contentStack.Children.Add(membershipLoader);

            contentGrid.Children.Add(contentStack);
            rootLayout.Children.Add(contentGrid,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            Content = rootLayout;
        }
    }
}
