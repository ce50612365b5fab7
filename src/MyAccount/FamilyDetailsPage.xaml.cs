/*
 * Shows the signed-in customer's family members in a list and lets the user open a member for
 * editing, add one, or delete one after confirming. The constructor reads the customer name, API
 * key and customer id from Application.Current.Properties, and these go with both the list and
 * delete requests to the family members business service. The list is fetched again each time the
 * page appears, so changes made on pushed pages show up on return. A successful delete filters the
 * cached list locally instead of fetching it again.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.FamilyMember;
using BaseXamarinApp.Views.PopUp;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FamilyDetailsPage : ContentPage
    {
        private readonly IFamilyMembersBusiness _familyMembersBusiness;
        public string _username, _apiKey, _customerId, _providerId;
        private List<FamilyMembersModel> _familyMembersModelList;
        public FamilyDetailsPage(IFamilyMembersBusiness familyMembersBusiness)
        {
            _familyMembersBusiness = familyMembersBusiness;
            // The indexer throws if any of these four keys is missing, so they must be stored
            // before this page is constructed.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            InitializeComponent();

            // The background image is optional, so it is checked with ContainsKey, unlike the
            // required keys above.
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }
        protected async override void OnAppearing()
        {
            MyFamilyListLoader.IsRunning = true;
            MyFamilyListLoader.IsVisible = true;

            // The customer filter is sent as a query-string fragment; for customer id 42 the
            // argument is "&customerId=42".
            var FamilyList = await _familyMembersBusiness.GetFamilyMembersList(_username, _apiKey, "&customerId=" + _customerId);
            _familyMembersModelList = FamilyList.ToList();
            FamilyMemberslist.ItemsSource = _familyMembersModelList;
            // An empty result shows the no-records message, and any returned member hides it.
            if (FamilyList.Count() == 0)
            {
                noRecordsMessage.IsVisible = true;
            }
            else
            {
                noRecordsMessage.IsVisible = false;
            }
            MyFamilyListLoader.IsRunning = false;
            MyFamilyListLoader.IsVisible = false;

        }
        private void FamilyMemberslist_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

        }
        async void TapGestureRecognizerName_Tapped(System.Object sender, System.EventArgs e)
        {
            // The row's binding context is the member shown in it, and it is passed to
            // AddFamilyMember; pageType is set before the push.
            var EditMember = (sender as StackLayout).BindingContext as FamilyMembersModel;

            var editMemberPage = new AddFamilyMember(App.Resolve < IFamilyMembersBusiness>(), null,null, null, null, false, EditMember, null);
            editMemberPage.pageType = "FamilyDetails";
            await Navigation.PushAsync(editMemberPage, true);
        }
        async void TapGestureRecognizerEdit_Tapped(System.Object sender, System.EventArgs e)
        {
            // Does the same as the name tap but is raised from the edit Label.
            var EditMember = (sender as Label).BindingContext as FamilyMembersModel;

            var editMemberPage = new AddFamilyMember(App.Resolve<IFamilyMembersBusiness>(), null, null, null, null, false, EditMember, null);
            editMemberPage.pageType = "FamilyDetails"; 
            await Navigation.PushAsync(editMemberPage, true);
        }
        async void RemoveItem_Clicked(object sender, System.EventArgs e)
        {
            var send = sender as Label;
            FamilyMembersModel member = (send).BindingContext as FamilyMembersModel;
            var alertPopup = new ConfirmPopup("Warning", "Are you sure do you want delete the member.", "OK", "Cancel");
            // The delete request is sent only when the user confirms the popup.
            var result = await alertPopup.Show();
            if (result)
            {
                DeleteFamilyMember(member.Id);
            }
        }
        async void DeleteFamilyMember(int id)
        {
            List<FamilyMembersModel> memberlist = new List<FamilyMembersModel>();
            // The request carries both ids, for example "&customerId=42&memberId=7".
            if (await _familyMembersBusiness.DeleteFamilyMember(_username, _apiKey, "&customerId=" + _customerId + "&memberId=" + id))
            {
                var delmem = _familyMembersModelList.Where(i => i.Id == id).FirstOrDefault();
                memberlist.Remove(delmem);
                // Members with other ids are copied into the new list, so ids 1, 2, 3 with id 2
                // deleted become 1, 3; that list becomes both the cache and the ItemsSource.
                foreach (var member in _familyMembersModelList.Where(i => i.Id != id).ToList())
                {
                    memberlist.Add(member);
                }
                _familyMembersModelList = memberlist;
                FamilyMemberslist.ItemsSource = memberlist;
                // The success popup is shown without being awaited.
                new AlertPopup("A", "Member deleted successfully.", true,50,30).Show();
                
            }
        }
        async void add_Clicked(System.Object sender, System.EventArgs e)
        {

            // Unlike the edit handlers, no member is passed, and pageType is left unset.
            await Navigation.PushAsync(new AddFamilyMember(App.Resolve<IFamilyMembersBusiness>(), null, null, null, null, false, null, null));
        }
        protected override bool OnBackButtonPressed()
        {
         // Back pushes a fresh MyAccountPage instead of popping, and returning true stops the
         // default back navigation.
         Navigation.PushAsync(new MyAccountPage());
            return true;

        }
    }
}
