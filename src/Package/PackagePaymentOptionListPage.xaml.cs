/*
 * Shows the payment options for one package and lets the customer pick one before moving on to
 * person selection or review. Each time the page appears it fetches the options for the package id
 * and keeps earlier selection flags. Those flags come from the package's stored choice on the
 * first load, or from the previous list on later loads. The list is bound sorted by title.
 * Selecting a row or tapping Next writes the chosen option into the shared PackageItemModel, which
 * is passed to the next page. Neither path continues while any associated item is flagged as
 * unavailable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Package
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PackagePaymentOptionListPage : ContentPage
    {
        private readonly IPackageBusiness _packageBusiness;
        private List<PackagePaymentModel> _packagePaymentModelList;
        public string _username;
        public string _apiKey;
        public string _customerId;
        public PackageItemModel _packageItemModel;
        /// <summary>
        /// Set while a selection handler awaits navigation, so a second ItemSelected event in that
        /// window returns at once.
        /// </summary>
        private bool _userTapped;



        public PackagePaymentOptionListPage(IPackageBusiness packageBusiness, PackageItemModel packageItemModel)
        {
            InitializeComponent();
            _packageBusiness = packageBusiness;
            _packageItemModel = packageItemModel;
            // Unlike backgroundImageSource, these keys are read without a ContainsKey check, so
            // they must be set before this page is constructed.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();


            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                (bgImage.Source) = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }
        protected async override void OnAppearing()
        {

            packagePaymentOptionListLoader.IsRunning = true;
            packagePaymentOptionListLoader.IsVisible = true;


            // The filter is sent as a query fragment: for package Id 7 the argument is
            // "&packageId=7".
            var packageOptionList = await _packageBusiness.GetPackagePaymentOptions(_username, _apiKey, "&packageId=" + _packageItemModel.Id);

            // Null only on the first appearance. On later appearances, such as returning from the
            // next page, the previous list's flags are carried over instead.
            if (_packagePaymentModelList == null)
            {
                if (_packageItemModel.SelectedPaymentModel != null && _packageItemModel.SelectedPaymentModel.Id > 0)
                {
                    // The Select sets IsSelected as a side effect, and ToList forces the lazy
                    // query to run; without it no option would be marked.
                    packageOptionList.Where(w => w.Id == _packageItemModel.SelectedPaymentModel.Id).Select(w => w.IsSelected = true).ToList();
                    _packagePaymentModelList = packageOptionList.ToList();
                }
                else
                {
                    _packagePaymentModelList = packageOptionList.ToList();
                }
            }
            else
            {
                // Copies each earlier selection onto the freshly fetched options by Id. If option
                // 3 was selected before, the new option 3 is marked too.
                foreach (var selectedPackagePaymentModel in _packagePaymentModelList.Where(w => w.IsSelected).ToList())
                {
                    packageOptionList.Where(w => w.Id == selectedPackagePaymentModel.Id).Select(w => w.IsSelected = true).ToList();
                }
                _packagePaymentModelList = packageOptionList.ToList();
            }


            // Sorting by Title affects display only. The Next handler takes the first element of
            // the unsorted _packagePaymentModelList.
            PaymentOptionList.ItemsSource = packageOptionList.OrderBy(c => c.Title).ToList();
            if (_packagePaymentModelList.Count() == 0)
            {
                noRecordsMessage.IsVisible = true;
                stkNext.IsVisible = false;
            }
            else
            {
                // Next is offered only when there is exactly one option. With several options the
                // user must tap a row, and with none only the empty message shows.
                if (_packagePaymentModelList.Count() == 1)
                {
                    stkNext.IsVisible = true;
                }
                else
                {
                    stkNext.IsVisible = false;
                }
                noRecordsMessage.IsVisible = false;
            }

            packagePaymentOptionListLoader.IsRunning = false;
            packagePaymentOptionListLoader.IsVisible = false;
        }

        private async void PaymentOptionList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (_userTapped)
            {
                return;
            }
            if (e.SelectedItem != null)
            {
                // Any associated item with QuantityNotAvailable blocks progress. The alert is
                // shown, _userTapped was never set, and nothing is stored.
                if (_packageItemModel.AssociatedItemList.Where(w=>w.QuantityNotAvailable==true).ToList().Count()>0)
                {
                    AlertPopup customAlert = new AlertPopup("A", "No stock avialable for included product(s).", true, 50, 40);
                    customAlert.Show();
                }
                else
                {
                    _userTapped = true;
                    var selectedItem = e.SelectedItem as PackagePaymentModel;
                    // Clears every existing flag first, so only the tapped option ends up
                    // selected.
                    _packagePaymentModelList.Where(w => w.IsSelected).ToList().ForEach(w => w.IsSelected = false);
                    selectedItem.IsSelected = true;

                    // Looks the option up by Id in _packagePaymentModelList, so the instance
                    // stored on the package comes from that list rather than the bound row.
                    var selectedPaymentModel = _packagePaymentModelList.Where(w => w.Id == selectedItem.Id).FirstOrDefault();
                    _packageItemModel.SelectedPaymentModel = selectedPaymentModel;

                    // AllowMemberRegistration decides whether the user picks people next or goes
                    // straight to review with only themselves.
                    if (_packageItemModel.AllowMemberRegistration)
                    {
                        await Navigation.PushAsync(new PackagePersonListPage(App.Resolve<IFamilyMembersBusiness>(), _packageItemModel));
                    }
                    else
                    {
                        // Without member registration, one placeholder person named "Self" with Id
                        // 0 becomes the whole selection handed to the review page.
                        var familyMemberModelList = new List<FamilyMembersModel>();
                        familyMemberModelList.Add(new FamilyMembersModel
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
                        });
                        _packageItemModel.SelectedPersonModel = familyMemberModelList.Where(w => w.IsSelected).ToList();
                        await Navigation.PushAsync(new PackageReviewPage(App.Resolve<ICartBusiness>(), App.Resolve<IPackageBusiness>(), _packageItemModel));
                    }
                }

                // Reached after the awaited push finishes or after the alert, so taps are accepted
                // again in both cases.
                _userTapped = false;
            }
        }

        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CartPage(App.Resolve<ICartBusiness>(), null));
        }

        private async void TapGestureRecognizernext_TappedNext(object sender, EventArgs e)
        {
            // Applies the same stock check as row selection and stops before any selection flag is
            // changed.
            if (_packageItemModel.AssociatedItemList.Where(w=>w.QuantityNotAvailable==true).ToList().Count()>0)
            {
                AlertPopup customAlert = new AlertPopup("A", "No stock avialable for included product(s).", true, 50, 40);
                customAlert.Show();
                return;
            }
            // Next is only visible when the list has one option, so this marks that single option
            // selected and FirstOrDefault returns it.
            _packagePaymentModelList.Where(w => w.IsSelected==false).ToList().ForEach(w => w.IsSelected = true);
            var selectedPaymentModel = _packagePaymentModelList.FirstOrDefault();
            _packageItemModel.SelectedPaymentModel = selectedPaymentModel;

            if (_packageItemModel.AllowMemberRegistration)
            {
                await Navigation.PushAsync(new PackagePersonListPage(App.Resolve<IFamilyMembersBusiness>(), _packageItemModel));
            }
            else
            {
                // Builds the same single "Self" placeholder as the row-selection path, so the
                // review page sees identical data from either route.
                var familyMemberModelList = new List<FamilyMembersModel>();
                familyMemberModelList.Add(new FamilyMembersModel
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
                });
                _packageItemModel.SelectedPersonModel = familyMemberModelList.Where(w => w.IsSelected).ToList();
                await Navigation.PushAsync(new PackageReviewPage(App.Resolve<ICartBusiness>(), App.Resolve<IPackageBusiness>(), _packageItemModel));
            }
        }
    }
}
