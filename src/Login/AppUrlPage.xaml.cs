/*
 * Lets the user choose a server URL and a provider from two pickers, stores both choices in the
 * application properties and in AppConfigs, and then opens the login page. OnAppearing fills the
 * URL picker and selects its first entry. That raises urls_SelectedIndexChanged, which swaps the
 * provider list to match the chosen URL and selects its first entry. That in turn raises
 * provider_SelectedIndexChanged, which records the provider id. The two fields hold the latest
 * choices until the proceed button copies them out.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppUrlPage : ContentPage
    {
        /// <summary>
        /// Holds the URL of the current URL-picker choice. It is empty until a selection is
        /// handled.
        /// </summary>
        public string _urlSelected;
        /// <summary>
        /// Holds the selected provider's Id as text, set only by the provider picker handler.
        /// </summary>
        public string _providerSelected;

        public AppUrlPage()
        {
            InitializeComponent();
            _urlSelected = "";
            _providerSelected = "";
        }

        protected override void OnAppearing()
        {
            // The list is rebuilt each time the page appears, so coming back to this page starts
            // again from the first URL.
            urls.ItemsSource = new List<DorvevexURLModel>()
            {
                new DorvevexURLModel(){ Name = "Dorvevex Prod", URL = "https://www.app-prod.example"},
                new DorvevexURLModel(){ Name = "Dorvevex Staging", URL = "http://staging.app-staging.example"}
            };
            // Selecting the first entry raises urls_SelectedIndexChanged, so the provider picker
            // is filled before the user does anything.
            urls.SelectedIndex = 0;
        }

        private async void BtnProceed_Clicked(object sender, EventArgs e)
        {
            try
            {
                // These properties keys and AppConfigs.AppUrl both receive the same URL, so later
                // code can read it from either place.
                Application.Current.Properties["appurl"] = _urlSelected;
                Application.Current.Properties["ProviderId"] = _providerSelected;
                AppConfigs.AppUrl = _urlSelected;
                await Navigation.PushAsync(new LoginPage(App.Resolve<ILoginBusiness>()));
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
            }
        }

        private void txtAppUrl_Unfocused(object sender, FocusEventArgs e)
        {
        }

        private void provider_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A picker reports -1 when nothing is selected. In that case the id from the earlier
            // choice is kept.
            if (provider.SelectedIndex != -1)
            {
                DorvevexProviderModel selectedItem = (DorvevexProviderModel)provider.SelectedItem;
                _providerSelected = selectedItem.Id.ToString();
            }
        }

        private void urls_SelectedIndexChanged(object sender, EventArgs e)
        {
            DorvevexURLModel selectedItem = (DorvevexURLModel)urls.SelectedItem;
            // SelectedItem is null when no entry is selected, so both checks guard the URL reads
            // below.
            if (urls.SelectedIndex != -1 && selectedItem != null)
            {
                // Matching is by substring on the lowercased URL. A URL containing neither known
                // host leaves the previous provider list and provider id unchanged.
                if( !string.IsNullOrEmpty(selectedItem.URL) && selectedItem.URL.ToLower().Contains("https://www.app-prod.example"))
                {
                    provider.ItemsSource = new List<DorvevexProviderModel>()
                    {
                        new DorvevexProviderModel(){ Name = "Blue Ridge Center", Id= 2766 },
                        new DorvevexProviderModel(){ Name = "Summit Outfitters", Id= 2087 },
                        new DorvevexProviderModel(){ Name = "Clearwater Diagnostics", Id= 2669 },
                        new DorvevexProviderModel(){ Name = "Willow Aesthetics", Id= 2144 },
                        new DorvevexProviderModel(){ Name = "Harbor Health", Id= 2129 },
                        new DorvevexProviderModel(){ Name = "Granite Training School", Id= 2585 },
                        new DorvevexProviderModel(){ Name = "Lakeside Sports", Id= 2126 },
                        new DorvevexProviderModel(){ Name = "Meadow Sporting Society", Id= 2177 },
                        new DorvevexProviderModel(){ Name = "Pinecrest Marksmen", Id= 2134 },
                        new DorvevexProviderModel(){ Name = "Oakview Clinic", Id= 2102 },
                        new DorvevexProviderModel(){ Name = "demostaffaccount", Id= 1969 },
						new DorvevexProviderModel(){ Name = "Sample Media", Id= 20 },
						new DorvevexProviderModel(){ Name = "Demo Tenant", Id= 105 }
					};
                    // Raises provider_SelectedIndexChanged so that _providerSelected becomes the
                    // first provider's id, e.g. "2766".
                    provider.SelectedIndex = 0;
                }
                else if (!string.IsNullOrEmpty(selectedItem.URL) && selectedItem.URL.ToLower().Contains("http://staging.app-staging.example"))
                {
                    provider.ItemsSource = new List<DorvevexProviderModel>()
                    {
                        new DorvevexProviderModel(){ Name = "test_5679", Id = 236 },
                        new DorvevexProviderModel(){ Name = "test_new", Id= 244 }
                    };
                    provider.SelectedIndex = 0;
                }
                // The URL is recorded whichever branch ran, including when neither matched.
                _urlSelected = selectedItem.URL.ToString();
            }
        }
    }
}
