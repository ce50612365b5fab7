/*
 * Runs a four-box PIN entry page. Each box's text-change handler moves focus forward or back and
 * rebuilds Pin from the four boxes. Filling the fourth box disables BtnOK and starts okClick,
 * which compares Pin with the stored "Pin" property. On a match it refreshes the chat flag from
 * the profile, clears the cart and makes a root page the main page. BtnOK_Clicked reaches the same
 * root page through biometric authentication instead. The methods share Pin, _chatId,
 * NavigationPage and keys in Application.Current.Properties.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Views.Dashboard;
using BaseXamarinApp.Views.Sidebar;
using BaseXamarinApp.Views.Notification;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BaseXamarinApp.Model;
using System.Linq;

namespace BaseXamarinApp.Views.Login
{
    public partial class PinPage : ContentPage
    {
        #region PrivateMethods
        /// <summary>
        /// Checks all four boxes with no early exit and fails if any is null or empty. For example,
        /// "1", "2", "" and "4" gives false. Only emptiness is tested; content and length are not.
        /// </summary>
        bool Validate()
        {
            var valid = true;

            if (pinOne.Text == null || pinOne.Text == "")
            {
                valid = false;
            }
            if (pinTwo.Text == null || pinTwo.Text == "")
            {
                valid = false;
            }
            if (pinThree.Text == null || pinThree.Text == "")
            {
                valid = false;
            }
            if (pinFour.Text == null || pinFour.Text == "")
            {
                valid = false;
            }

            return valid;

        }

        /// <summary>
        /// Started without await from PinFour_TextChanged after BtnOK is disabled. Every path that
        /// does not navigate away re-enables BtnOK, and the loader is shown for the whole run.
        /// </summary>
        private async void okClick()
        {
            try
            {
                pinLoader.IsVisible = true;
                pinLoader.IsRunning = true;

                if (Validate())
                {
                    // Pin is the concatenation of the boxes, so "1", "2", "3", "4" becomes "1234".
                    // If the "Pin" key is missing, the indexer throws and the outer catch shows
                    // the generic error.
                    if ((Xamarin.Forms.Application.Current.Properties["Pin"].ToString() == Pin.ToString()))
                    {


                        // Name, apiKey and the fragment "&customerId=<id>" come from stored
                        // properties. The cart calls below build the same three arguments.
                        IEnumerable<CustomerModel> customerdata = await _myAccountBusiness.GetMyProfileDetails(Xamarin.Forms.Application.Current.Properties["CustomerName"].ToString(), Xamarin.Forms.Application.Current.Properties["apiKey"].ToString(), "&customerId=" + Xamarin.Forms.Application.Current.Properties["customerId"].ToString() + "");

                        // Only the first returned customer is read. If the result is null or
                        // empty, CustomerDisableChat keeps whatever value was stored before.
                        if (customerdata != null)
                        {
                            if (customerdata.Any())
                            {
                                //chatDisabled
                                if (customerdata.ToList()[0].CustomerDisableChat == true)
                                {
                                    Xamarin.Forms.Application.Current.Properties["CustomerDisableChat"] = "True";
                                }
                                else
                                {
                                    Xamarin.Forms.Application.Current.Properties["CustomerDisableChat"] = "False";
                                }

                                // The save comes before UserLoggedIn is set below, so this call
                                // does not persist that flag.
                                await Xamarin.Forms.Application.Current.SavePropertiesAsync();
                            }
                        }

                        Xamarin.Forms.Application.Current.Properties["UserLoggedIn"] = "True";
                        // Items are deleted only when the cart count is above zero. A failed
                        // delete is caught here, so login still continues to navigation.
                        if (await _loginBusiness.GetCartCount(Xamarin.Forms.Application.Current.Properties["CustomerName"].ToString(), Xamarin.Forms.Application.Current.Properties["apiKey"].ToString(), "&customerId=" + Xamarin.Forms.Application.Current.Properties["customerId"].ToString() + "") > 0)
                        {
                            try
                            {
                                await _loginBusiness.DeleteAllCartItems(Xamarin.Forms.Application.Current.Properties["CustomerName"].ToString(), Xamarin.Forms.Application.Current.Properties["apiKey"].ToString(), "&customerId=" + Xamarin.Forms.Application.Current.Properties["customerId"].ToString() + "");
                            }
                            catch(Exception ex)
                            {
                                var test = ex.Message;
                            }
                        }

                        // Stores the new menu page in the static App.menuPage before building the
                        // root page around it.
                        MenuPage menuPage = new MenuPage();
                        App.menuPage = menuPage;
                        RootPage rootPage = new RootPage();
                        rootPage.Master = menuPage;

                        // An empty or null _chatId opens the dashboard; otherwise the chat page
                        // opens with that id.
                        if (String.IsNullOrEmpty(_chatId))
                        {
                            NavigationPage = new NavigationPage(new BaseXamarinApp.Views.Dashboard.DashboardNewPage(App.Resolve<IDashboardBusiness>()));
                        }
                        else
                        {
                            NavigationPage = new NavigationPage(new BaseXamarinApp.Views.Notification.ChatPage(App.Resolve<IChatBusiness>(), null, _chatId, null));
                        }

                        rootPage.Detail = NavigationPage;

                        // Replacing MainPage removes this page and its navigation stack from view.
                        Xamarin.Forms.Application.Current.MainPage = rootPage;
                    }
                    else
                    {
                        // Clearing the boxes fires each text handler in turn: emptying pinTwo
                        // focuses pinOne, pinThree focuses pinTwo, and pinFour focuses pinThree.
                        // The explicit pinOne.Focus() afterwards leaves the cursor in the first
                        // box.
                        await DisplayAlert("Error", "Wrong pin..", "OK");
                        pinOne.Text = "";
                        pinTwo.Text = "";
                        pinThree.Text = "";
                        pinFour.Text = "";

                        pinOne.Focus();

                        BtnOK.IsEnabled = true;
                    }
                }
                else
                {
                    // An empty box leads here, and the boxes keep their contents.
                    await DisplayAlert("Error", "Wrong pin..", "OK");

                    BtnOK.IsEnabled = true;
                }

                // Reached after both the match and the mismatch branches.
                pinLoader.IsVisible = false;
                pinLoader.IsRunning = false;
            }
            catch (Exception ex)
            {
                var test = ex.Message;
                pinLoader.IsVisible = false;
                pinLoader.IsRunning = false;
                BtnOK.IsEnabled = true;
                await DisplayAlert("Error", "Something went wrong. Please try again.", "OK");
            }
        }
        #endregion PrivateMethods

        #region EventHandlers
        /// <summary>
        /// Passes false to IsAvailableAsync, so the plugin does not allow device-credential
        /// fallback. On success it builds the same root page as okClick. It does not set
        /// App.menuPage or UserLoggedIn, and it does not touch the cart.
        /// </summary>
        public async void BtnOK_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                var res = await Plugin.Fingerprint.CrossFingerprint.Current.IsAvailableAsync(false);

                if (!res)
                {
                    await DisplayAlert("Error", "Biometric authentication is not available or is not configured.", "OK");
                    return;
                }
                var request = new Plugin.Fingerprint.Abstractions.AuthenticationRequestConfiguration("Authentication", "Authenticate access to your personal data");

                var result = await Plugin.Fingerprint.CrossFingerprint.Current.AuthenticateAsync(request);

                if (result.Authenticated)
                {
                    MenuPage menuPage = new MenuPage();
                    RootPage rootPage = new RootPage();
                    rootPage.Master = menuPage;

                    if (String.IsNullOrEmpty(_chatId))
                    {
                        NavigationPage = new NavigationPage(new BaseXamarinApp.Views.Dashboard.DashboardNewPage(App.Resolve<IDashboardBusiness>()));
                    }
                    else
                    {
                        NavigationPage = new NavigationPage(new BaseXamarinApp.Views.Notification.ChatPage(App.Resolve<IChatBusiness>(), null, _chatId, null));
                    }

                    rootPage.Detail = NavigationPage;

                    Xamarin.Forms.Application.Current.MainPage = rootPage;
                }
                else
                {
                    await DisplayAlert("Error", "Authentication failed", "OK");
                }
            }
            catch (Exception ex)
            {
                var test = ex.Message;
            }
        }

        /// <summary>
        /// Non-empty text focuses pinFour and then pinFive; pinFive's Focused handler passes focus
        /// on to BtnOK. Pin is then rebuilt and okClick started. Emptying this box moves focus back
        /// to pinThree.
        /// </summary>
        private void PinFour_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                if (pinFour.Text.Length > 0)
                {
                    pinFour.Focus();
                    pinFive.Focus();


                    Pin = pinOne.Text + pinTwo.Text + pinThree.Text + pinFour.Text;
                    BtnOK.IsEnabled = false;
                    okClick();
                }
                else
                {
                    pinThree.Focus();
                }
            }
            catch (Exception ex)
            {
                var test = ex.Message;
            }
        }

        /// <summary>
        /// Moves focus forward when text is present and back one box when empty. In both cases Pin
        /// is rebuilt, with null boxes adding nothing to the string.
        /// </summary>
        private void PinThree_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                if (pinThree.Text.Length > 0)
                    pinFour.Focus();
                else
                {
                    pinTwo.Focus();
                }

                Pin = pinOne.Text + pinTwo.Text + pinThree.Text + pinFour.Text;
            }
            catch (Exception ex)
            {
                var test = ex.Message;
            }
        }

        /// <summary>
        /// Follows the same forward or back focus pattern, with pinOne as the backward target.
        /// </summary>
        private void PinTwo_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                if (pinTwo.Text.Length > 0)
                    pinThree.Focus();
                else
                {
                    pinOne.Focus();
                }

                Pin = pinOne.Text + pinTwo.Text + pinThree.Text + pinFour.Text;
            }
            catch (Exception ex)
            {
                var test = ex.Message;
            }
        }

        /// <summary>
        /// The first box has no earlier box, so emptying it leaves focus where it is.
        /// </summary>
        private void PinOne_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {


                if (pinOne.Text.Length > 0)
                    pinTwo.Focus();


                Pin = pinOne.Text + pinTwo.Text + pinThree.Text + pinFour.Text;
            }
            catch (Exception ex)
            {
                var test = ex.Message;
            }
        }

        /// <summary>
        /// Returning true consumes the hardware back press, so this page cannot be left that way.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        async void Button_Clicked(System.Object sender, System.EventArgs e)
        {
            // Pushes the feature list onto this page's navigation stack with resolved business
            // services.
            await Navigation.PushAsync(new FeatureListPage(App.Resolve<IFeatureListBusiness>(), App.Resolve<ICartBusiness>(), false));
        }

        /// <summary>
        /// pinFive only exists to receive focus and hand it to BtnOK.
        /// </summary>
        void pinFive_Focused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
            BtnOK.Focus();
        }

        async void TapGestureRecognizerForgotPin_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Pushes the login page onto the current stack, so the PIN page stays beneath it.
                await Navigation.PushAsync(new LoginPage(App.Resolve<ILoginBusiness>()));
            }
            catch (Exception ex)
            {
                var test = ex.Message;
            }
        }
        #endregion EventHandlers
    }
}
