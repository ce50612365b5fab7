/*
 * Lets the customer choose whether a booking is for themselves or for one family member. The
 * constructor reads session values from Application.Current.Properties and fills a seat-count list
 * from the class's available seats. Choosing "someone else" loads family members through
 * IFamilyMembersBusiness into PersonList, and the search bar filters that list. Tapping rows or
 * tick images keeps at most one member selected and records the choice in memberId and
 * _someoneelseTapped. OnAppearing reads the two mode flags to restore which tick image is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Views.FamilyMember
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MySelfandSomeoneElse : ContentPage
    {
        readonly IClassBusiness _classBusiness;
        readonly ICartBusiness _cartBusiness;
        readonly IFamilyMembersBusiness _familyMembersBusiness;
        public DateTime? SelectedDate = null;
        private List<FamilyMembersModel> _familyMembersModels;
        public string _username, _apiKey, _customerId, _sessionId, _memberId;
        public ClassItemModel _classItemModel;
        public string _providerId;
        bool _userTapped = false;
        /// <summary>
        /// _SelfChecked and _someoneelseTapped record the chosen mode, and OnAppearing reads them
        /// to restore the tick images.
        /// </summary>
        bool _SelfChecked;
        bool _someoneelseTapped;
        DateTime SlotNameInput;
        /// <summary>
        /// Starts as "0", becomes "" when the choice is cleared, and holds the chosen member's Id
        /// as a string otherwise.
        /// </summary>
        internal string memberId = "0";
        List<MaximumallowedpersonsModel> _maximumallowedpersonsModel;
        internal int _maxallowSelected;
        List<int> maxAllowed;
        int maxPersons;
        List<AppointmentGuestPersonItemModel> myAdditionalPeopleList;
        AppointmentItemModel _selectedAppoinmentItemModel;
        int _appointmentsPurchase;
        bool backButton;
        public string Format { get; set; }
        public MySelfandSomeoneElse(IFamilyMembersBusiness familyMembersBusiness, ICartBusiness cartBusiness,
            ClassItemModel classItemModel, IClassBusiness classBusiness)
        {
            _familyMembersBusiness = familyMembersBusiness;
            // The Properties indexer throws if a key is absent, so CustomerName, apiKey,
            // customerId and ProviderId must already be stored when this page is built.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            _classItemModel = classItemModel;
            _cartBusiness = cartBusiness;
            InitializeComponent();
            PersonList.ItemTemplate = CreateListItemTemplate();
            // Each cell gets a reference to this page through root.
            SeladditionalPeople.ItemTemplate = new DataTemplate(() => new PersonCellTemplate { root = this }.LoadDataTemplate());
            maxAllowed = new List<int>();
            // Offers seat counts from 1 up to AvailableSeats; for example, 3 seats gives [1, 2,
            // 3], and 0 seats gives an empty list.
            for (int i = 0; i < classItemModel.AvailableSeats; i++)
            {
                maxAllowed.Add(i + 1);
            }
            maxallowedList.ItemsSource = maxAllowed.ToList();

            _SelfChecked = true; _someoneelseTapped = false;
            // Unlike the keys above, the background image is optional and is only applied when
            // present.
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source=Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }

        protected override async void OnAppearing()
        {
            GetAdditionalPersonFamilyMemebers();
            // CustomerFullName must also be present in Properties or this line throws.
            btnMySelf.Text = $"For Myself ({Application.Current.Properties["CustomerFullName"].ToString()})";
            // If neither flag is set, the tick images keep their current visibility.
            if (_someoneelseTapped)
            {
                checkBtnSelf.IsVisible = false;
                addBtnSelf.IsVisible = true;
            }
            else
            {
                if (_SelfChecked)
                {
                    PersonList.HeightRequest = 5;
                    checkBtnSelf.IsVisible = true;
                    addBtnSelf.IsVisible = false;
                }
            }
        }

        private void ChkMySelf_CheckedChanged(object sender, EventArgs e)
        {
            // addBtnSelf is only visible in someone-else mode, so this clears the member list and
            // selection just when switching back from that mode.
            if (addBtnSelf.IsVisible)
            {
                addBtnSelf.IsVisible = false;
                PersonList.ItemsSource = null;
                PersonList.HeightRequest = 5;
                memberId = "";
                _someoneelseTapped = false;
            }
            checkBtnSelf.IsVisible = true; _SelfChecked = true;
            addFamilybtn.IsVisible = false;
        }

        private void ChkSomeoneElse_CheckedChanged(object sender, EventArgs e)
        {
            // _userTapped blocks re-entry while the handler runs; GetFamilyMemebers is not
            // awaited, so the flag is reset before the members have loaded.
            if (_userTapped)
                return;

            try
            {
                _userTapped = true;

                checkBtnSelf.IsVisible = false;
                addBtnSelf.IsVisible = true;
                _SelfChecked = false;
                GetFamilyMemebers();
                addFamilybtn.IsVisible = true;
                _userTapped = false;
            }
            catch (Exception ex)
            {
                var erre = ex.Message;
            }
        }

        private void checkBtnSelf_Clicked(object sender, EventArgs e)
        {
            var image = ((Image)sender);
            _SelfChecked = true; _someoneelseTapped = false;
            checkBtnSelf.IsVisible = true;
            addBtnSelf.IsVisible = false;
        }

        private void addBtnSelf_Clicked(object sender, EventArgs e)
        {
            var image = ((Image)sender);
            _SelfChecked = true;
            checkBtnSelf.IsVisible = true;
            addBtnSelf.IsVisible = false;
            PersonList.ItemsSource = null;
            PersonList.HeightRequest = 5;
            memberId = "";
            _someoneelseTapped = false;
            addFamilybtn.IsVisible = false;
        }

        private async void GetFamilyMemebers()
        {
            try
            {
                AppointmentPersonListLoader.IsRunning = true;
                AppointmentPersonListLoader.IsVisible = true;
                // The customer id is passed as a query-string fragment appended by the business
                // layer call.
                _familyMembersModels = (await _familyMembersBusiness.GetFamilyMembersList(_username, _apiKey, "&customerId=" + _customerId)).ToList();
                if (_familyMembersModels.Count()==0)
                {
                    PersonList.HeightRequest = 5;
                    await DisplayAlert("Warning", "Add Family Member.", "OK");
                }
                else
                {
                    // ToList forces the deferred Select to run, which is what actually sets
                    // IsSelected on the member(s) with Sequence 1.
                    _familyMembersModels.Where(c => c.Sequence == 1).Select(w => w.IsSelected = true).ToList();
                    // Each row is given 52 units of height, so 3 members make the list 156 tall.
                    PersonList.HeightRequest = 52 * this._familyMembersModels.Count;
                    PersonList.ItemsSource = this._familyMembersModels;
                    noRecordsMessage.IsVisible = false;
                    _someoneelseTapped = true;
                }
                AppointmentPersonListLoader.IsRunning = false;
                AppointmentPersonListLoader.IsVisible = false;
                PersonList.IsRefreshing = false;
                // The familymember control gets the same list object, even when it is empty.
                familymember.ItemsSource = _familyMembersModels;
            }
            catch (Exception ex)
            {
                var errr = ex.Message;
                AppointmentPersonListLoader.IsRunning = false;
                AppointmentPersonListLoader.IsVisible = false;
                PersonList.IsRefreshing = false;
                await DisplayAlert("Error", "Unable to load family members.", "OK");
            }
        }

        private void SearchBar_SearchButtonPressed(System.Object sender, System.EventArgs e)
        {
            try
            {
                string searchString = ((SearchBar)sender).Text;
                BindFilterResultstoPersonList(searchString);
            }
            catch (Exception ex)
            {
                var err = ex.Message;
            }
        }

        private void BindFilterResultstoPersonList(string searchText = "")
        {
            try
            {
                List<FamilyMembersModel> familyMembersModel = new List<FamilyMembersModel>();
                if (!string.IsNullOrEmpty(searchText))
                {
                    // Case-insensitive substring match on first name only; "an" matches both
                    // "Anna" and "Dan".
                    var recs = _familyMembersModels.Where(i => i.FirstName.ToLower().Contains(searchText.ToLower()));
                    foreach (var item in recs)
                    {
                        familyMembersModel.Add(item);
                    }
                }
                else
                    familyMembersModel = _familyMembersModels;
                this.PersonList.ItemsSource = familyMembersModel;
                if (familyMembersModel.Count == 0)
                {
                    noRecordsMessage.IsVisible = true;
                }
                else
                {
                    noRecordsMessage.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                var error = ex.Message;
            }
        }

        private async void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                string searchText = ((SearchBar)sender).Text;
                AppointmentPersonListLoader.IsRunning = true;
                AppointmentPersonListLoader.IsVisible = true;
                // Every text change fetches the list again from the service before filtering, so
                // each keystroke makes a service call.
                _familyMembersModels = (await _familyMembersBusiness.GetFamilyMembersList(_username, _apiKey, "&customerId=" + _customerId)).ToList();
                BindFilterResultstoPersonList(searchText);
                AppointmentPersonListLoader.IsRunning = false;
                AppointmentPersonListLoader.IsVisible = false;
            }
            catch (Exception ex)
            {
                var err = ex.Message;
                AppointmentPersonListLoader.IsRunning = false;
                AppointmentPersonListLoader.IsVisible = false;
                await DisplayAlert("Error", "Unable to load family members.", "OK");
            }
        }

        private void PersonList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem at the end of this handler raises the event again with null,
            // which returns here.
            if (e.SelectedItem == null) return;

            var selectedMember = e.SelectedItem as FamilyMembersModel;

            // The old state is captured before all flags are cleared, so tapping an already
            // selected member deselects it; tapping another member moves the selection to it.
            bool wasSelected = selectedMember.IsSelected;
            _familyMembersModels.Where(w => w.IsSelected == true).Select(w => w.IsSelected = false).ToList();
            _familyMembersModels.Where(w => w.Id == selectedMember.Id).Select(w => w.IsSelected = !wasSelected).ToList();
            // Rebinding a new list ordered by Sequence makes the ListView rebuild its rows with
            // the changed flags.
            PersonList.ItemsSource = _familyMembersModels.OrderBy(c => c.Sequence).ToList();
            
            if (selectedMember.IsSelected)
            {
                memberId = selectedMember.Id.ToString();
                _someoneelseTapped = true;
            }
            else
            {
                memberId = "";
                _someoneelseTapped = false;
            }
            ((ListView)sender).SelectedItem = null;
        }

        private void checkBtnSomeoneElse_Clicked(object sender, EventArgs e)
        {
            var image = ((Image)sender);

            // The tapped image's BindingContext is the member of that row, whose tick clears the
            // selection.
            var member = ((Image)sender).BindingContext as FamilyMembersModel;
            member.IsSelected = false;
            memberId = "";
            _someoneelseTapped = false;
            PersonList.ItemsSource = _familyMembersModels.OrderBy(c => c.Sequence).ToList();
        }

        private void addBtnSelfSomeoneElse_Clicked(object sender, EventArgs e)
        {
            var image = ((Image)sender);
            var member = ((Image)sender).BindingContext as FamilyMembersModel;
            _familyMembersModels.Where(w => w.IsSelected = true).Select(w => w.IsSelected = false).ToList();
            member.IsSelected = true;
            _someoneelseTapped = true;
            memberId = member.Id.ToString();
            // The rebind redraws the rows so only the tapped member shows as selected.
            PersonList.ItemsSource = _familyMembersModels.OrderBy(c => c.Sequence).ToList();
        }
    }
}
