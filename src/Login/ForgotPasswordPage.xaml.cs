/*
 * Lets a user ask for a password reset by email, and offers a way back to the login page. The
 * constructor stores the login business object and picks a logo file from the ProviderId
 * application property. The submit handler trims the entered address and checks it with
 * ValidateEmail. It then calls FotgotPassword and shows any text that call returns in the
 * validation label.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Common;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordPage : ContentPage
    {
		/// <summary>
		/// Login business
		/// </summary>
		private readonly ILoginBusiness _loginBusiness;


        public ForgotPasswordPage(ILoginBusiness loginBusiness)
        {
            _loginBusiness = loginBusiness;

            // InitializeComponent must run first, because it creates logoImage. A ProviderId of 7
            // gives "logoimage_7.jpg".
            InitializeComponent();
            //Load Logo
            logoImage.Source = Device.RuntimePlatform == Device.Android
                ? ImageSource.FromFile("logoimage_" + Application.Current.Properties["ProviderId"]?.ToString() + ".jpg")
                : ImageSource.FromFile("logoimage_" + Application.Current.Properties["ProviderId"]?.ToString() + ".jpg");
        }

		/// <summary>
		/// Event when the submit button has been clicked
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private async void btnSubmit_Clicked(object sender, EventArgs e)
		{
			//Validate email field
			if (!string.IsNullOrEmpty(username.Text)) {
				// Whitespace-only input passes the emptiness check and trims to "", so it then
				// fails ValidateEmail.
				username.Text = !string.IsNullOrEmpty(username.Text) ? username.Text.Trim() : "";
				//Validate email address
				if (!username.Text.Trim().ValidateEmail())
				{
					valdiationMsg.Text = "Invalid email address or email address not in the system.";
					valdiationMsg.IsVisible = true;
				}
				else
				{
                    var result = await _loginBusiness.FotgotPassword(username.Text.Trim());
                    // A null or empty result hides the label, and any other text is shown as the
                    // message.
                    valdiationMsg.Text = string.IsNullOrEmpty(result) ? "" : result;
					valdiationMsg.IsVisible = !string.IsNullOrEmpty(result);
				}
			}
			else {
				valdiationMsg.Text = "Enter valid email address.";
				valdiationMsg.IsVisible = true;
			}
		}

        /// <summary>
        /// Button clicked event for back to login screen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnLogin_Clicked(object sender, EventArgs e)
        {

            // A fresh LoginPage is pushed onto the navigation stack, with its login business
            // resolved from the app container.
            await Navigation.PushAsync(new Login.LoginPage(App.Resolve<ILoginBusiness>()));
        }
    }
}
