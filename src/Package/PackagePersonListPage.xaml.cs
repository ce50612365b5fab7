/*
 * Lets the signed-in customer pick family members, including a built-in "Self" entry, for a
 * package, then passes the selection on to the review page. Each time the page appears,
 * GetFamilyMembersList fetches members, adds "Self", carries earlier selections over by Id and
 * binds the result to PersonList. The tap and button handlers change IsSelected on the shared
 * _familyMembersModelList and rebind a newly sorted copy. Button_Clicked copies the selected
 * members into _packageItemModel before navigating on.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.FamilyMember;

namespace BaseXamarinApp.Views.Package
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PackagePersonListPage : ContentPage
    {
        private readonly IFamilyMembersBusiness _familyMembersBusiness;
        public PackageItemModel _packageItemModel;

        public string _username;
        public string _apiKey;
        /// <summary>
        /// The displayed list and its selection state, kept across reloads; it stays null until the
        /// first load, which is how GetFamilyMembersList tells a first load from a reload.
        /// </summary>
        List<FamilyMembersModel> _familyMembersModelList;
        public string _customerId;
        bool _userTapped;
        public PackagePersonListPage(IFamilyMembersBusiness familyMembersBusiness,PackageItemModel packageItemModel)
        {
            _familyMembersBusiness = familyMembersBusiness;
            // Application.Current.Properties is an IDictionary, so these three keys must already
            // be stored or the indexer throws before the page is built.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _packageItemModel = packageItemModel;
            InitializeComponent();
            // The background image is optional, so it is set only when its key exists.
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }
        /// <summary>
        /// This runs on every appearance, including the return from AddFamilyMember, so the list is
        /// refetched and any new member shows up.
        /// </summary>
        protected override void OnAppearing()
        {
            GetFamilyMembersList();
        }
        private async void GetFamilyMembersList()
        {
            packagePersonListLoader.IsVisible = true;
            packagePersonListLoader.IsRunning = true;
            // The third argument is a query-string fragment that carries the customer id, not a
            // token.
            string _accesstoken= "&customerId=" + _customerId;
            List<FamilyMembersModel> familyMemberList = await _familyMembersBusiness.GetFamilyMembersList(_username, _apiKey, _accesstoken);
            // A synthetic entry with Id 0 and DisplayOrder 0 stands for the customer, so "Self"
            // can be chosen even when no family members are stored.
            FamilyMembersModel tt = new FamilyMembersModel();
            tt.Id = 0;
            tt.CustomerId = 0;
            tt.Email = "";
            tt.FirstName = "Self";
            tt.LastName = "";
            tt.MiddleName = "";
            tt.Status = true;
            tt.Relation = "self";
            tt.IsPrimary = true;
            tt.IsSelected = false;
            tt.DisplayOrder = 0;
            tt.Type = false;

            if (!familyMemberList.Any())
            {
                familyMemberList = new List<FamilyMembersModel>();
            }
            
            familyMemberList.Add(tt);
           
            if (familyMemberList.Count() == 0)
            {
                noRecordsMessage.IsVisible = true;
            }
            else
            {
                if (familyMemberList.Count()==1)
                {
                    // If the fetch returned nothing, the list holds only "Self", and it is
                    // preselected so Continue works at once.
                    familyMemberList.ToList().First().IsSelected = true;
                    _familyMembersModelList = familyMemberList.Where(c => !String.IsNullOrEmpty(c.FullName)).OrderBy(c => c.DisplayOrder).ToList();
                }
                else if(_familyMembersModelList==null)
                {
                    // On the first load, selections saved earlier in the package model are
                    // restored by matching Id on the fresh list.
                    if (_packageItemModel.SelectedPersonModel != null)
                    {
                        foreach (var selectedSelectedPersonModel in _packageItemModel.SelectedPersonModel.Where(w => w.IsSelected).ToList())
                        {
                            // ToList forces the lazy Select to run, which is what actually sets
                            // IsSelected; without it nothing would change.
                            familyMemberList.Where(w => w.Id == selectedSelectedPersonModel.Id).Select(w => w.IsSelected = true).ToList();
                        }
                        _familyMembersModelList = familyMemberList.Where(c => !String.IsNullOrEmpty(c.FullName)).OrderBy(c => c.DisplayOrder).ToList();
                    }
                    else
                    {
                        _familyMembersModelList = familyMemberList.Where(c => !String.IsNullOrEmpty(c.FullName)).OrderBy(c => c.DisplayOrder).ToList();
                    }
                }
                else if (_familyMembersModelList.Where(w => w.IsSelected).ToList().Count() > 0)
                {
                    foreach (var selectedFamilyMembersModel in _familyMembersModelList.Where(w => w.IsSelected).ToList())
                    {
                        familyMemberList.Where(w => w.Id == selectedFamilyMembersModel.Id).Select(w => w.IsSelected = true).ToList();
                    }
                    _familyMembersModelList = familyMemberList.Where(c => !String.IsNullOrEmpty(c.FullName)).OrderBy(c => c.DisplayOrder).ToList();

                }
                else
                {
                    _familyMembersModelList = familyMemberList.Where(c => !String.IsNullOrEmpty(c.FullName)).OrderBy(c => c.DisplayOrder).ToList();
                }
                noRecordsMessage.IsVisible = false;
            }
            
            PersonList.ItemsSource = _familyMembersModelList;
            packagePersonListLoader.IsVisible = false;
            packagePersonListLoader.IsRunning = false;
            PersonList.IsRefreshing = false;
        }
        private async void Button_Clicked(object sender, EventArgs e)
        {
            // The user cannot continue without at least one selected member, so the alert stops
            // navigation here.
            if(_familyMembersModelList.Where(w => w.IsSelected).ToList().Count == 0)
            {
                await DisplayAlert("Family Member", "Select at least one member", "OK");
            }
            else
            {
                // Only the selected members are saved to the package model, replacing any earlier
                // selection, before PackageReviewPage receives it.
                _packageItemModel.SelectedPersonModel = _familyMembersModelList.Where(w => w.IsSelected).ToList();
                await Navigation.PushAsync(new PackageReviewPage(App.Resolve<ICartBusiness>(), App.Resolve<IPackageBusiness>(), _packageItemModel));
            }
        }
        private void PersonList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null) return;
            var selectedItem = e.SelectedItem as FamilyMembersModel;
            // The prior state is captured first, because the next lines change IsSelected on the
            // list items.
            bool wasSelected = selectedItem.IsSelected;
            _familyMembersModelList.Where(w => w.IsSelected = true).Select(w=>w.IsSelected=false).ToList();
            // The tapped row gets the opposite of its state before the tap, matched by Id.
            _familyMembersModelList.Where(w => w.Id == selectedItem.Id).Select(w => w.IsSelected = !wasSelected).ToList();
            // A new sorted list is assigned so the ListView rebinds and shows the changed
            // selection.
            PersonList.ItemsSource= _familyMembersModelList.OrderBy(c => c.DisplayOrder).ToList();
            ((ListView)sender).SelectedItem = null;
        }
        private void checkBtn_Clicked(object sender, EventArgs e)
        {
            Image btn = (Image)sender;
            FamilyMembersModel selectedItem = (FamilyMembersModel)btn.BindingContext;
            // The check image clears only its own row's selection, taken from the image's
            // BindingContext.
            _familyMembersModelList.Where(w => w.Id == selectedItem.Id).Select(w => w.IsSelected = false).ToList();
            PersonList.ItemsSource = _familyMembersModelList.OrderBy(c => c.DisplayOrder).ToList();
        }
        private void addBtn_Clicked(object sender, EventArgs e)
        {
            Image btn = (Image)sender;
            FamilyMembersModel selectedItem = (FamilyMembersModel)btn.BindingContext;
            _familyMembersModelList.Where(w => w.IsSelected = true).Select(w => w.IsSelected = false).ToList();
            // The add image selects the row it belongs to, matched by Id.
            _familyMembersModelList.Where(w => w.Id == selectedItem.Id).Select(w => w.IsSelected = true).ToList();
            PersonList.ItemsSource = _familyMembersModelList.OrderBy(c => c.DisplayOrder).ToList();
        }
        private async void AddFamilyMember_Clicked(object sender, EventArgs e)
        {
            // The flag ignores repeated taps while the push is in progress, so only one
            // AddFamilyMember page is opened.
            if (_userTapped)
                return;

            _userTapped = true;
            await Navigation.PushAsync(new AddFamilyMember(App.Resolve<IFamilyMembersBusiness>(), null,null,_packageItemModel,null,false,null,null));
            _userTapped = false;
        }

        /// <summary>
        /// Pull-to-refresh reloads the list, and GetFamilyMembersList sets IsRefreshing back to
        /// false once it finishes.
        /// </summary>
        private void Handle_Refreshing(object sender, EventArgs e)
        {
            try
            {
                packagePersonListLoader.IsRunning = false;
                GetFamilyMembersList();
            }
            catch (Exception ex)
            {
                var str = ex.Message;
            }
        }
    }
}
