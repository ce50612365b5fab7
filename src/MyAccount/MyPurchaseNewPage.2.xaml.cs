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
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyPurchaseNewPage : ContentPage
    {
        /// <summary>
        /// Defines the appHelper.
        /// </summary>
        private readonly IAppHelper appHelper = (new UnityContainer()).Resolve<IAppHelper>();

        /// <summary>
        /// Defines the objMyPurchaseBUS.
        /// </summary>
        private readonly IPurchaseBUS objMyPurchaseBUS = (new UnityContainer()).Resolve<IPurchaseBUS>();

        public List<CustomerBUS.CustomerPurchaseViewModel> lstPurchases;

        private string _EnteredText;

        public String EnteredText
        {
            get { return _EnteredText; }
            set
            {
                _EnteredText = value;
            }
        }

        /// <summary>
        /// The optional text is passed to GetPurchasedItems along with the customer id.
        /// </summary>
        public async Task<List<CustomerBUS.CustomerPurchaseViewModel>> GetCustomerPurchases(string EnteredText=null)
        {
            // The customer id is fixed at 1 for every request made from this page.
            int CustomerId = 1;
            await GetPurchasedItems(CustomerId, EnteredText);

            // The result is the lstPurchases field after GetPurchasedItems has run, not a value
            // that call returns.
            return lstPurchases;
        }

        /// <summary>
        /// Defines the intPageNumber.
        /// </summary>
        private int intPageNumber = 0;

        /// <summary>
        /// Defines the _SortedColumn.
        /// </summary>
        public static string _SortedColumn = "ItemName";

        /// <summary>
        /// Defines the _IsSortedDesc.
        /// </summary>
        public static bool _IsSortedDesc = false;
        public MyPurchaseNewPage()
        {
            InitializeComponent();

            // For iOS header color
            NavigationPage.SetTitleView(this, SharedMethods.GetHomeScreenHeader("Purchases"));

            //For Android Header Margin
            Padding = new Thickness(Device.RuntimePlatform == Device.Android ? 8 : 0);
            // Setting the index here raises SelectedIndexChanged, which loads the first type's
            // data as soon as the page is built.
            this.purchase.SelectedIndex = 0;
        }

        /// <summary>
        /// The OnDisappearing.
        /// </summary>

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Clearing the list when the page disappears frees the rows; the next load fills it
            // again.
            if (lstPurchases != null)
                lstPurchases.Clear();

            // Detaching the source stops the recycled cells from holding rows of the cleared list.
            Purchaselist.ItemsSource = null;
        }

        /// <summary>
        /// The Purchaselist_ItemSelected.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="SelectedItemChangedEventArgs"/>.</param>
        async void Purchaselist_ItemSelected(System.Object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                var obj = (CustomerBUS.CustomerPurchaseViewModel)e.SelectedItem;
                // The details page receives the four ids joined with "#:-" in the order MID,
                // ITEMID, PID, CCID; for example 3, 17, 5 and 9 give "3#:-17#:-5#:-9".
                string key = obj.MID + "#:-" + obj.ITEMID + "#:-" + obj.PID + "#:-" + obj.CCID;
                ((Xamarin.Forms.ListView)sender).SelectedItem = null;
                await Navigation.PushAsync(new MyPurchaseDetailsView(key));
            }
        }

        /// <summary>
        /// The purchase_SelectedIndexChanged.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="EventArgs"/>.</param>
        void purchase_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            Picker picker = (Picker)sender;

            // A picker showing its "Select Type" title gets the grey hint colour, and any other
            // title gets the themed text colour.
            if (picker.Title == "Select Type")
                picker.TextColor = Color.FromHex("#787878");
            else
                picker.TextColor = (Color)Application.Current.Resources["SearchBarTextColor"];

            // Changing the type reloads with the current search text, so a filter already typed is
            // kept when the type changes.
            LoadData(searchBar.Text);
        }

        /// <summary>
        /// The SearchBar_TextChanged.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="TextChangedEventArgs"/>.</param>
        void SearchBar_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            // Typing does not reload the list; only clearing the text does, which restores the
            // unfiltered list without waiting for the search button.
            if (string.IsNullOrEmpty(searchBar.Text))
                LoadData(searchBar.Text);
        }

        /// <summary>
        /// The SearchBar_SearchButtonPressed.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="EventArgs"/>.</param>
        void SearchBar_SearchButtonPressed(System.Object sender, System.EventArgs e)
        {
            LoadData(searchBar.Text);
        }

        /// <summary>
        /// The loadPrev_Clicked.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="EventArgs"/>.</param>
        void loadPrev_Clicked(System.Object sender, System.EventArgs e)
        {
            // The page offset moves in steps of 5 and is not bounded here, so a Prev tap at offset
            // 0 gives -5; only the visibility of loadPrev and loadNext limits the taps.
            intPageNumber -= 5;
            LoadData(searchBar.Text);
        }

        /// <summary>
        /// The loadNext_Clicked.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="EventArgs"/>.</param>
        void loadNext_Clicked(System.Object sender, System.EventArgs e)
        {
            // Each Next tap moves the offset forward by 5 and then reloads with the current search
            // text, so the search filter stays applied across pages.
            intPageNumber += 5;
            LoadData(searchBar.Text);
        }

        /// <summary>
        /// The SearchbyColName.
        /// </summary>
        /// <param name="SearchString">The SearchString<see cref="string"/>.</param>
        /// <returns>The <see cref="IEnumerable{CustomerBUS.CustomerPurchaseViewModel}"/>.</returns>
        private IEnumerable<CustomerBUS.CustomerPurchaseViewModel> SearchbyColName(string SearchString)
        {
            // A null list gives null rather than an empty sequence, so callers must check for null
            // before they enumerate.
            if (!(lstPurchases is null))
            {
                switch (purchase.SelectedItem)
                {
                    // Course, Video, Batch and Material match on Name, and Member matches on
                    // MembershipPlanName; any other picker item gives null.
                    case "Course":
                        // The match is case-insensitive because both sides are lower-cased; a null
                        // SearchString or a null Name would throw here.
                        return lstPurchases.Where(x => x.Name.ToLower().Contains(SearchString.ToLower()));
                    case "Video":
                        return lstPurchases.Where(x => x.Name.ToLower().Contains(SearchString.ToLower()));
                    case "Batch":
                        return lstPurchases.Where(x => x.Name.ToLower().Contains(SearchString.ToLower()));
                    case "Material":
                        return lstPurchases.Where(x => x.Name.ToLower().Contains(SearchString.ToLower()));
                    case "Member":
                        return lstPurchases.Where(x => x.MembershipPlanName.ToLower().Contains(SearchString.ToLower()));
                }
            }
            else
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// The SortList.
        /// </summary>
        /// <param name="SortIndentifier">The SortIndentifier<see cref="string"/>.</param>
        /// <param name="IsSortedDesc">The IsSortedDesc<see cref="bool"/>.</param>
        /// <param name="ToSort">The ToSort<see cref="List{CustomerBUS.CustomerPurchaseViewModel}"/>.</param>
        /// <returns>The <see cref="List{CustomerBUS.CustomerPurchaseViewModel}"/>.</returns>
        private List<CustomerBUS.CustomerPurchaseViewModel> SortList(string SortIndentifier, bool IsSortedDesc, List<CustomerBUS.CustomerPurchaseViewModel> ToSort)
        {
            // An unknown identifier returns the list unchanged; the recognised keys are
            // "ItemName", "ToDate", "OrderDate" and "lblTotalValue".
            switch (SortIndentifier)
            {
                case "ItemName":
                    if (IsSortedDesc)
                    {
                        ToSort = ToSort.OrderByDescending(x => x.Name).ToList();
                    }
                    else
                    {
                        ToSort = ToSort.OrderBy(x => x.Name).ToList();
                    }

                    break;

                case "ToDate":
                    if (IsSortedDesc)
                    {
                        ToSort = ToSort.OrderByDescending(x => x.ToDate).ToList();
                    }
                    else
                    {
                        ToSort = ToSort.OrderBy(x => x.ToDate).ToList();
                    }

                    break;

                case "OrderDate":
                    if (IsSortedDesc)
                    {
                        ToSort = ToSort.OrderByDescending(x => x.OrderDate).ToList();
                    }
                    else
                    {
                        ToSort = ToSort.OrderBy(x => x.OrderDate).ToList();
                    }

                    break;

                // The "lblTotalValue" key sorts on Amount.
                case "lblTotalValue":
                    if (IsSortedDesc)
                    {
                        ToSort = ToSort.OrderByDescending(x => x.Amount).ToList();
                    }
                    else
                    {
                        ToSort = ToSort.OrderBy(x => x.Amount).ToList();
                    }

                    break;
            }

            return ToSort;
        }

        private Image bgImage;
        private StackLayout stkPurchase;
        private Frame purchaseFrame;
        private CustomPicker purchase;
        private Label valdiationMsggender;
        private SearchBar searchBar;
        private ActivityIndicator MyPurchaseListLoader;
        private Label noRecordsMessage;
        private ListView Purchaselist;
        private StackLayout stackPrevNext;
        private StackLayout loadPrev;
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
    }
}
