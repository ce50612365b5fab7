/*
 * Shows the signed-in customer's purchases as a paged, searchable list that can be filtered by
 * item type. The constructor reads session values from application properties, and OnAppearing
 * loads the type picker once before fetching. GetPurchaseList fetches one page at a time and
 * merges it into the bound Items collection. The search bar, the picker and the load-more button
 * reset or advance paging through the shared _loadMore and _pageNo fields before each fetch. Row
 * taps toggle flags on the bound model, open package or membership popups, or open the invoice PDF
 * page.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyPurchasesPage : ContentPage
    {
        private readonly IMyAccountBusiness _myAccountBusiness;
        /// <summary>
        /// Holds only the most recently fetched page, not the accumulated list; ItemAppearing reads
        /// its last entry to detect when the user has scrolled to the end of that page.
        /// </summary>
        public List<CustomerPurchasesModel> _customerPurchasesModelList;

        private readonly IFeatureListBusiness _featureListBusiness;
        private bool _intialLoad = true;
        public string _username;
        public string _apiKey;
        public string _customerId;
        public string _providerId;
        /// <summary>
        /// Item-type filter sent as searchItemType; an empty string means no filter, matching the
        /// "All" picker entry.
        /// </summary>
        public string _purchase;
        public int _pageNo;
        public string _searchString;
        private bool _loadMore;
        public int _pageLimit;
        /// <summary>
        /// Accumulates every fetched page and is bound to Purchaselist; later pages are appended so
        /// earlier rows stay visible.
        /// </summary>
        private ObservableCollection<CustomerPurchasesModel> Items = new ObservableCollection<CustomerPurchasesModel>();
        private List<FeatureListItemModel> _featureListItemModel = null;
        public MyPurchasesPage(IFeatureListBusiness featureListBusiness, IMyAccountBusiness myAccountBusiness)
        {
            _myAccountBusiness = myAccountBusiness;

            _featureListBusiness = featureListBusiness;
            // Each of these indexers throws if its key is absent from the application properties,
            // so the page needs a signed-in session before it is constructed.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            _purchase = "";
            _pageNo = 1;
            _pageLimit = 10;
            _searchString = "";
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, false);

            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
            //method to call ItemAppearing
            Purchaselist.ItemAppearing += (sender, e) =>
            {
                // Nothing is bound yet, so there is no last row to compare against.
                if (Items != null && Items.Count == 0)
                {
                    return;
                }

                if (_customerPurchasesModelList != null && _customerPurchasesModelList.Count > 0)
                {
                    //here in if condition check for item in list is last
                    var item = this._customerPurchasesModelList[this._customerPurchasesModelList.Count - 1];
                    // Rows are matched by EnrollmentId rather than by reference. With a full page
                    // of 10, the tenth row reveals the load-more button, while a short page of 4
                    // hides it. Because this also sets _loadMore, the next GetPurchaseList call
                    // that is not preceded by a reset, such as the one from OnAppearing, requests
                    // the following page.
                    if ((e.Item as CustomerPurchasesModel).EnrollmentId.ToString().Equals(item.EnrollmentId.ToString()))
                    {
                        _loadMore = true;
                        if (this._customerPurchasesModelList.Count() >= this._pageLimit)
                        {
                            this.loadMore.IsVisible = true; // to show paging
                        }
                        else
                        {
                            this.loadMore.IsVisible = false; // to remove paging
                        }
                    }
                    else
                    {
                        this.loadMore.IsVisible = false; // to remove paging
                    }
                }
            };
        }

        protected override async void OnAppearing()
        {
            // The module list is fetched only once per page instance, so returning to the page
            // keeps the picker and its selection.
            if (_featureListItemModel == null)
            {
                var modules = await _featureListBusiness.GetModulesList(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), "");

                _featureListItemModel = modules.ToList();

                var itemSource = modules.Select(item => new PurchasePickerItemTypeModel { Name = item.Name,Type = item.Type }).ToList();

                // "All" has an empty Type, so ordering by Type places it ahead of every non-empty
                // type. That lets index 0 mean "no filter" in purchase_SelectedIndexChanged.
                itemSource.Add(new PurchasePickerItemTypeModel { Name = "All"  , Type=""});


                this.purchase.ItemsSource = itemSource.OrderBy(o => o.Type).ToList();
                this.purchase.SelectedIndex = 0;
            }
            GetPurchaseList();
        }



        private async void GetPurchaseList()
        {
            this.MyPurchaseListLoader.IsRunning = true;
            this.MyPurchaseListLoader.IsVisible = true;
            // _loadMore is not cleared here. Callers that want page 1 must set it to false first,
            // as the search and picker handlers do.
            if (_loadMore)
            {
                _pageNo++;
            }
            else
            {
                _pageNo = 1;
            }

            var queryString = "&customerId=" + _customerId + "&limit=" + _pageLimit + "&page=" + _pageNo + "&searchName=" + _searchString + "&searchItemType=" + _purchase;
            var purchases = await _myAccountBusiness.GetCustomerPurchaseslList(_username, _apiKey, queryString);

            // Only this page is kept here, for the ItemAppearing end-of-page check.
            _customerPurchasesModelList = purchases.ToList();

            // A first-page fetch replaces the list. Any later page is merged into what is already
            // shown.
            if (_pageNo == 1)
            {
                Items.Clear();
            }

            if (purchases.Count() == 0)
            {
                noMoreMessage.IsVisible = true;
                this.loadMore.IsVisible = false;  //to remove paging
            }
            else
            {
                // A page shorter than _pageLimit leaves the button's visibility as it was.
                // ItemAppearing then hides it once the last row scrolls into view.
                if (purchases.Count() >= _pageLimit)
                {
                    this.loadMore.IsVisible = true; // to show paging
                }
                noMoreMessage.IsVisible = false;
            }
            foreach (var item in _customerPurchasesModelList)
            {
                // Contains relies on the model's Equals, so a row returned again on a later page
                // is not added twice.
                if (!Items.Contains(item))
                    Items.Add(item);
            }
            // An empty page after earlier results shows "no more". An empty result with nothing
            // accumulated shows "no records" instead.
            if (Items.Count() == 0)
            {
                noMoreMessage.IsVisible = false;
                noRecordsMessage.IsVisible = true;
            }
            else
            {
                noRecordsMessage.IsVisible = false;
            }
            Purchaselist.ItemsSource = Items;
            this.MyPurchaseListLoader.IsRunning = false;
            this.MyPurchaseListLoader.IsVisible = false;
        }

        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }



        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            var value = ((SearchBar)sender).Text;
            // A cleared search bar yields null text, which becomes an empty search that matches
            // everything.
            _searchString = value ?? "";
            _loadMore = false;
            _pageNo = 1;
            GetPurchaseList();
        }
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            var value = ((SearchBar)sender).Text;
            // Every keystroke restarts from page 1, so each change sends a new request.
            _searchString = value ?? "";
            _loadMore = false;
            _pageNo = 1;
            GetPurchaseList();
        }
        private void purchase_SelectedIndexChanged(object sender, EventArgs e)
        {
            _loadMore = false;
            _pageNo = 1;
            // Index 0 is the "All" entry and clears the filter. An index of -1, meaning no
            // selection, leaves the filter and the list unchanged.
            if (this.purchase.SelectedIndex > 0)
            {
                var selectedIndex = this.purchase.Items[this.purchase.SelectedIndex];
                PurchasePickerItemTypeModel itemTypeModelSelected = (PurchasePickerItemTypeModel)this.purchase.SelectedItem;
                _purchase = itemTypeModelSelected.Type.ToString();

                GetPurchaseList();
            }
            else if (this.purchase.SelectedIndex == 0)
            {
                _purchase = "";
                GetPurchaseList();
            }
        }


        private void TapGestureRecognizerExpand_Tapped(object sender, EventArgs e)
        {
            var bindingContext = (CustomerPurchasesModel)((Label)sender).BindingContext;
            // Collapsing a row also closes its action popup, so the popup never shows on a
            // collapsed row.
            bindingContext.Expand = !bindingContext.Expand;

            if (bindingContext.Showpopup == true)
                bindingContext.Showpopup = false;
        }

        private async void TapGestureRecognizer3dots_Tapped(object sender, EventArgs e)
        {
            var bindingContext = (CustomerPurchasesModel)((Label)sender).BindingContext;
            bindingContext.Showpopup = !bindingContext.Showpopup;
            // Opening the actions expands the row first, so the popup has room to appear.
            if (bindingContext.Expand == false)
            {
                bindingContext.Expand = true;
            }

        }

        private void Purchaselist_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null below raises this event again, and this return stops
            // that second pass.
            if (e.SelectedItem == null)
            {
                return;
            }
            var item = e.SelectedItem;
            ((ListView)sender).SelectedItem = null;
        }
        private void Reschedule_Tapped(object sender, EventArgs e)
        {

        }
        private void Cancel_Tapped(object sender, EventArgs e)
        {

        }
        private async void Invoice_Tapped(object sender, EventArgs e)
        {
            var bindingContext = (CustomerPurchasesModel)((Label)sender).BindingContext;
            // Purchases without an invoice id get an alert instead of a request.
            if (!string.IsNullOrEmpty(bindingContext.InvoiceId))
            {
                var invoicePdfUrl = await _myAccountBusiness.GetInvoicePdf(_username, _apiKey, "&customerId=" + _customerId + "&invoiceId=" + bindingContext.InvoiceId);
                // An empty URL from the service leaves the user on this page without a message.
                if (!string.IsNullOrEmpty(invoicePdfUrl))
                {
                    await Navigation.PushAsync(new InvoicePDFPage(invoicePdfUrl,null));
                }
            }
            else
            {
                AlertPopup popup = new AlertPopup("A", "Invoice not avaialble to display.", true, 50, 30);
                popup.Show();
            }
        }

        async void GetMorePurchaseList()
        {
            this.MyPurchaseListLoader.IsRunning = true;
            this.MyPurchaseListLoader.IsVisible = true;
            List<CustomerPurchasesModel> customerPurchasesModelList = new List<CustomerPurchasesModel>();
            // Requests the current _pageNo with a fixed limit of 10 and does not change the page
            // number. New rows are appended to _customerPurchasesModelList, which is then bound
            // directly in place of Items.
            var queryString = "&customerId=" + _customerId + "&limit=10" + "&page=" + _pageNo + "&searchName=" + _searchString + "&searchItemType=" + _purchase;
            var purchases = await _myAccountBusiness.GetCustomerPurchaseslList(_username, _apiKey, queryString);
            if (purchases.Count() > 0)
            {
                List<CustomerPurchasesModel> list = purchases.ToList();
                foreach (var item in list)
                {
                    if (!_customerPurchasesModelList.Contains(item))
                    {
                        _customerPurchasesModelList.Add(item);
                    }
                }
            }
            Purchaselist.ItemsSource = _customerPurchasesModelList;
            this.MyPurchaseListLoader.IsRunning = false;
            this.MyPurchaseListLoader.IsVisible = false;
        }

        private void loadMore_Clicked(object sender, EventArgs e)
        {
            // Setting the flag makes GetPurchaseList increment _pageNo, so for example page 2 is
            // appended after page 1.
            _loadMore = true;
            GetPurchaseList();
        }

        private void TapGestureRecognizerPackageItems_Tapped(object sender, EventArgs e)
        {
            // The popup receives the tapped row's own package list, taken from the label's binding
            // context.
            var packageItems = ((CustomerPurchasesModel)((Label)sender).BindingContext).MyPurchasesPackageItemsList;
            PurchasesPackageItemPopup purchasesPackageItemPopup = new PurchasesPackageItemPopup(packageItems);
            purchasesPackageItemPopup.Show();
        }

        private void TapGestureRecognizerMembershipItems_Tapped(object sender, EventArgs e)
        {
            // Same pattern as the package popup, using the row's membership items.
            var membershipItems = ((CustomerPurchasesModel)((Label)sender).BindingContext).MembershipItemsList;
            PurchasesMembershipItemPopup purchasesMembershipItemPopup = new PurchasesMembershipItemPopup(membershipItems);
            purchasesMembershipItemPopup.Show();
        }


    } // End of class MyPurchasesPage
}
