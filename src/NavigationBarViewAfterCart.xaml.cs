/*
 * Copies the customer name, API key and customer id from the application's stored properties into
 * fields, loads its XAML, then shows a stored logo when one exists.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavigationBarViewAfterCart : ContentView
    {
        public string _username;
        public string _apiKey;
        public string _customerId;
        public NavigationBarViewAfterCart ()
		{
			// These three keys must already be in Properties, since the dictionary indexer throws
			// for a missing key.
			_username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();

			InitializeComponent ();

            // This runs after InitializeComponent because logoImage only exists once the XAML is
            // loaded. If no logo is stored, the XAML default is kept.
            if (Application.Current.Properties.ContainsKey("logoImageSource"))
            {
                logoImage.Source = Application.Current.Properties["logoImageSource"].ToString();
            }
		}
	}
}
