/*
 * Handles the shopper's option, quantity and cart steps on the product page, split out as part of
 * the partial page class. Size, colour, custom and first extra custom buttons each record one
 * chosen option in the page's selection fields, reset the quantity and then call CheckInventory.
 * CheckInventory turns those selections into the option list that is later saved with the cart,
 * and sets the stock limit that PlusBtn_Clicked enforces. ButtonProductItemNext_Clicked builds a
 * CartModel from the product, the chosen pack type, the options and their surcharges, saves it,
 * and then opens a popup whose answer decides whether the app goes to the feature list or to the
 * cart.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace BaseXamarinApp.Views.Product
{
    public partial class ProductListItemPage : ContentPage
    {
        /// <summary>
        /// Shows custom row optionGroup (1 to 5), sets its title when one is given and rebuilds its
        /// buttons from _morecustomList. Values outside 1 to 5 change no row and add no buttons.
        /// </summary>
        public void GetMoreCustomList(int optionGroup, string title)
        {

            // Each group has its own row, title label and layout, so the five branches differ only
            // in the controls they touch. Clearing the layout first keeps buttons from an earlier
            // call from piling up.
            if (optionGroup == 1)
            {
                
                if (!string.IsNullOrEmpty(title))
                {
                    this.custom1RowTitle.Text = title;
                }
                custom1Row.IsVisible = true;
                custom1Layout.Children.Clear();
            }

            else if (optionGroup == 2)
            {
                if (!string.IsNullOrEmpty(title))
                {
                    this.custom2RowTitle.Text = title;
                }
                custom2Row.IsVisible = true;
                custom2Layout.Children.Clear();
            }

            else if (optionGroup == 3)
            {
                if (!string.IsNullOrEmpty(title))
                {
                    this.custom3RowTitle.Text = title;
                }
                custom3Row.IsVisible = true;
                custom3Layout.Children.Clear();
            }
            else if (optionGroup == 4)
            {
                if (!string.IsNullOrEmpty(title))
                {
                    this.custom4RowTitle.Text = title;
                }
                custom4Row.IsVisible = true;
                custom4Layout.Children.Clear();
            }
            else if (optionGroup == 5)
            {
                if (!string.IsNullOrEmpty(title))
                {
                    this.custom5RowTitle.Text = title;
                }
                custom5Row.IsVisible = true;
                custom5Layout.Children.Clear();
            }
            
            // The same option list fills whichever group was asked for. Only group 1 buttons get a
            // click handler here, and that handler looks up options by sequence 1.
            if (_morecustomList != null && optionGroup <= 5)
            {
                
                foreach (var c in _morecustomList)
                {
                    // The font size shrinks as the name gets longer so it fits the fixed 90-wide
                    // button: "Red" (3) gets 16, "Medium" (6) gets 14, "Extra Large" (11) gets 12,
                    // and names over 12 characters get 10. An empty name keeps the starting value
                    // of 10.
                    int fontSize = 10;
                    if (c.OptionName.Length > 0 && c.OptionName.Length <= 3)
                    {
                        fontSize = 16;
                    }
                    else
                    if (c.OptionName.Length > 3 && c.OptionName.Length <= 7)
                    {
                        fontSize = 14;
                    }
                    else
                    if (c.OptionName.Length > 7 && c.OptionName.Length <= 12)
                    {
                        fontSize = 12;
                    }
                    else
                    if (c.OptionName.Length > 12 )
                    {
                        fontSize = 10;
                    }
                    var btn = new Button()
                    {
                        BackgroundColor = Color.White,
                        TextColor = Color.Black,
                        Margin = new Thickness(0, 4, 4, 4),
                        BorderColor = Color.DarkGray,
                        BorderWidth = 2,
                        CornerRadius = 5,
                        HeightRequest = 35,
                        WidthRequest = 90,
                        FontSize = fontSize,
                        Padding = 0,
                        Text = c.OptionName,
                    };

                    if (optionGroup == 1)
                    {
                        btn.Clicked += this.buttonSelectCustom1_Clicked;
                        custom1Layout.Children.Add(btn);
                        
                    }

                    if (optionGroup == 2)
                    {
                        
                        custom2Layout.Children.Add(btn);
                    }

                    if (optionGroup == 3)
                    {
                        
                        custom3Layout.Children.Add(btn);
                    }

                    if (optionGroup == 4)
                    {
                        custom4Layout.Children.Add(btn);
                    }

                    if (optionGroup == 5)
                    {
                        custom5Layout.Children.Add(btn);
                    }

                }


            }
        }


        /// <summary>
        /// Sends a filter such as "&amp;productId=42" with the page's credentials. Nothing here
        /// reads a result from the call.
        /// </summary>
        private async void GetProductById(int prodId)
        {
            string productFilter = "&productId=" + prodId.ToString();
            await _productBusiness.GetProductById(_username, _apiKey, productFilter);
        }
        /// <summary>
        /// Size click handler. Any new choice invalidates the quantity entered before, so the count
        /// goes back to 0 and the add-to-cart frame is re-enabled with theme colours. This also
        /// undoes an earlier "Out of stock" state.
        /// </summary>
        private void buttonSelectSize_Clicked(object sender, EventArgs e)
        {
            var btn = (Button)sender;

            btnQty.Text = "0";
            _productItemModel.Quantity = 0;
            addtoCart.Text = "Add To Cart";
            Buttonframe.IsEnabled = true;
            Application.Current.Resources.TryGetValue("PageThemePrimaryButonColor", out object buttonFrameColour);
            Application.Current.Resources.TryGetValue("PageThemePrimaryButonTextColor", out object addtocartButtonTextColour);
            Buttonframe.BackgroundColor = (Color)buttonFrameColour;
            addtoCart.BackgroundColor = (Color)buttonFrameColour;
            addtoCart.TextColor = (Color)addtocartButtonTextColour;

            // Only controls whose exact type is Button are reset to the unselected gray border.
            // This leaves one highlighted size at a time.
            foreach (var b in sizeLayout.Children)
            {
                if (b.GetType() == typeof(Button))
                {
                    ((Button)b).BorderColor = Color.DarkGray;
                }

            }

            Application.Current.Resources.TryGetValue("ProductListButtonSelectedDefaultColor", out object borderColor);
            btn.BorderColor = (Color)borderColor;
            // The option is found by a case-insensitive match on the button text, and the first
            // match wins. CheckInventory runs even when nothing matches, using whatever selection
            // was stored before.
            var optionItem = _sizeList.ToList().Where(c => c.OptionName.ToLower() == btn.Text.ToLower()).FirstOrDefault();

            if (optionItem != null)
            {
                _productItemModel.Size = optionItem.OptionName;
                _selectedSizeId = optionItem.OptionId;
                _selectedSizeName = optionItem.OptionName;
                _selectedSizeSurcharge = optionItem.OptionSurcharge;
            }

            CheckInventory();
        }

        /// <summary>
        /// Colour click handler. It resets the quantity and the frame the same way as the size
        /// handler.
        /// </summary>
        private void buttonSelectColor_Clicked(object sender, EventArgs e)
        {
            var btn = (Button)sender;


            btnQty.Text = "0";
            _productItemModel.Quantity = 0;
            addtoCart.Text = "Add To Cart";
            Buttonframe.IsEnabled = true;
            Application.Current.Resources.TryGetValue("PageThemePrimaryButonColor", out object buttonFrameColour);
            Application.Current.Resources.TryGetValue("PageThemePrimaryButonTextColor", out object addtocartButtonTextColour);
            Buttonframe.BackgroundColor = (Color)buttonFrameColour;
            addtoCart.BackgroundColor = (Color)buttonFrameColour;
            addtoCart.TextColor = (Color)addtocartButtonTextColour;
            foreach (var b in colorLayout.Children)
            {
                if (b.GetType() == typeof(Button))
                {
                    ((Button)b).BorderColor = Color.DarkGray;
                }

            }

            // Colour buttons show the description when there is one and the name otherwise, so the
            // match follows the same rule.
            var optionItem = _colorList.ToList().Where(c => (string.IsNullOrEmpty(c.OptionDescription) ? c.OptionName.ToLower() : c.OptionDescription.ToLower()) == btn.Text.ToLower()).FirstOrDefault();


            if (optionItem != null)
            {
                // The stored colour name follows the same description-or-name rule, and that name
                // is what is sent with the inventory check.
                _productItemModel.Color = string.IsNullOrEmpty(optionItem.OptionDescription) ? optionItem.OptionName : optionItem.OptionDescription;
                _selectedColorId = optionItem.OptionId;
                _selectedColorName = string.IsNullOrEmpty(optionItem.OptionDescription) ? optionItem.OptionName : optionItem.OptionDescription;
                _selectedColorSurcharge = optionItem.OptionSurcharge;
                // On a match, the option name is read as a hex colour and used as the selected
                // border. The default selected border colour is used only when nothing matches.
                btn.BorderColor = Color.FromHex(optionItem.OptionName);
                CheckInventory();
            }
            else
            {
                Application.Current.Resources.TryGetValue("ProductListButtonSelectedDefaultColor", out object borderColor);
                btn.BorderColor = (Color)borderColor;
            }
        }

        /// <summary>
        /// Click handler for the single custom row (customLayout, _customList). It follows the same
        /// reset and highlight steps as the size handler.
        /// </summary>
        private void buttonSelectCustom_Clicked(object sender, EventArgs e)
        {
            var btnCustom = (Button)sender;

            btnQty.Text = "0";
            _productItemModel.Quantity = 0;
            addtoCart.Text = "Add To Cart";
            Buttonframe.IsEnabled = true;
            Application.Current.Resources.TryGetValue("PageThemePrimaryButonColor", out object buttonFrameColour);
            Application.Current.Resources.TryGetValue("PageThemePrimaryButonTextColor", out object addtocartButtonTextColour);
            Buttonframe.BackgroundColor = (Color)buttonFrameColour;
            addtoCart.BackgroundColor = (Color)buttonFrameColour;
            addtoCart.TextColor = (Color)addtocartButtonTextColour;
            foreach (var b in customLayout.Children)
            {
                if (b.GetType() == typeof(Button))
                {
                    ((Button)b).BorderColor = Color.DarkGray;
                }

            }

            Application.Current.Resources.TryGetValue("ProductListButtonSelectedDefaultColor", out object borderColor);
            btnCustom.BorderColor = (Color)borderColor;
            var optionItem = _customList.ToList().Where(c => c.OptionName.ToLower() == btnCustom.Text.ToLower()).FirstOrDefault();
            // The selection is stored and the stock re-checked only on a match. A tap with no
            // match still moves the highlight but leaves the earlier custom selection in place.
            if (optionItem != null)
            {
                _productItemModel.Custom = optionItem.OptionName;
                _selectedCustomId = optionItem.OptionId;
                _selectedCustomName = optionItem.OptionName;
                _selectedCusomSurcharge = optionItem.OptionSurcharge;
                CheckInventory();
            }

        }


        /// <summary>
        /// Click handler for buttons that GetMoreCustomList adds to custom row 1.
        /// </summary>
        private void buttonSelectCustom1_Clicked(object sender, EventArgs e)
        {
            var btnCustom = (Button)sender;

            btnQty.Text = "0";
            _productItemModel.Quantity = 0;
            addtoCart.Text = "Add To Cart";
            Buttonframe.IsEnabled = true;
            Application.Current.Resources.TryGetValue("PageThemePrimaryButonColor", out object buttonFrameColour);
            Application.Current.Resources.TryGetValue("PageThemePrimaryButonTextColor", out object addtocartButtonTextColour);
            Buttonframe.BackgroundColor = (Color)buttonFrameColour;
            addtoCart.BackgroundColor = (Color)buttonFrameColour;
            addtoCart.TextColor = (Color)addtocartButtonTextColour;

            foreach (var b in custom1Layout.Children)
            {
                if (b.GetType() == typeof(Button))
                {
                    ((Button)b).BorderColor = Color.DarkGray;
                }

            }

            Application.Current.Resources.TryGetValue("ProductListButtonSelectedDefaultColor", out object borderColor);
            btnCustom.BorderColor = (Color)borderColor;

            // The custom option group is looked up by sequence 1, and its OptionFlag is kept with
            // the choice. CheckInventory sends that flag instead of a fixed one.
            var optionList = _moreCustomOptionList.ToList().Where(c => c.CustomOptionSequence == 1).FirstOrDefault();
            var optionItem = optionList.Options.ToList().Where(c => c.OptionName.ToLower() == btnCustom.Text.ToLower()).FirstOrDefault();
            if (optionItem != null)
            {
                // This writes to the same Custom property as the single custom row, so whichever
                // of the two was tapped last shows in the model.
                _productItemModel.Custom = optionItem.OptionName;
                _selectedCustom1Id = optionItem.OptionId;
                _selectedCustom1Name = optionItem.OptionName;
                _selectedCusom1Surcharge = optionItem.OptionSurcharge;
                _selectedCustom1OptionFlag = optionList.OptionFlag;
                CheckInventory();
            }

        }

        /// <summary>
        /// Rebuilds the option list and the stock limit from the current selections. Callers do not
        /// await it, so until the reply arrives the limit reads -1 and the inventory id reads 0.
        /// </summary>
        private async void CheckInventory()
        {
            _inventoryQuanity = -1;  //Clear Inventory
            _inventoryId = 0;
            int selectedOptionItemCount = 0;
            List<InventoryCheckOptionModel> inventoryCheckOptionModelList = new List<InventoryCheckOptionModel>();
            // A selection counts only when its id is above 0, and unselected groups are left out
            // of the request. Size, colour and the single custom row are sent with fixed flags
            // "1", "2" and "3".
            if (_selectedSizeId > 0)
            {
                selectedOptionItemCount += 1;
                var inventoryCheckOptionModel = new InventoryCheckOptionModel()
                {
                    OptionFlag = "1",
                    OptionName = _selectedSizeName,
                    OptionId = _selectedSizeId,
                    OptionSurcharge= _selectedSizeSurcharge
                };
                inventoryCheckOptionModelList.Add(inventoryCheckOptionModel);     //Add Option To request Model list
            }

            if (_selectedColorId > 0)
            {
                selectedOptionItemCount += 1;
                var inventoryCheckOptionModel = new InventoryCheckOptionModel()
                {
                    OptionFlag = "2",
                    OptionName = _selectedColorName,
                    OptionId = _selectedColorId,
                    OptionSurcharge= _selectedColorSurcharge
                };
                inventoryCheckOptionModelList.Add(inventoryCheckOptionModel);   //Add Option To request Model list
            }

            if (_selectedCustomId > 0)
            {
                selectedOptionItemCount += 1;
                var inventoryCheckOptionModel = new InventoryCheckOptionModel()
                {
                    OptionFlag = "3",
                    OptionName = _selectedCustomName,
                    OptionId = _selectedCustomId,
                    OptionSurcharge= _selectedCusomSurcharge
                };
                inventoryCheckOptionModelList.Add(inventoryCheckOptionModel);  //Add Option To request Model list
            }

            if (_selectedCustom1Id > 0)
            {
                selectedOptionItemCount += 1;
                var inventoryCheckOptionModel = new InventoryCheckOptionModel()
                {
                    OptionFlag = _selectedCustom1OptionFlag,
                    OptionName = _selectedCustom1Name,
                    OptionId = _selectedCustom1Id,
                    OptionSurcharge= _selectedCusom1Surcharge
                };
                inventoryCheckOptionModelList.Add(inventoryCheckOptionModel);
            }

            // The same list is what ButtonProductItemNext_Clicked attaches to the cart and sums
            // for surcharges, so it is assigned before any early exit and before the await.
            _optionsList = inventoryCheckOptionModelList;  //Assign to Save Cart
            // A purchase limit of 1 caps the quantity at 1 with no server call.
            if (_productItemModel.PurchaseLimit == 1)
            {
                _inventoryQuanity = 1;
                _inventoryId = 0;
            }
            else
            {
                ProductInventoryModel inventoryRequest = new ProductInventoryModel() { ProductId = _productItemModel.Id, requestType = "getInventoryByOption", apiUsername = _username, apiKey = _apiKey, customerId = _customerId, providerId = _providerId, Options = inventoryCheckOptionModelList };
                var inventoryStockModel = await _productBusiness.GetInventoryByOption(inventoryRequest);
                // The stock count is used only when the product manages inventory. Otherwise the
                // limit stays -1 while the returned inventory id is still kept for the cart.
                if (inventoryStockModel != null && inventoryStockModel.InvenotryId > 0)
                {
                    if (_productItemModel.ManageInventory == 1)
                    {
                        _inventoryQuanity = inventoryStockModel.InvenotryQuanity;

                    }
                    _inventoryId = inventoryStockModel.InvenotryId;

                }
            }
        }
        /// <summary>
        /// Lowers the quantity by one but never below 0. The label and the model's Quantity are
        /// kept in step.
        /// </summary>
        private void MinusBtn_Clicked(object sender, EventArgs e)
        {
            int count = string.IsNullOrEmpty(btnQty.Text) ? 0 : int.Parse(btnQty.Text);
            if (count > 0)
            {
                count--;
            }
            btnQty.Text = count <= 0 ? "0" : count.ToString();
            _productItemModel.Quantity = count;
        }

        /// <summary>
        /// Raises the quantity by one after checking required options and the stock limit. Any
        /// exception is caught and dropped, so a failed tap leaves the quantity unchanged.
        /// </summary>
        private void PlusBtn_Clicked(object sender, EventArgs e)
        {
            try
            {

                int count = string.IsNullOrEmpty(btnQty.Text) ? 0 : int.Parse(btnQty.Text);  //Check for Numeric Validation

                count++; //Plus

                // Required options are checked in the order size, colour, custom. Only the first
                // one missing is reported, and the count is not changed.
                if (_productItemModel.IsSizeExist && _selectedSizeId == 0)
                {
                    AlertPopup alertPopup = new AlertPopup("A", " Please select Size. ", true, 80, 50);
                    alertPopup.Show();
                    return;
                }
                else if (_productItemModel.IsColorExist && _selectedColorId == 0)
                {
                    AlertPopup alertPopup = new AlertPopup("A", " Please select Color. ", true, 80, 50);
                    alertPopup.Show();
                    return;
                }
                else if (_productItemModel.IsCustomExist && _selectedCustomId == 0)
                {
                    AlertPopup alertPopup = new AlertPopup("A", " Please select Custom. ", true, 80, 50);
                    alertPopup.Show();
                    return;

                }

                // -1 means no stock limit is known, so the quantity rises with no limit check.
                if (_inventoryQuanity == -1) //No inventory
                {
                    btnQty.Text = count.ToString();
                    _productItemModel.Quantity = count;
                }

                else if (_inventoryQuanity == 0) //Inventory is Zero
                {
                    _productItemModel.Quantity = 0;
                    AlertPopup alertPopup = new AlertPopup("A", " Product out of Stock. ", true, 80, 50);
                    alertPopup.Show();
                    addtoCart.Text = "Out of stock";
                    Buttonframe.IsEnabled = false;
                    Application.Current.Resources.TryGetValue("DisabledButtonColor", out object buttonFrameColour);
                    Application.Current.Resources.TryGetValue("DisabledButtonTextColor", out object addtocartButtonTextColour);
                    Buttonframe.BackgroundColor = (Color)buttonFrameColour;
                    addtoCart.BackgroundColor = (Color)buttonFrameColour;
                    addtoCart.TextColor = (Color)addtocartButtonTextColour;
                }
                else
                {

                    // Cases available is stock divided by units per case, for example 24 units at
                    // 12 per case gives 2. When units per case is 0 or less, the value left over
                    // from before is used.
                    if(_inventoryQuanity > 0 &&  _productItemModel.UnitsPerCase > 0)
                    {
                        inventorySoldAs = _inventoryQuanity / _productItemModel.UnitsPerCase;
                    }

                    // With 5 in stock, "Individual Item" allows counts 1 to 5. With "Case", the
                    // count is checked against the cases figure instead. Any other pack name,
                    // including an empty one, falls through to the alert.
                    if(count <= _inventoryQuanity && selectedItemName == "Individual Item")
                    {
                        btnQty.Text = count.ToString();
                        _productItemModel.Quantity = count;
                    }
                   else if (count <= inventorySoldAs && selectedItemName == "Case")
                    {
                        btnQty.Text = count.ToString();
                        _productItemModel.Quantity = count;
                    }
                    else
                    {
                        // The alert shows the limit that applies to the chosen pack type: cases
                        // for "Case", units otherwise.
                        AlertPopup alertPopup = new AlertPopup("A", " Product available quantity is '" + (selectedItemName == "Case" ? inventorySoldAs : this._inventoryQuanity) + "'.", true, 80, 50);
                        alertPopup.Show();
                    }
                }

            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }

        }
        /// <summary>
        /// PropertyChanged fires for every switch property, not only IsToggled, so this repeats on
        /// each change. Errors are swallowed.
        /// </summary>
        private void IwillPickitfromStore_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                bool IsToggled = ((Switch)sender).IsToggled;
                if (_productItemModel != null)
                {
                    // The pickup choice is stored only for shipping option 2. For other options
                    // the switch still changes colour but the model is not updated.
                    if (_productItemModel.ShippingOption == 2)
                    {
                        _productItemModel.IsPickupFromStore = IsToggled;
                    }
                    Application.Current.Resources.TryGetValue("PageThemePrimaryButonColor", out object onColor);
                    Application.Current.Resources.TryGetValue("SwitchThumbOnColor", out object switchThumboncolor);

                    // The thumb always uses the primary button colour. The track uses the switch
                    // colour when on and the "defaultFont" resource when off.
                    if (IwillPickitfromStore.IsToggled)
                    {
                        IwillPickitfromStore.OnColor = (Color)switchThumboncolor;
                        IwillPickitfromStore.ThumbColor = (Color)onColor;
                    }
                    else
                    {
                        Application.Current.Resources.TryGetValue("defaultFont", out object defaultIconColor);
                        IwillPickitfromStore.OnColor = (Color)defaultIconColor;
                        IwillPickitfromStore.ThumbColor = (Color)onColor;
                    }
                }

            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }
        }

        /// <summary>
        /// Builds and saves a cart line for the current product. It needs a quantity above 0 and an
        /// enabled frame.
        /// </summary>
        private async void ButtonProductItemNext_Clicked(object sender, EventArgs e)
        {
            try
            {
                bool IsSuccess = false;
                var validationMessage = string.Empty;
                if (_productItemModel.Quantity == 0)
                {

                    AlertPopup alertPopup = new AlertPopup("A", "Please enter quantity.", true, 80, 50);
                    alertPopup.Show();
                    return;
                }

                // The frame is disabled before the await, so a second tap while the save is in
                // progress does nothing. Only the catch block and the option handlers turn it back
                // on.
                if (Buttonframe.IsEnabled)
                {

                    Buttonframe.IsEnabled = false;
                    Application.Current.Resources.TryGetValue("DisabledButtonColor", out object buttonFrameColour);
                    Application.Current.Resources.TryGetValue("DisabledButtonTextColor", out object addtocartButtonTextColour);
                    Buttonframe.BackgroundColor = (Color)buttonFrameColour;
                    addtoCart.BackgroundColor = (Color)buttonFrameColour;
                    addtoCart.TextColor = (Color)addtocartButtonTextColour;
                    CartModel cartModel = new CartModel();
                    if (_productItemModel != null && _productItemModel.Id > 0)
                    {
                        cartModel.Id = 0;
                        // Customer and provider ids are read from application properties and
                        // parsed. A missing key or a non-numeric value ends up in the catch block.
                        cartModel.CustomerId = int.Parse(App.Current.Properties["customerId"].ToString());
                        cartModel.ProviderId = int.Parse(App.Current.Properties["ProviderId"].ToString());
                        cartModel.ItemName = _productItemModel.Name;
                        cartModel.ItemType = "product";
                        cartModel.ItemId = _productItemModel.Id;
                        // An empty pack choice counts as individual and uses the unit price. Any
                        // other choice uses the case price.
                        if (selectedItemName == "" || selectedItemName == "Individual Item")
                        {
                            cartModel.Price = double.Parse(_productItemModel.Price.ToString());
                        }
                        else
                        {
                            cartModel.Price = double.Parse(_productItemModel.CasePrice.ToString());
                        }
                        cartModel.DeliveryPrice = double.Parse(_productItemModel.DeliveryPrice.ToString());
                        cartModel.Quantity = _productItemModel.Quantity;
                        cartModel.IsProduct = true;
                        cartModel.IsClass = false;
                        cartModel.IsService = false;
                        cartModel.InventoryId = _inventoryId;
                        cartModel.IsPickUpfromStore = this._productItemModel.IsPickupFromStore;
                        cartModel.ImageName = this._productItemModel.ImageName;
                        cartModel.IsShippingProductsAvaialble = "0";//For Prodct Location Shipping,Nationwide
                        if (this._productItemModel.ShippingOption == (int)AdminShippingOptions.DeliveryByOwner || this._productItemModel.ShippingOption == (int)AdminShippingOptions.Shippo || this._productItemModel.ShippingOption == (int)AdminShippingOptions.ServicesV2API)
                        {
                            cartModel.IsShippingProductsAvaialble = "1";//For Prodct Location Shipping,Nationwide
                        }
                        // Option surcharges are added to the unit or case price. For example, a
                        // price of 10 with a size surcharge of 2 and a colour surcharge of 1.5 is
                        // saved as 13.5.
                        if (_optionsList != null)
                        {
                            cartModel.Options = _optionsList;
                            double totalOptionSurcharge = 0.0;
                            foreach (InventoryCheckOptionModel inventoryCheckOptionModel in _optionsList)
                            {
                                totalOptionSurcharge += inventoryCheckOptionModel.OptionSurcharge;

                            }
                            cartModel.Price += totalOptionSurcharge;
                        }

                        // The first address marked as default shipping is attached. If none is
                        // marked, the address is null.
                        cartModel.AddressDetailsModel = _addressDetailsModelList.Where(x => x.DefaultShipping == true).FirstOrDefault();

                        var response = await _cartBusiness.SavetoCart(_username, _apiKey, cartModel);
                        validationMessage = response.message;

                        // Success is judged only by the reply text, trimmed and upper-cased,
                        // matching one of two messages.
                        if (response.message.Trim().ToUpper() == "CART ADDED" || response.message.Trim().ToUpper() == "CART ITEM UPDATED")
                        {
                            IsSuccess = true;
                        }

                        // After success, backButton makes OnBackButtonPressed swallow the hardware
                        // back button, and a flag in the application properties starts the
                        // countdown timer.
                        if (IsSuccess)
                        {
                            ShowCheckOutPopup();
                            App.Current.Properties["IsCountDownTimerStart"] = "True";
                            backButton = true;
                        }
                        else if (validationMessage.ToUpper().Contains("PAYMENT"))
                        {
                            AlertPopup alertPopup = new AlertPopup("A", "You cannot have two different payment types in the same cart for checkout.", false, 140, 100);
                            alertPopup.Show();
                        }
                        else if (validationMessage.ToUpper().Contains("GROUPON SERVICE ITEM CANNOT BE ADDED TO CART"))
                        {
                            AlertPopup alertPopup = new AlertPopup("A", "Groupon Service item can't be added to cart.", false, 140, 100);
                            alertPopup.Show();
                        }


                    }
                }
            }
            catch (Exception ex)
            {
                string err;
                err = ex.Message;
                // A failed save is reported and the frame enabled again, so the shopper can retry.
                AlertPopup alertPopup = new AlertPopup("A", err, false, 140, 100);
                alertPopup.Show();
                Buttonframe.IsEnabled = true;
                Application.Current.Resources.TryGetValue("PageThemePrimaryButonColor", out object buttonFrameColour);
                Application.Current.Resources.TryGetValue("PageThemePrimaryButonTextColor", out object addtocartButtonTextColour);
                Buttonframe.BackgroundColor = (Color)buttonFrameColour;
                addtoCart.BackgroundColor = (Color)buttonFrameColour;
                addtoCart.TextColor = (Color)addtocartButtonTextColour;
            }
        }

        /// <summary>
        /// The popup heading is the "ProductName" application property when it is set, and
        /// "Product" otherwise. Its callback decides where the app goes next.
        /// </summary>
        private async void ShowCheckOutPopup()
        {
            var HeadText = "Product";
            if (App.Current.Properties.ContainsKey("ProductName"))
            {
                HeadText = App.Current.Properties["ProductName"].ToString();
            }
            var statusPopup = new CheckoutsuccessPopup(HeadText, this._productItemModel.Name);
            statusPopup.CallbackEvent += (object sender, bool isPopupdone) =>
            {
                CallbackCheckOutMethod(sender, isPopupdone);
            };
            await PopupNavigation.Instance.PushAsync(statusPopup, true);
        }
        /// <summary>
        /// Only a finished popup whose continue-shopping flag is set opens the feature list. Every
        /// other result, including a dismissed popup, opens the cart.
        /// </summary>
        private async void CallbackCheckOutMethod(object sender, bool isPopupdone)
        {
            if (isPopupdone)
            {
                var isContinueShopping = ((CheckoutsuccessPopup)sender)._isContinueShopping;
                if (isContinueShopping)
                {

                    var featurelistPage = new FeatureListPage(App.Resolve<IFeatureListBusiness>(), App.Resolve<ICartBusiness>(), false);
                    await Navigation.PushAsync(featurelistPage);
                }
                else
                {
                    var cartpage = new CartPage(App.Resolve<ICartBusiness>(), null);
                    await Navigation.PushAsync(cartpage);

                }
            }
            else
            {
                var cartpage = new CartPage(App.Resolve<ICartBusiness>(), null);
                await Navigation.PushAsync(cartpage);

            }
        }

        /// <summary>
        /// Shows the full product description in a popup.
        /// </summary>
        private async void MoreLabel_Tapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new DescriptionPopup(this._productItemModel.Description, "Description"), true);
        }
        /// <summary>
        /// Pack type picker. Any change resets the quantity and the cases figure, because the old
        /// count may be over the new limit.
        /// </summary>
        private void inventroySold_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (InventorySold.SelectedIndex != -1)
                {
                    // The picked text is what PlusBtn_Clicked and the cart price compare against
                    // "Individual Item" and "Case".
                    selectedItemName = InventorySold.Items[InventorySold.SelectedIndex];
                    if (selectedItemName == "Individual Item")
                    {
                        btnQty.Text = "0";
                        _productItemModel.Quantity = 0;
                        inventorySoldAs = 0;
                        // The shown price is formatted as currency with two decimals. Any pack
                        // other than "Individual Item" shows the case price.
                        productPrice.Text =  string.Format("{0:C2}", ( _productItemModel.Price));
                    }
                    else
                    {
                        btnQty.Text = "0";
                        _productItemModel.Quantity = 0;
                        inventorySoldAs = 0;
                        productPrice.Text = string.Format("{0:C2}", (_productItemModel.CasePrice));

                    }
                }
            }
            catch (Exception ex)
            {
                string err;
                err = ex.Message;
            }
        }
       
        /// <summary>
        /// Returning true consumes the hardware back press, and after a successful add it stays
        /// blocked. The base method still runs, but its result is not used.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {

            base.OnBackButtonPressed();
            if (backButton)
            {

                return true;//for when back button press
            }
            else
            {

                return false;//for back button when not using
            }
        }
    }

}
