/*
 * Lets the user pick which family members (plus a built-in "Self" entry) to enroll in a class,
 * then checks the choice and moves on to the forms page or the review page. Each time the page
 * appears, the member list is loaded from the business layer and the user's earlier ticks are
 * carried over. The selection lives in the IsSelected flags of the items in
 * _familyMembersModelList. Row taps and the add/check images flip those flags and rebind the list.
 * Button_Clicked runs the enrollment, seat and wait-list checks, then stores the chosen members on
 * the shared ClassItemModel.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.FamilyMember;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Class
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClassPersonListPage : ContentPage
    {
        #region Private Variables
        /// <summary>
        /// Both business services come from the constructor; the later pages resolve their own
        /// through App.Resolve.
        /// </summary>
        private readonly ICartBusiness _cartBusiness;
        private readonly IFamilyMembersBusiness _familyMembersBusiness;
        /// <summary>
        /// This model is shared with the next pages and AddFamilyMember, and carries the chosen
        /// members between them through SelectedPersonModel.
        /// </summary>
        public ClassItemModel _classItemModel;
        public string _username;
        public string _apiKey;
        /// <summary>
        /// The list bound to PersonList; its items' IsSelected flags are the only record of the
        /// current selection until Button_Clicked copies them to _classItemModel.
        /// </summary>
        List<FamilyMembersModel> _familyMembersModelList;
        public string _customerId;

        /// <summary>
        /// Set while AddFamilyMember is being pushed so a double tap can't push it twice.
        /// </summary>
        bool _userTapped = false;
        public string _sessionId;
        public string _memberId;
        #endregion

        #region Public Members
        public ClassPersonListPage(ICartBusiness cartBusiness, IFamilyMembersBusiness familyMembersBusiness, ClassItemModel classItemModel)
        {
            _cartBusiness = cartBusiness;
            _familyMembersBusiness = familyMembersBusiness;
            // These three Application properties must already exist; reading a missing key from
            // the dictionary throws.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _classItemModel = classItemModel;
            // Builds the comma-separated session id parameter: sessions with Ids 5 and 9 give
            // "5,9,", and the trailing comma is trimmed when the query is built. Otherwise the raw
            // Sessions string is used, and "0" when there is neither.
            if (classItemModel.SelectedSessionModel != null)
            {
                for (int i = 0; i < classItemModel.SelectedSessionModel.Count; i++)
                {
                    _sessionId += classItemModel.SelectedSessionModel[i].Id.ToString() + ",";
                    
                }
            }
            else if (classItemModel.Sessions != null)
            {
                _sessionId = classItemModel.Sessions;

            }
            else
            {
                _sessionId = "0";
            }
            
            InitializeComponent();

            // The background image is optional and only set when a source was stored.
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }
        #endregion

        #region System Methods
        /// <summary>
        /// Reloads on every appearance, so members added on AddFamilyMember show up when the user
        /// returns.
        /// </summary>
        protected override void OnAppearing()
        {
            GetFamilyMembersList();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Fetches members, appends Self, restores earlier selections onto the fresh objects,
        /// filters and sorts, then binds and stops both loading indicators.
        /// </summary>
        private async void GetFamilyMembersList()
        {
            classPersonListLoader.IsVisible = true;
            classPersonListLoader.IsRunning = true;
            var familyMembersModelList = await _familyMembersBusiness.GetFamilyMembersList(_username, _apiKey, "&customerId=" + _customerId);
            // Self uses Id 0, so a member id list such as "0,2001" marks the customer alongside
            // family members.
            FamilyMembersModel selfMemberModel = new FamilyMembersModel();
            selfMemberModel.Id = 0;
            selfMemberModel.CustomerId = 0;
            selfMemberModel.Email = "";
            selfMemberModel.FirstName = "Self";
            selfMemberModel.LastName = "";
            selfMemberModel.MiddleName = "";
            selfMemberModel.Status = true;
            selfMemberModel.Relation = "self";
            selfMemberModel.IsPrimary = true;
            selfMemberModel.IsSelected = false;
            selfMemberModel.DisplayOrder = 0;
            selfMemberModel.Type = false;
            // An empty result is replaced with a new list before Self is added.
            if (familyMembersModelList.Any() == false)
            {
                familyMembersModelList = new List<FamilyMembersModel>();
            }
            familyMembersModelList.Add(selfMemberModel);
            if (familyMembersModelList.Count() == 0)
            {
                noRecordsMessage.IsVisible = true;
            }
            else
            {
                // With only one entry, which is Self when the fetch was empty, it is preselected
                // so the user can continue straight away.
                if (familyMembersModelList.Count() == 1)
                {
                    familyMembersModelList.ToList().First().IsSelected = true;
                    _familyMembersModelList = familyMembersModelList.Where(c => string.IsNullOrEmpty(c.FullName) == false).OrderBy(c => c.DisplayOrder).ToList();

                }
                else
                {
                    // On the first load, selections come from the class model's
                    // SelectedPersonModel, saved when the user last went forward. On later loads
                    // they come from the previous in-memory list.
                    if (_familyMembersModelList is null)
                    {

                        if (_classItemModel.SelectedPersonModel != null)
                        {
                            foreach (FamilyMembersModel selectedSelectedPersonModel in _classItemModel.SelectedPersonModel.Where(w => w.IsSelected == true).ToList())
                            {
                                // Select is lazy, so ToList forces it to run and set IsSelected on
                                // the fetched member with the same Id; without ToList nothing
                                // would be marked.
                                familyMembersModelList.Where(w => w.Id == selectedSelectedPersonModel.Id).Select(w => w.IsSelected = true).ToList();
                            }
                            // Entries with an empty FullName are dropped and the rest are ordered
                            // by DisplayOrder.
                            _familyMembersModelList = familyMembersModelList.Where(c => string.IsNullOrEmpty(c.FullName) == false).OrderBy(c => c.DisplayOrder).ToList();
                        }
                        else
                        {
                            _familyMembersModelList = familyMembersModelList.Where(c => string.IsNullOrEmpty(c.FullName) == false).OrderBy(c => c.DisplayOrder).ToList();
                        }
                    }
                    else if (_familyMembersModelList.Where(w => w.IsSelected == true).ToList().Count() > 0)
                    {
                        foreach (FamilyMembersModel selectedFamilyMembersModel in _familyMembersModelList.Where(w => w.IsSelected == true).ToList())
                        {
                            familyMembersModelList.Where(w => w.Id == selectedFamilyMembersModel.Id).Select(w => w.IsSelected = true).ToList();
                        }
                        _familyMembersModelList = familyMembersModelList.Where(c => string.IsNullOrEmpty(c.FullName) == false).OrderBy(c => c.DisplayOrder).ToList();
                    }
                }
                noRecordsMessage.IsVisible = false;
            }
            PersonList.ItemsSource = _familyMembersModelList;
            classPersonListLoader.IsVisible = false;
            classPersonListLoader.IsRunning = false;
            PersonList.IsRefreshing = false;
        }
        #endregion

        #region Xaml Events
        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
           
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                // At least one member (Self counts) must be selected.
                if (_familyMembersModelList.ToList().Where(w => w.IsSelected == true).ToList().Count() == 0)
                {
                    await DisplayAlert("Family Member", "Select at least one member", "OK");
                    return;
                }

                // The chosen members' ids, e.g. "0,2001" (0 is Self).
                _memberId = string.Join(",", _familyMembersModelList.Where(w => w.IsSelected == true).Select(w => w.Id));
                string queryParameters = "&customerId=" + _customerId.ToString() + "&memberId=" + _memberId
                                           + "&classId=" + _classItemModel.Id.ToString()
                                            + "&sessionId=" + _sessionId.TrimEnd(',');

                // Asks the server whether any chosen member already holds this class and session;
                // true stops the flow.
                var alreadyEnrolled = await _familyMembersBusiness.GetEnrolledMembers(_username, _apiKey, queryParameters);
                if (alreadyEnrolled == true)
                {
                   await DisplayAlert("Alert Message", "This session has already been booked for this family/guest.", "OK");
                    return;
                }

                // The per-order cap only applies to an open class whose purchasable count is at
                // least the seats left. For example, with a cap of 3, 2 seats available and 4
                // members selected, the alert is shown.
                if (_classItemModel.IsClassNotFull && _classItemModel.NoOfSeatsCanbePurchased >= _classItemModel.AvailableSeats)
                {
                    if (_familyMembersModelList.ToList().Where(w => w.IsSelected == true).ToList().Count() > _classItemModel.NoOfSeatsCanbePurchased)
                    {
                        await DisplayAlert("Family Member", "You have exceeded max members. \n Max members per order is " + _classItemModel.NoOfSeatsCanbePurchased.ToString()+".", "OK");
                        return;
                    }
                }

                // A full class with a wait list accepts only one member per request.
                if (_classItemModel.IsClassFull && _classItemModel.WaitListRequirement)
                {
                    if (_familyMembersModelList.ToList().Where(w => w.IsSelected == true).ToList().Count() > 1)
                    {
                        await DisplayAlert("Family Member", "You should select only one member.", "OK");
                        return;
                    }
                }

                // Saved here so the next pages and a later fresh load of this page see the same
                // selection.
                _classItemModel.SelectedPersonModel = _familyMembersModelList.Where(w => w.IsSelected == true).ToList();


                // Forms and agreements come first if either list exists; the review page is
                // reached only when neither does.
                if (_classItemModel.FormsAgreements != null)
                {
                    if (_classItemModel.FormsAgreements.FormsList != null || _classItemModel.FormsAgreements.AgreementsList != null)
                    {
                        await Navigation.PushAsync(new ClassItemShowFormPage(_classItemModel, 1, 1));
                        return;
                    }
                }
                await Navigation.PushAsync(new ClassItemReviewPage(App.Resolve<ICartBusiness>(), App.Resolve<IClassBusiness>(), _classItemModel));
            }
            catch (Exception exe)
            {
                var error = exe.Message;
            }
        }
        /// <summary>
        /// Deselects the member bound to the tapped image and clears the cached member id string.
        /// </summary>
        private void checkBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                var parent = sender as Image;
                ((FamilyMembersModel)parent.BindingContext).IsSelected = false;
                _memberId = "";
                // Passing a new sorted list makes the ListView rebuild its rows with the changed
                // flag.
                PersonList.ItemsSource = _familyMembersModelList.OrderBy(c => c.DisplayOrder).ToList();
            }
            catch (Exception exe)
            {
                var error = exe.Message;
            }
        }
        /// <summary>
        /// Marks the member bound to the tapped image as selected and rebinds the list the same
        /// way.
        /// </summary>
        private void addBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                var parent = sender as Image;
                ((FamilyMembersModel)parent.BindingContext).IsSelected = true;
                PersonList.ItemsSource = _familyMembersModelList.OrderBy(c => c.DisplayOrder).ToList();
            }
            catch (Exception exe)
            {
                var error = exe.Message;
            }
        }
        private void PersonList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                // Clearing SelectedItem below raises this event again with null; returning here
                // ignores that second call.
                if (e.SelectedItem == null) return;
                var selectedItem = e.SelectedItem as FamilyMembersModel;
                // Toggles IsSelected on the member with the tapped item's Id; ToList forces the
                // lazy Select to run the assignment.
                _familyMembersModelList.Where(w => w.Id == selectedItem.Id).Select(w => w.IsSelected = !selectedItem.IsSelected).ToList();
                // Clearing the ListView selection afterwards lets the same row be tapped again to
                // flip it back.
                PersonList.ItemsSource = _familyMembersModelList.OrderBy(c => c.DisplayOrder).ToList();
                ((ListView)sender).SelectedItem = null;
            }
            catch (Exception exe)
            {
                var error = exe.Message;
            }
        }
        private async void AddFamilyMember_Clicked(object sender, EventArgs e)
        {
            // The flag is reset only after PushAsync completes, so taps made during the navigation
            // are ignored.
            if (_userTapped) return;
            _userTapped = true;
            await Navigation.PushAsync(new AddFamilyMember(App.Resolve<IFamilyMembersBusiness>(), null, _classItemModel));
            _userTapped = false;
        }
        /// <summary>
        /// Pull-to-refresh reloads the list; GetFamilyMembersList sets IsRefreshing back to false
        /// when it finishes.
        /// </summary>
        void Handle_Refreshing(object sender, System.EventArgs e)
        {
            try
            {
                classPersonListLoader.IsRunning = false;
                GetFamilyMembersList();

            }
            catch (Exception exe)
            {
                var error = exe.Message;
            }
        }
        #endregion
    }
}
