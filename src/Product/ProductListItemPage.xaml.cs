/*
 * Shows one product's details page and gathers the shopper's choice of size, colour, custom
 * options and pickup before the product goes to the cart. The constructor reads session values
 * from the application properties and takes the product model passed in. Each time the page
 * appears, OnAppearing starts loading addresses, calls CheckInventory and fills the view from that
 * model. The Get*List methods turn each option list into rows of buttons whose click handlers
 * record the selection in the _selected* fields.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Common;
using BaseXamarinApp.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Product
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductListItemPage : ContentPage
    {


        /// <summary>
        /// Copied from the passed product model's Id in the constructor.
        /// </summary>
        public int _productId;

        /// <summary>
        /// Set by casting the constructor's productItem argument; OnAppearing reads every displayed
        /// value from it.
        /// </summary>
        public ProductItemModel _productItemModel;

        /// <summary>
        /// Business services come in through the constructor and are never replaced afterwards.
        /// </summary>
        private readonly IProductBusiness _productBusiness;
        private readonly IAddressBusiness _addressBusiness;
        private readonly ICartBusiness _cartBusiness;
        /// <summary>
        /// Session values read once in the constructor; _username, _apiKey and _customerId are sent
        /// with the address request.
        /// </summary>
        public string _username;
        public string _apiKey;
        public string _customerId;
        public string _providerId;
        /// <summary>
        /// Starts equal to the name of the first entry OnAppearing adds to the InventorySold
        /// picker.
        /// </summary>
        private string selectedItemName = "Individual Item";


        /// <summary>
        /// The constructor sets the selection ids to 0 and the names to empty strings before any
        /// option button is clicked.
        /// </summary>
        public int _selectedSizeId;
        public int _selectedColorId;
        public int _selectedCustomId;
        public int _selectedCustom1Id;
        public string _selectedSizeName;
        public string _selectedColorName;
        public string _selectedCustomName;
        public string _selectedCustom1Name;
        public string _selectedCustom1OptionFlag;
        /// <summary>
        /// Surcharges of the chosen options, all 0 until a selection sets them.
        /// </summary>
        public double _selectedSizeSurcharge;
        public double _selectedColorSurcharge;
        public double _selectedCusomSurcharge;
        public double _selectedCusom1Surcharge;
        /// <summary>
        /// The constructor starts the inventory quantity at -1 and the inventory id at 0.
        /// </summary>
        public int _inventoryQuanity;
        public int _inventoryId;


        /// <summary>
        /// Option lists OnAppearing copies out of Productoptions, matched by OptionFlag "2", "1"
        /// and "3" for colour, size and custom.
        /// </summary>
        List<OptionModel> _colorList;
        List<OptionModel> _sizeList;
        List<OptionModel> _customList;
        List<OptionModel> _morecustomList;
        List<InventoryCheckOptionModel> _optionsList;
        List<ProductImageModel> _productImages;
        /// <summary>
        /// Holds the whole Productoptions list, not only the extra custom options.
        /// </summary>
        List<ProductoptionModel> _moreCustomOptionList;

        /// <summary>
        /// Carousel index that GetImagelistScroll advances and wraps back to 0.
        /// </summary>
        private int _slidePosition;

        /// <summary>
        /// Filled by GetAddressListData, which finishes after OnAppearing returns, so it can still
        /// be null while the page is first shown.
        /// </summary>
        List<DisplayAddressDetailsModel> _addressDetailsModelList;


        /// <summary>
        /// unitsPerCase and casePrice are copied from the model only when the product can be sold
        /// by the case.
        /// </summary>
        int inventorySoldAs;
        int unitsPerCase;
        double casePrice;

        private bool backButton;


        /// <summary>
        /// The four App.Current.Properties keys read here must exist, because the indexer throws on
        /// a missing key. productItem must be a ProductItemModel or the cast fails.
        /// </summary>
        public ProductListItemPage(IProductBusiness productBusiness, ICartBusiness cartBusiness, IAddressBusiness addressBusiness, object productItem)
        {
            _cartBusiness = cartBusiness;
            _productBusiness = productBusiness;
            _addressBusiness = addressBusiness;
            _username = App.Current.Properties["CustomerName"].ToString();
            _apiKey = App.Current.Properties["apiKey"].ToString();
            _customerId = App.Current.Properties["customerId"].ToString();
            _providerId = App.Current.Properties["ProviderId"].ToString();
            _selectedSizeId = 0;
            _selectedSizeName = "";
            _selectedColorId = 0;
            _selectedColorName = "";
            _selectedCustomId = 0;
            _selectedCustom1Id = 0;
            _selectedCustomName = "";
            _selectedCustom1Name = "";
            _selectedCustom1OptionFlag = "";
            _selectedSizeSurcharge = 0;
            _selectedColorSurcharge = 0;
            _selectedCusomSurcharge = 0;
            _selectedCusom1Surcharge = 0;
            this._slidePosition = 0;
            _productImages = new List<ProductImageModel>();
            // Placeholder image entry; OnAppearing clears the list before adding the product's own
            // images.
            ProductImageModel productImageModel = new ProductImageModel();
            productImageModel.SourceImage = "noimage.png";
            _productImages.Add(productImageModel);
            _inventoryQuanity = -1;
            _inventoryId = 0;
            // Must run before bgImage is used below, since it creates the XAML controls.
            InitializeComponent();
            _productItemModel = new ProductItemModel();
            // An explicit cast, so an argument of any other type throws InvalidCastException.
            _productItemModel = (ProductItemModel)productItem;
            _productId = _productItemModel.Id;
            // The background image is optional and is applied only when the key was stored.
            if (App.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = App.Current.Properties["backgroundImageSource"].ToString();
            }
        }
        /// <summary>
        /// Runs on every appearance and rebuilds the view from _productItemModel.
        /// GetAddressListData and CheckInventory are started first. The address call is async void,
        /// so the steps below run without waiting for it.
        /// </summary>
        protected override void OnAppearing()
        {
            ProductItemLoader.IsVisible = true;
            ProductItemLoader.IsRunning = true;
            GetAddressListData();
            CheckInventory();
            _productImages.Clear();
            productImage.Source = _productItemModel.ImageSource;
            // The case picker appears only for sold-as values above 0 and at least 2 units per
            // case. For example, UnitsPerCase 12 shows "Individual Item" (Id 1) and "Case" (Id 2),
            // with the first one selected.
            if (_productItemModel.InventorySoldAs > 0 && _productItemModel.UnitsPerCase >= 2) { 
                unitsPerCase = _productItemModel.UnitsPerCase;
                casePrice = _productItemModel.CasePrice;
                inventorySoldFrame.IsVisible = true;
                List<InventorySoldAsModel> ItemsSource = new List<InventorySoldAsModel>();
                ItemsSource.Add(new InventorySoldAsModel() { Name = "Individual Item", Id = 1 }); 
                ItemsSource.Add(new InventorySoldAsModel() { Name = "Case", Id = 2 });
                InventorySold.ItemsSource = ItemsSource;
                InventorySold.SelectedIndex = 0;
            } 
            // Gallery images go into the carousel only when the model flags multiple images and
            // actually has some.
            if (_productItemModel.ProductImages.Count() > 0 && _productItemModel.HasMultipleImages)
            {
                foreach (ProductImageModel image in _productItemModel.ProductImages.ToList())
                {
                    _productImages.Add(image);
                }

                productImageList.ItemsSource = _productImages.ToList();
            }
            productName.Text = _productItemModel.Name;
            // "C2" formats as currency in the current culture, so 12.5 shows as "$12.50" under
            // en-US.
            productPrice.Text = string.Format("{0:C2}", _productItemModel.Price);
            productDetails.Text = _productItemModel.Description;
            productDetails.IsVisible = !string.IsNullOrEmpty(_productItemModel.Description);
            // Descriptions over 140 characters are cut to three lines and the "more" label is
            // shown; shorter or empty ones hide the label.
            if (!string.IsNullOrEmpty(_productItemModel.Description) && _productItemModel.Description.Length > 140)
            {
                productDetails.MaxLines = 3;
                lblmore.IsVisible = true;
            }
            else
            {
                lblmore.IsVisible = false;
            }

            sizeRow.IsVisible = _productItemModel.IsSizeExist;
            colorRow.IsVisible = _productItemModel.IsColorExist;
            customRow.IsVisible = _productItemModel.IsCustomExist;
            // ShippingOption 4 hides the pickup row. Option 3 shows the switch on and locked,
            // since only 2 enables it. Option 2 lets the user toggle, starting off. Any other
            // value shows the switch off and disabled.
            stackIWillPickitFromStore.IsVisible = _productItemModel.ShippingOption != 4;
            IwillPickitfromStore.IsToggled = _productItemModel.ShippingOption == 3;
            IwillPickitfromStore.IsEnabled = _productItemModel.ShippingOption == 2;
            // The model's pickup flag starts out matching the switch's initial state.
            _productItemModel.IsPickupFromStore = IwillPickitfromStore.IsToggled;

            // Both resource keys must hold Color values, because they are cast to Color when the
            // switch starts toggled.
            Application.Current.Resources.TryGetValue("PageThemePrimaryButonColor", out var primaryLightColor);
            Application.Current.Resources.TryGetValue("SwitchThumbOnColor", out var primaryParentColor);
            if (IwillPickitfromStore.IsToggled)
            {
                IwillPickitfromStore.OnColor = (Color)primaryParentColor;
                IwillPickitfromStore.ThumbColor = (Color)primaryLightColor;
            }

            #region image control
            // With zero or one image only the single image view shows; with more, the carousel and
            // its indicators show instead.
            productImage.IsVisible = _productItemModel.ProductImages.Count() <= 1;
            productImageList.IsVisible = _productItemModel.ProductImages.Count() > 1;
            imageIndicators.IsVisible = _productItemModel.ProductImages.Count() > 1;
            #endregion
            #region Size ,Color , more then one customize display

            // Each Is*Exist flag needs a matching Productoptions entry ("1" for size, "2" for
            // colour, "3" for custom), because FirstOrDefault would return null and the next line
            // would then throw.
            if (_productItemModel.IsSizeExist)
            {
                ProductoptionModel sizeModel = _productItemModel.Productoptions.Where(w => w.OptionFlag == "1").FirstOrDefault();
                _sizeList = sizeModel.Options;
                // An empty option title keeps the row title defined in XAML.
                if (!string.IsNullOrEmpty(sizeModel.Title))
                {
                    sizeRowTitle.Text = sizeModel.Title;
                }
                GetSizeList();
            }
            if (_productItemModel.IsColorExist)
            {
                ProductoptionModel colorModel = _productItemModel.Productoptions.Where(w => w.OptionFlag == "2").FirstOrDefault();
                _colorList = colorModel.Options;
                if (!string.IsNullOrEmpty(colorModel.Title))
                {
                    colorRowTitle.Text = colorModel.Title;
                }
                GetColorList();
            }
            if (_productItemModel.IsCustomExist)
            {
                ProductoptionModel customModel = _productItemModel.Productoptions.Where(w => w.OptionFlag == "3").FirstOrDefault();
                _customList = customModel.Options;
                if (!string.IsNullOrEmpty(customModel.Title))
                {
                    customRowTitle.Text = customModel.Title;
                }
                GetCustomList();
            }
            // MoreCustomOptons holds OptionFlag strings. For each one, the matching option's list
            // is put in _morecustomList and GetMoreCustomList receives a 1-based index and the
            // title. The field is overwritten on every pass, so each call must use it before the
            // next pass.
            if (_productItemModel.MoreCustomOptons != null && _productItemModel.MoreCustomOptons.Count > 0)
            {
                int i = 1;
                _moreCustomOptionList = _productItemModel.Productoptions;
                foreach (string optionflagstr in _productItemModel.MoreCustomOptons.ToList())
                {
                    ProductoptionModel customModel = _productItemModel.Productoptions.Where(w => w.OptionFlag == optionflagstr).FirstOrDefault();
                    _morecustomList = customModel.Options;
                    GetMoreCustomList(i, customModel.Title);
                    i++;
                }
            }
            #endregion
            // The loader is hidden once the synchronous setup ends, even if the address request is
            // still running.
            ProductItemLoader.IsRunning = false;
            ProductItemLoader.IsVisible = false;
        }



        #region addressModel
        /// <summary>
        /// Any failure is caught and only its message kept, so _addressDetailsModelList keeps its
        /// previous value, which is null on the first load.
        /// </summary>
        private async void GetAddressListData()
        {
            try
            {
                var directoryList = await _addressBusiness.GetAddressListByCustomerId(_username, _apiKey, "&customerId=" + _customerId);
                _addressDetailsModelList = directoryList.ToList();

            }
            catch (Exception ex)
            {
                var err = ex.Message;
            }
        }
        #endregion
        /// <summary>
        /// Each call starts its own timer that keeps firing every 4 seconds because the callback
        /// returns true. With cnt 3 the position runs 1, 2, 0, 1 and so on, so cnt should be the
        /// number of carousel items.
        /// </summary>
        public void GetImagelistScroll(int cnt)
        {
            Device.StartTimer(TimeSpan.FromSeconds(4), () =>
            {
                _slidePosition++;
                if (_slidePosition == cnt)
                {
                    _slidePosition = 0;
                }
                productImageList.Position = _slidePosition;
                return true;
            });
        }
        //Size 
        public void GetSizeList()
        {
            ((Layout<View>)sizeLayout).Children.Clear();

            // The layout is cleared first so that repeated appearances do not stack duplicate
            // buttons. A null list leaves the row empty.
            if (_sizeList != null)
            {
                foreach (OptionModel model1 in _sizeList)
                {
                    // Font size depends on the length of OptionName: 1–3 characters give 16, 4–7
                    // give 14, 8–12 give 12, and longer or empty names give 10. For example, "XL"
                    // gets 16 and "Medium" gets 14. OptionName must not be null.
                    int txtFontSize = 10;
                    if (model1.OptionName.Length > 0 && model1.OptionName.Length <= 3)
                    {
                        txtFontSize = 16;
                    }
                    else if (model1.OptionName.Length > 3 && model1.OptionName.Length <= 7)
                    {
                        txtFontSize = 14;
                    }
                    else if (model1.OptionName.Length > 7 && model1.OptionName.Length <= 12)
                    {
                        txtFontSize = 12;
                    }
                    else if (model1.OptionName.Length > 12)
                    {
                        txtFontSize = 10;
                    }
                    // Every button is a fixed 100×35 box labelled with the option name, which is
                    // why long names get smaller fonts.
                    Button buttonSelectSize = new Button()
                    {
                        BackgroundColor = Color.White,
                        TextColor = Color.Black,
                        Margin = new Thickness(0, 4, 4, 4),
                        BorderColor = Color.DarkGray,
                        BorderWidth = 2,
                        CornerRadius = 5,
                        Padding = 0,
                        HeightRequest = 35,
                        WidthRequest = 100,
                        Text = model1.OptionName,
                        FontSize = txtFontSize
                    };
                    // Clicks go to buttonSelectSize_Clicked, which handles the size selection.
                    buttonSelectSize.Clicked += buttonSelectSize_Clicked;
                    ((Layout<View>)sizeLayout).Children.Add(buttonSelectSize);
                }
            }
        }
        public void GetColorList()
        {
            ((Layout<View>)colorLayout).Children.Clear();

            // Same layout as the size row, except the label prefers OptionDescription when one is
            // present.
            if (_colorList != null)
            {
                foreach (OptionModel model1 in _colorList)
                {
                    // Size is still chosen from OptionName's length, so a one-letter name with a
                    // ten-letter description gets font 16.
                    int txtFontSize = 10;
                    if (model1.OptionName.Length > 0 && model1.OptionName.Length <= 3)
                    {
                        txtFontSize = 16;
                    }
                    else if (model1.OptionName.Length > 3 && model1.OptionName.Length <= 7)
                    {
                        txtFontSize = 14;
                    }
                    else if (model1.OptionName.Length > 7 && model1.OptionName.Length <= 12)
                    {
                        txtFontSize = 12;
                    }
                    else if (model1.OptionName.Length > 12)
                    {
                        txtFontSize = 10;
                    }
                    Button buttonSelectSize = new Button()
                    {
                        BackgroundColor = Color.White,
                        TextColor = Color.Black,
                        Margin = new Thickness(0, 4, 4, 4),
                        BorderColor = Color.DarkGray,
                        BorderWidth = 2,
                        CornerRadius = 5,
                        WidthRequest = 100,
                        HeightRequest = 35,
                        FontSize = txtFontSize,
                        Padding = 0,
                        Text = string.IsNullOrEmpty(model1.OptionDescription) ? model1.OptionName : model1.OptionDescription

                    };
                    // Despite the local variable's name, colour buttons are wired to
                    // buttonSelectColor_Clicked.
                    buttonSelectSize.Clicked += buttonSelectColor_Clicked;
                    ((Layout<View>)colorLayout).Children.Add(buttonSelectSize);
                }
            }
        }
        public void GetCustomList()
        {
            ((Layout<View>)customLayout).Children.Clear();

            // Builds the custom-option row the same way as the size row, labelled with OptionName.
            if (_customList != null)
            {
                foreach (OptionModel model1 in _customList)
                {
                    int txtFontSize = 10;
                    if (model1.OptionName.Length > 0 && model1.OptionName.Length <= 3)
                    {
                        txtFontSize = 16;
                    }
                    else if (model1.OptionName.Length > 3 && model1.OptionName.Length <= 7)
                    {
                        txtFontSize = 14;
                    }
                    else if (model1.OptionName.Length > 7 && model1.OptionName.Length <= 12)
                    {
                        txtFontSize = 12;
                    }
                    else if (model1.OptionName.Length > 12)
                    {
                        txtFontSize = 10;
                    }
                    Button buttonSelectSize = new Button()
                    {
                        BackgroundColor = Color.White,
                        TextColor = Color.Black,
                        Margin = new Thickness(0, 4, 4, 4),
                        BorderColor = Color.DarkGray,
                        BorderWidth = 2,
                        CornerRadius = 5,
                        HeightRequest = 35,
                        WidthRequest = 100,
                        FontSize = txtFontSize,
                        Padding = 0,
                        Text = model1.OptionName
                    };
                    // Custom buttons report to buttonSelectCustom_Clicked.
                    buttonSelectSize.Clicked += buttonSelectCustom_Clicked;
                    ((Layout<View>)customLayout).Children.Add(buttonSelectSize);
                }
            }
        }
    }
}
