/*
 * Lets the customer tick family members to add to a membership, then puts that membership into the
 * cart. Each time the page appears it fetches the family members, drops anyone already chosen as
 * an included member, carries earlier ticks over by Id and binds the result. Row taps and the tick
 * images flip IsSelected on the shared list and rebind it. The add-to-cart handler checks the tick
 * count against the membership's limit and stores the ticks on the membership model. It calls
 * SavetoCart for the included members and, only if that succeeds, again for the additional ones;
 * success opens the checkout popup, known failure messages raise alerts.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.FamilyMember;
using BaseXamarinApp.Views.PopUp;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Membership
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncludeAdditionalFamilyMemberPage : ContentPage
    {
        #region Private Variable
        private readonly ICartBusiness _cartBusiness;
        private readonly IFamilyMembersBusiness _familyMembersBusiness;
        /// <summary>
        /// Shared with AddFamilyMember. Its SelectedPersonModel rows are hidden from the list, and
        /// its SelectedAdditionalPersonModel supplies the ticks on first load and is overwritten
        /// when adding to cart.
        /// </summary>
        public MembershipItemModel _membershipItemModel;
        public string _username, _apiKey;
        /// <summary>
        /// Stays null until a load returns at least one row; GetFamilyMembersList treats null as
        /// the first load and restores ticks from the membership model instead of from this list.
        /// </summary>
        private List<FamilyMembersModel> _familyMembersModelList;
        public string _customerId;
        #endregion

        #region Constructor
        /// <summary>
        /// The indexer reads need CustomerName, apiKey and customerId in
        /// Application.Current.Properties; a missing key throws here. The background image is
        /// optional and checked with ContainsKey.
        /// </summary>
        public IncludeAdditionalFamilyMemberPage(ICartBusiness cartBusiness, IFamilyMembersBusiness familyMembersBusiness, MembershipItemModel membershipItemModel)
        {
            _familyMembersBusiness = familyMembersBusiness;
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _membershipItemModel = membershipItemModel;
            _cartBusiness = cartBusiness;
            // Has to run before bgImage is touched, because the named XAML controls only exist
            // after it.
            InitializeComponent();
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }
        #endregion

        #region Method 

        protected override void OnAppearing()
        {
            // The comparison is lower-cased, so any casing of "individual" gets the short
            // question. For example, SignupType "Family" with NoOfMembers 3 shows "You can include
            // 3 family member(s) additionally...".
            if (_membershipItemModel.SignupType.ToLower() != "individual")
            {
                lblMsg.Text = "You can include " + _membershipItemModel.NoOfMembers.ToString() + " family member(s) additionally. Additional charges applicable, If any.";
            }
            else
            {
                lblMsg.Text = " Membership for?";
            }

            // Runs on every appearance, including the return from AddFamilyMember. It is not
            // awaited, so the page shows with the loader running until the fetch completes.
            GetFamilyMembersList();
        }

        private async void GetFamilyMembersList()
        {
            additionalPersonListLoader.IsVisible = true;
            additionalPersonListLoader.IsRunning = true;
            List<FamilyMembersModel> lstFamilyMembers = await _familyMembersBusiness.GetFamilyMembersList(_username, _apiKey, "&customerId=" + _customerId);
            // Removes every fetched row whose Id matches an already included member, so nobody can
            // be both included and additional. For example, fetched Ids 1, 2, 3 with included Id 2
            // leave 1 and 3.
            if (_membershipItemModel.SelectedPersonModel != null && lstFamilyMembers.Count() > 0)
            {
                lstFamilyMembers.RemoveAll(delegate (FamilyMembersModel a)
                {
                    return _membershipItemModel.SelectedPersonModel.Exists(delegate (FamilyMembersModel w)
                    {
                        return w.Id == a.Id;
                    });
                });
            }

            // On an empty result only the message is shown; the field keeps whatever it held
            // before, and that is what gets bound below.
            if (lstFamilyMembers.Count() == 0)
            {
                noRecordsMessage.IsVisible = true;
            }
            else
            {
                if (_familyMembersModelList == null)
                {
                    if (_membershipItemModel.SelectedAdditionalPersonModel != null)
                    {
                        {
                            // Marks each fresh row whose Id matches a tick saved on the membership
                            // model. The Select is used only for its assignment, and ToList is
                            // what forces it to run; without it no row would be ticked.
                            foreach (var selectedSelectedPersonModel in _membershipItemModel.SelectedAdditionalPersonModel.Where(w => w.IsSelected).ToList())
                            {
                                {
                                    lstFamilyMembers.Where(w => w.Id == selectedSelectedPersonModel.Id).Select(w => w.IsSelected = true).ToList();
                                }

                            }
                        }
                        // Rows with a null or empty FullName are dropped, and the rest are sorted
                        // by DisplayOrder for display.
                        _familyMembersModelList = lstFamilyMembers.Where(c => !String.IsNullOrEmpty(c.FullName)).OrderBy(c => c.DisplayOrder).ToList();
                    }
                    else
                    {
                        _familyMembersModelList = lstFamilyMembers.Where(c => !String.IsNullOrEmpty(c.FullName)).OrderBy(c => c.DisplayOrder).ToList();
                    }
                }
                else
                {
                    // The reloaded rows replace the list whether or not anything was ticked, so a
                    // member added on AddFamilyMember appears.
                    if (_familyMembersModelList.Where(w => w.IsSelected).ToList().Count() > 0)
                    {
                        {
                            // Copies the ticks from the list being replaced onto the reloaded rows
                            // by Id, so choices made before leaving the page survive the reload.
                            foreach (var selectedFamilyMembersModel in _familyMembersModelList.Where(w => w.IsSelected).ToList())
                            {
                                {
                                    lstFamilyMembers.Where(w => w.Id == selectedFamilyMembersModel.Id).Select(w => w.IsSelected = true).ToList();
                                }

                            }
                        }
                    }
                    _familyMembersModelList = lstFamilyMembers.Where(c => !String.IsNullOrEmpty(c.FullName)).OrderBy(c => c.DisplayOrder).ToList();
                }
                noRecordsMessage.IsVisible = false;
            }
            // Binding a new list reference is what makes the ListView redraw with the current
            // ticks.
            AdditionalPersonList.ItemsSource = _familyMembersModelList;
            additionalPersonListLoader.IsVisible = false;
            additionalPersonListLoader.IsRunning = false;
        }

        /// <summary>
        /// A row tap flips that member's tick. Clearing SelectedItem at the end raises this event
        /// again with null, which the early return absorbs, and lets the same row be tapped again.
        /// </summary>
        private void AdditionalPersonList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

            if (e.SelectedItem == null)
                return;
            FamilyMembersModel SelectedItem = e.SelectedItem as FamilyMembersModel;
            // Sets each row with the tapped Id to the opposite of the tapped item's current
            // IsSelected. As elsewhere, ToList is what executes the assignment.
            _familyMembersModelList.Where(w => w.Id == SelectedItem.Id).Select(w => w.IsSelected = !SelectedItem.IsSelected).ToList();
            AdditionalPersonList.ItemsSource = _familyMembersModelList.OrderBy(c => c.DisplayOrder).ToList();
            ((ListView)sender).SelectedItem = null;
        }
        /// <summary>
        /// The tapped image's BindingContext is the row's model. Tapping the tick image unticks
        /// that member and rebinds a freshly ordered copy so the row redraws.
        /// </summary>
        private void checkBtn_Clicked(object sender, EventArgs e)
        {
            Image tappedImage = (Image)sender;
            FamilyMembersModel SelectedItem = (FamilyMembersModel)tappedImage.BindingContext;
            _familyMembersModelList.Where(w => w.Id == SelectedItem.Id).Select(w => w.IsSelected = false).ToList();
            AdditionalPersonList.ItemsSource = _familyMembersModelList.OrderBy(c => c.DisplayOrder).ToList();

        }

        /// <summary>
        /// Counterpart of checkBtn_Clicked: ticks the member behind the tapped image and rebinds.
        /// </summary>
        private void addBtn_Clicked(object sender, EventArgs e)
        {
            Image tappedImage = (Image)sender;
            FamilyMembersModel SelectedItem = (FamilyMembersModel)tappedImage.BindingContext;
            _familyMembersModelList.Where(w => w.Id == SelectedItem.Id).Select(w => w.IsSelected = true).ToList();
            AdditionalPersonList.ItemsSource = _familyMembersModelList.OrderBy(c => c.DisplayOrder).ToList();
        }

        private async void AddFamilyMember_Clicked(object sender, EventArgs e)
        {
            // Set on the shared model before the push so AddFamilyMember can see where it came
            // from. OnAppearing reloads the list when that page is popped.
            _membershipItemModel.FromAdditionalMemberPage = true;
            await Navigation.PushAsync(new AddFamilyMember(App.Resolve<IFamilyMembersBusiness>()
             , null, null, null, _membershipItemModel, false, null, null));
        }
        /// <summary>
        /// Uses the MembershipName property for the popup title when present, otherwise
        /// "Membership". The popup's callback hands control to CallbackCheckOutMethod.
        /// </summary>
        private async void ShowCheckOutPopup()
        {
            var membershipName = "Membership";
            if (Application.Current.Properties.ContainsKey("MembershipName"))
            {
                membershipName = Application.Current.Properties["MembershipName"].ToString();
            }
            CheckoutsuccessPopup _checkoutsuccessPopup = new CheckoutsuccessPopup(membershipName, _membershipItemModel.Name);
            _checkoutsuccessPopup.CallbackEvent += (sender, isPopupdone) =>
            {
                CallbackCheckOutMethod(sender, isPopupdone);

            };
            await PopupNavigation.Instance.PushAsync(_checkoutsuccessPopup);
        }
        /// <summary>
        /// Only a completed popup whose continue-shopping flag is set leads to the feature list;
        /// every other outcome, including an incomplete popup, pushes the cart page.
        /// </summary>
        private async void CallbackCheckOutMethod(object sender, bool isPopupdone)
        {
            if (isPopupdone == true)
            {
                var _sender = ((PopUp.CheckoutsuccessPopup)(sender))._isContinueShopping;
                if (_sender == true)
                {
                    //If user click on Continue Shopping button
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
        private async void Button_Clicked(object sender, EventArgs e)
        {
            StackLayout tappedButton = (StackLayout)sender;
            if (_familyMembersModelList != null)
            {
                // More ticks than NoOfAdditionalMembers stops here with an alert. For example,
                // with a limit of 2, three ticks are refused, while exactly two pass.
                if (_familyMembersModelList.Where(w => w.IsSelected).ToList().Count() > _membershipItemModel.NoOfAdditionalMembers)
                {
                    await DisplayAlert("Members", "You can include only " + _membershipItemModel.NoOfAdditionalMembers + " additional members in this membership .", "OK");
                    return;
                }
            }


            // Stores the current ticks on the model, or null if no list was ever loaded, which
            // also drives the second cart save below.
            _membershipItemModel.SelectedAdditionalPersonModel = _familyMembersModelList != null ? _familyMembersModelList.Where(w => w.IsSelected).ToList() : null;
            bool iscartsaved = false;
            var cartMessage = string.Empty;
            CartModel _cart = new CartModel();
            // Nothing happens for a missing model or an Id of 0 or less.
            if (_membershipItemModel != null && _membershipItemModel.Id > 0)
            {
                if (Buttonframe.IsEnabled)
                {
                    // Disabling the frame first means a second tap during the awaited saves fails
                    // the IsEnabled check above and sends nothing. The disabled colours come from
                    // application resources.
                    Buttonframe.IsEnabled = false;
                    Object color;
                    Application.Current.Resources.TryGetValue("DisabledButtonColor", out color);

                    Object textColor;
                    Application.Current.Resources.TryGetValue("DisabledButtonTextColor", out textColor);

                    Buttonframe.BackgroundColor = (Color)color;
                    addtoCart.BackgroundColor = (Color)color;
                    addtoCart.TextColor = (Color)textColor;
                    _cart.Id = 0;
                    // customerId and ProviderId must be present in Properties and parse as
                    // integers, or int.Parse throws.
                    _cart.CustomerId = int.Parse(Application.Current.Properties["customerId"].ToString());
                    _cart.ProviderId = int.Parse(Application.Current.Properties["ProviderId"].ToString());
                    _cart.ItemName = _membershipItemModel.Name;
                    _cart.ItemType = "membership";
                    _cart.ItemId = _membershipItemModel.Id;
                    _cart.Price = double.Parse(_membershipItemModel.Price.ToString());
                    _cart.DeliveryPrice = 0;
                    _cart.Quantity = 1;
                    _cart.IsMembership = true;
                    _cart.ImageName = _membershipItemModel.Image;
                    _cart.PaymentOption = (_membershipItemModel.PaymentOptionType).ToString();
                    _cart.MembershipPaymentOptionModelList = _membershipItemModel.SelectedPaymentModelList;
                    _cart.SignupType = _membershipItemModel.SignupType;
                    // Nothing is sent unless at least one included member exists. With none,
                    // iscartsaved stays false, the additional save is skipped, and because
                    // cartMessage stays empty no popup or alert follows.
                    if (_membershipItemModel.SelectedPersonModel != null && _membershipItemModel.SelectedPersonModel.Count() > 0)
                    {
                        string includedmemberIds = string.Join(",", _membershipItemModel.SelectedPersonModel.Select(p => p.Id.ToString()).ToArray());
                        string includedmemberNames = string.Join(", ", _membershipItemModel.SelectedPersonModel.Select(p => p.FullName.ToString()).ToArray());
                        _cart.IncludedmemberIds = includedmemberIds;
                        _cart.IncludedmemberNames = includedmemberNames;
                        var result = await _cartBusiness.SavetoCart(_username, _apiKey, _cart);
                        cartMessage = result.message;
                        // Success is recognised only by the message "CART ADDED", compared after
                        // trimming and upper-casing.
                        if (result.message.Trim().ToUpper() == "CART ADDED")
                        {
                            iscartsaved = true;
                        }
                        else
                        {
                            iscartsaved = false;
                        }
                    }
                    // The additional members go in a second call that runs only after the first
                    // call succeeded.
                    if (iscartsaved && _membershipItemModel.SelectedAdditionalPersonModel != null && _membershipItemModel.SelectedAdditionalPersonModel.Count() > 0)
                    {
                        string additionalmemberIds = string.Join(",", _membershipItemModel.SelectedAdditionalPersonModel.Select(p => p.Id.ToString()).ToArray());
                        string additionalmemberNames = string.Join(", ", _membershipItemModel.SelectedAdditionalPersonModel.Select(p => p.FullName.ToString()).ToArray());
                        _cart.AdditionalmemberIds = additionalmemberIds;
                        _cart.AdditionalmemberNames = additionalmemberNames;
                        // The same cart object is reused, so the included fields are blanked to
                        // keep this second line limited to the additional members.
                        _cart.IncludedmemberIds = "";
                        _cart.IncludedmemberNames = "";
                        var result = await _cartBusiness.SavetoCart(_username, _apiKey, _cart);
                        cartMessage = result.message;
                        if (result.message.Trim().ToUpper() == "CART ADDED")
                        {
                            iscartsaved = true;
                        }
                        else
                        {
                            iscartsaved = false;
                        }
                    }
                    // Only the message from the last call made decides the outcome. The branches
                    // below are checked in order, so a message containing both DUPLICATE and
                    // PAYMENT shows the duplicate alert; any unmatched message shows nothing.
                    if (iscartsaved)
                    {
                        ShowCheckOutPopup();
                        // Set after the popup push starts; ShowCheckOutPopup is not awaited.
                        Application.Current.Properties["IsCountDownTimerStart"] = "True";
                    }
                    else if (cartMessage.ToUpper().Contains("DUPLICATE"))
                    {
                        AlertPopup _alertPopup = new AlertPopup("A", "Same record already there in cart for same membership.", false, 140, 100);
                        _alertPopup.Show();
                    }
                    else if (cartMessage.ToUpper().Contains("PAYMENT"))
                    {
                        AlertPopup _alertPopup = new AlertPopup("A", "You cannot have two different payment types (Full, Installment or Recurring) in the same cart for checkout.", false, 140, 100);
                        _alertPopup.Show();
                    }
                    else if (cartMessage.ToUpper().Contains("GROUPON SERVICE ITEM CANNOT BE ADDED TO CART"))
                    {
                        AlertPopup _alertPopup = new AlertPopup("A", "Groupon Service item can't be added to cart.", false, 140, 100);
                        _alertPopup.Show();
                    }
                }
            }
        }
        /// <summary>
        /// Returning true tells Xamarin.Forms the back press is handled, so the hardware back
        /// button never pops this page; the base result is ignored.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            return true;
        }
        #endregion
    }
}
