/*
 * Shows the signed-in customer's profile as a list. The constructor copies the customer name, API
 * key and customer id from the application properties, and OnAppearing uses them to fetch the
 * profile records and bind them to the list. The first record is also kept so the edit button can
 * hand it to the edit page. The tap and selection handlers only clear the selected row.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.MyAccount
{
    /// <summary>
    /// Description : For Displaying MyProfilePage
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyProfilePage : ContentPage
    {
        readonly IMyAccountBusiness _myAccountBusiness;
        List<CustomerModel> _myProfileModelList;
        CustomerModel _myProfileModel;
        public string _username;
        public string _apiKey;
        public string _customerId;

        public MyProfilePage(IMyAccountBusiness myAccountBusiness)
        {
            _myAccountBusiness = myAccountBusiness;
            // These three property keys must be set before the page is built; a missing key makes
            // the indexer throw.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            try
            {
                // The customer id is sent as a ready-made query fragment, for example
                // "&customerId=42".
                IEnumerable<CustomerModel> myProfileDetails = await _myAccountBusiness.GetMyProfileDetails(_username, _apiKey,
                    $"&customerId=" + _customerId);
                _myProfileModelList = myProfileDetails.ToList();
                // This is null if no record came back, or before loading finishes, and
                // edit_Clicked passes it on as it is.
                _myProfileModel = myProfileDetails.FirstOrDefault();
                profilelistview.ItemsSource = _myProfileModelList;
            }
            catch (Exception)
            {
                // Any failure, network errors included, ends here and leaves the list as it was.
                await DisplayAlert("Error", "Unable to load profile details.", "OK");
            }
        }

        private void profilelistview_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;
            Task.Delay(500);
            // Clearing the selection lets the same row react again. The resulting null selection
            // returns early in profilelistview_ItemSelected.
            if (sender is ListView listView)
                listView.SelectedItem = null;
        }

        protected override bool OnBackButtonPressed()
        {
            //To navigate back
            return base.OnBackButtonPressed();
        }

        private async void edit_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new EditProfilePage(App.Resolve<ICustomerBusiness>(), _myProfileModel));
        }

        private void profilelistview_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
                return;
            Task.Delay(500);
            if (sender is ListView listView)
                listView.SelectedItem = null;
        }
    }
}
