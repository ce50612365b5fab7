/*
 * Lists the people a membership purchase will cover and adds one membership cart entry per
 * selected person. The constructor reads the signed-in customer's name, API key and id from
 * Application.Current.Properties. OnAppearing fills the list and makes the self entry the
 * membership's selected person. The add button then saves a cart entry for each selected person
 * through the cart business. On success it shows a checkout popup, whose callback opens either the
 * feature list or the cart. Shared state is the membership model's SelectedPersonModel, written
 * when the list is filled and read when saving.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Common;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.LatestVersion;

namespace BaseXamarinApp.Views.Membership
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MembershipCustomerListPage : ContentPage
    {
        public MembershipItemModel _membershipItemModel;
        public string _username, _apiKey;
        public List<FamilyMembersModel> _familyMembersModelList;
        public string _customerId;
        private readonly ICartBusiness _cartBusiness;
        private readonly IFamilyMembersBusiness _familyMembersBusiness;
        /// <summary>
        /// The Properties indexer throws KeyNotFoundException if CustomerName, apiKey or customerId
        /// were never stored, so those keys must be set before this page is built.
        /// </summary>
        public MembershipCustomerListPage(ICartBusiness cartBusiness,IFamilyMembersBusiness familyMembersBusiness, MembershipItemModel membershipItemModel)
        {
           _familyMembersBusiness = familyMembersBusiness;
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _membershipItemModel = membershipItemModel;
            _cartBusiness = cartBusiness;
            InitializeComponent();
            // The background image is optional, so the key is checked first and the XAML default
            // stays when it is absent.
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }

        protected override void OnAppearing()
        {
            // With NoOfMembers of 3 the label reads "You can include 3 member(s) along with
            // Self\Primary", since the escaped backslash becomes one backslash.
            lblMsg.Text = "You can include " + _membershipItemModel.NoOfMembers.ToString()+" member(s) along with Self\\Primary";
            GetMembersList();
        }

        /// <summary>
        /// Builds a one-entry list holding only a self entry with Id 0. It assigns the same list to
        /// the membership's SelectedPersonModel and to the list view, so Button_Clicked later saves
        /// exactly that entry.
        /// </summary>
        void GetMembersList()
        {
            membershipPersonListLoader.IsVisible = true;
            membershipPersonListLoader.IsRunning = true;
            List<FamilyMembersModel> tempList = new List<FamilyMembersModel>();
            var self = new FamilyMembersModel()
            {
                Id = 0,
                CustomerId = 0,
                Email ="",
                FirstName = "Self",
                LastName = "",
                MiddleName ="",
                Status = true,
                Relation = "self",
                IsPrimary = true,
                IsSelected =true,
                DisplayOrder = 0,
                Type = false
            };
            tempList.Add(self);
            // Button_Clicked reads this list, so assigning it here is what gives the add button a
            // person to save.
            _membershipItemModel.SelectedPersonModel = tempList;

            _familyMembersModelList = tempList;                
               
            if (_familyMembersModelList.Count() == 0)
                {
                    noRecordsMessage.IsVisible = true;
                }
                else
                {
                    noRecordsMessage.IsVisible = false;
                }
                PersonList.ItemsSource = _familyMembersModelList;

            membershipPersonListLoader.IsVisible = false;
            membershipPersonListLoader.IsRunning = false;
        }

        private void PersonList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }

        private void checkBtn_Clicked(object sender, EventArgs e)
        {

        }

        private void addBtn_Clicked(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// Uses the stored MembershipName as the popup heading when present, otherwise
        /// "Membership". Its handler is attached before the push so the popup's result reaches
        /// CallbackCheckOutMethod.
        /// </summary>
        private async void ShowCheckOutPopup()
        {
            string name = "Membership";
            if (Application.Current.Properties.ContainsKey("MembershipName"))
            {
                name = Application.Current.Properties["MembershipName"].ToString();
            }
            CheckoutsuccessPopup checkPopup = new CheckoutsuccessPopup(name,_membershipItemModel.Name);
            checkPopup.CallbackEvent += (sender, isPopupdone) => CallbackCheckOutMethod(sender, isPopupdone);
            await PopupNavigation.Instance.PushAsync(checkPopup, true);
        }

        /// <summary>
        /// A confirmed popup whose _isContinueShopping is set opens the feature list. Any other
        /// confirmed choice, or a dismissed popup, opens the cart.
        /// </summary>
        private async void CallbackCheckOutMethod(object sender, bool isPopupdone)
        {
            if (isPopupdone)
            {
                if (((CheckoutsuccessPopup)sender)._isContinueShopping)
                {
                    await Navigation.PushAsync(new FeatureListPage(App.Resolve<IFeatureListBusiness>(),App.Resolve<ICartBusiness>(),false));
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
            bool isAllMemberAdded = false;
            string strMessage = string.Empty;
            CartModel cartModel = new CartModel();
            // Requiring Buttonframe.IsEnabled and then clearing it means a second tap during the
            // awaited saves does nothing. The disabled colours come from application resources and
            // are cast to Color.
            if (_membershipItemModel != null && _membershipItemModel.Id > 0 && Buttonframe.IsEnabled)
            {
                Buttonframe.IsEnabled = false;

                Application.Current.Resources.TryGetValue("DisabledButtonColor", out object btnBgColor);
                Application.Current.Resources.TryGetValue("DisabledButtonTextColor", out object btnTxtColor);

                Buttonframe.BackgroundColor = (Color)btnBgColor;
                addtoCart.BackgroundColor = (Color)btnBgColor;
                addtoCart.TextColor = (Color)btnTxtColor;


                cartModel.Id = 0;
                // int.Parse throws FormatException if the stored customerId or ProviderId is not
                // numeric text.
                cartModel.CustomerId = int.Parse(Application.Current.Properties["customerId"].ToString());
                cartModel.ProviderId = int.Parse(Application.Current.Properties["ProviderId"].ToString());
                cartModel.ItemName = _membershipItemModel.Name;
                cartModel.ItemType = "membership";
                cartModel.ItemId = _membershipItemModel.Id;
                cartModel.Price = double.Parse(_membershipItemModel.Price.ToString());
                cartModel.DeliveryPrice = 0;
                cartModel.Quantity = 1;
                cartModel.IsMembership = true;
                cartModel.ImageName = _membershipItemModel.Image;
                cartModel.PaymentOption = _membershipItemModel.PaymentOptionType.ToString();
                cartModel.MembershipPaymentOptionModelList = _membershipItemModel.SelectedPaymentModelList;
                cartModel.SignupType = _membershipItemModel.SignupType;
                if (_membershipItemModel.SelectedPersonModel != null && _membershipItemModel.SelectedPersonModel.Count()>0)
                {
                    var selPersons = _membershipItemModel.SelectedPersonModel.ToList();

                    // The same CartModel is reused for each person, and only MemberId changes
                    // between saves. The flag and message are overwritten on each pass, so after
                    // the loop they hold the result of the last save.
                    foreach (var myPerson in selPersons)
                    {
                        cartModel.MemberId = myPerson.Id;
                        var result = await _cartBusiness.SavetoCart(_username, _apiKey, cartModel);
                        strMessage = result.message;
                        // Trimming and upper-casing make " Cart Added " count as success, but any
                        // other wording counts as failure.
                        if (result.message.Trim().ToUpper() != "CART ADDED")
                        {
                            isAllMemberAdded = false;
                        }
                        else
                        {
                            isAllMemberAdded = true;
                        }
                    }
                }

                // Alerts are picked by substring in the last message, checked in order. If no
                // person was selected, the flag stays false and the message stays empty, so no
                // branch runs and nothing is shown.
                if (isAllMemberAdded)
                {
                    ShowCheckOutPopup();
                    // ShowCheckOutPopup is not awaited. It returns at its first await, so this
                    // flag is stored while the popup is still opening.
                    Application.Current.Properties["IsCountDownTimerStart"] = "True";
                }
                else if (strMessage.ToUpper().Contains("DUPLICATE"))
                {
                    AlertPopup alertError = new AlertPopup("A", "Same record already there in cart for same membership.", false, 140, 100);
                    alertError.Show();
                }
                else if (strMessage.ToUpper().Contains("PAYMENT"))
                {
                    AlertPopup alertError = new AlertPopup("A", "You cannot have two different payment types (Full, Installment or Recurring) in the same cart for checkout.", false, 140, 100);
                    alertError.Show();
                }
                else if (strMessage.ToUpper().Contains("GROUPON SERVICE ITEM CANNOT BE ADDED TO CART"))
                {
                    AlertPopup alertError = new AlertPopup("A", "Groupon Service item can't be added to cart.", false, 140, 100);
                    alertError.Show();
                }
            }
        }


        /// <summary>
        /// Returning true marks the hardware back press as handled, so the back button does not pop
        /// this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();

            return true;
        }
    }
}
