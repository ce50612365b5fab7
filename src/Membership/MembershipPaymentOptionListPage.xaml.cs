/*
 * Shows the payment options for one membership and lets the user pick one before moving on to
 * choose people for it. The customer name, API key and id are read from the app's stored
 * properties once, at construction, and every later fetch uses them. Each time the page appears it
 * fetches the options, binds them sorted by title and toggles a loader and an empty message.
 * Tapping an option marks it as the only selected one in the held list, then opens the person list
 * page for the same membership. A checkout popup routes either to the feature list or to the cart.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Membership
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MembershipPaymentOptionListPage : ContentPage
    {
        private readonly ICartBusiness _cartBusiness;
        private readonly IMembershipBusiness _membershipBusiness;
        /// <summary>
        /// Replaced on each appearance by the latest fetch; the tap handler clears and sets
        /// selection flags on the items in this list.
        /// </summary>
        private List<MemberhipPaymentModel> _membershipPaymentModelList;
        public string _username;
        public string _apiKey;
        public string _customerId;
        public MembershipItemModel _membershipItemModel;

        public MembershipPaymentOptionListPage(
            ICartBusiness cartBusiness,
            IMembershipBusiness membershipBusiness,
            MembershipItemModel membershipItemModel)
        {
            InitializeComponent();
            _membershipBusiness = membershipBusiness;
            _membershipItemModel = membershipItemModel;

            // These keys must already be stored before the page is built, because the dictionary
            // indexer throws when a key is missing.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _cartBusiness = cartBusiness;
        }

        /// <summary>
        /// This runs on every appearance, so returning to the page fetches the options again.
        /// </summary>
        protected async override void OnAppearing()
        {
            membershipPaymentOptionListLoader.IsRunning = true;
            membershipPaymentOptionListLoader.IsVisible = true;
            // The filter is passed as a query fragment, for example a membership Id of 7 gives
            // "&membershipId=7".
            var packagePaymentModelList = await _membershipBusiness.GetMembershipPaymentOptions(_username, _apiKey, "&membershipId=" + _membershipItemModel.Id);
            _membershipPaymentModelList = packagePaymentModelList.ToList();
            if (_membershipPaymentModelList == null)
            {
                if (_membershipItemModel.SelectedPaymentModelList != null && _membershipItemModel.SelectedPaymentModelList.Count > 0)
                {
                    _membershipPaymentModelList = packagePaymentModelList.ToList();
                }
                else
                {
                    _membershipPaymentModelList = packagePaymentModelList.ToList();
                }
            }
            else
            {
                var selectedPaymnetModelList = _membershipPaymentModelList.Where(w => w.IsSelected == true).ToList();
                if (selectedPaymnetModelList != null && selectedPaymnetModelList.Count > 0)
                {
                    foreach (var selectedPackagePaymentModel in selectedPaymnetModelList)
                    {
                        // ToList forces the lazy Select to run, because without it the IsSelected
                        // assignment would never execute.
                        packagePaymentModelList.Where(w => w.Id == selectedPackagePaymentModel.Id).Select(w => w.IsSelected = true).ToList();
                    }
                }
                _membershipPaymentModelList = packagePaymentModelList.ToList();
            }
            // The list is bound as a new list sorted by Title, so its order on screen can differ
            // from the fetched order.
            PaymentOptionList.ItemsSource = packagePaymentModelList.OrderBy(c => c.Title).ToList();

            // An empty result shows the no-records message in place of an empty list.
            if (_membershipPaymentModelList.Count() == 0)
            {
                noRecordsMessage.IsVisible = true;
            }
            else
            {
                noRecordsMessage.IsVisible = false;
            }

            // The loader is hidden once the list is bound, before the second fetch below starts.
            membershipPaymentOptionListLoader.IsRunning = false;
            membershipPaymentOptionListLoader.IsVisible = false;

            //Updating Payment List
            var newPackagePaymentModelList = await _membershipBusiness.GetMembershipPaymentOptions(_username, _apiKey, "&membershipId=" + _membershipItemModel.Id);
            // The tap handler clears and sets selection on the items returned by this second
            // fetch.
            _membershipPaymentModelList = newPackagePaymentModelList.ToList();
        }


        private async void PaymentOptionList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Check to see if there's an item selected
            if (e.SelectedItem == null)
            {
                // Selection-changed also fires with a null item when the selection is cleared,
                // which must not trigger navigation.
                return;
            }
            if (e.SelectedItem != null)
            {
                var selectedItem = e.SelectedItem as MemberhipPaymentModel;
                // The previous selection is cleared before the tapped item is flagged, so only one
                // option stays marked.
                _membershipPaymentModelList.Where(w => w.IsSelected == true).ToList().ForEach(w => { w.IsSelected = false; });
                selectedItem.IsSelected = true;
                var paymentModel = _membershipPaymentModelList.Where(w => w.Id == selectedItem.Id).FirstOrDefault();

                await Navigation.PushAsync(new MembershipPersonListPage(App.Resolve<ICartBusiness>(), App.Resolve<IFamilyMembersBusiness>(), _membershipItemModel));
            }
        }

        /// <summary>
        /// The label defaults to "Membership" unless a MembershipName property is stored. The
        /// callback is attached before the popup is pushed, so the popup's result is always
        /// handled.
        /// </summary>
        private async void ShowCheckOutPopup()
        {
            var productMembership = "Membership";
            if (Application.Current.Properties.ContainsKey("MembershipName"))
            {
                productMembership = Application.Current.Properties["MembershipName"].ToString();
            }
            var memberPopup = new BaseXamarinApp.Views.PopUp.CheckoutsuccessPopup(productMembership, _membershipItemModel.Name);
            memberPopup.CallbackEvent += (sender, isPopupdone) =>
            {
                CallbackCheckOutMethod(sender, isPopupdone);
            };
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(memberPopup);
        }

        /// <summary>
        /// Does nothing unless the popup reports it is done. The popup's _isContinueShopping flag
        /// then picks the feature list or the cart.
        /// </summary>
        private async void CallbackCheckOutMethod(object sender, Boolean isPopupdone)
        {
            if (isPopupdone)
            {
                var checkoutsuccessPopup = sender as BaseXamarinApp.Views.PopUp.CheckoutsuccessPopup;
                if (checkoutsuccessPopup._isContinueShopping)
                {
                    await Navigation.PushAsync(new FeatureListPage(App.Resolve<IFeatureListBusiness>(), App.Resolve<ICartBusiness>(), false));
                }
                else
                {
                    await Navigation.PushAsync(new CartPage(App.Resolve<ICartBusiness>(), null));
                }
            }
        }

        /// <summary>
        /// Opens the same person list page as tapping an option, but without changing which option
        /// is selected.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new MembershipPersonListPage(App.Resolve<ICartBusiness>(), App.Resolve<IFamilyMembersBusiness>(), _membershipItemModel));
        }
        /// <summary>
        /// Opens the cart with no extra argument, the same target the popup uses when shopping does
        /// not continue.
        /// </summary>
        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CartPage(App.Resolve<ICartBusiness>(), null));
        }
    }
}
