/*
 * Shows the signed-in customer's products as an accordion of groups, filters it by name from a
 * search bar, and opens a product's detail page when it is chosen. GetProductData fetches the full
 * group list once, or again on pull-to-refresh. That list is kept in _productGroupModelList as the
 * master copy, and UpdateProductContentList rebuilds the displayed list from it. The Expanded
 * flags on the master groups, _expandedgroupId and _searchString carry the accordion and search
 * state across rebuilds and page reappearances. _userTapped stops a second detail page being
 * pushed while one push is still awaited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Product
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductListPage : ContentPage
    {
      

        #region
        readonly IProductBusiness _productBusiness;
        /// <summary>
        /// Master list as fetched; null until the first fetch succeeds, which is how OnAppearing
        /// and GetProductData tell whether loading is still needed.
        /// </summary>
        private List<ProductGroupModel> _productGroupModelList = null;
        /// <summary>
        /// Display copy holding one group per master group in the same order; only expanded groups
        /// contain items.
        /// </summary>
        private List<ProductGroupModel> _expandedProductGroupModelList = null;
        public string _username;
        public string _apiKey;
        public string _customerId;
        public int _expandedgroupId;
        readonly ICartBusiness _cartBusiness;
        public string _searchString;
        /// <summary>
        /// Set while a detail page is being pushed, so repeated taps or selections during the await
        /// are ignored.
        /// </summary>
        bool _userTapped = false;

        #endregion

        #region

        public ProductListPage(IProductBusiness productBusiness, ICartBusiness cartBusiness)
        {
            _cartBusiness = cartBusiness;
            _productBusiness = productBusiness;
            _expandedgroupId = 0;
            _searchString = "";
            // The Properties indexer throws if a key is absent, so these three entries must be
            // stored before this page is built.
            _username = App.Current.Properties["CustomerName"].ToString();
            _apiKey = App.Current.Properties["apiKey"].ToString();
            _customerId = App.Current.Properties["customerId"].ToString();

            // Named XAML elements such as bgImage are assigned here, so they can only be touched
            // after this call.
            InitializeComponent();

            if (App.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = App.Current.Properties["backgroundImageSource"].ToString();
            }
            
        }


        #endregion


        #region

        protected override void OnAppearing()
        {
            if (Xamarin.Forms.Application.Current.Properties.ContainsKey("ProductName"))
            {
               
                searchBar.Placeholder = "Search " + App.Current.Properties["ProductName"].ToString() + "...";
            }
            else
            {
                searchBar.Placeholder = "Search Product";
            }
            

            // The first appearance loads data; later ones, such as returning from a detail page,
            // reapply the stored search text to the already loaded list.
            if (_productGroupModelList == null)
            {
                // update products
                GetProductData(false);
            }
            else
            {
                // get the local search string and bind to product content list
                BindFilterResultstoProductList(_searchString);
            }
        }

        private async void GetProductData(bool isRefresh)
        {
            // Skipped when data is already loaded and this is not a refresh, in which case only
            // the display is rebuilt.
            if (_productGroupModelList == null || isRefresh)
            {
                productListLoader.IsRunning = true;
                productListLoader.IsVisible = true;
                // The loader is hidden once the call completes; if the call throws, the previous
                // list (if any) is kept.
                try
                {
                    _productGroupModelList = (await _productBusiness.GetProductList(_username, _apiKey)).ToList();
                }
                catch (Exception ex)
                {
                    string error = ex.Message;
                }
                productListLoader.IsRunning = false;
                productListLoader.IsVisible = false;
            }

            // Reached only when the first fetch failed; the refresh spinner is still cleared so
            // pull-to-refresh can be retried.
            if (_productGroupModelList == null)
            {
                ProductList.IsRefreshing = false;
                return;
            }

            if (_productGroupModelList.Count() == 0)
            {
                noRecordsMessage.IsVisible = true;
            }
            else
            {
                noRecordsMessage.IsVisible = false;
            }

            UpdateProductContentList(false);
            ProductList.IsRefreshing = false;
        }

        /// <summary>
        /// islocalback is true only from the header tap handler, which has already set the Expanded
        /// flags itself. Otherwise the group whose id matches _expandedgroupId is marked expanded
        /// again. For example, with three groups and group 5 expanded, the display gets three
        /// headers and only group 5 holds items.
        /// </summary>
        private void UpdateProductContentList(bool islocalback)
        {
            try
            {
                _expandedProductGroupModelList = new List<ProductGroupModel>();
                foreach (var group in _productGroupModelList)
                {   
                    if (islocalback == false)
                    {
                        if (_expandedgroupId == group.GroupId)
                        {
                            group.Expanded = true;
                        }
                    }

                    // A lone group is always shown open because there is nothing else to choose.
                    if (_productGroupModelList.Count == 1)
                    {
                        group.Expanded = true;
                    }

                    ProductGroupModel productGroupObj = new ProductGroupModel(group.GroupId, group.GroupName, group.Expanded);
                    // Taken from the full master group, so a collapsed header still shows how many
                    // products it holds.
                    productGroupObj.GroupCount = group.Count;
                    if (group.Expanded)
                    {
                        foreach (ProductItemModel item in group)
                        {
                            productGroupObj.Add(item);
                        }
                    }
                    _expandedProductGroupModelList.Add(productGroupObj);
                }

                // ToList hands the view a separate list instance.
                ProductList.ItemsSource = _expandedProductGroupModelList.ToList();
            }
            catch (Exception e)
            {
               string error = e.Message;
            }

        }

        private void TapGestureRecognizer_Tapped_GroupHeader(object sender, EventArgs e)
        {
            try
            {
                var item = (ProductGroupModel)((StackLayout)sender).BindingContext;
                // The position in the display list is reused as a position in the master list,
                // which holds because UpdateProductContentList adds exactly one display group per
                // master group, in order.
                var index = _expandedProductGroupModelList.IndexOf(item);

                if (index != -1)
                {
                    // Opening a closed group first collapses all groups, so at most one stays
                    // open; tapping an open group only closes it.
                    if (_productGroupModelList[index].Expanded == false)
                    {
                        foreach (var group in _productGroupModelList)
                        {
                            group.Expanded = false;
                        }
                    }
                    _productGroupModelList[index].Expanded = !_productGroupModelList[index].Expanded;

                    var expandedValue = _productGroupModelList[index].Expanded;
                    // Remembered so that later rebuilds with islocalback false can restore which
                    // group was chosen.
                    _expandedgroupId = _productGroupModelList[index].GroupId;
                    UpdateProductContentList(true);
                }
            }
            catch (Exception ex)
            {
                string errormsg = ex.Message;
            }
        }
        #endregion


        #region Search
        private void BindFilterResultstoProductList(string searchText = "")
        {
            if (_productGroupModelList == null)
            {
                return;
            }

            List<ProductGroupModel> SearchResultItemsContentList = new List<ProductGroupModel>();
            // Non-empty text switches to a filtered view; empty text restores the accordion.
            if (!string.IsNullOrEmpty(searchText))
            {
                // filter on each product list
                foreach (var group in _productGroupModelList)
                {
                    // Creating a new model to track content only have items that match search text
                    ProductGroupModel productGroupObj = new ProductGroupModel(group.GroupId, group.GroupName, false);

                    // adding content items maching filter search text to new model
                    foreach (ProductItemModel item in group.Where(i => i.Name.ToLower().Contains(searchText.ToLower())))
                    {
                        // Matching is a case-insensitive substring test on Name, so "ca" matches
                        // "Cake" and "Pecan".
                        productGroupObj.Add(item);
                    }

                    // checking whether atleast one item match for given search text in whole content list then add the content item count else not add to content list
                    if (productGroupObj.Count > 0) // category added if count >0
                    {
                        // Here the count is the number of matches rather than the group size, so a
                        // group with 2 of 10 names matching shows 2.
                        productGroupObj.GroupCount = productGroupObj.Count;
                        SearchResultItemsContentList.Add(productGroupObj);
                    }
                }

                // bind the match items to the product content list
                ProductList.ItemsSource = SearchResultItemsContentList.ToList();

                // Groups with no match are dropped, so an empty result means no product name
                // matched.
                if (SearchResultItemsContentList.Count() == 0)
                {
                    noRecordsMessage.IsVisible = true;
                }
                else
                {
                    noRecordsMessage.IsVisible = false;
                }
            }

            else
            {
                UpdateProductContentList(false);

                if (_productGroupModelList.Count() == 0)
                {
                    noRecordsMessage.IsVisible = true;
                }
                else
                {
                    noRecordsMessage.IsVisible = false;
                }
            }
        }

        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            string searchText = ((SearchBar)sender).Text;
            // Null is stored as "" so that OnAppearing gets a usable string to reapply.
            _searchString = searchText ?? "";
            BindFilterResultstoProductList(searchText);
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            string searchText = ((SearchBar)sender).Text;
            // Filtering runs on each keystroke as well as on the search button.
            _searchString = searchText ?? "";
            BindFilterResultstoProductList(searchText);

        }

        #endregion

        #region

        private async void ProductList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (_userTapped)
                return;

            if (e.SelectedItem == null)
            {
                return;
            }
            else
            {
                _userTapped = true;
                var productItem = e.SelectedItem as ProductItemModel;

                // Clearing the selection raises ItemSelected again with a null item, which the
                // early returns above ignore; it also lets the same row be chosen again later.
                ProductList.SelectedItem = null;
                productItem.IsSelected = true;
                // The detail page gets freshly resolved services and the chosen item; the flag is
                // released only once the push completes.
                await Navigation.PushAsync(new ProductListItemPage(App.Resolve<IProductBusiness>(), App.Resolve<ICartBusiness>(), App.Resolve<IAddressBusiness>(), productItem));
                _userTapped = false;
            }
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            if (_userTapped)
                return;

            _userTapped = true;
            // The tapped sender is a Label whose BindingContext is the row's product.
            var productItem = (ProductItemModel)((Label)sender).BindingContext;
            productItem.IsSelected = true;
            await Navigation.PushAsync(new ProductListItemPage(App.Resolve<IProductBusiness>(), App.Resolve<ICartBusiness>(), App.Resolve<IAddressBusiness>(), productItem));
            _userTapped = false;
        }

        #endregion



        #region

        private void Handle_Refreshing(object sender, EventArgs e)
        {
            try
            {
                productListLoader.IsRunning = false;
                // A true argument forces a new fetch even though data is loaded; GetProductData
                // clears ProductList.IsRefreshing when it finishes.
                GetProductData(true);
            }
            catch (Exception ex)
            {
                string error = ex.Message;
            }
        }

        #endregion
    }
}
