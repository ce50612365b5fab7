/*
 * Shows one membership's details, fee options, included items and locations, and turns a location
 * choice into either a cart entry or a move to a member-picking page. The constructor reads
 * session values from Application.Current.Properties, OnAppearing fills the view and fetches
 * payment options, and the two location handlers share one branch order deciding what happens
 * next. The same MembershipItemModel instance is written to here (selected payments, location,
 * person) and handed to the next pages, so they see those choices. A _userTapped flag stops a
 * second tap from starting a second flow while one is running.
 */
using Rg.Plugins.Popup.Services;
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Membership
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MembershipItemPage : ContentPage
    {
        private readonly IMembershipBusiness _membershipBusiness;
        private readonly ICartBusiness _cartBusiness;
        /// <summary>
        /// The model is shared with pages pushed from here; the fields set on it
        /// (SelectedPaymentModelList, SelectedLocationModel, SelectedPersonModel) carry the user's
        /// choices onward.
        /// </summary>
        public MembershipItemModel _membershipItemModel;
        public string _username;
        public string _apiKey;
        public string _customerId;
        public string _providerId;
        /// <summary>
        /// Filled in OnAppearing from the payment options call; it stays null until that call
        /// returns.
        /// </summary>
        private List<MemberhipPaymentModel> _membershipPaymentModelList;
        /// <summary>
        /// Set while a location tap is being handled; both tap handlers return at once when it is
        /// true, so a double tap doesn't push two pages or add to the cart twice.
        /// </summary>
        private bool _userTapped;
        public MembershipItemPage(ICartBusiness cartBusiness, IMembershipBusiness membershipBusiness, MembershipItemModel membershipItemModel)
        {
            InitializeComponent();
            // Fee rows are built from FeeCellTemplate rather than from a template declared in
            // XAML.
            MembershipFeeList.ItemTemplate = new DataTemplate(new FeeCellTemplate().LoadDataTemplate);

            // These four session keys are read with the indexer, so each must already exist in
            // Application.Current.Properties; a missing key throws here and the page is not built.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            _membershipBusiness = membershipBusiness;
            _membershipItemModel = membershipItemModel;
            _cartBusiness = cartBusiness;
            membershipName.Text = membershipItemModel.Name.Trim();
            // The background image is optional, so only it is checked with ContainsKey before
            // being read.
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }

        /// <summary>
        /// Runs each time the page comes into view, including on return from a pushed page, so the
        /// payment options are fetched again every time.
        /// </summary>
        protected override async void OnAppearing()
        {
            MembershipItemLoader.IsVisible = true;
            MembershipItemLoader.IsRunning = true;
            try
            {
                MembershipItemContentPage.Title = _membershipItemModel.Type;
                image.Source = _membershipItemModel.ImageSource;
                membershipName.Text = _membershipItemModel.Name.Trim();
                details.Text = _membershipItemModel.Details;
                details.IsVisible = !string.IsNullOrEmpty(_membershipItemModel.Details);

                // Long descriptions are cut to three lines and the "more" label opens the full
                // text; e.g. a 200-character description gets MaxLines 3 and the label, while a
                // 100-character one is shown whole.
                if (!string.IsNullOrEmpty(_membershipItemModel.Details) && _membershipItemModel.Details.Length > 140)
                {
                    details.MaxLines = 3;
                    lblmore.IsVisible = true;
                }
                else
                {
                    lblmore.IsVisible = false;
                }
                // "C2" formats the price as currency with two decimals in the current culture.
                price.Text = string.Format("{0:C2}", _membershipItemModel.Price);
                duration.Text = _membershipItemModel.Duration;
                // The filter is passed as a query fragment, e.g. Id 12 gives "&membershipId=12".
                var membershipPaymentModel = await _membershipBusiness.GetMembershipPaymentOptions(_username, _apiKey, "&membershipId=" + _membershipItemModel.Id.ToString());
                _membershipPaymentModelList = membershipPaymentModel.ToList();
                if (_membershipPaymentModelList.Count > 0)
                {
                    MembershipFeeList.ItemsSource = _membershipPaymentModelList.ToList();
                    // The list is sized to fit all its rows so it doesn't scroll inside the page:
                    // 40 per row plus 8, e.g. three options give 128.
                    MembershipFeeList.HeightRequest = ((40 * _membershipPaymentModelList.Count) + 8);
                    membershipFeeListLayout.IsVisible = true;
                    // Payment options are stored on the model only when there are some; AddtoCart
                    // later copies this list into the cart entry.
                    _membershipItemModel.SelectedPaymentModelList = _membershipPaymentModelList;
                }
                else
                {
                    membershipFeeListLayout.IsVisible = false;
                }

                if (_membershipItemModel.AssociatedItemList != null)
                {
                    if (_membershipItemModel.AssociatedItemList.Count > 0)
                    {
                        MembershipIncludedItemList.ItemsSource = _membershipItemModel.AssociatedItemList.ToList();
                        // Sized like the fee list but at 43 per item plus 6, e.g. two items give
                        // 92.
                        MembershipIncludedItemList.HeightRequest = ((43 * _membershipItemModel.AssociatedItemList.Count) + 6);
                        itemListLayout.IsVisible = true;
                    }
                    else
                    {
                        itemListLayout.IsVisible = false;
                    }
                }
                else
                {
                    itemListLayout.IsVisible = false;
                }


                if (_membershipItemModel.MembershipLocationModelList != null)
                {
                    // With no locations nothing can be bought here, so the Next button and both
                    // location layouts are hidden and the empty message is shown.
                    if (_membershipItemModel.MembershipLocationModelList.Count() == 0)
                    {
                        slNext.IsVisible = false;
                        singleLocationLayout.IsVisible = false;
                        listLocationLayout.IsVisible = false;
                        noRecordsMessage.IsVisible = true;
                    }
                    else
                    {
                        if (_membershipItemModel.MembershipLocationModelList.Count > 0)
                        {
                            noRecordsMessage.IsVisible = false;
                            // Exactly one location is shown as a label with a Next button (handled
                            // by TapGestureRecognizernext_TappedNext); more than one shows the
                            // selectable list instead.
                            if (_membershipItemModel.MembershipLocationModelList.Count() == 1)
                            {
                                singleLocationLayout.IsVisible = true;
                                singleLocationLabel.Text = _membershipItemModel.MembershipLocationModelList.FirstOrDefault().LocationName;
                                slNext.IsVisible = true;
                                listLocationLayout.IsVisible = false;
                            }
                            else
                            {
                                singleLocationLayout.IsVisible = false;
                                slNext.IsVisible = false;
                                listLocationLayout.IsVisible = true;
                            }
                            // The list is filled even when there is only one location, though its
                            // layout is hidden then.
                            MembershipLocationList.ItemsSource = _membershipItemModel.MembershipLocationModelList.ToList();
                            // 53 per location plus 10, e.g. three locations give 169.
                            MembershipLocationList.HeightRequest = ((53 * _membershipItemModel.MembershipLocationModelList.Count) + 10);
                            // This test matches the first branch of both tap handlers, so the hint
                            // tells the user which outcome a tap will have: a direct add to cart,
                            // or a page for picking members.
                            if (_membershipItemModel.NoOfMembers == 0 && _membershipItemModel.SignupType.ToLower() != "individual")
                            {
                                locationSelectionMsg.Text = "Upon selecting\\clicking a location, membership will be added to cart.";
                            }
                            else
                            {
                                locationSelectionMsg.Text = "Upon selecting\\clicking a location, you will be navigated to members list page to pick member to whom you wish to purchase for.";
                            }
                        }
                    }
                }
                else
                {
                    slNext.IsVisible = false;
                    listLocationLayout.IsVisible = false;
                    noRecordsMessage.IsVisible = true;
                }
            }
            catch (Exception)
            {

            }
            // The loader is hidden here whether the body finished or threw, since the catch above
            // takes any exception.
            MembershipItemLoader.IsVisible = false;
            MembershipItemLoader.IsRunning = false;
        }

        async void Button_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new MembershipPersonListPage(
                App.Resolve<ICartBusiness>(),
                App.Resolve<IFamilyMembersBusiness>(),
                _membershipItemModel
                ));
        }
        async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CartPage(App.Resolve<ICartBusiness>(), null));
        }
        /// <summary>
        /// Handles a tap in the multi-location list: the tapped location becomes the only selected
        /// one, then the same branch order as TapGestureRecognizernext_TappedNext decides what
        /// follows.
        /// </summary>
        private async void MembershipLocationList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (_userTapped)
            {
                return;
            }
            try
            {

                // Clearing SelectedItem below raises this event again with a null item; this check
                // makes that second call do nothing, and the clearing lets the same row be tapped
                // again later.
                if (e.SelectedItem != null)
                {
                    _userTapped = true;
                    var item = e.SelectedItem as MembershipLocationModel;
                    ((ListView)sender).SelectedItem = null;
                    // Only one location may be selected at a time, so every earlier selection is
                    // cleared before the tapped one is set.
                    var itemPaymentModelList = _membershipItemModel.MembershipLocationModelList.Where(w => w.IsSelected == true).ToList();
                    itemPaymentModelList.ForEach(w => w.IsSelected = false);
                    item.IsSelected = true;
                    _membershipItemModel.SelectedLocationModel = item;

                    // Branch order matters: a membership with NoOfMembers 0 that isn't
                    // "individual" is added after a confirmation even if it is "group" or
                    // "corporate"; only otherwise do group and corporate types go to the customer
                    // list, then member-registration types to the person list, and anything else
                    // straight to the cart.
                    if (_membershipItemModel.NoOfMembers == 0 && _membershipItemModel.SignupType.ToLower() != "individual")
                    {
                        var b = await DisplayAlert("Warning", "Are you sure do you want to purchase membership to Cart .", "OK", "Cancel");
                        if (b)
                        {
                            // AddtoCart is not awaited, so this handler goes on and clears
                            // _userTapped while the save may still be running.
                            AddtoCart();
                        }
                    }
                    else if ((_membershipItemModel.SignupType.ToLower() == "group") || (_membershipItemModel.SignupType.ToLower() == "corporate"))
                    {
                        await Navigation.PushAsync(new MembershipCustomerListPage(
                            App.Resolve<ICartBusiness>(),
                            App.Resolve<IFamilyMembersBusiness>(),
                            _membershipItemModel
                            ));
                    }
                    else if (_membershipItemModel.AllowMemberRegistration)
                    {
                        await Navigation.PushAsync(new MembershipPersonListPage(
                            App.Resolve<ICartBusiness>(),
                            App.Resolve<IFamilyMembersBusiness>(),
                            _membershipItemModel
                            ));
                    }
                    else
                    {
                        AddtoCart();
                    }
                    // Re-enables taps once the chosen branch has returned.
                    _userTapped = false;
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }

        /// <summary>
        /// Shows the success popup after an add to cart; the item name is "Membership" unless a
        /// "MembershipName" session value overrides it, and the popup's callback chooses the next
        /// page.
        /// </summary>
        async void ShowCheckOutPopup()
        {
            var itemName = "Membership";
            if (Application.Current.Properties.ContainsKey("MembershipName"))
            {
                itemName = Application.Current.Properties["MembershipName"].ToString();
            }
            var CheckoutSuccessPopup = new CheckoutsuccessPopup(itemName,_membershipItemModel.Name);
            CheckoutSuccessPopup.CallbackEvent += (sender, isPopupdone) => CallbackCheckOutMethod(sender, isPopupdone);

            await PopupNavigation.Instance.PushAsync(CheckoutSuccessPopup, true);
        }
        
        /// <summary>
        /// Called when the popup reports back: if it finished and the user chose to continue
        /// shopping, the feature list opens; in every other case the cart page opens.
        /// </summary>
        async void CallbackCheckOutMethod(object sender, bool isPopupdone)
        {
            if (isPopupdone)
            {
                if (((CheckoutsuccessPopup)sender)._isContinueShopping == true)
                {
                    await Navigation.PushAsync(new FeatureListPage(App.Resolve<IFeatureListBusiness>(), App.Resolve<ICartBusiness>(), false));
                }
                else
                {
                    await Navigation.PushAsync(new CartPage(App.Resolve<ICartBusiness>(), null));
                }
            }
            else
            {
                await Navigation.PushAsync(new CartPage(App.Resolve<ICartBusiness>(), null));
            }
        }

        /// <summary>
        /// Adds this membership to the cart for the signed-in customer alone, then shows the
        /// success popup or a warning depending on the server's reply message.
        /// </summary>
        async void AddtoCart()
        {

            // A single placeholder "Self" member with Id 0 stands for the customer, so the entry
            // is saved with MemberId 0; it also replaces any SelectedPersonModel already on the
            // model.
            var person = new List<FamilyMembersModel>();
            var familyMembersModel = new FamilyMembersModel()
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
                Type = false,
            };
            person.Add(familyMembersModel);
            _membershipItemModel.SelectedPersonModel = person;



            var isAddedToCart = false;
            string message = string.Empty;
            var cartModel = new CartModel();
            // Nothing is saved for a model with an Id of 0 or less, and no message is shown in
            // that case.
            if (_membershipItemModel != null && _membershipItemModel.Id > 0)
            {
                cartModel.Id = 0;
                // Customer and provider ids are parsed from the session strings; a value that
                // isn't an integer throws FormatException.
                cartModel.CustomerId = int.Parse(Application.Current.Properties["customerId"].ToString());
                cartModel.ProviderId = int.Parse(Application.Current.Properties["ProviderId"].ToString());
                cartModel.ItemName = _membershipItemModel.Name;
                cartModel.ItemType = "membership";
                cartModel.ItemId = _membershipItemModel.Id;
                // The price goes through its string form before being parsed as double, so both
                // steps use the current culture's number format.
                cartModel.Price = double.Parse(_membershipItemModel.Price.ToString());
                cartModel.DeliveryPrice = 0.0;
                cartModel.Quantity = 1;
                cartModel.IsMembership = true;
                cartModel.ImageName = _membershipItemModel.Image;
                cartModel.PaymentOption = _membershipItemModel.PaymentOptionType.ToString();
                // This list is only set by OnAppearing when payment options were found; otherwise
                // it holds whatever the model carried before.
                cartModel.MembershipPaymentOptionModelList = _membershipItemModel.SelectedPaymentModelList;
                cartModel.SignupType = _membershipItemModel.SignupType;


                if (_membershipItemModel.SelectedPersonModel != null && _membershipItemModel.SelectedPersonModel.Count() > 0)
                {
                    // One save call per person, reusing the same cartModel with a new MemberId;
                    // isAddedToCart and message end up reflecting only the last response. With the
                    // single "Self" entry above this is one call.
                    foreach (var item in _membershipItemModel.SelectedPersonModel.ToList())
                    {
                        cartModel.MemberId = item.Id;
                        var savetoCartResponse = await _cartBusiness.SavetoCart(_username, _apiKey, cartModel);
                        message = savetoCartResponse.message;
                        // Success is recognised only by the exact text "CART ADDED" after
                        // trimming, with case ignored; any other reply counts as a failure.
                        if (savetoCartResponse.message.Trim().ToUpper() != "CART ADDED")
                        {
                            isAddedToCart = false;
                        }
                        else
                        {
                            isAddedToCart = true;
                        }
                    }

                }


                // ShowCheckOutPopup is not awaited, so the session flag below is set right after
                // the popup starts opening.
                if (isAddedToCart)
                {
                    ShowCheckOutPopup();
                    Application.Current.Properties["IsCountDownTimerStart"] = "True";
                }
                else if (message.ToUpper().Contains("DUPLICATE"))
                {
                    // Failure replies are told apart by substring with case ignored and tested in
                    // this order, so a reply containing both "DUPLICATE" and "PAYMENT" is treated
                    // as a duplicate; a reply matching none of the three shows no warning.
                    var warn = new AlertPopup("A", "Same record already there in cart for same membership.", false, 140, 100);
                    warn.Show();
                }
                else if (message.ToUpper().Contains("PAYMENT"))
                {
                    var warn = new AlertPopup("A", "You cannot have two different payment types (Full, Installment or Recurring) in the same cart for checkout.", false, 140, 100);
                    warn.Show();
                }
                else if (message.ToUpper().Contains("GROUPON SERVICE ITEM CANNOT BE ADDED TO CART"))
                {
                    var warn = new AlertPopup("A", "Groupon Service item can't be added to cart.", false, 140, 100);
                    warn.Show();
                }
            }
        }


        /// <summary>
        /// Opens the full description in a popup; the label is visible only when the text is longer
        /// than 140 characters.
        /// </summary>
        async void MoreLabel_Tapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new DescriptionPopup(_membershipItemModel.Details, "Description"), true);

        }

        /// <summary>
        /// Handles the Next button, which OnAppearing shows only when there is exactly one
        /// location.
        /// </summary>
        async void TapGestureRecognizernext_TappedNext(object sender, EventArgs e)
        {
            if (_userTapped)
            {
                return;
            }
            _userTapped = true;
            // Marks every location selected and takes the first as the chosen one; with a single
            // location this simply picks it.
            var itemPaymentModelList = _membershipItemModel.MembershipLocationModelList.Where(w => w.IsSelected == false).ToList();
            itemPaymentModelList.ForEach(w => w.IsSelected = true);
            _membershipItemModel.SelectedLocationModel = _membershipItemModel.MembershipLocationModelList.FirstOrDefault();


            // Same branch order as MembershipLocationList_ItemSelected, so a membership with
            // NoOfMembers 0 that isn't "individual" is confirmed and added before the group,
            // corporate and registration checks run.
            if (_membershipItemModel.NoOfMembers == 0 && _membershipItemModel.SignupType.ToLower() != "individual")
            {
                var b = await DisplayAlert("Warning", "Are you sure do you want to purchase membership to Cart .", "OK", "Cancel");
                if (b)
                {
                    AddtoCart();
                }
            }
            else if ((_membershipItemModel.SignupType.ToLower() == "group") || (_membershipItemModel.SignupType.ToLower() == "corporate"))
            {
                await Navigation.PushAsync(new MembershipCustomerListPage(
                    App.Resolve<ICartBusiness>(),
                    App.Resolve<IFamilyMembersBusiness>(),
                    _membershipItemModel
                    ));
            }
            else if (_membershipItemModel.AllowMemberRegistration)
            {
                await Navigation.PushAsync(new MembershipPersonListPage(
                    App.Resolve<ICartBusiness>(),
                    App.Resolve<IFamilyMembersBusiness>(),
                    _membershipItemModel
                    ));
            }
            else
            {
                AddtoCart();
            }
            _userTapped = false;
        }

         /// <summary>
         /// Returning false lets the platform carry out its normal back navigation.
         /// </summary>
         protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            return false;

        }
    }
}
