/*
 * Shows one product passed in by the caller and lets the customer choose size, colour, custom
 * option, quantity and store pickup, then adds the choice to the cart. The constructor reads
 * credentials and customer ids from Application.Current.Properties, and they are passed to the
 * business services on each call. OnAppearing fills the labels and option pickers from the product
 * model. The picker handlers store the chosen option ids in fields and, once every existing size
 * and colour option has a choice, call CheckInventory, which rebuilds the quantity picker.
 * Quantity and pickup choices are written back onto the product model, and the Next handler builds
 * a CartModel from it, saves it, then navigates to home or the cart.
 */
using System;
using System.ComponentModel;
using System.Linq;
using BaseXamarinApp.Business;
using BaseXamarinApp.Common;
using BaseXamarinApp.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Product
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductItemPage : ContentPage
    {
        /// <summary>
        /// Id of the displayed product, copied from the model in the constructor.
        /// </summary>
        public int _productId = 0;
        /// <summary>
        /// The product being shown; it is also the working state for the customer's choices.
        /// Quantity, Size, Color, Custom and IsPickupFromStore on it are read when building the
        /// cart entry.
        /// </summary>
        public ProductItemModel _productItemModel = null;

        /// <summary>
        /// Customer addresses, filled in the background by GetAddressListData. It stays null until
        /// that call completes.
        /// </summary>
        private System.Collections.Generic.List<DisplayAddressDetailsModel> _addressDetailsModelList;
        private readonly IProductBusiness _productBusiness;
        private readonly IAddressBusiness _addressBusiness;
        private readonly ICartBusiness _cartBusiness;
        public string _username = "";
        public string _apiKey = "";
        public string _customerId = "";
        public string _providerId = "";

        /// <summary>
        /// Chosen option ids, where 0 means nothing chosen yet. The size and colour ids decide
        /// whether CheckInventory runs, and all three ids are sent in the inventory request.
        /// </summary>
        public int _selectedSizeId;
        public int _selectedColorId;
        public int _selectedCustomId;
        /// <summary>
        /// Set while the Next handler is running so that a second tap during its awaits returns at
        /// once; it is cleared again at the end of the handler.
        /// </summary>
        private bool _userTapped = false;

        public ProductItemPage(IProductBusiness productBusiness, ICartBusiness cartBusiness,
            IAddressBusiness addressBusiness, object productItem)
        {
            _cartBusiness = cartBusiness;
            _productBusiness = productBusiness;
            _addressBusiness = addressBusiness;
            // The Properties indexer throws if a key is missing, so these four keys must be stored
            // before this page is created.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            _selectedSizeId = 0;
            _selectedColorId = 0;
            _selectedCustomId = 0;
            InitializeComponent();
            _productItemModel = new ProductItemModel();
            // The caller must pass a ProductItemModel; any other type makes this cast throw.
            _productItemModel = (ProductItemModel) productItem;
            _productId = _productItemModel.Id;
        }

        private async void GetAddressListData()
        {
            // The customer id is sent as a query fragment, for example "&customerId=42".
            _addressDetailsModelList = (await _addressBusiness.GetAddressListByCustomerId(_username, _apiKey, "&customerId=" + _customerId)).ToList();
        }

        private async void GetProductById()
        {
            ProductItemModel productItemModel = await _productBusiness.GetProductById(_username, _apiKey, "");
        }

        protected override async void OnAppearing()
        {
            // The cart count comes from the server on every appearance.
            int cartCount = await _cartBusiness.GetCartCount(_username, _apiKey, "&customerId=" + _customerId);
            // The count is appended only when the label has no "(" yet, so returning to the page
            // does not add a second suffix. For example, "Cart" with a count of 3 becomes
            // "Cart(3)".
            cart.Text = cartCount > 0 && cart.Text.IndexOf("(") == -1
                ? cart.Text + "(" + cartCount.ToString() + ")"
                : cart.Text;
            // This call is not awaited, so the controls below are filled before the address list
            // arrives.
            GetAddressListData();
            GetProductById();
            this.Title = _productItemModel.CategoryName;
            ProductName.Text = _productItemModel.Name;
            // The "C2" format shows currency with two decimals in the current culture.
            price.Text = string.Format("{0:C2}", _productItemModel.Price);
            sizeRow.IsVisible = _productItemModel.IsSizeExist;
            colorRow.IsVisible = _productItemModel.IsColorExist;
            customRow.IsVisible = _productItemModel.IsCustomExist;
            pageTitle.Text = _productItemModel.CategoryName;
            IwillPickitfromStore.IsToggled = _productItemModel.IsPickupFromStore;
            // The OptionFlag values map to pickers as follows: "1" feeds size, "2" feeds colour
            // and "3" feeds custom. The same flags are sent back in the inventory request.
            if (_productItemModel.IsSizeExist)
            {
                ProductoptionModel productoptionModel = _productItemModel.Productoptions
                    .Where(w => w.OptionFlag == "1")
                    .FirstOrDefault();
                size.ItemsSource = productoptionModel.Options.ToList();
            }

            if (_productItemModel.IsColorExist)
            {
                ProductoptionModel productoptionModel = _productItemModel.Productoptions
                    .Where(w => w.OptionFlag == "2")
                    .FirstOrDefault();
                color.ItemsSource = productoptionModel.Options.ToList();
            }

            if (_productItemModel.IsCustomExist)
            {
                ProductoptionModel productoptionModel = _productItemModel.Productoptions
                    .Where(w => w.OptionFlag == "3")
                    .FirstOrDefault();
                custom.ItemsSource = productoptionModel.Options.ToList();
            }

            // When size or colour options exist, quantity stays disabled until CheckInventory
            // fills it after those options are chosen. A product with only custom options, or with
            // none, gets a fixed choice of 1 to 10.
            if (_productItemModel.Productoptions.Count() > 0 &&
                (_productItemModel.IsSizeExist || _productItemModel.IsColorExist))
            {
                quantityPicker.IsEnabled = false;
            }
            else
            {
                quantityPicker.Items.Clear();
                for (short i = 1; i <= 10; i++)
                {
                    quantityPicker.Items.Add(i.ToString());
                }

                quantityPicker.IsEnabled = true;
            }
        }

        private async void ButtonProductItemNext_Clicked(object sender, EventArgs e)
        {
            // This guard is needed because the handler is async void, so a second click can start
            // a second run while the first one is still awaiting.
            if(_userTapped==true)
                return;
            bool isSuccess = false;
            string message = string.Empty;
            _userTapped = true;
            // The quantity is 0 until the quantity picker sets it, and CheckInventory resets it to
            // 0 when it finds no stock.
            if (_productItemModel.Quantity == 0)
            {
                await DisplayAlert("Product", "Pick Quantity",
                    "OK");
            }
            else
            {
                CartModel cartModel = new CartModel();
                if (_productItemModel != null)
                {
                    if (_productItemModel.Id > 0)
                    {
                        // Id 0 marks a new cart entry. The customer and provider ids are parsed
                        // from the stored strings, and int.Parse throws if they are not numeric.
                        cartModel.Id = 0;
                        cartModel.CustomerId =
                            int.Parse(Application.Current.Properties["customerId"].ToString());
                        cartModel.ProviderId =
                            int.Parse(Application.Current.Properties["ProviderId"].ToString());
                        cartModel.ItemName = _productItemModel.Name;
                        cartModel.ItemType = "product";
                        cartModel.ItemId = _productItemModel.Id;
                        cartModel.Price = double.Parse(_productItemModel.Price.ToString());
                        cartModel.DeliveryPrice = double.Parse(_productItemModel.DeliveryPrice.ToString());
                        cartModel.Quantity = _productItemModel.Quantity;
                        cartModel.HasProperties = false;
                        cartModel.IsProduct = true;
                        cartModel.IsClass = false;
                        cartModel.IsProduct = true;
                        cartModel.IsPickUpfromStore = _productItemModel.IsPickupFromStore;

                        _addressDetailsModelList?.Where(x=>x.DefaultShipping).FirstOrDefault();
                        // Whenever the product has an options collection, the selected Size, Color
                        // and Custom values are attached, even if none was chosen.
                        if (_productItemModel.Productoptions != null)
                        {
                            cartModel.HasProperties = true;
                            cartModel.ProductProperties = new ProductProperties
                            {
                                Size = _productItemModel.Size,
                                Color = _productItemModel.Color,
                                Custom = _productItemModel.Custom
                            };
                        }

                        SaveCartResponseModel responseModel =
                            await _cartBusiness.SavetoCart(_username, _apiKey, cartModel);
                        message = responseModel.message;
                        // Success is decided only by the message text, compared without case or
                        // surrounding spaces; for example, " Cart added " counts as success.
                        if (responseModel.message.Trim().ToUpper() == "CART ADDED")
                        {
                            isSuccess = true;
                        }

                        if (isSuccess)
                        {
                            // DisplayAlert returns true for the accept button ("Go to Home") and
                            // false for "Checkout".
                            if (await DisplayAlert("Success", "Your product has been added to cart", "Go to Home", "Checkout"))
                            {
                                await Navigation.PushAsync(new FeatureListPage(App.Resolve<IFeatureListBusiness>(),
                                    App.Resolve<ICartBusiness>(), false));
                            }
                            else
                            {
                                await Navigation.PushAsync(new CartPage(App.Resolve<ICartBusiness>()));
                            }
                        }
                        else
                        {
                            // Only this one failure message produces feedback; any other failure
                            // message leaves the page without a prompt.
                            if (message.ToUpper().Contains("GROUPON SERVICE ITEM CANNOT BE ADDED TO CART"))
                            {
                                PopUp.AlertPopup popup = new PopUp.AlertPopup("A",
                                    "Groupon Service item can't be added to cart.", false, 140, 100);
                                popup.Show();
                            }
                        }
                    }
                }
            }

            // This clears the guard after every path, including the "Pick Quantity" alert, so the
            // button works again.
            _userTapped = false;
        }

        async void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // The cart icon opens the cart page with a freshly resolved cart service.
            await Navigation.PushAsync(new CartPage(App.Resolve<ICartBusiness>()));
        }

        private void size_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when the selection is cleared, for example when ItemsSource is
            // replaced, so those events are ignored.
            if (size.SelectedIndex != -1)
            {
                string selectedName = size.Items[size.SelectedIndex];
                // The ItemsSource holds OptionModel objects taken from the product's options, so
                // SelectedItem can be cast directly.
                OptionModel selectedSizeVal = (OptionModel)size.SelectedItem;


                _selectedSizeId = selectedSizeVal.OptionId;
                // Inventory is checked only once each existing option (size, colour) is chosen. The custom
                // id is sent with the request but never triggers a check.
                if ((_selectedSizeId > 0 || !_productItemModel.IsSizeExist) &&
                    (_selectedColorId > 0 || !_productItemModel.IsColorExist))
                {
                    CheckInventory(_selectedSizeId, _selectedColorId);
                }
            }
        }

        private void custom_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (custom.SelectedIndex != -1)
            {
                string selectedName = custom.Items[custom.SelectedIndex];
                OptionModel selectedSizeVal = (OptionModel)custom.SelectedItem;

                // The custom choice is only stored here; it reaches the server through the next
                // inventory request.
                _selectedCustomId = selectedSizeVal.OptionId;
            }
        }

        private async void CheckInventory(int sizeId = 0, int colorId = 0)
        {
            int quantity = 0;
            // The request carries the API credentials, customer, provider and product ids, plus
            // the "getInventoryByOption" request type.
            ProductInventoryModel productInventoryModel = new ProductInventoryModel();
            productInventoryModel.ProductId = _productItemModel.Id;
            productInventoryModel.requestType = "getInventoryByOption";
            productInventoryModel.apiUsername = _username;
            productInventoryModel.apiKey = _apiKey;
            productInventoryModel.customerId = _customerId;
            productInventoryModel.providerId = _providerId;
            // All three option entries are sent every time, and an unchosen option goes out with
            // id 0. For example, size 5 with no custom option sends (1,5), (2,colour id), (3,0).
            productInventoryModel.Options = new System.Collections.Generic.List<InventoryCheckOptionModel>()
            {
                new InventoryCheckOptionModel() { OptionFlag = "1", OptionId = _selectedSizeId },
                new InventoryCheckOptionModel() { OptionFlag = "2", OptionId = _selectedColorId },
                new InventoryCheckOptionModel() { OptionFlag = "3", OptionId = _selectedCustomId }
            };

            // With no stock, the picker is emptied and the model's quantity reset to 0, so a later
            // Next tap asks the customer to pick a quantity.
            if (quantity == 0)
            {
                await DisplayAlert("Product Stock", "Out of Stock",
                    "OK");
                quantityPicker.Items.Clear();
                _productItemModel.Quantity = 0;
                quantityPicker.IsEnabled = false;
            }
            else
            {
                quantityPicker.Items.Clear();
                // Otherwise the picker offers every whole number from 1 up to the available
                // quantity.
                for (short i = 1; i <= quantity; i++)
                {
                    quantityPicker.Items.Add(i.ToString());
                }

                quantityPicker.IsEnabled = true;
            }
        }

        private void color_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (color.SelectedIndex != -1)
            {
                string selectedName = color.Items[color.SelectedIndex];
                OptionModel selectedColorVal = (OptionModel)color.SelectedItem;

                _selectedColorId = selectedColorVal.OptionId;
                var converter = new ColorTypeConverter();
                var index = ((Picker)sender).SelectedIndex;
                colorBox.IsVisible = true;
                // Colour options carry a hex colour string in OptionName, which is shown in the
                // swatch next to the picker.
                colorBox.Color = Color.FromHex(selectedColorVal.OptionName);

                //Check inventory for product by size Id & colorId
                if ((_selectedSizeId > 0 || !_productItemModel.IsSizeExist) &&
                    (_selectedColorId > 0 || !_productItemModel.IsColorExist))
                {
                    CheckInventory(_selectedSizeId, _selectedColorId);
                }
            }
        }

        /// <summary>
        /// PropertyChanged fires for any property of the switch, so the current IsToggled value is
        /// copied into the model each time.
        /// </summary>
        private void IwillPickitfromStore_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            bool isPickitToggled = ((Switch)sender).IsToggled;
            if (_productItemModel != null)
            {
                _productItemModel.IsPickupFromStore = isPickitToggled;
            }
        }

        private void Quantity_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (quantityPicker.SelectedIndex != -1)
            {
                string selectedName = quantityPicker.Items[quantityPicker.SelectedIndex];
                if (_productItemModel != null)
                {
                    // The picker items are the strings "1" up to the offered maximum, so parsing
                    // gives the chosen count.
                    _productItemModel.Quantity = int.Parse(selectedName);
                }
            }
        }

        /// <summary>
        /// Returning true marks the hardware back press as handled, so the page is not popped by
        /// the system back button.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            return true;
        }
    }
}
