/*
 * Lets a signed-in customer choose which people a membership item covers, then puts it in the
 * cart. Each time the page appears it sets the continue button's state from the current selection.
 * It then reloads the family members from the service, adds a local Self entry with Id 0 and keeps
 * earlier ticks by Id. Tap, tick and untick handlers change IsSelected flags on the shared
 * _familyMembersModelList and re-check the continue button, which on family plans leads to the
 * additional-member page. Adding to cart saves one cart row per person on individual plans, or one
 * row naming everyone selected otherwise, then shows a checkout popup that routes onward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.FamilyMember;
using BaseXamarinApp.Views.Membership;
using BaseXamarinApp.Views.PopUp;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;

namespace BaseXamarinApp.Views.Membership
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MembershipPersonListPage : ContentPage
    {
        /// <summary>
        /// Used only when adding to cart. _familyMembersBusiness is used only to load the member
        /// list.
        /// </summary>
        readonly ICartBusiness _cartBusiness;
        readonly IFamilyMembersBusiness _familyMembersBusiness;

        /// <summary>
        /// Membership being signed up for. It is shared with the pages pushed from here, which
        /// receive this same instance. SignupType decides single-person ("individual") versus
        /// multi-person rules throughout, and NoOfMembers is the selection threshold.
        /// </summary>
        public MembershipItemModel _membershipItemModel;

        /// <summary>
        /// Credentials and customer id are read once in the constructor from
        /// Application.Current.Properties and then sent with every service call.
        /// </summary>
        public string _username;
        public string _apiKey;
        /// <summary>
        /// Null until the first successful load. After that it is the list every handler reads and
        /// changes, and its IsSelected flags are the page's selection state.
        /// </summary>
        public List<FamilyMembersModel> _familyMembersModelList;
        public string _customerId;
        /// <summary>
        /// Re-entry guard for the async tap handlers. While one handler is awaiting a dialog, a
        /// navigation or a save, further taps return at once.
        /// </summary>
        private bool _userTapped = false;
        /// <summary>
        /// Set to true only after a successful cart save. OnBackButtonPressed then blocks the
        /// hardware back button.
        /// </summary>
        private bool backButton = false;
        public MembershipPersonListPage(ICartBusiness cartBusiness, IFamilyMembersBusiness familyMembersBusiness, MembershipItemModel membershipItemModel)
        {
            _familyMembersBusiness = familyMembersBusiness;

            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();

            _membershipItemModel = membershipItemModel;
            _cartBusiness = cartBusiness;
            InitializeComponent();

            // The background image is optional. The XAML default stays unless the app stored a
            // source under this key.
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }
        protected override void OnAppearing()
        {
            // Family plans start with the continue button disabled and then enable it if enough
            // people are already ticked. Because the reload below is not awaited, this check uses
            // the list from the previous visit, which is null on first show.
            if (_membershipItemModel.SignupType.ToLower() != "individual")
            {
                stcAdditionalMembers.IsVisible = true;
                lblMsg.Text = "You can include  " + _membershipItemModel.NoOfMembers.ToString() + "  family member(s) along with Self/Primary";
                Buttonframe.IsEnabled = false;
                object defaultThemeButton;
                Application.Current.Resources.TryGetValue("DisabledButtonColor", out defaultThemeButton);
                object defaultThemeButtonText;
                Application.Current.Resources.TryGetValue("DisabledButtonTextColor", out defaultThemeButtonText);
                Buttonframe.BackgroundColor = (Color)defaultThemeButton;
                btnName.BackgroundColor = (Color)defaultThemeButton;
                btnName.TextColor = (Color)defaultThemeButtonText;

                if (_familyMembersModelList != null)
                {
                    if (_membershipItemModel.NoOfAdditionalMembers > 0 && _membershipItemModel.SignupType.ToLower() != "individual")
                    {
                        // Example: with NoOfMembers 3, Self plus two ticked members gives a count
                        // of 3, and 3 >= 3 enables the button. Two ticks leave it disabled.
                        if (_familyMembersModelList.Where(w => w.IsSelected == true).ToList().Count() >= _membershipItemModel.NoOfMembers)
                        {
                            Buttonframe.IsEnabled = true;
                            stcAdditionalMembers.IsVisible = true;
                            object defaultThemeButtonIsEnable;
                            Application.Current.Resources.TryGetValue("PageThemePrimaryButonColor", out defaultThemeButtonIsEnable);
                            object defaultThemeButtonTextIsEnable;
                            Application.Current.Resources.TryGetValue("PageThemePrimaryButonTextColor", out defaultThemeButtonTextIsEnable);
                            Buttonframe.BackgroundColor = (Color)defaultThemeButtonIsEnable;
                            btnName.BackgroundColor = (Color)defaultThemeButtonIsEnable;
                            btnName.TextColor = (Color)defaultThemeButtonTextIsEnable;

                        }
                    }
                }
            }
            else
            {
                lblMsg.Text = " Membership for?";
            }
            // Runs on every appearance, including return from the add-member and additional-member
            // pages, so newly added people show up. It is async void, so OnAppearing does not wait
            // for it.
            GetFamilyMembersList();

        }

        /// <summary>
        /// Fetches the customer's family members and adds a local Self entry. It carries forward
        /// earlier selections by Id, drops entries with an empty FullName, sorts by DisplayOrder
        /// and binds the result. Any exception hides the loader, stops the refresh spinner and
        /// shows the message in an alert.
        /// </summary>
        private async void GetFamilyMembersList()
        {
            try
            {
            membershipPersonListLoader.IsVisible = true;
            membershipPersonListLoader.IsRunning = true;
            var familyMembersList = await _familyMembersBusiness.GetFamilyMembersList(_username, _apiKey, "&customerId=" + _customerId);

            // Self is built locally and is not part of the service response. Id 0 identifies it
            // when selections are matched by Id later, and IsPrimary is what keeps it ticked on
            // family plans.
            FamilyMembersModel familyMembersModel = new FamilyMembersModel();
            familyMembersModel.Id = 0;
            familyMembersModel.CustomerId = 0;
            familyMembersModel.Email = "";
            familyMembersModel.FirstName = "Self";
            familyMembersModel.LastName = "";
            familyMembersModel.MiddleName = "";
            familyMembersModel.Status = true;
            familyMembersModel.Relation = "self";
            familyMembersModel.IsPrimary = true;
            // Self starts ticked on family plans and unticked on individual plans, where the user
            // must pick exactly who the membership is for.
            familyMembersModel.IsSelected = _membershipItemModel.SignupType.ToLower() != "individual";
            familyMembersModel.DisplayOrder = 0;
            familyMembersModel.Type = false;
            if (!familyMembersList.Any())
            {
                familyMembersList = new List<FamilyMembersModel>();
            }
            // Self is appended last, but the DisplayOrder of 0 sorts it to the top of the bound
            // list.
            familyMembersList.Add(familyMembersModel);

            if (familyMembersList.Count() == 0)
            {
                noRecordsMessage.IsVisible = true;
            }
            else
            {
                // A count of 1 means the service returned nobody and the list holds only Self.
                // Self is then ticked so that adding to cart works without a tap.
                if (familyMembersList.Count() == 1)
                {

                    familyMembersList.ToList().First().IsSelected = true;
                    _familyMembersModelList = familyMembersList.Where(c => !string.IsNullOrEmpty(c.FullName)).OrderBy(c => c.DisplayOrder).ToList();
                }
                else
                {
                    // On the first load the previous ticks come from
                    // _membershipItemModel.SelectedPersonModel, which is filled when the user went
                    // on to the next page and came back. On later loads they come from the list
                    // being replaced.
                    if (_familyMembersModelList == null)
                    {
                        if (_membershipItemModel.SelectedPersonModel != null)
                        {
                            foreach (var selectedSelectedPersonModel in _membershipItemModel.SelectedPersonModel.Where(w => w.IsSelected == true).ToList())
                            {
                                // Select is used only for its side effect of setting IsSelected,
                                // and ToList forces it to run. Matching is by Id, so a person
                                // ticked before the reload stays ticked in the fresh objects.
                                // Flags are only ever set to true here, never cleared.
                                familyMembersList.Where(w => w.Id == selectedSelectedPersonModel.Id).Select(w => w.IsSelected = true).ToList();
                            }
                            _familyMembersModelList = familyMembersList.Where(c => !string.IsNullOrEmpty(c.FullName)).OrderBy(c => c.DisplayOrder).ToList();
                        }
                        else
                        {
                            _familyMembersModelList = familyMembersList.Where(c => !string.IsNullOrEmpty(c.FullName)).OrderBy(c => c.DisplayOrder).ToList();
                        }
                    }
                    else
                    {
                        // Reload after a refresh or a return to the page: ticks on the old list
                        // are copied onto the matching Ids in the new list before the old list is
                        // replaced.
                        foreach (var selectedFamilyMembersModel in _familyMembersModelList.Where(w => w.IsSelected == true).ToList())
                        {
                            familyMembersList.Where(w => w.Id == selectedFamilyMembersModel.Id).Select(w => w.IsSelected = true).ToList();
                        }
                        _familyMembersModelList = familyMembersList.Where(c => !string.IsNullOrEmpty(c.FullName)).OrderBy(c => c.DisplayOrder).ToList();
                    }

                }
                noRecordsMessage.IsVisible = false;
            }

            // The ListView is bound to the shared list itself, so the rows and the handlers point
            // at the same objects.
            PersonList.ItemsSource = _familyMembersModelList;

            membershipPersonListLoader.IsVisible = false;
            membershipPersonListLoader.IsRunning = false;
            PersonList.IsRefreshing = false;
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                membershipPersonListLoader.IsVisible = false;
                membershipPersonListLoader.IsRunning = false;
                PersonList.IsRefreshing = false;
                await DisplayAlert("Error", msg, "OK");
            }
        }

        /// <summary>
        /// Continue button for family plans. When the selection is within NoOfMembers, it stores
        /// the ticked people on the membership model and pushes the additional-member page with
        /// that model. Too many ticked people gets an alert instead.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            if (_userTapped)
            {
                return;
            }

            // The frame's IsEnabled doubles as the rule that enough people are ticked. A tap on a
            // disabled frame does nothing and leaves _userTapped untouched.
            if (Buttonframe.IsEnabled)
            {
                _userTapped = true;
                if (_membershipItemModel.NoOfAdditionalMembers > 0 && _membershipItemModel.SignupType.ToLower() != "individual")
                {
                    // Greater than, not at least: enabling needs the count to be at least
                    // NoOfMembers, and going on needs it to be no more. With NoOfMembers 2,
                    // exactly 2 ticked passes both checks, while 3 enables the button but is
                    // rejected here.
                    if (_familyMembersModelList.Where(w => w.IsSelected == true).ToList().Count() > _membershipItemModel.NoOfMembers)
                    {
                        await DisplayAlert("Members", "You can include only " + _membershipItemModel.NoOfMembers.ToString() + " members in this membership .", "OK");
                    }
                    else
                    {
                        _membershipItemModel.SelectedPersonModel = _familyMembersModelList.Where(w => w.IsSelected == true).ToList();

                        await Navigation.PushAsync(new IncludeAdditionalFamilyMemberPage(App.Resolve<ICartBusiness>(), App.Resolve<IFamilyMembersBusiness>(), _membershipItemModel));
                    }
                }
                _userTapped = false;
            }

        }
        /// <summary>
        /// Shows the post-add popup using the app-wide membership label, which falls back to
        /// "Membership" when none is stored, and the item's name. Its callback decides where to
        /// navigate next.
        /// </summary>
        private async void ShowCheckOutPopup()
        {
            var membershipName = "Membership";
            if (Application.Current.Properties.ContainsKey("MembershipName"))
            {
                membershipName = Application.Current.Properties["MembershipName"].ToString();
            }

            CheckoutsuccessPopup showPopup = new CheckoutsuccessPopup(membershipName, _membershipItemModel.Name);
            showPopup.CallbackEvent += (object sender, bool isPopupdone) =>
            {
                CallbackCheckOutMethod(sender, isPopupdone);
            };

            await PopupNavigation.Instance.PushAsync(showPopup);
        }

        /// <summary>
        /// Continue shopping opens the feature list. Every other outcome, including the popup
        /// closing without being done, opens the cart.
        /// </summary>
        private async void CallbackCheckOutMethod(object sender, bool isPopupdone)
        {
            if (isPopupdone)
            {
                if (((CheckoutsuccessPopup)sender)._isContinueShopping)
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
        /// Row tap. On individual plans it first clears every tick, so at most one person is ever
        /// selected. It then sets the tapped person's flag and rebinds the list.
        /// </summary>
        private void PersonList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem back to null below raises this event again with a null item.
            // This return ends that second call.
            if (e.SelectedItem == null)
            {
                return;
            }
            FamilyMembersModel selectedItem = e.SelectedItem as FamilyMembersModel;
            if (_membershipItemModel.SignupType.ToLower() == "individual")
            {
                // Example on an individual plan: tapping a person who is already ticked clears
                // them here. The line below then reads their flag as false and sets it back to
                // true, so on these plans a tap always selects and never deselects.
                _familyMembersModelList.Where(w => w.IsSelected == true).Select(w => w.IsSelected = false).ToList();
            }
            // The new value comes from the tapped item's own IsSelected read inside the lambda.
            // For a single matching Id it flips that one entry; Self stays ticked on family plans.
            _familyMembersModelList.Where(w => w.Id == selectedItem.Id).Select(w => w.IsSelected = !selectedItem.IsSelected || (w.IsPrimary && _membershipItemModel.SignupType.ToLower() != "individual")).ToList();
            // Rebinding with a new sorted list of the same objects rebuilds the rows, so the check
            // marks follow the changed flags.
            PersonList.ItemsSource = _familyMembersModelList.OrderBy(c => c.DisplayOrder).ToList();
            ((ListView)sender).SelectedItem = null;
            // Row taps can change the ticked count, so the continue button is re-checked here, as
            // the tick buttons do.
            UpdateAdditionalMembersButton();
        }

        /// <summary>
        /// Re-checks the continue button on family plans that allow additional members, using the
        /// same threshold as OnAppearing, and takes colours from the app's resource dictionary.
        /// When the count drops below the threshold the button is disabled and greyed, but the
        /// additional-members panel is not hidden again.
        /// </summary>
        private void UpdateAdditionalMembersButton()
        {
            if (_membershipItemModel.NoOfAdditionalMembers > 0 && _membershipItemModel.SignupType.ToLower() != "individual")
            {
                bool enable = _familyMembersModelList.Where(w => w.IsSelected == true).ToList().Count() >= _membershipItemModel.NoOfMembers;
                Buttonframe.IsEnabled = enable;
                if (enable)
                {
                    stcAdditionalMembers.IsVisible = true;
                }
                object buttonColor;
                Application.Current.Resources.TryGetValue(enable ? "PageThemePrimaryButonColor" : "DisabledButtonColor", out buttonColor);
                object buttonTextColor;
                Application.Current.Resources.TryGetValue(enable ? "PageThemePrimaryButonTextColor" : "DisabledButtonTextColor", out buttonTextColor);
                Buttonframe.BackgroundColor = (Color)buttonColor;
                btnName.BackgroundColor = (Color)buttonColor;
                btnName.TextColor = (Color)buttonTextColor;
            }
        }

        /// <summary>
        /// Untick button inside a row; the row's model comes from the image's BindingContext. Only
        /// non-primary people on family plans are unticked, so Self cannot be removed there. On
        /// individual plans no flag changes.
        /// </summary>
        private void checkBtn_Clicked(object sender, EventArgs e)
        {
            var selectedControlSender = (Image)sender;
            FamilyMembersModel selectedItem = (FamilyMembersModel)((Image)sender).BindingContext;
            if (selectedItem.IsPrimary == false && _membershipItemModel.SignupType.ToLower() != "individual")
            {
                _familyMembersModelList.Where(w => w.Id == selectedItem.Id).Select(w => w.IsSelected = false).ToList();
                PersonList.ItemsSource = _familyMembersModelList.OrderBy(c => c.DisplayOrder).ToList();
            }

            // Same enable or disable rule and colours as UpdateAdditionalMembersButton, applied
            // after the untick.
            if (_membershipItemModel.NoOfAdditionalMembers > 0 && _membershipItemModel.SignupType.ToLower() != "individual")
            {
                if (_familyMembersModelList.Where(w => w.IsSelected == true).ToList().Count() >= _membershipItemModel.NoOfMembers)
                {
                    Buttonframe.IsEnabled = true;
                    stcAdditionalMembers.IsVisible = true;
                    object defaultThemeButtonIsEnable;
                    Application.Current.Resources.TryGetValue("PageThemePrimaryButonColor", out defaultThemeButtonIsEnable);
                    object defaultThemeButtonTextIsEnable;
                    Application.Current.Resources.TryGetValue("PageThemePrimaryButonTextColor", out defaultThemeButtonTextIsEnable);
                    Buttonframe.BackgroundColor = (Color)defaultThemeButtonIsEnable;
                    btnName.BackgroundColor = (Color)defaultThemeButtonIsEnable;
                    btnName.TextColor = (Color)defaultThemeButtonTextIsEnable;
                }
                else
                {
                    Buttonframe.IsEnabled = false;
                    object defaultThemeButton;
                    Application.Current.Resources.TryGetValue("DisabledButtonColor", out defaultThemeButton);
                    object defaultThemeButtonText;
                    Application.Current.Resources.TryGetValue("DisabledButtonTextColor", out defaultThemeButtonText);
                    Buttonframe.BackgroundColor = (Color)defaultThemeButton;
                    btnName.BackgroundColor = (Color)defaultThemeButton;
                    btnName.TextColor = (Color)defaultThemeButtonText;
                }
            }
        }
        /// <summary>
        /// Tick button inside a row. On individual plans every other tick is cleared first, so this
        /// becomes the single selection. On family plans the person is added to the current ticks.
        /// </summary>
        private void addBtn_Clicked(object sender, EventArgs e)
        {
            var selectedControlSender = (Image)sender;
            FamilyMembersModel selectedItem = (FamilyMembersModel)((Image)sender).BindingContext;

            if (_membershipItemModel.SignupType.ToLower() == "individual")
            {
                _familyMembersModelList.Where(w => w.IsSelected == true).Select(w => w.IsSelected = false).ToList();
            }
            _familyMembersModelList.Where(w => w.Id == selectedItem.Id).Select(w => w.IsSelected = true).ToList();
            PersonList.ItemsSource = _familyMembersModelList.OrderBy(c => c.DisplayOrder).ToList();
            // After the tick the count may reach NoOfMembers. For example, with 2 allowed, Self
            // plus one new tick enables the continue button.
            if (_membershipItemModel.NoOfAdditionalMembers > 0 && _membershipItemModel.SignupType.ToLower() != "individual")
            {
                if (_familyMembersModelList.Where(w => w.IsSelected == true).ToList().Count() >= _membershipItemModel.NoOfMembers)
                {
                    Buttonframe.IsEnabled = true;
                    stcAdditionalMembers.IsVisible = true;
                    object defaultThemeButtonIsEnable;
                    Application.Current.Resources.TryGetValue("PageThemePrimaryButonColor", out defaultThemeButtonIsEnable);
                    object defaultThemeButtonTextIsEnable;
                    Application.Current.Resources.TryGetValue("PageThemePrimaryButonTextColor", out defaultThemeButtonTextIsEnable);
                    Buttonframe.BackgroundColor = (Color)defaultThemeButtonIsEnable;
                    btnName.BackgroundColor = (Color)defaultThemeButtonIsEnable;
                    btnName.TextColor = (Color)defaultThemeButtonTextIsEnable;
                }
                else
                {
                    Buttonframe.IsEnabled = false;
                    object defaultThemeButton;
                    Application.Current.Resources.TryGetValue("DisabledButtonColor", out defaultThemeButton);
                    object defaultThemeButtonText;
                    Application.Current.Resources.TryGetValue("DisabledButtonTextColor", out defaultThemeButtonText);
                    Buttonframe.BackgroundColor = (Color)defaultThemeButton;
                    btnName.BackgroundColor = (Color)defaultThemeButton;
                    btnName.TextColor = (Color)defaultThemeButtonText;
                }
            }
        }
        /// <summary>
        /// Opens the add-family-member page with the current membership model.
        /// FromAdditionalMemberPage is set to false so that page knows it was opened from here and
        /// not from the additional-member page. When the user comes back, OnAppearing reloads the
        /// list, so the new person appears.
        /// </summary>
        private async void AddFamilyMember_Clicked(object sender, EventArgs e)
        {
            if (_userTapped)
            {
                return;
            }
            _userTapped = true;
            _membershipItemModel.FromAdditionalMemberPage = false;
            await Navigation.PushAsync(new BaseXamarinApp.Views.FamilyMember.AddFamilyMember(App.Resolve<IFamilyMembersBusiness>(), null, null, null, _membershipItemModel, false, null, null));
            // The guard is released only after the push finishes, so a double tap cannot open two
            // pages.
            _userTapped = false;
        }


        /// <summary>
        /// Pull-to-refresh handler. The reload clears IsRefreshing itself when it ends or fails,
        /// and being async void it reports its own errors, not through this catch.
        /// </summary>
        void Handle_Refreshing(object sender, EventArgs e)
        {
            try
            {
                membershipPersonListLoader.IsRunning = false;
                GetFamilyMembersList();
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
            }
        }

        /// <summary>
        /// Checks the selection, stores it on the membership model, builds a CartModel and saves
        /// it. On success it shows the checkout popup and blocks the back button. Known failure
        /// messages get an alert; any other failure message shows nothing.
        /// </summary>
        private async void TapGestureRecognizerAddtoCart_Tapped(object sender, EventArgs e)
        {

            if (_userTapped)
            {
                return;
            }
            _userTapped = true;

            // Individual plans need at least one ticked person. Family plans cannot exceed
            // NoOfMembers, but they may be below it here, unlike on the continue button.
            if (_membershipItemModel.SignupType.ToLower() == "individual")
            {
                if (_familyMembersModelList.Where(w => w.IsSelected == true).ToList().Count() == 0)
                {
                    await DisplayAlert("Family Member", "Select at least one member", "OK");
                    _userTapped = false;
                    return;
                }
            }

            if (_membershipItemModel.SignupType.ToLower() != "individual")
            {
                if (_familyMembersModelList.Where(w => w.IsSelected == true).ToList().Count() > _membershipItemModel.NoOfMembers)
                {
                    await DisplayAlert("Members", "You can include only " + _membershipItemModel.NoOfMembers.ToString() + " members in this membership .", "OK");
                    _userTapped = false;
                    return;
                }
            }

            _membershipItemModel.SelectedPersonModel = _familyMembersModelList.Where(w => w.IsSelected == true).ToList();
            bool resVal = false;
            string resMsg = string.Empty;
            var cartModel = new CartModel();
            if (_membershipItemModel != null)
            {
                // Id must be positive, and the frame still enabled so the item is saved only once.
                // The frame is greyed before the save, and nothing in this method re-enables it,
                // even when the save fails.
                if (_membershipItemModel.Id > 0 && addtoCartButtonframe.IsEnabled)
                {
                    addtoCartButtonframe.IsEnabled = false;
                    object defaultThemeButton;
                    Application.Current.Resources.TryGetValue("DisabledButtonColor", out defaultThemeButton);
                    object defaultThemeButtonText;
                    Application.Current.Resources.TryGetValue("DisabledButtonTextColor", out defaultThemeButtonText);
                    addtoCartButtonframe.BackgroundColor = (Color)defaultThemeButton;
                    btnAddtoCart.BackgroundColor = (Color)defaultThemeButton;
                    btnAddtoCart.TextColor = (Color)defaultThemeButtonText;

                    cartModel.Id = 0;
                    // Customer and provider ids are stored as strings in application Properties
                    // and parsed here.
                    cartModel.CustomerId = Int32.Parse(Application.Current.Properties["customerId"].ToString());
                    cartModel.ProviderId = Int32.Parse(Application.Current.Properties["ProviderId"].ToString());
                    cartModel.ItemName = _membershipItemModel.Name;
                    cartModel.ItemType = "membership";
                    cartModel.ItemId = _membershipItemModel.Id;
                    cartModel.Price = Double.Parse(_membershipItemModel.Price.ToString());
                    cartModel.DeliveryPrice = 0;
                    cartModel.Quantity = 1;
                    cartModel.IsMembership = true;
                    cartModel.ImageName = _membershipItemModel.Image;
                    cartModel.PaymentOption = _membershipItemModel.PaymentOptionType.ToString();
                    cartModel.MembershipPaymentOptionModelList = _membershipItemModel.SelectedPaymentModelList;
                    cartModel.SignupType = _membershipItemModel.SignupType;
                    // With no one selected there is no save, resVal stays false and resMsg stays
                    // empty. None of the alert branches matches, so the tap ends silently.
                    if (_membershipItemModel.SelectedPersonModel != null && _membershipItemModel.SelectedPersonModel.Count() > 0)
                    {
                        if (_membershipItemModel.SignupType.ToLower() == "individual")
                        {
                            // One cart row per selected person, each with its own MemberId. resVal
                            // and resMsg reflect only the last save, so with several people an
                            // earlier failure would be hidden by a later success.
                            foreach (var selectedValues in _membershipItemModel.SelectedPersonModel.ToList())
                            {
                                cartModel.MemberId = selectedValues.Id;

                                var saveCartResponseModel = await _cartBusiness.SavetoCart(_username, _apiKey, cartModel);
                                resMsg = saveCartResponseModel.message;
                                if (saveCartResponseModel.message.Trim().ToUpper() != "CART ADDED")
                                {
                                    resMsg = saveCartResponseModel.message;
                                    resVal = false;
                                }
                                else
                                {
                                    resVal = true;
                                }


                            }


                        }
                        else
                        {
                            // Family plans send one row listing everyone. Ids 0, 12 and 15 become
                            // "0,12,15", and the names are joined with ", " in the same order.
                            var selectedpersonvalues = string.Join(",", _membershipItemModel.SelectedPersonModel.Select(p => p.Id.ToString()));
                            var selectedPersonNames = string.Join(", ", _membershipItemModel.SelectedPersonModel.Select(p => p.FullName.ToString()));
                            cartModel.IncludedmemberIds = selectedpersonvalues;
                            cartModel.IncludedmemberNames = selectedPersonNames;
                            var saveCartResponseModel = await _cartBusiness.SavetoCart(_username, _apiKey, cartModel);
                            resMsg = saveCartResponseModel.message;
                            // Success is decided only by the service message: after trimming and
                            // upper-casing it must equal "CART ADDED".
                            if (saveCartResponseModel.message.Trim().ToUpper() != "CART ADDED")
                            {
                                resVal = false;

                            }
                            else
                            {
                                resVal = true;
                            }

                        }
                    }
                    if (resVal == true)
                    {
                        ShowCheckOutPopup();
                        // This application property is set only after a successful add. Together
                        // with backButton, it keeps the user from stepping back to this page.
                        Application.Current.Properties["IsCountDownTimerStart"] = "True";
                        backButton = true;
                    }
                    else
                    {
                        // Failure messages are matched by upper-cased substrings in this order:
                        // duplicate item, mixed payment types, then the third recognised message.
                        // Each one gets its own popup.
                        if (resMsg.ToUpper().Contains("DUPLICATE"))
                        {
                            AlertPopup alertPopup = new AlertPopup("A", "Same record already there in cart for same membership.", false, 140, 100);
                            alertPopup.Show();
                        }
                        else if (resMsg.ToUpper().Contains("PAYMENT"))
                        {
                            AlertPopup alertPopup = new AlertPopup("A", "You cannot have two different payment types (Full, Installment or Recurring) in the same cart for checkout.", false, 140, 100);
                            alertPopup.Show();
                        }
                        else if (resMsg.ToUpper().Contains("GROUPON SERVICE ITEM CANNOT BE ADDED TO CART"))
                        {
                            AlertPopup alertPopup = new AlertPopup("A", "Groupon Service item can't be added to cart.", false, 140, 100);
                            alertPopup.Show();
                        }

                    }
                }
            }
            _userTapped = false;
        }

        /// <summary>
        /// Returning true consumes the hardware back press. Once an item has been added to the cart
        /// the user cannot go back from here, and before that the press goes through normally.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            if (!backButton)
            {
                return false;
            }

            return true;
        }
    }
}
