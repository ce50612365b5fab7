/*
 * Builds the purchases page in code: a full-size background image under a stack holding a header,
 * a type picker with a hidden validation label, a search bar, a loader, an empty-list message, the
 * purchase list and a hidden Prev/Next paging bar. InitializeComponent wires picker, search, list
 * selection and paging taps to the page's handlers and keeps the controls they change in fields.
 * CreatePurchaseItemCell builds each row, and its bindings read the row's item.
 */
namespace BaseXamarinApp.Views.MyAccount
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Business;
    using Common;
    using Model;
    using Unity;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// Defines the <see cref="MyPurchaseNewPage" />.
    /// </summary>
    public partial class MyPurchaseNewPage : ContentPage
    {
        private Image bgImage;
        private StackLayout stkPurchase;
        private Frame purchaseFrame;
        private CustomPicker purchase;
        private Label valdiationMsggender;
        private SearchBar searchBar;
        private ActivityIndicator MyPurchaseListLoader;
        private Label noRecordsMessage;
        private ListView Purchaselist;
        /// <summary>
        /// The paging bar and both of its taps start hidden, so a button shows only when the bar
        /// and that button are both made visible.
        /// </summary>
        private StackLayout stackPrevNext;
        private StackLayout loadPrev;
        /// <summary>
        /// Shows the record range between Prev and Next; its text stays fixed until the page sets
        /// it.
        /// </summary>
        private Label totalrecordsset;
        private StackLayout loadNext;

        /// <summary>
        /// Builds the page layout.
        /// </summary>
        private void InitializeComponent()
        {
            var stringCaseConverter = new StringCaseConverter();
            Resources = new ResourceDictionary();
            Resources.Add("stringCaseConverter", stringCaseConverter);

            NavigationPage.SetTitleView(this, new NavigationContentView());
            Padding = new Thickness(0);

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

            var mainGrid = new Grid();

            var contentStack = new StackLayout
            {
                Padding = new Thickness(5, 5, 5, 5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Header
            var headerStack = new StackLayout { HeightRequest = 45 };
            headerStack.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");
            headerStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHeaderSectionColor");

            var headerLabel = new Label
            {
                Text = "PURCHASES",
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(10, 0, 0, 0)
            };
            headerLabel.SetDynamicResource(VisualElement.StyleProperty, "NavBarLabelStyle");
            headerLabel.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");
            headerLabel.FontSize = 15;
            headerLabel.WidthRequest = 120;
            headerStack.Children.Add(headerLabel);
            contentStack.Children.Add(headerStack);

            // Purchase type picker
            stkPurchase = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };

            purchaseFrame = new Frame
            {
                Padding = new Thickness(0, 0, 0, 0),
                HasShadow = false
            };
            purchaseFrame.SetDynamicResource(Frame.OutlineColorProperty, "DefaultFrameOutlineColor");
            purchaseFrame.SetDynamicResource(Frame.BorderColorProperty, "DefaultFrameOutlineColor");
            purchaseFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "SearchBarColor");
            purchaseFrame.HorizontalOptions = LayoutOptions.FillAndExpand;

            purchase = new CustomPicker
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            purchase.ItemDisplayBinding = new Binding("Name", converter: stringCaseConverter, converterParameter: "TC");
            purchase.SetBinding(Picker.SelectedItemProperty, "Type");
            purchase.SelectedIndex = 0;
            purchase.HeightRequest = 45;
            purchase.SelectedIndexChanged += purchase_SelectedIndexChanged;
            purchase.SetValue(CustomPicker.ImageProperty, "ic_arrow_drop_down");
            purchase.SetDynamicResource(Picker.TextColorProperty, "SearchBarTextColor");
            purchase.FontSize = 16;
            purchase.Title = "Select Type";
            purchase.Margin = Device.RuntimePlatform == Device.Android ? new Thickness(8, 0, 0, 0) : new Thickness(0);
            purchaseFrame.Content = purchase;
            stkPurchase.Children.Add(purchaseFrame);

            valdiationMsggender = new Label
            {
                Text = "",
                IsVisible = false
            };
            valdiationMsggender.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
            valdiationMsggender.SetDynamicResource(Label.TextColorProperty, "ValidationTextMsgColor");
            stkPurchase.Children.Add(valdiationMsggender);
            contentStack.Children.Add(stkPurchase);

            // Search
            var searchFrame = new Frame
            {
                HasShadow = false,
                Margin = new Thickness(0),
                OutlineColor = Color.LightGray,
                BorderColor = Color.LightGray,
                Padding = new Thickness(1)
            };

            searchBar = new SearchBar
            {
                Placeholder = "Search...",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0)
            };
            searchBar.SetDynamicResource(VisualElement.StyleProperty, "SearchBarStyle");
            searchBar.FontSize = 15;
            searchBar.SetDynamicResource(VisualElement.BackgroundColorProperty, "SearchBarColor");
            searchBar.SearchButtonPressed += SearchBar_SearchButtonPressed;
            searchBar.TextChanged += SearchBar_TextChanged;
            searchFrame.Content = searchBar;
            contentStack.Children.Add(searchFrame);

            // Loader and empty message
            MyPurchaseListLoader = new ActivityIndicator
            {
                IsVisible = true,
                IsRunning = false
            };
            MyPurchaseListLoader.SetDynamicResource(VisualElement.StyleProperty, "ActivityIndicatorStyle");
            contentStack.Children.Add(MyPurchaseListLoader);

            noRecordsMessage = new Label
            {
                Text = "No purchases found.",
                IsVisible = false
            };
            noRecordsMessage.SetDynamicResource(VisualElement.StyleProperty, "NoRecordsFound");
            contentStack.Children.Add(noRecordsMessage);

            // Purchase list
            Purchaselist = new ListView(ListViewCachingStrategy.RecycleElementAndDataTemplate)
            {
                HasUnevenRows = true,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                SeparatorVisibility = SeparatorVisibility.None,
                BackgroundColor = Color.Transparent
            };
            Purchaselist.ItemSelected += Purchaselist_ItemSelected;
            Purchaselist.ItemTemplate = new DataTemplate(CreatePurchaseItemCell);
            contentStack.Children.Add(Purchaselist);

            // Paging bar
            stackPrevNext = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                IsVisible = false,
                Padding = new Thickness(7, 8, 7, 8)
            };
            stackPrevNext.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageThemePrimaryButonColor");
            stackPrevNext.VerticalOptions = LayoutOptions.EndAndExpand;

            var prevContainer = new StackLayout
            {
                WidthRequest = 160,
                Spacing = 0,
                Padding = new Thickness(3, 0, 0, 0)
            };

            loadPrev = new StackLayout
            {
                Padding = new Thickness(0),
                IsVisible = false,
                WidthRequest = 80,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0
            };
            var loadPrevTap = new TapGestureRecognizer();
            loadPrevTap.Tapped += loadPrev_Clicked;
            loadPrev.GestureRecognizers.Add(loadPrevTap);

            var prevIcon = new Label
            {
                Text = "\uE909",
                Margin = new Thickness(0, 0, -3, 0),
                FontAttributes = FontAttributes.Bold,
                Padding = new Thickness(0, 0, 0, 0),
                FontSize = 13,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start
            };
            prevIcon.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
            prevIcon.SetDynamicResource(Label.TextColorProperty, "PageThemePrimaryButonTextColor");
            loadPrev.Children.Add(prevIcon);

            var prevLabel = new Label
            {
                Text = "Prev",
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = 13
            };
            prevLabel.SetDynamicResource(Label.TextColorProperty, "PageThemePrimaryButonTextColor");
            prevLabel.FontAttributes = FontAttributes.Bold;
            loadPrev.Children.Add(prevLabel);
            prevContainer.Children.Add(loadPrev);
            stackPrevNext.Children.Add(prevContainer);

            var totalContainer = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            totalrecordsset = new Label { Text = "1-10 of 40" };
            totalrecordsset.SetDynamicResource(Label.TextColorProperty, "PageThemePrimaryButonTextColor");
            totalrecordsset.HorizontalTextAlignment = TextAlignment.Center;
            totalrecordsset.VerticalTextAlignment = TextAlignment.Center;
            totalrecordsset.MinimumWidthRequest = 120;
            totalrecordsset.FontSize = 13;
            totalrecordsset.FontAttributes = FontAttributes.Bold;
            totalContainer.Children.Add(totalrecordsset);
            stackPrevNext.Children.Add(totalContainer);

            var nextContainer = new StackLayout
            {
                WidthRequest = 140,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            loadNext = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
                IsVisible = false,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            var loadNextTap = new TapGestureRecognizer();
            loadNextTap.Tapped += loadNext_Clicked;
            loadNext.GestureRecognizers.Add(loadNextTap);

            var nextLabel = new Label
            {
                Text = "Next",
                FontSize = 13,
                FontAttributes = FontAttributes.Bold
            };
            nextLabel.SetDynamicResource(Label.TextColorProperty, "PageThemePrimaryButonTextColor");
            nextLabel.VerticalOptions = LayoutOptions.Center;
            nextLabel.VerticalTextAlignment = TextAlignment.Center;
            loadNext.Children.Add(nextLabel);

            var nextIcon = new Label
            {
                Text = "\uE90A",
                FontSize = 13,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(0, 1, 0, 0),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End
            };
            nextIcon.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
            nextIcon.SetDynamicResource(Label.TextColorProperty, "PageThemePrimaryButonTextColor");
            loadNext.Children.Add(nextIcon);
            nextContainer.Children.Add(loadNext);
            stackPrevNext.Children.Add(nextContainer);
            contentStack.Children.Add(stackPrevNext);

            mainGrid.Children.Add(contentStack);
            rootLayout.Children.Add(mainGrid,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            Content = rootLayout;
        }

        /// <summary>
        /// Row of the purchase list: the item's name with its expand and menu taps, its details
        /// while Expand is set and its actions while Showpopup is set.
        /// </summary>
        private ViewCell CreatePurchaseItemCell()
        {
            // Builds a padded label that runs the given handler when tapped; the label inherits
            // the row's binding context, so handlers can reach the row's item.
            Label TapLabel(string text, EventHandler tapped)
            {
                var label = new Label { Text = text, Padding = new Thickness(5) };
                var tap = new TapGestureRecognizer();
                tap.Tapped += tapped;
                label.GestureRecognizers.Add(tap);
                return label;
            }

            var itemName = new Label { FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.StartAndExpand };
            itemName.SetBinding(Label.TextProperty, "ItemName");
            var header = new StackLayout { Orientation = StackOrientation.Horizontal };
            header.Children.Add(itemName);
            header.Children.Add(TapLabel("Details", TapGestureRecognizerExpand_Tapped));
            header.Children.Add(TapLabel("...", TapGestureRecognizer3dots_Tapped));

            var location = new Label();
            location.SetBinding(Label.TextProperty, "Location");
            var staffResource = new Label();
            staffResource.SetBinding(Label.TextProperty, "StaffResource");
            var details = new StackLayout();
            // The details show only while the item's Expand is true.
            details.SetBinding(VisualElement.IsVisibleProperty, "Expand");
            details.Children.Add(location);
            details.Children.Add(staffResource);
            details.Children.Add(TapLabel("Package Items", TapGestureRecognizerPackageItems_Tapped));
            details.Children.Add(TapLabel("Membership Items", TapGestureRecognizerMembershipItems_Tapped));

            var actions = new StackLayout { Orientation = StackOrientation.Horizontal };
            // The actions show only while the item's Showpopup is true.
            actions.SetBinding(VisualElement.IsVisibleProperty, "Showpopup");
            actions.Children.Add(TapLabel("Reschedule", Reschedule_Tapped));
            actions.Children.Add(TapLabel("Cancel", Cancel_Tapped));
            actions.Children.Add(TapLabel("Invoice", Invoice_Tapped));

            var row = new StackLayout { Padding = new Thickness(10) };
            row.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageItemSectionColor");
            row.Children.Add(header);
            row.Children.Add(details);
            row.Children.Add(actions);
            // The list builds rows through its data template and may reuse them, so per-item state
            // must come from bindings, not from fields set here.
            return new ViewCell { View = row };
        }
    }
}
