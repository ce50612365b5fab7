/*
 * Builds the purchases page in code. A background image and a content grid are each stretched over
 * the whole root layout. The grid holds a stack with a header, a type picker, a search bar, the
 * purchase list with a load-more footer, and a loading indicator. The controls are kept in fields
 * so that other methods of this class can show, hide or fill them. The picker, search bar, list
 * and button are wired to handler methods of this class, and each list row comes from
 * LoadPurchaseItemTemplate.
 */
using System;
using BaseXamarinApp.Common;
using Xamarin.Forms;

namespace BaseXamarinApp.Views.MyAccount {
    public partial class MyPurchasesPage : ContentPage {
        private Image bgImage;
        private StackLayout stkPurchase;
        private Frame purchaseFrame;
        private CustomPicker purchase;
        private Label valdiationMsggender;
        private SearchBar searchBar;
        private Label noRecordsMessage;
        private ListView Purchaselist;
        private Button loadMore;
        private Label noMoreMessage;
        private ActivityIndicator MyPurchaseListLoader;

        /// <summary>
        /// Resources is replaced first so that the string case converter exists before the picker's
        /// display binding reads it. SelectedIndex is set to 0 before SelectedIndexChanged is
        /// hooked up, so that first selection does not run the handler.
        /// </summary>
        private void InitializeComponent() {
            Resources = new ResourceDictionary();
            Resources.Add("stringCaseConverter", new StringCaseConverter());

            NavigationPage.SetTitleView(this, new NavigationContentView());
            Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 0, 0, 0) : default(Thickness);

            var rootLayout = new RelativeLayout {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0)
            };

