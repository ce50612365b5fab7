/*
 * Lets a customer pick add-ons for one class before booking it. Each time the page appears,
 * GetClassAddOnsList loads the product catalog and the class's add-ons, carries over any
 * selections already made (from the class item or from an earlier load) and binds the list sorted
 * by name. Tapping an unticked add-on opens a popup for its product, and CallbackMethod then marks
 * the add-on and records the product; tapping a ticked one clears it. The Next button copies the
 * selections onto the class item and moves on to person selection or straight to review.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.Membership;
using BaseXamarinApp.Views.PopUp;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace BaseXamarinApp.Views.Class
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClassAddOnsListPage : ContentPage
    {
        private readonly IClassBusiness _classBusiness;
        private readonly IProductBusiness _productBusiness;
        /// <summary>
        /// Working list bound to the ListView and the only place selection state is kept while the
        /// page is open; null until the first non-empty fetch, and kept across reloads so ticks
        /// survive OnAppearing.
        /// </summary>
        private IEnumerable<ClassAddOnsModel> _classAddOnsModelList;
        /// <summary>
        /// Product catalog from the last load, searched by GetProductById to find the product
        /// behind an add-on.
        /// </summary>
        private List<ProductGroupModel> _productGroupModelList;
        public ClassItemModel _classItemModel;
        public string _username, _apiKey;
        private int _classId;
        public string _customerId;
        /// <summary>
        /// Product models handed on to the class item with the selection; one entry is appended for
        /// each confirmed popup.
        /// </summary>
        private List<ProductItemModel> _selectedClassAddOnsProductItemModelList;
        public ClassAddOnsListPage(IClassBusiness classBusiness, IProductBusiness productBusiness, ClassItemModel classItemModel)
        {
            InitializeComponent();
             _classBusiness = classBusiness;
             _productBusiness = productBusiness;
             _classItemModel = classItemModel;
             _classId = _classItemModel.Id;
             // These keys must already be in Application.Current.Properties, since the dictionary
             // indexer throws when a key is missing.
             _username = Application.Current.Properties["CustomerName"].ToString();
             _apiKey = Application.Current.Properties["apiKey"].ToString();
             _customerId = Application.Current.Properties["customerId"].ToString();
         }
        /// <summary>
        /// Runs on every appearance, including when the user comes back from a later page, so the
        /// list is fetched again while the merge in GetClassAddOnsList keeps earlier selections.
        /// </summary>
        protected override void OnAppearing()
         {
             GetClassAddOnsList();
         }
        /// <summary>
        /// Callers cannot await this async void method, so the loader flags are the only sign that
        /// a load is running. The catalog is loaded before the add-ons so GetProductById has data
        /// by the time rows can be tapped.
        /// </summary>
        private async void GetClassAddOnsList()
        {
            classAddOnsListLoader.IsRunning = true;
            classAddOnsListLoader.IsVisible = true;
            var productList = await _productBusiness.GetProductList(_username, _apiKey);
            _productGroupModelList = productList.ToList();
            // Query fragment appended to the add-on request; for class Id 7 it reads "&classId=7".
            string request = "&classId=" + _classId.ToString();
            var classAddOnsModel = await _classBusiness.GetClassAddOns(_username, _apiKey, request);
            // With no add-ons returned, _classAddOnsModelList is left as it was, so a list from an
            // earlier load is still bound below.
            if (classAddOnsModel.Count() == 0)
            {
                //Show Norecords Label
                noRecordsMessage.IsVisible = true;
            }
            else
            {
                // First load: selections come from the class item, such as those
                // NextButton_Clicked stores there.
                if (_classAddOnsModelList == null)
                {
                    if (_classItemModel.SelectedAddOnsModelList != null)
                    {
                        var selectedAddOns = _classItemModel.SelectedAddOnsModelList.Where(w => w.IsSelected == true).ToList();
                        foreach (var selectedClassAddOnsModel in selectedAddOns)
                        {
                            // Select is used only for its side effect of setting IsSelected, the
                            // inventory id and the options.
                            // ToList forces it to run, because without it the deferred query would
                            // never touch the items.
                            classAddOnsModel.Where(w => w.Id == selectedClassAddOnsModel.Id).Select(w => { w.IsSelected = true; w.InventoryId = selectedClassAddOnsModel.InventoryId; w.Options = selectedClassAddOnsModel.Options; return w; }).ToList();
                        }
                        _classAddOnsModelList = classAddOnsModel.ToList();
                        _selectedClassAddOnsProductItemModelList = _classItemModel.SelectedAddOnsProductItemModel?.ToList();
                    }
                    else
                    {
                        _classAddOnsModelList = classAddOnsModel.ToList();
                    }
                }
                else
                {
                    // Later loads: ticks from the current list are copied onto the fresh objects
                    // by Id. If nothing is ticked, the fresh result is dropped and the old objects
                    // stay bound.
                    var selectedCount = _classAddOnsModelList.Where(w => w.IsSelected).ToList().Count();
                    if(selectedCount>0)
                    {
                        var selectedAddOns = _classAddOnsModelList.Where(w => w.IsSelected).ToList();
                        foreach (var selectedClassAddOnsModel in selectedAddOns)
                        {
                            // Same forced Select as above: each fresh add-on whose Id matches an
                            // item ticked before is marked as selected again, with its inventory id
                            // and options.
                            classAddOnsModel.Where(w => w.Id == selectedClassAddOnsModel.Id).Select(w => { w.IsSelected = true; w.InventoryId = selectedClassAddOnsModel.InventoryId; w.Options = selectedClassAddOnsModel.Options; return w; }).ToList();
                        }
                        _classAddOnsModelList = classAddOnsModel.ToList();
                    }
                   

                }

                noRecordsMessage.IsVisible = false;
            }
            if (_classAddOnsModelList != null)
            {
                // Rows are bound as a new list sorted by AddOnName; the handlers below rebind the
                // same way after changing a flag.
                ClassAddOnsList.ItemsSource = _classAddOnsModelList.OrderBy(c => c.AddOnName).ToList();
            }
            classAddOnsListLoader.IsRunning = false;
            classAddOnsListLoader.IsVisible = false;
            // Also stops the pull-to-refresh spinner started through Handle_Refreshing.
            ClassAddOnsList.IsRefreshing = false;
        }
      
        /// <summary>
        /// An unticked add-on is never ticked here directly: the popup must be confirmed first, and
        /// CallbackMethod sets the flag. A ticked one is cleared on every row sharing its Id.
        /// </summary>
        private void checkBtn_Clicked(object sender, EventArgs e)
        {
            var item = (Image)sender;
            var selectedItem = (ClassAddOnsModel)((Image)sender).BindingContext;
            if (!selectedItem.IsSelected)
            {
                ShowAddOnsPopup(selectedItem.AddOnItemId, selectedItem.AddOnType);
                return;
            }
            _classAddOnsModelList.Where(w => w.Id == selectedItem.Id).Select(w => w.IsSelected = false).ToList();
            ClassAddOnsList.ItemsSource = _classAddOnsModelList.OrderBy(c => c.AddOnName).ToList();
            // Uses the null-conditional call because no product list exists until a popup has been
            // confirmed or saved product items are restored. Product entries are matched by
            // AddOnItemId, not by the add-on's own Id.
            _selectedClassAddOnsProductItemModelList?.RemoveAll(c => c.Id == selectedItem.AddOnItemId);
        }
        /// <summary>
        /// For an unticked add-on this works like checkBtn_Clicked: it opens the product popup and
        /// returns.
        /// </summary>
        private void addBtn_Clicked(object sender, EventArgs e)
        {
            var item = (Image)sender;
            var selectedItem = (ClassAddOnsModel)((Image)sender).BindingContext;
            if (!selectedItem.IsSelected)
            {
                ShowAddOnsPopup(selectedItem.AddOnItemId,selectedItem.AddOnType);
                return;
            }
            _classAddOnsModelList.Where(w => w.Id == selectedItem.Id).Select(w => w.IsSelected = true).ToList();
            ClassAddOnsList.ItemsSource = _classAddOnsModelList.OrderBy(c => c.AddOnName).ToList();
            _selectedClassAddOnsProductItemModelList?.RemoveAll(c => c.Id == selectedItem.AddOnItemId);
        }
        private void ClassAddOnsList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null at the end raises this event again with null, which
            // this check ignores; clearing it lets the same row fire on its next tap.
            if (e.SelectedItem == null)
                return;
            var selectedItem = e.SelectedItem as ClassAddOnsModel;
            if (!selectedItem.IsSelected)
            {
                ShowAddOnsPopup(selectedItem.AddOnItemId, selectedItem.AddOnType);
            }
            else
            {
                // selectedItem is the bound object itself, so with one row per Id the negation
                // reads true when evaluated and the row is set to false, deselecting it.
                _classAddOnsModelList.Where(w => w.Id == selectedItem.Id).Select(c => c.IsSelected = !selectedItem.IsSelected).ToList();
                ClassAddOnsList.ItemsSource = _classAddOnsModelList.OrderBy(c => c.AddOnName).ToList();
                _selectedClassAddOnsProductItemModelList?.RemoveAll(c => c.Id == selectedItem.AddOnItemId);
            }
            ((ListView)sender).SelectedItem = null;
        }
        /// <summary>
        /// Only add-ons whose type is "product" in any letter case get a popup; for other types, or
        /// a product Id not in the catalog, tapping does nothing and the add-on cannot be ticked.
        /// AddOnType must be non-null, or ToLower throws.
        /// </summary>
        private async void ShowAddOnsPopup(int itemId, string itemType)
        {
            ProductItemModel productItemModel=null;
            if (itemType.ToLower()=="product")
            {
                productItemModel = GetProductById(itemId);
            }
            if(productItemModel!=null)
            {
                var page = new ClassAddOnsPopup(App.Resolve<IProductBusiness>(), productItemModel);
                // The popup reports back through this event, and CallbackMethod reads the popup's
                // fields, so the sender passed along must be the popup itself.
                page.CallbackEvent += (object sender, bool isPopupdone) =>
                {
                    CallbackMethod(sender, isPopupdone);
                };
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(page);

            }
          

        }

        /// <summary>
        /// Runs when the popup raises CallbackEvent; a false isPopupdone changes nothing.
        /// </summary>
        private void CallbackMethod(object sender, bool isPopupdone)
        {
            if (isPopupdone)
            {
                var popupcode = (ClassAddOnsPopup)sender;
           // IsSelected is flipped, not set, on every add-on using this product: for an unticked
           // add-on with AddOnItemId 42, confirming ticks it and copies the popup's inventory id
           // and options onto it.
           _classAddOnsModelList.Where(w => w.AddOnItemId == popupcode._productItemModel.Id).ToList().ForEach(c =>
           {
               c.IsSelected = !c.IsSelected;
               c.InventoryId = popupcode._inventoryId;
               c.Options = popupcode._optionsList;
           });
                ClassAddOnsList.ItemsSource = _classAddOnsModelList.OrderBy(c => c.AddOnName).ToList();
                if (_selectedClassAddOnsProductItemModelList == null)
                    _selectedClassAddOnsProductItemModelList = new List<ProductItemModel>();
                // This list is created lazily, so it stays null until a popup is confirmed for the
                // first time, unless saved product items were restored.
                _selectedClassAddOnsProductItemModelList.Add(popupcode._productItemModel);
            }
            
        }
        /// <summary>
        /// Returns the first item with the Id across groups. The variable is overwritten for each
        /// group, so a miss in the last group yields null, and a hit whose Id is 0 or less is kept
        /// only when it sits in the last group. _productGroupModelList must already be filled by
        /// GetClassAddOnsList.
        /// </summary>
        private ProductItemModel GetProductById(int itemId)
        {
            ProductItemModel productItemModel = null;
            foreach (ProductGroupModel productGroupModel in _productGroupModelList)
            {
                productItemModel = productGroupModel.Where(w => w.Id == itemId).FirstOrDefault();
                if (productItemModel!=null && productItemModel.Id>0)
                {
                    break;
                }
            }
            return productItemModel;
        }
        /// <summary>
        /// Ticked add-ons are stored on the class item as new objects with their own Options list,
        /// so later toggles on this page do not change what was saved; the option objects
        /// themselves are shared.
        /// </summary>
        private async void NextButton_Clicked(object sender, EventArgs e)
        {
            var selectedAddOnsModel = new List<ClassAddOnsModel>();
            var selectedModel = (_classAddOnsModelList ?? Enumerable.Empty<ClassAddOnsModel>()).Where(c => c.IsSelected).ToList();
            foreach (var item in selectedModel)
            {
                var inventoryCheckOptionModelList = new List<InventoryCheckOptionModel>();
                var classAddOnsModel = new ClassAddOnsModel();
                classAddOnsModel.Id = item.Id;
                classAddOnsModel.AddOnType = item.AddOnType;
                classAddOnsModel.AddOnItemId = item.AddOnItemId;
                classAddOnsModel.AddOnName = item.AddOnName;
                classAddOnsModel.AddOnPrice = item.AddOnPrice;
                classAddOnsModel.InventoryId = item.InventoryId;
                // item.Options must be non-null for every ticked add-on, or ToList throws.
                foreach (InventoryCheckOptionModel inventoryCheckOptionModel in item.Options.ToList())
                {
                    inventoryCheckOptionModelList.Add(inventoryCheckOptionModel);
                }
                classAddOnsModel.Options = inventoryCheckOptionModelList;
                selectedAddOnsModel.Add(classAddOnsModel);
            }
            _classItemModel.SelectedAddOnsModelList = selectedAddOnsModel;
            // This stays null when no popup was confirmed and no product items were saved earlier.
            _classItemModel.SelectedAddOnsProductItemModel = _selectedClassAddOnsProductItemModelList;
            // With member registration the customer picks attendees next; otherwise the booking
            // goes straight to review for the customer alone.
            if (_classItemModel.AllowMemberRegistration)
            {
                await this.Navigation.PushAsync(new ClassPersonListPage(App.Resolve<ICartBusiness>(), App.Resolve<IFamilyMembersBusiness>(), _classItemModel));
            }
            else
            {
                var familyMembersList = new List<FamilyMembersModel>();
                    // Single entry for the customer: Id 0, relation "self", marked selected so the
                    // filter below keeps it.
                    var selfinfo = new FamilyMembersModel
                    {
                        Id = 0,
                        CustomerId = 0,
                        Email = "",
                        FirstName = "Self",
                        LastName = "",
                        MiddleName = "",
                        Status = true,
                        Relation = "self",
                        IsPrimary = true,
                        IsSelected = true,
                        DisplayOrder = 0,
                        Type = false
                    };
                    familyMembersList.Add(selfinfo);
                    _classItemModel.SelectedPersonModel = familyMembersList.Where(w => w.IsSelected).ToList();
               
                await this.Navigation.PushAsync(new ClassItemReviewPage(App.Resolve<ICartBusiness>(), 
                    App.Resolve<IClassBusiness>(), _classItemModel));
            }
        }

        /// <summary>
        /// Pull-to-refresh handler. The catch sees only exceptions thrown before the first await in
        /// GetClassAddOnsList; later ones are raised outside this try because that method is async
        /// void.
        /// </summary>
        private void Handle_Refreshing(object sender, EventArgs e)
        {
            try
            {
                classAddOnsListLoader.IsRunning = false;
                GetClassAddOnsList();
            }
            catch (Exception ex)
            {
                var exception = ex.Message;
            }
        }
    }
}
