/*
 * Lets the user choose a payment option for a class and then sends them on to the next booking
 * step. Each time the page appears, or the list is pulled to refresh, the options for the class
 * are fetched. The choice already recorded on the shared class item, or the previous selection, is
 * then marked again. Tapping an option, or tapping Next when exactly one exists, stores the option
 * on the class item, asks for the class add-ons, and pushes the add-ons, session, person or review
 * page with the same class item. Every request sends the user name and API key read from the
 * application properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Class
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClassPaymentOptionsPage : ContentPage
    {
        #region ClassPaymentOptionsPage variables
        readonly IClassBusiness _classBusiness;
        readonly ICartBusiness _cartBusiness;
        /// <summary>
        /// Stays null until the first fetch completes. GetClassPaymentOptionList uses that null to
        /// tell a first load, which takes the selection from the class item, from a reload, which
        /// carries over the flags held in this list.
        /// </summary>
        IEnumerable<ClassPaymentOptionModel> _classPaymentOptionModelList;
        /// <summary>
        /// Shared booking state: this page writes SelectedPaymentMethod, and in the no-registration
        /// case SelectedPersonModel, into it, and every page pushed from here receives this same
        /// instance.
        /// </summary>
        public ClassItemModel _classItemModel;

        public string _username;
        public string _apiKey;
        readonly int _classId;
        public string _customerId;
        #endregion ClassPaymentOptionsPage variables 

        #region ClassPaymentOptionsPage Constructors
        public ClassPaymentOptionsPage(IClassBusiness classBusiness, ICartBusiness cartBusiness, ClassItemModel classItemModel)
        {
            _cartBusiness = cartBusiness;
            InitializeComponent();
            _classBusiness = classBusiness;
            _classItemModel = classItemModel;
            _classId = _classItemModel.Id;
            // The Application.Current.Properties indexer throws if a key is absent, so
            // CustomerName, apiKey and customerId must be stored before this page is built; only
            // the background image is checked first.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();

            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                // bgImage exists only after InitializeComponent has run, so this assignment must
                // stay below that call.
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }
        #endregion ClassPaymentOptionsPage Constructors

        #region ClassPaymentOptionsPage Methods

        protected override void OnAppearing()
        {
            // Runs on every appearance, including a return through back navigation, so the list
            // reloads each time; the call is not awaited because the loader is async void.
            GetClassPaymentOptionList(_classId);
        }

        async void GetClassPaymentOptionList(int classId)
        {
            classPaymentOptionListLoader.IsRunning = true;
            classPaymentOptionListLoader.IsVisible = true;
            // The business call takes the extra query as a string; class 42, for example, gives
            // "&classId=42".
            string parameters = "&classId=" + classId;
            IEnumerable<ClassPaymentOptionModel> searchResults =
              await _classBusiness.GetClassPaymentOptions(_username, _apiKey, parameters);

            if (_classPaymentOptionModelList == null)
            {
                // On the first load, the class item's existing payment method is marked unless it
                // is null or has Id "0".
                if (_classItemModel.SelectedPaymentMethod != null && _classItemModel.SelectedPaymentMethod.Id != "0")
                {
                    // Select is used only to set the flag as a side effect; ToList forces the lazy
                    // query to run, and without it nothing would be marked.
                    searchResults.Where(w => w.Id == _classItemModel.SelectedPaymentMethod.Id).Select(w => (w.Selected = true)).ToList();
                    _classPaymentOptionModelList = searchResults.ToList();
                }
                else
                {
                    _classPaymentOptionModelList = searchResults.ToList();
                }
            }
            else
            {
                // On a reload, the Selected flags of the previous list are copied onto the fresh
                // results by matching Id, so a refresh keeps the user's choice; ToList takes the
                // old selection before the list is replaced.
                foreach (var selectedClassPaymentOptionModel in _classPaymentOptionModelList.Where(w => w.Selected).ToList())
                {
                    searchResults.Where(w => w.Id == selectedClassPaymentOptionModel.Id).Select(w => (w.Selected = true)).ToList();
                }
                _classPaymentOptionModelList = searchResults.ToList();
            }
            PaymentOptionList.ItemsSource = searchResults.ToList();
            // With 0 options the empty message shows and Next hides; with exactly 1, stkNext
            // shows; with 3, for example, it hides and the user must tap a row.
            if (_classPaymentOptionModelList.Count() == 0)
            {
                noRecordsMessage.IsVisible = true;
                stkNext.IsVisible = false;
            }
            else
            {
                if (_classPaymentOptionModelList.Count() == 1)
                {
                    stkNext.IsVisible = true;
                }
                else
                {
                    stkNext.IsVisible = false;
                }
                noRecordsMessage.IsVisible = false;
            }
            classPaymentOptionListLoader.IsRunning = false;
            classPaymentOptionListLoader.IsVisible = false;
            // Ends the pull-to-refresh spinner started by Handle_Refreshing; on a plain appearance
            // this has no visible effect.
            PaymentOptionList.IsRefreshing = false;
        }

        async void PaymentOptionList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // A null SelectedItem arrives when the selection is cleared, and that must not trigger
            // navigation.
            if (e.SelectedItem != null)
            {
                ClassPaymentOptionModel selectedItem = e.SelectedItem as ClassPaymentOptionModel;

                // Clears every other flag first, so that only the tapped option remains marked
                // selected.
                _classPaymentOptionModelList.Where(w => w.Selected).ToList().ForEach(w => w.Selected = false);
                selectedItem.Selected = true;
                // The model stored on the class item is the entry from the page's own list, found
                // by Id, rather than the object from the event.
                var selectedPaymentMode = _classPaymentOptionModelList.Where(w => w.Id == selectedItem.Id).FirstOrDefault();

                _classItemModel.SelectedPaymentMethod = selectedPaymentMode;

                string parameters = "&classId=" + _classId;
                IEnumerable<ClassAddOnsModel> searchResults =
                await _classBusiness.GetClassAddOns(_username, _apiKey, parameters);

                // Routing order matters: add-ons come first, then an option named per session
                // (compared case-insensitively through ToUpper), then member registration;
                // otherwise the booking is for the customer alone.
                if (searchResults != null && searchResults.Any())
                {
                    await Navigation.PushAsync(new ClassAddOnsListPage(App.Resolve<IClassBusiness>(), App.Resolve<IProductBusiness>(), _classItemModel));
                }
                else if (selectedPaymentMode.Name.ToUpper() == "PER SESSION")
                {
                    await Navigation.PushAsync(new ClassSessionListPage(App.Resolve<IClassBusiness>(), App.Resolve<ICartBusiness>(), _classItemModel));
                }
                else if (_classItemModel.AllowMemberRegistration)
                {
                    await Navigation.PushAsync(new ClassPersonListPage(App.Resolve<ICartBusiness>(), App.Resolve<IFamilyMembersBusiness>(), _classItemModel));

                }
                else
                {
                    // Builds one placeholder "Self" person with Id 0 and IsSelected set, so
                    // SelectedPersonModel becomes a one-element list for the review page.
                    List<FamilyMembersModel> familyMembersModel = new List<FamilyMembersModel>();
                    FamilyMembersModel familyMembersModel1 = new FamilyMembersModel();
                    familyMembersModel1.Id = 0;
                    familyMembersModel1.CustomerId = 0;
                    familyMembersModel1.Email = "";
                    familyMembersModel1.FirstName = "Self";
                    familyMembersModel1.LastName = "";
                    familyMembersModel1.MiddleName = "";
                    familyMembersModel1.Status = true;
                    familyMembersModel1.Relation = "self";
                    familyMembersModel1.IsPrimary = true;
                    familyMembersModel1.IsSelected = true;
                    familyMembersModel1.DisplayOrder = 0;
                    familyMembersModel1.Type = false;
                    familyMembersModel.Add(familyMembersModel1);
                    _classItemModel.SelectedPersonModel = familyMembersModel.Where(w => w.IsSelected).ToList();
                    await Navigation.PushAsync(new ClassItemReviewPage(App.Resolve<ICartBusiness>(), App.Resolve<IClassBusiness>(), _classItemModel));
                }
            }
        }

        /// <summary>
        /// Pull-to-refresh handler; GetClassPaymentOptionList turns the loader back on and clears
        /// IsRefreshing when it finishes.
        /// </summary>
        void Handle_Refreshing(object sender, EventArgs e)
        {
            // The loader is async void, so this catch sees only exceptions raised before the
            // loader's first await.
            try
            {
                classPaymentOptionListLoader.IsRunning = false;
                GetClassPaymentOptionList(_classId);
            }
            catch (Exception ex)
            {
                var messages = ex.Message;
            }
        }

        #endregion ClassPaymentOptionsPage Methods

        #region Event handlers

        async void TapGestureRecognizernext_TappedNext(object sender, EventArgs e)
        {
            // stkNext is shown only when the list holds exactly one option, so marking every
            // unselected option selects that one, and FirstOrDefault returns it.
            _classPaymentOptionModelList.Where(w => !w.Selected).ToList().ForEach(w => w.Selected = true);
            var firstPaymentMode = _classPaymentOptionModelList.FirstOrDefault();
            _classItemModel.SelectedPaymentMethod = firstPaymentMode;

            string parameters = "&classId=" + _classId;
            IEnumerable<ClassAddOnsModel> searchResults =
            await _classBusiness.GetClassAddOns(_username, _apiKey, parameters);

            // Uses the same routing as a tapped row, except that there is no per-session branch
            // here.
            if (searchResults != null && searchResults.Any())
            {
                await Navigation.PushAsync(new ClassAddOnsListPage(App.Resolve<IClassBusiness>(), App.Resolve<IProductBusiness>(), _classItemModel));
            }
            else if (_classItemModel.AllowMemberRegistration)
            {
                await Navigation.PushAsync(new ClassPersonListPage(App.Resolve<ICartBusiness>(), App.Resolve<IFamilyMembersBusiness>(), _classItemModel));
            }
            else
            {
                // Builds the same single "Self" placeholder as PaymentOptionList_ItemSelected, so
                // the review page gets a one-element person list.
                List<FamilyMembersModel> familyMembersModel = new List<FamilyMembersModel>();
                FamilyMembersModel familyMembersModel1 = new FamilyMembersModel();
                familyMembersModel1.Id = 0;
                familyMembersModel1.CustomerId = 0;
                familyMembersModel1.Email = "";
                familyMembersModel1.FirstName = "Self";
                familyMembersModel1.LastName = "";
                familyMembersModel1.MiddleName = "";
                familyMembersModel1.Status = true;
                familyMembersModel1.Relation = "self";
                familyMembersModel1.IsPrimary = true;
                familyMembersModel1.IsSelected = true;
                familyMembersModel1.DisplayOrder = 0;
                familyMembersModel1.Type = false;
                familyMembersModel.Add(familyMembersModel1);
                _classItemModel.SelectedPersonModel = familyMembersModel.Where(w => w.IsSelected).ToList();
                await Navigation.PushAsync(new ClassItemReviewPage(App.Resolve<ICartBusiness>(), App.Resolve<IClassBusiness>(), _classItemModel));
            }
        }


        #endregion Event handlers
    }
}