            bgImage = new Image {
                Aspect = Aspect.AspectFill
            };
            rootLayout.Children.Add(bgImage,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            var contentGrid = new Grid();

            var contentStack = new StackLayout {
                Padding = new Thickness(10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var headerStack = new StackLayout();
            headerStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "ModuleListAlternateColor");
            headerStack.HeightRequest = 45;
            headerStack.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");

            var headerLabel = new Label {
                Text = "PURCHASES",
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            headerLabel.SetDynamicResource(VisualElement.StyleProperty, "NavBarLabelStyle");
            headerLabel.SetDynamicResource(Label.TextColorProperty, "ModuleListAlternateRowTextColor");
            headerLabel.FontSize = 17;
            headerLabel.WidthRequest = 120;
            headerLabel.HorizontalTextAlignment = TextAlignment.Center;
            headerStack.Children.Add(headerLabel);
            contentStack.Children.Add(headerStack);

            stkPurchase = new StackLayout {
                Padding = new Thickness(0),
                Spacing = 0,
                BackgroundColor = Color.Transparent
            };

            purchaseFrame = new Frame {
                CornerRadius = 5,
                Padding = new Thickness(0),
                HasShadow = false,
                BackgroundColor = Color.FromHex("#E8E8E8")
            };

            purchase = new CustomPicker {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            purchase.ItemDisplayBinding = new Binding("Name",
                converter: (IValueConverter)Resources["stringCaseConverter"],
                converterParameter: "TC");
            purchase.SetBinding(Picker.SelectedItemProperty, "Type");
            purchase.SelectedIndex = 0;
            purchase.HeightRequest = 45;
            purchase.SelectedIndexChanged += purchase_SelectedIndexChanged;
            purchase.SetValue(CustomPicker.ImageProperty, "ic_arrow_drop_down");
            purchase.TextColor = Color.Black;
            purchase.FontSize = 16;
            purchase.Title = "Select Type";
            purchase.Margin = Device.RuntimePlatform == Device.Android ? new Thickness(8, 0, 0, 0) : new Thickness(0);
            purchaseFrame.Content = purchase;
            stkPurchase.Children.Add(purchaseFrame);

            valdiationMsggender = new Label {
                Text = "",
                IsVisible = false
            };
            valdiationMsggender.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
            valdiationMsggender.SetDynamicResource(Label.TextColorProperty, "ValidationTextMsgColor");
            stkPurchase.Children.Add(valdiationMsggender);
            contentStack.Children.Add(stkPurchase);

            searchBar = new SearchBar {
                Placeholder = "SEARCH...",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            searchBar.SetDynamicResource(VisualElement.StyleProperty, "SearchBarStyle");
            searchBar.BackgroundColor = Color.LightGray;
            searchBar.SearchButtonPressed += SearchBar_SearchButtonPressed;
            searchBar.TextChanged += SearchBar_TextChanged;
            contentStack.Children.Add(searchBar);

            noRecordsMessage = new Label {
                Text = "No Records Found.",
                IsVisible = false
            };
            noRecordsMessage.SetDynamicResource(VisualElement.StyleProperty, "NoRecordsFound");
            contentStack.Children.Add(noRecordsMessage);

            Purchaselist = new ListView {
                HasUnevenRows = true,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                SeparatorVisibility = SeparatorVisibility.None,
                BackgroundColor = Color.Transparent
            };
            Purchaselist.ItemSelected += Purchaselist_ItemSelected;
            Purchaselist.ItemTemplate = new DataTemplate(LoadPurchaseItemTemplate);

            var footerStack = new StackLayout {
                Orientation = StackOrientation.Vertical
            };

            loadMore = new Button {
                IsVisible = false,
                Padding = new Thickness(0),
                Text = "+ Load More"
            };
            loadMore.Clicked += loadMore_Clicked;
            loadMore.CornerRadius = 5;
            loadMore.HorizontalOptions = LayoutOptions.EndAndExpand;
            loadMore.SetDynamicResource(VisualElement.StyleProperty, "ThemeButtonStyle");
            loadMore.HeightRequest = 40;
            loadMore.WidthRequest = 200;
            footerStack.Children.Add(loadMore);

            noMoreMessage = new Label {
                Text = "No More Records.",
                IsVisible = false
            };
            noMoreMessage.SetDynamicResource(VisualElement.StyleProperty, "NoRecordsFound");
            footerStack.Children.Add(noMoreMessage);

            Purchaselist.Footer = footerStack;
            contentStack.Children.Add(Purchaselist);

            MyPurchaseListLoader = new ActivityIndicator {
                IsVisible = false,
                IsRunning = false
            };
            MyPurchaseListLoader.SetDynamicResource(VisualElement.StyleProperty, "ActivityIndicatorStyle");
            contentStack.Children.Add(MyPurchaseListLoader);

            contentGrid.Children.Add(contentStack);
            rootLayout.Children.Add(contentGrid,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            Content = rootLayout;
        }

        /// <summary>
        /// Row of the purchase list: the item's name with its expand and menu taps, its details
        /// while Expand is set and its actions while Showpopup is set.
        /// </summary>
        private ViewCell LoadPurchaseItemTemplate() {
            // Each call creates a new label and recognizer, so every row gets its own gesture
            // instances.
            Label TapLabel(string text, EventHandler tapped) {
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
            // These details are shown only while the bound item's Expand is true, and the actions
            // below follow Showpopup in the same way.
            details.SetBinding(VisualElement.IsVisibleProperty, "Expand");
            details.Children.Add(location);
            details.Children.Add(staffResource);
            details.Children.Add(TapLabel("Package Items", TapGestureRecognizerPackageItems_Tapped));
            details.Children.Add(TapLabel("Membership Items", TapGestureRecognizerMembershipItems_Tapped));

            var actions = new StackLayout { Orientation = StackOrientation.Horizontal };
            actions.SetBinding(VisualElement.IsVisibleProperty, "Showpopup");
            actions.Children.Add(TapLabel("Reschedule", Reschedule_Tapped));
            actions.Children.Add(TapLabel("Cancel", Cancel_Tapped));
            actions.Children.Add(TapLabel("Invoice", Invoice_Tapped));

            // The list sets HasUnevenRows, so a row can take a different height from the others
            // depending on which of its sections are visible.
            var row = new StackLayout { Padding = new Thickness(10) };
            row.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageItemSectionColor");
            row.Children.Add(header);
            row.Children.Add(details);
            row.Children.Add(actions);
            return new ViewCell { View = row };
        }
    }
}
