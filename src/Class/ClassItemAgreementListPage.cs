/*
 * Reads the customer name, API key and customer id from application properties when built, opens a
 * modal page for an agreement picked from a list, and moves a web view back and forward. Back
 * leaves the page only once the web view has no history.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Class
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ClassItemAgreementListPage : ContentPage
	{
        private readonly ICartBusiness _cartBusiness;
        public string _username;
        public string _apiKey;
        public string _customerId;
        public ClassItemAgreementListPage(ICartBusiness cartBusiness)
		{
            _cartBusiness = cartBusiness;
            // Indexing Properties throws if a key is absent, so all three keys must be stored
            // before this page is constructed.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            InitializeComponent ();

		}

        protected override async void OnAppearing()
        {
        }

        private async void AgreementList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                // If the item is not an AgreementModel, model is null and model.Name throws.
                var model = e.SelectedItem as AgreementModel;
                // Clearing the selection raises ItemSelected again with null, which the check
                // above skips, and lets the same row be picked twice.
                AgreementList.SelectedItem = null;
                await Navigation.PushModalAsync(new ClassAgreementListItemPage(model.Name));
            }
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
        }

       

        private async void OnBackButtonClicked(object sender, EventArgs e)

        {
            if (wvUrl.CanGoBack)
            {
                wvUrl.GoBack();
            }
            else
            {
                await Navigation.PopAsync();
            }


        }

        void OnForwardButtonClicked(object sender, EventArgs e)
        {
            if (wvUrl.CanGoForward)
            {
                wvUrl.GoForward();
            }
        }
    }
}
