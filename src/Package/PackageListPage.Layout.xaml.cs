/*
 * Builds the package page in code: a background image under a header, a search bar, a hidden
 * no-records label, a grouped pull-to-refresh list and a hidden loader.
 */
using BaseXamarinApp.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using PCLAppConfig;

namespace BaseXamarinApp.Views.Package
{
    public partial class PackageListPage : ContentPage
    {
        /// <summary>
        /// Sized to the parent's full width and height behind the content grid, and cropped by
        /// AspectFill.
        /// </summary>
        private Image bgImage;
        private SearchBar searchBar;
        private Label noRecordsMessage;
        private ListView PackageList;
        private ActivityIndicator packageListLoader;

        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "stringCaseConverter", new StringCaseConverter() }
            };

            this.SetDynamicResource(BackgroundColorProperty, "pagebackgroundColor");
            NavigationPage.SetBackButtonTitle(this, "");
            NavigationPage.SetTitleView(this, new NavigationContentView());
            Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 0, 0, 0) : default(Thickness);

            var rootLayout = new RelativeLayout
            {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0)
            };

            bgImage = new Image
            {
                Aspect = Aspect.AspectFill
            };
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
                Text = "PACKAGES",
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
                OutlineColor = Color.LightGray,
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

            PackageList = new ListView
            {
                SeparatorColor = Color.LightGray,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                BackgroundColor = Color.Transparent,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                IsPullToRefreshEnabled = true,
                IsGroupingEnabled = true
            };
            PackageList.ItemSelected += PackageList_ItemSelected;
            PackageList.Refreshing += Handle_Refreshing;
            PackageList.GroupHeaderTemplate = LoadGroupHeaderTemplate();
            PackageList.ItemTemplate = new DataTemplate(new PackageItemTemplate { root = this }.LoadDataTemplate);
            contentStack.Children.Add(PackageList);

            packageListLoader = new ActivityIndicator
            {
                IsRunning = false,
                IsVisible = false
            };
            packageListLoader.SetDynamicResource(StyleProperty, "ActivityIndicatorStyle");
            contentStack.Children.Add(packageListLoader);

            contentGrid.Children.Add(contentStack);
            rootLayout.Children.Add(contentGrid,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            Content = rootLayout;
        }
    }
}
