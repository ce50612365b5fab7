/*
 * Builds the account summary page's controls in code. A relative layout stretches a background
 * image and a content grid to the page's size. The grid holds a header, an account picker, a
 * search bar, a record list with a hidden no-records label, a totals panel and a hidden loader.
 * The fields keep the controls that the class updates later.
 */
using Xamarin.Forms;
using XamForms.Controls;
using BaseXamarinApp.Business;
using BaseXamarinApp.Common;
using Xamarin.Essentials;

namespace BaseXamarinApp.Views.MyAccount
{
    public partial class AccountSummaryPage : ContentPage
    { 
        private Image bgImage;
        private Frame genderFrame;
        private CustomPicker acctSummary;
        private SearchBar searchBar;
        private Label noRecordsMessage;
        private ListView AccountSummary;
        private StackLayout stkOutStanding;
        private Label lblTotal;
        private Label lblPaidTotal;
        private Label lblBalTotal;
        private ActivityIndicator AccountSummaryLoader;

        /// <summary>
        /// Every field stays null until this runs, so it must run before anything reads them.
        /// </summary>
        private void InitializeComponent()
        {
            SetDynamicResource(VisualElement.BackgroundColorProperty, "pagebackgroundColor");
            NavigationPage.SetTitleView(this, new NavigationContentView());
            Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 0, 0, 0) : new Thickness();

            var resources = new ResourceDictionary();
            resources.Add("stringCaseConverter", new StringCaseConverter());
            Resources = resources;

            var rootLayout = new RelativeLayout();

            bgImage = new Image
            {
                Aspect = Aspect.AspectFill
            };
            rootLayout.Children.Add(bgImage, null, null,
                Constraint.RelativeToParent(parent => parent.Width),
                Constraint.RelativeToParent(parent => parent.Height));

            var contentGrid = new Grid();

            var mainStack = new StackLayout
            {
                Padding = new Thickness(4),
                Spacing = 4
            };

            // Page header
            var headerStack = new StackLayout
            {
                Padding = new Thickness(10, 5, 5, 5),
                HeightRequest = 40,
                Orientation = StackOrientation.Horizontal
            };
            headerStack.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");
            headerStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHeaderSectionColor");

            var headerLabel = new Label
            {
                Text = "ACCOUNT SUMMARY",
                FontSize = 15,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            headerLabel.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");
            headerStack.Children.Add(headerLabel);
            mainStack.Children.Add(headerStack);

            // Account selection
            var selectionContainer = new StackLayout
            {
                Spacing = 2,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                Padding = new Thickness(0, 0, 10, 0)
            };

            var selectionRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var selectionLabel = new Label
            {
                Text = "Account Summary",
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                FontSize = 16,
                Padding = new Thickness(0, 0, 0, 0),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                WidthRequest = 220
            };
            selectionRow.Children.Add(selectionLabel);

            genderFrame = new Frame
            {
                HasShadow = false,
                BorderColor = Color.DarkGray,
                BackgroundColor = Color.FromRgb(232, 232, 232),
                CornerRadius = 6,
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                Margin = new Thickness(0),
                WidthRequest = 300
            };

            var pickerStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 0, 0)
            };

            acctSummary = new CustomPicker
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                ItemDisplayBinding = new Binding("Name"),
                HeightRequest = 45,
                TextColor = Color.Black,
                BackgroundColor = Color.Transparent,
                FontSize = 16,
                Margin = Device.RuntimePlatform == Device.Android ? new Thickness(5, 0, 0, 0) : new Thickness(0, 0, 0, 0)
            };
            acctSummary.SetBinding(Picker.SelectedItemProperty, new Binding("Id"));
            acctSummary.SelectedIndexChanged += summary_SelectedIndexChanged;
            acctSummary.SetValue(CustomPicker.ImageProperty, "ic_arrow_drop_down");
            pickerStack.Children.Add(acctSummary);

            genderFrame.Content = pickerStack;
            selectionRow.Children.Add(genderFrame);
            selectionContainer.Children.Add(selectionRow);
            mainStack.Children.Add(selectionContainer);

            // Search
            var searchFrame = new Frame
            {
                HasShadow = false,
                Margin = new Thickness(0),
                OutlineColor = Color.LightGray,
                BorderColor = Color.FromRgb(213, 213, 213),
                Padding = new Thickness(1)
            };

            searchBar = new SearchBar
            {
                Placeholder = "SEARCH...",
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            searchBar.SetDynamicResource(VisualElement.StyleProperty, "SearchBarStyle");
            searchBar.SearchButtonPressed += SearchBar_SearchButtonPressed;
            searchBar.TextChanged += SearchBar_TextChanged;
            searchFrame.Content = searchBar;
            mainStack.Children.Add(searchFrame);

            // Records
            var listStack = new StackLayout();

            noRecordsMessage = new Label
            {
                Text = "No Records Found.",
                IsVisible = false
            };
            noRecordsMessage.SetDynamicResource(VisualElement.StyleProperty, "NoRecordsFound");
            listStack.Children.Add(noRecordsMessage);

            AccountSummary = new ListView
            {
                BackgroundColor = Color.Transparent,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                ItemTemplate = new DataTemplate(CreateInvoiceCell)
            };
            listStack.Children.Add(AccountSummary);
            mainStack.Children.Add(listStack);

            // Totals
            stkOutStanding = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                WidthRequest = 420,
                Padding = new Thickness(5, 5, 5, 6.5),
                HeightRequest = 80,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            stkOutStanding.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");
            stkOutStanding.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageItemSectionColor");

            lblTotal = new Label();
            stkOutStanding.Children.Add(CreateTotalRow("Total: ", lblTotal));

            lblPaidTotal = new Label();
            stkOutStanding.Children.Add(CreateTotalRow("Paid Total: ", lblPaidTotal));

            lblBalTotal = new Label();
            stkOutStanding.Children.Add(CreateTotalRow("Balance Total: ", lblBalTotal));

            mainStack.Children.Add(stkOutStanding);

            AccountSummaryLoader = new ActivityIndicator
            {
                IsVisible = false,
                IsRunning = false
            };
            AccountSummaryLoader.SetDynamicResource(VisualElement.StyleProperty, "ActivityIndicatorStyle");
            mainStack.Children.Add(AccountSummaryLoader);

            contentGrid.Children.Add(mainStack);
            rootLayout.Children.Add(contentGrid, null, null,
                Constraint.RelativeToParent(parent => parent.Width),
                Constraint.RelativeToParent(parent => parent.Height));

            Content = rootLayout;
        }

        /// <summary>
        /// The caller keeps its own reference to valueLabel. This method styles that label and
        /// places it in the row, so updating the field changes the text shown.
        /// </summary>
        private static StackLayout CreateTotalRow(string caption, Label valueLabel)
        {
            var row = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            var captionLabel = new Label
            {
                Text = caption,
                FontAttributes = FontAttributes.None,
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            captionLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");
            row.Children.Add(captionLabel);

            // Values start empty until the caller fills them.
            valueLabel.Text = "";
            valueLabel.FontAttributes = FontAttributes.Bold;
            valueLabel.FontSize = 16;
            valueLabel.HorizontalTextAlignment = TextAlignment.Center;
            valueLabel.VerticalTextAlignment = TextAlignment.Center;
            valueLabel.SetDynamicResource(Label.TextColorProperty, "PriceColor");
            row.Children.Add(valueLabel);

            return row;
        }
    }
}
