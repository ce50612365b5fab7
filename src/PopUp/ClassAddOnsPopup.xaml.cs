/*
 * Lets the user pick size, color and custom options for one product, looks up stock for the chosen
 * combination, and closes only once the choice is valid. The constructor reads API credentials
 * from the application properties and shows a picker row for each option kind the product has.
 * Each picker handler records the chosen option's id, name and surcharge, then calls
 * CheckInventory. CheckInventory rebuilds the option list and sets the stock fields. Apply_Clicked
 * reads those fields, and OnDisappearing raises CallbackEvent with _isPopupDone so the caller
 * learns whether Apply succeeded.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using BaseXamarinApp.Model;
using BaseXamarinApp.Business;
using Rg.Plugins.Popup.Services;
using System.Collections.Generic;
using System.Linq;
using System;

namespace BaseXamarinApp.Views.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    
    public partial class ClassAddOnsPopup : PopupPage
    {
        /// <summary>
        /// Stays false unless Apply_Clicked passes every check; OnDisappearing passes this value to
        /// CallbackEvent subscribers.
        /// </summary>
        public bool _isPopupDone;
        public ProductItemModel _productItemModel;
        /// <summary>
        /// An id of 0 means nothing is chosen for that kind; CheckInventory skips ids that are not
        /// above 0, and Apply_Clicked rejects 0 when the product has that option kind.
        /// </summary>
        public int _selectedSizeId;
        public int _selectedColorId;
        public int _selectedCustomId;
        public string _selectedSizeName;
        public string _selectedColorName;
        public string _selectedCustomName;
        public double _selectedSizeSurcharge;
        public double _selectedColorSurcharge;
        public double _selectedCusomSurcharge;
        /// <summary>
        /// Holds the option list from the latest CheckInventory call, in size, color, custom order.
        /// </summary>
        public List<InventoryCheckOptionModel> _optionsList;
        /// <summary>
        /// -1 means stock is unknown, 0 means out of stock and blocks Apply_Clicked, and a positive
        /// value is the available count or the fixed 1 for a purchase limit of 1.
        /// </summary>
        public int _inventoryQuanity;
        public int _inventoryId;
        public string _username;
        public string _apiKey;
        public string _customerId;
        public string _providerId;
       
        private readonly IProductBusiness _productBusiness;
        public event EventHandler<bool> CallbackEvent;

        /// <summary>
        /// All four keys must already be in Application.Current.Properties, because the dictionary
        /// indexer throws when a key is missing.
        /// </summary>
        public ClassAddOnsPopup(IProductBusiness productBusiness, ProductItemModel productItemModel)
        {
            InitializeComponent();
            _selectedSizeId = 0;
            _selectedSizeName = "";
            _selectedColorId = 0;
            _selectedColorName = "";
            _selectedCustomId = 0;
            _selectedCustomName = "";
            _selectedSizeSurcharge = 0.00;
            _selectedColorSurcharge = 0.00;
            _selectedCusomSurcharge = 0.00;
            _inventoryQuanity = -1;
            _inventoryId = 0;

            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            _productItemModel = productItemModel;
            _productBusiness = productBusiness;

            // OptionFlag "1", "2" and "3" mark the size, color and custom option groups;
            // CheckInventory uses the same flags when it builds its request.
            if (_productItemModel.IsSizeExist)
            {
                 sizeRow.IsVisible = _productItemModel.IsSizeExist;
                ProductoptionModel tempOptions = _productItemModel.Productoptions.Where(w => w.OptionFlag == "1").FirstOrDefault();
                size.ItemsSource = tempOptions.Options.ToList();
            }
            if (_productItemModel.IsColorExist)
            {
                colorRow.IsVisible = _productItemModel.IsColorExist;
                ProductoptionModel tempOptions = _productItemModel.Productoptions.Where(w => w.OptionFlag == "2").FirstOrDefault();
                color.ItemsSource = tempOptions.Options.ToList();
            }
            if (_productItemModel.IsCustomExist)
            {
                customRow.IsVisible = _productItemModel.IsCustomExist;
                ProductoptionModel tempOptions = _productItemModel.Productoptions.Where(w => w.OptionFlag == "3").FirstOrDefault();
                custom.ItemsSource = tempOptions.Options.ToList();
            }
            

        }
        /// <summary>
        /// Runs whenever the popup leaves the screen, whether Apply or the close button popped it.
        /// </summary>
        protected override void OnDisappearing()
        {
            CallbackEvent?.Invoke(this, _isPopupDone);
        }
        private void size_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when the picker has no selection, so a cleared picker leaves the
            // stored choice unchanged.
            if (size.SelectedIndex != -1)
            {
                // A new choice may settle the earlier error, so the message is hidden until Apply
                // checks again.
                valdiationMsg.IsVisible = false;
                var selectedItem = size.Items[size.SelectedIndex];
                OptionModel item = (OptionModel)size.SelectedItem;
                _productItemModel.Size = item.OptionName;
                _selectedSizeId = item.OptionId;
                _selectedSizeName = item.OptionName;
                _selectedSizeSurcharge = item.OptionSurcharge;
                CheckInventory();
            }
        }
        private void custom_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (custom.SelectedIndex != -1)
            {
                valdiationMsg.IsVisible = false;
                var selectedItem = custom.Items[custom.SelectedIndex];
                OptionModel item = (OptionModel)custom.SelectedItem;
                _productItemModel.Custom = item.OptionName;
                _selectedCustomId = item.OptionId;
                _selectedCustomName = item.OptionName;
                _selectedCusomSurcharge = item.OptionSurcharge;
                CheckInventory();
            }
        }
        private void color_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (color.SelectedIndex != -1)
            {
                valdiationMsg.IsVisible = false;
                var selectedItem = color.Items[color.SelectedIndex];
                OptionModel item = (OptionModel)color.SelectedItem;
                // The displayed color name uses OptionDescription when it has text and falls back
                // to OptionName.
                _productItemModel.Color = String.IsNullOrEmpty(item.OptionDescription) ? item.OptionName: item.OptionDescription;
                _selectedColorId = item.OptionId;
                _selectedColorName = String.IsNullOrEmpty(item.OptionDescription) ? item.OptionName : item.OptionDescription;
                _selectedColorSurcharge = item.OptionSurcharge;
                new ColorTypeConverter();
                var index = ((Picker)sender).SelectedIndex;

                colorBox.IsVisible = true;

                // OptionName must be a hex color string such as "#FF0000", because Color.FromHex
                // parses it for the swatch even when the description is shown as the name.
                colorBox.Color = Color.FromHex(item.OptionName);

                CheckInventory();
            }
        }
        /// <summary>
        /// Resets the stock fields to unknown first, so a failed or skipped lookup cannot leave
        /// stock from an earlier combination. For example, size id 4 and color id 7 with no custom
        /// choice give two entries, flagged "1" and "2".
        /// </summary>
        private async void CheckInventory()
        {
            _inventoryQuanity = -1;
            _inventoryId = 0;
            int optionsCount = 0;
            List<InventoryCheckOptionModel> _optionList = new List<InventoryCheckOptionModel>();
            if (_selectedSizeId > 0)
            {
                optionsCount = optionsCount + 1;
                InventoryCheckOptionModel obj = new InventoryCheckOptionModel()
                {
                    OptionFlag = "1",
                    OptionName = _selectedSizeName,
                    OptionId = _selectedSizeId,
                    OptionSurcharge = _selectedSizeSurcharge
                };
                _optionList.Add(obj);
            }
            if (_selectedColorId > 0)
            {
                optionsCount = optionsCount + 1;
                InventoryCheckOptionModel obj = new InventoryCheckOptionModel()
                {
                    OptionFlag = "2",
                    OptionName = _selectedColorName,
                    OptionId = _selectedColorId,
                    OptionSurcharge = _selectedColorSurcharge
                };
                _optionList.Add(obj);
            }
            if (_selectedCustomId > 0)
            {
                optionsCount = optionsCount + 1;
                InventoryCheckOptionModel obj = new InventoryCheckOptionModel()
                {
                    OptionFlag = "3",
                    OptionName = _selectedCustomName,
                    OptionId = _selectedCustomId,
                    OptionSurcharge = _selectedCusomSurcharge
                };
                _optionList.Add(obj);
            }
            _optionsList = _optionList;

            // With a purchase limit of 1, stock is fixed at 1 and no request is sent. Managed
            // inventory is queried; otherwise stock stays at -1, which Apply_Clicked does not
            // block.
            if (_productItemModel.PurchaseLimit == 1)
            {
                _inventoryQuanity = 1;
                _inventoryId = 0;
            }
            else if (_productItemModel.ManageInventory == 1)
            {
                ProductInventoryModel obj = new ProductInventoryModel()
                {
                    ProductId = _productItemModel.Id,
                    requestType = "getInventoryByOption",
                    apiUsername = _username,
                    apiKey = _apiKey,
                    customerId = _customerId,
                    providerId=_providerId,                   
                    Options = _optionList
                };
                var result = await _productBusiness.GetInventoryByOption(obj);
                if (result != null)
                {
                    // Only a result with a positive inventory id replaces the unknown state. A
                    // null result or an id of 0 leaves quantity at -1.
                    if (result.InvenotryId > 0)
                    {
                        _inventoryQuanity = result.InvenotryQuanity;
                        _inventoryId = result.InvenotryId;
                    }
                }
            }
        }
        /// <summary>
        /// Pops without touching _isPopupDone, so OnDisappearing reports false unless an earlier
        /// Apply succeeded.
        /// </summary>
        private async void ClosesButton_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);

        }

        /// <summary>
        /// The checks run in a fixed order and only the first failure is shown: a missing size,
        /// then color, then custom, then zero stock.
        /// </summary>
        private async void Apply_Clicked(object sender, EventArgs e)
        {
            _isPopupDone = false;
            valdiationMsg.IsVisible = false;
            if (_productItemModel.IsSizeExist && _selectedSizeId == 0)
            {
                valdiationMsg.Text = " Please select Size";
                valdiationMsg.IsVisible = true;
            }
            else if (_productItemModel.IsColorExist && _selectedColorId == 0)
            {
                valdiationMsg.Text = " Please select Color";
                valdiationMsg.IsVisible = true;
            }
            else if (_productItemModel.IsCustomExist && _selectedCustomId == 0)
            {
                valdiationMsg.Text = " Please select Custom";
                valdiationMsg.IsVisible = true;
            }

            else if (_inventoryQuanity == 0)
            {
                // Quantity is cleared so an out-of-stock combination carries no quantity back to
                // the product.
                _productItemModel.Quantity = 0;
                valdiationMsg.Text = " Out of Stock ";
                valdiationMsg.IsVisible = true;
            }
            else
            {
                // The flag must be set before PopAsync, because the pop triggers OnDisappearing,
                // which reports it through CallbackEvent.
                _isPopupDone = true;
                _productItemModel.Quantity = 0;
                _productItemModel.IsAddOn = true;
                await PopupNavigation.Instance.PopAsync(true);
            }
        }
    }
}
