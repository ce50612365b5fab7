/*
 * Builds the product page in code: a full-size background image under a header, search bar, hidden
 * empty-state label, grouped pull-to-refresh list and hidden loader.
 */
using Xamarin.Forms;
using BaseXamarinApp.Views;
using BaseXamarinApp.Common;

namespace BaseXamarinApp.Views.Product
{
    public partial class ProductListPage : ContentPage
    {
        private Image bgImage;
        private SearchBar searchBar;
        private Label noRecordsMessage;
        private ListView ProductList;
        private ActivityIndicator productListLoader;

        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();
            Resources.Add("stringCaseConverter", new StringCaseConverter());
            this.SetValue(NavigationPage.BackButtonTitleProperty, "");

            this.SetDynamicResource(BackgroundColorProperty, "pagebackgroundColor");

            this.SetValue(NavigationPage.TitleViewProperty, new NavigationContentView());

            #region Platform specific options

            OnPlatform<Thickness> thickness = new OnPlatform<Thickness>();
            thickness.iOS = new Thickness(0, 0, 0, 0);
            this.SetValue(Page.PaddingProperty, (Thickness)thickness);
            #endregion

            #region Contentview

            RelativeLayout content = new RelativeLayout();
            content.SetValue(RelativeLayout.PaddingProperty, new Thickness(0));
            content.SetValue(RelativeLayout.VerticalOptionsProperty, LayoutOptions.Center);
            content.SetValue(RelativeLayout.HorizontalOptionsProperty, LayoutOptions.Center);
            content.SetValue(RelativeLayout.MarginProperty, new Thickness(0));

            #region " Bg Image"

            this.bgImage = new Image();
            this.bgImage.SetValue(Image.AspectProperty, Aspect.AspectFill);
            this.bgImage.SetValue(RelativeLayout.WidthConstraintProperty,
                Constraint.RelativeToParent((p) =>
                {
                    return ((RelativeLayout)p).Width;
                }));
            this.bgImage.SetValue(RelativeLayout.HeightConstraintProperty,
                Constraint.RelativeToParent((p) =>
                {
                    return ((RelativeLayout)p).Height;
                }));
            ((Layout<View>)content).Children.Add(this.bgImage);
            #endregion Bg Image

            #region Content Layout

            Grid contentGrid = new Grid();
            contentGrid.SetValue(RelativeLayout.WidthConstraintProperty,
                Constraint.RelativeToParent((p) =>
                {
                    return ((RelativeLayout)p).Width;
                }));
            contentGrid.SetValue(RelativeLayout.HeightConstraintProperty,
                Constraint.RelativeToParent((p) =>
                {
                    return ((RelativeLayout)p).Height;
                }));

            // Header
            Label headerLabel = new Label
            {
                Text = "PRODUCT",
                HeightRequest = 30,
                FontSize = 15,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(5, 0, 0, 0)
            };
            headerLabel.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");

            StackLayout headerLayout = new StackLayout
            {
                HeightRequest = 34,
                Padding = new Thickness(7, 6, 5, 5),
                Children = { headerLabel }
            };
            headerLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHeaderSectionColor");

            // Search Bar
            this.searchBar = new SearchBar
            {
                Placeholder             = "",
                HeightRequest           = 50,
                Margin                  = new Thickness(0),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment   = TextAlignment.Center,
            };
            this.searchBar.SetDynamicResource(VisualElement.StyleProperty, "SearchBarStyle");
            this.searchBar.SearchButtonPressed += SearchBar_SearchButtonPressed;
            this.searchBar.TextChanged += SearchBar_TextChanged;

            // No records message
            this.noRecordsMessage = new Label
            {
                Text        = "No Records Found.",
                IsVisible   = false,
            };
            this.noRecordsMessage.SetDynamicResource(VisualElement.StyleProperty, "NoRecordsFound");

            // Product List
            this.ProductList = new ListView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                SeparatorVisibility = SeparatorVisibility.None,
                BackgroundColor = Color.Transparent,
                IsGroupingEnabled = true,
                HasUnevenRows = true,
                IsPullToRefreshEnabled = true,
                GroupHeaderTemplate = new DataTemplate(CreateGroupHeaderCell),
                ItemTemplate = new DataTemplate(LoadDataTemplate)
            };
            this.ProductList.SetBinding(ListView.HeaderTemplateProperty, new Binding("."));
            this.ProductList.ItemSelected += ProductList_ItemSelected;
            this.ProductList.Refreshing += Handle_Refreshing;

            // Busy Indicator
            this.productListLoader = new ActivityIndicator
            {
                IsRunning   = false,
                IsVisible   = false,
            };
            this.productListLoader.SetDynamicResource(VisualElement.StyleProperty, "ActivityIndicatorStyle");

            contentGrid.Children.Add(new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(4),
                Children = {
                    headerLayout,
                    new Frame
                    {
                        Padding = new Thickness(0),
                        BackgroundColor = Color.Transparent,
                        HeightRequest    = 50,
                        BorderColor=Color.LightGray,
                        OutlineColor=Color.LightGray,
                        CornerRadius    = 0,
                        Margin          = new Thickness(0),
                        Content         = this.searchBar,
                        IsClippedToBounds = true,
                        HasShadow=false,
                    },
                    this.noRecordsMessage,
                    new StackLayout
                    {
                        BackgroundColor = Color.Transparent,
                        Orientation = StackOrientation.Vertical,
                        Spacing = 0,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Children = { this.ProductList }
                    },
                    this.productListLoader
                }
            });
            ((Layout<View>)content).Children.Add(contentGrid);
            #endregion Content Layout
            this.Content = content;

            #endregion Contentview

        }
    }
}
