/*
 * Loads the signed-in customer's notification preferences, shows them as switches, keeps an
 * in-memory preference model in step with every switch change, and posts that model as JSON when
 * the user saves. The constructor reads credentials from Application.Current.Properties, and
 * OnAppearing fetches the preference details and sets each switch from them. Each switch's
 * PropertyChanged handler writes the switch state back into the shared model. Both autoresponder
 * switches are stored inverted, as unsubscribe flags. save_Clicked turns the model's booleans into
 * "1"/"0" strings, serializes them with the credentials and sends them, using _userTapped to
 * refuse overlapping saves.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using BaseXamarinApp.Views.Sidebar;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreferencesPage : ContentPage
    {
        /// <summary>
        /// Applied as a switch's OnColor whenever it is on; OnAppearing sets it to a fixed hex
        /// color.
        /// </summary>
        private Color _onColor;
        /// <summary>
        /// Thumb color taken from the theme resource "PageThemePrimaryButonColor", which must exist
        /// and hold a Color for the unboxing cast in OnAppearing to succeed.
        /// </summary>
        private Color _ThumbColor;

        private readonly IMyAccountBusiness _myAccountBusiness;
        /// <summary>
        /// The four credential fields are read once in the constructor and reused for both the
        /// fetch and the save payload.
        /// </summary>
        public string _username;
        public string _apiKey;
        public string _customerId;
        public string _providerId;
        /// <summary>
        /// True while a save request is in flight, so repeated taps on save do nothing until it
        /// returns or fails.
        /// </summary>
        private bool _userTapped;


        /// <summary>
        /// Shared model that the switch handlers write into and save_Clicked reads from; it is null
        /// until the first fetch in OnAppearing completes.
        /// </summary>
        private CustomerPreferenceModel _customerPreferenceDetails;

        Stack navigationStack = new Stack();

        public PreferencesPage(IMyAccountBusiness myAccountBusiness)
        {
            _myAccountBusiness = myAccountBusiness;
            // These four keys must already be in Application.Current.Properties, because the
            // indexer throws for a missing key. The background image key below is optional and is
            // checked first.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();

            // Runs before bgImage is touched, since the XAML-named elements are only set up by
            // InitializeComponent.
            InitializeComponent();

            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }

            MenuPage menuPage = new MenuPage();

            // The new menu page is also published through the static App.menuPage, so other code
            // reaches this instance rather than an older one.
            App.menuPage = menuPage;

            navigationStack.Push(menuPage);
        }
        protected async override void OnAppearing()
        {
            Application.Current.Resources.TryGetValue("PageThemePrimaryButonColor", out object pageThemePrimaryButonColor);
            Application.Current.Resources.TryGetValue("SwitchThumbOnColor", out object switchThumbOnColor);
            _onColor = Color.FromHex("#808080");
            _ThumbColor = (Color)pageThemePrimaryButonColor;

            // The third argument is a ready-made query fragment, for example "&customerId=42".
            // Because this runs on every appearance, returning to the page reloads server values
            // and discards any unsaved switch changes.
            var response = await _myAccountBusiness.GetCustomerPreferenceDetails(_username, _apiKey, "&customerId=" + _customerId);
            // Stored before the switches are set: changing IsToggled raises the handlers below,
            // and they copy the switch value into this model. Setting the model afterwards would
            // send those writes to the previous model or skip them while it is null.
            _customerPreferenceDetails = response;

            appointementEmailRemainder.IsToggled = response.EmailAppointmentReminder;

            promotionsEmailReminder.IsToggled = response.EmailSpecialOffers;

            newletterEmailReminder.IsToggled = response.EmailNewsletter;

            // The server stores an unsubscribe flag, so the switch shows its inverse;
            // UnsubscribeAutoresponder = true leaves the switch off.
            autorespondersEmail.IsToggled = (!response.UnsubscribeAutoresponder);

            appointmentrespondersTextSMS.IsToggled = response.TextAppointmentReminder;

            appointementMobileRemainder.IsToggled = response.MobileNotificationAppointmentReminder;

            promotionsMobileReminder.IsToggled = response.MobileNotificationSpecialOffers;

            newletterMobileReminder.IsToggled = response.MobileNotificationNewsletter;

            autorespondersMobile.IsToggled = (!response.MobileNotificationUnsubscribeAutoresponder);

            reviewEmailRemainder.IsToggled = response.EmailRatingFeedback;
        }

        /// <summary>
        /// PropertyChanged fires for any switch property, including the OnColor and ThumbColor set
        /// here, so the handler runs again. The second pass assigns equal values, which raise no
        /// further change, so it settles. Colors are applied only when the switch turns on and are
        /// not reset when it turns off.
        /// </summary>
        void appointementEmailRemainder_PropertyChanged(System.Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

            // If the named field is still null, the event is ignored entirely.
            if (appointementEmailRemainder != null)
            {
                if (appointementEmailRemainder.IsToggled)
                {
                    appointementEmailRemainder.OnColor = _onColor;
                    appointementEmailRemainder.ThumbColor = _ThumbColor;
                }
                // A switch change made before the fetch has finished is not recorded anywhere.
                if (_customerPreferenceDetails != null)
                {
                    _customerPreferenceDetails.EmailAppointmentReminder = appointementEmailRemainder.IsToggled;
                }
            }
        }

        void reviewEmailRemainder_PropertyChanged(System.Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (reviewEmailRemainder != null)
            {
                if (reviewEmailRemainder.IsToggled)
                {
                    reviewEmailRemainder.OnColor = _onColor;
                    reviewEmailRemainder.ThumbColor = _ThumbColor;
                }
                if (_customerPreferenceDetails != null)
                {
                    _customerPreferenceDetails.EmailRatingFeedback = reviewEmailRemainder.IsToggled;
                }
            }
        }

        void autorespondersEmail_PropertyChanged(System.Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (autorespondersEmail.IsToggled)
            {
                autorespondersEmail.OnColor = _onColor;
                autorespondersEmail.ThumbColor = _ThumbColor;
            }

            if (_customerPreferenceDetails != null)
            {
                // Stored inverted: switch on means UnsubscribeAutoresponder = false, and it is
                // saved as "0".
                _customerPreferenceDetails.UnsubscribeAutoresponder = !autorespondersEmail.IsToggled;
            }
        }
        void appointmentrespondersTextSMS_PropertyChanged(System.Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (appointmentrespondersTextSMS.IsToggled)
            {
                appointmentrespondersTextSMS.OnColor = _onColor;
                appointmentrespondersTextSMS.ThumbColor = _ThumbColor;
            }

            if (_customerPreferenceDetails != null)
            {
                _customerPreferenceDetails.TextAppointmentReminder = appointmentrespondersTextSMS.IsToggled;
            }
        }
        void newletterEmailReminder_PropertyChanged(System.Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (newletterEmailReminder.IsToggled)
            {
                newletterEmailReminder.OnColor = _onColor;
                newletterEmailReminder.ThumbColor = _ThumbColor;
            }


            if (_customerPreferenceDetails != null)
            {
                _customerPreferenceDetails.EmailNewsletter = newletterEmailReminder.IsToggled;
            }
        }

        void promotionsEmailReminder_PropertyChanged(System.Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (promotionsEmailReminder.IsToggled)
            {
                promotionsEmailReminder.OnColor = _onColor;
                promotionsEmailReminder.ThumbColor = _ThumbColor;
            }

            if (_customerPreferenceDetails != null)
            {
                _customerPreferenceDetails.EmailSpecialOffers = promotionsEmailReminder.IsToggled;
            }
        }
        void appointementMobileRemainder_PropertyChanged(System.Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (appointementMobileRemainder.IsToggled)
            {
                appointementMobileRemainder.OnColor = _onColor;
                appointementMobileRemainder.ThumbColor = _ThumbColor;
            }

            if (_customerPreferenceDetails != null)
            {
                _customerPreferenceDetails.MobileNotificationAppointmentReminder = appointementMobileRemainder.IsToggled;
            }
        }
        void newletterMobileReminder_PropertyChanged(System.Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (newletterMobileReminder.IsToggled)
            {
                newletterMobileReminder.OnColor = _onColor;
                newletterMobileReminder.ThumbColor = _ThumbColor;
            }

            if (_customerPreferenceDetails != null)
            {
                _customerPreferenceDetails.MobileNotificationNewsletter = newletterMobileReminder.IsToggled;
            }

        }
        void promotionsMobileReminder_PropertyChanged(System.Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (promotionsMobileReminder.IsToggled)
            {
                promotionsMobileReminder.OnColor = _onColor;
                promotionsMobileReminder.ThumbColor = _ThumbColor;
            }
            if (_customerPreferenceDetails != null)
            {
                _customerPreferenceDetails.MobileNotificationSpecialOffers = promotionsMobileReminder.IsToggled;
            }
        }

        void autorespondersMobile_PropertyChanged(System.Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (autorespondersMobile.IsToggled)
            {
                autorespondersMobile.OnColor = _onColor;
                autorespondersMobile.ThumbColor = _ThumbColor;
            }

            if (_customerPreferenceDetails != null)
            {
                // Same inversion as the email autoresponder switch, applied to the mobile
                // unsubscribe flag.
                _customerPreferenceDetails.MobileNotificationUnsubscribeAutoresponder = !autorespondersMobile.IsToggled;
            }
        }


        async void save_Clicked(object sender, EventArgs e)
        {
            bool isSuccess = false;

            // A second tap while a request is pending returns here without showing any message.
            if (_userTapped)
            {
                return;
            }

            try
            {
                // If the preferences have not loaded yet, nothing is sent and no message is shown.
                if (_customerPreferenceDetails != null)
                {

                    _userTapped = true;

                    var _customerPreferenceSaveModel = new CustomerPreferenceSaveModel();
                    _customerPreferenceSaveModel.customerId = _customerId;
                    _customerPreferenceSaveModel.providerId = _providerId;
                    _customerPreferenceSaveModel.requestType = "saveCustomerPreferences";
                    _customerPreferenceSaveModel.apiUsername = _username;
                    _customerPreferenceSaveModel.apiKey = _apiKey;
                    // Each boolean becomes a string flag; true gives "1" and false gives "0".
                    _customerPreferenceSaveModel.emailAppointmentReminder = (_customerPreferenceDetails.EmailAppointmentReminder == true ? "1" : "0");
                    // EmailConfirmation, UnsubscribeAllEmail, TextConfirmation and
                    // UnsubscribeAllText have no switch on this page, so their loaded values are
                    // sent back unchanged.
                    _customerPreferenceSaveModel.emailConfirmation = (_customerPreferenceDetails.EmailConfirmation == true ? "1" : "0");
                    _customerPreferenceSaveModel.emailSpecialOffers = (_customerPreferenceDetails.EmailSpecialOffers == true ? "1" : "0");
                    _customerPreferenceSaveModel.emailNewsletter = (_customerPreferenceDetails.EmailNewsletter == true ? "1" : "0");
                    _customerPreferenceSaveModel.unsubscribeAutoresponder = (_customerPreferenceDetails.UnsubscribeAutoresponder == true ? "1" : "0");
                    _customerPreferenceSaveModel.unsubscribeAllEmail = (_customerPreferenceDetails.UnsubscribeAllEmail == true ? "1" : "0");


                    _customerPreferenceSaveModel.textAppointmentReminder = (_customerPreferenceDetails.TextAppointmentReminder == true ? "1" : "0");
                    _customerPreferenceSaveModel.textConfirmation = (_customerPreferenceDetails.TextConfirmation == true ? "1" : "0");
                    _customerPreferenceSaveModel.unsubscribeAllText = (_customerPreferenceDetails.UnsubscribeAllText == true ? "1" : "0");

                    _customerPreferenceSaveModel.mobileNotificationAppointmentReminder = (_customerPreferenceDetails.MobileNotificationAppointmentReminder == true ? "1" : "0");
                    _customerPreferenceSaveModel.mobileNotificationSpecialOffers = (_customerPreferenceDetails.MobileNotificationSpecialOffers == true ? "1" : "0");
                    _customerPreferenceSaveModel.mobileNotificationNewsletter = (_customerPreferenceDetails.MobileNotificationNewsletter == true ? "1" : "0");
                    _customerPreferenceSaveModel.mobileNotificationUnsubscribeAutoresponder = (_customerPreferenceDetails.MobileNotificationUnsubscribeAutoresponder == true ? "1" : "0");
                    _customerPreferenceSaveModel.emailRatingFeedback = (_customerPreferenceDetails.EmailRatingFeedback == true ? "1" : "0");

                    // The all-mobile unsubscribe flag is set to "1" only when all three mobile
                    // opt-ins are off and the mobile autoresponder switch is off. For example,
                    // with every mobile switch off the flag is "1". If any one is on, the property
                    // is left as the model created it.
                    if (!_customerPreferenceDetails.MobileNotificationAppointmentReminder
                        && !_customerPreferenceDetails.MobileNotificationSpecialOffers
                        && !_customerPreferenceDetails.MobileNotificationNewsletter
                        && _customerPreferenceDetails.MobileNotificationUnsubscribeAutoresponder)
                    {
                        _customerPreferenceSaveModel.unsubscribeAllmobileNotification = "1";
                    }

                    // Newtonsoft uses the save model's property names as the JSON keys, so
                    // renaming a property changes the payload.
                    var json = JsonConvert.SerializeObject(_customerPreferenceSaveModel);


                    var response = await _myAccountBusiness.SaveCustomerPreference(json);
                    // Cleared once the request returns; if the await throws, the catch block
                    // clears it instead.
                    _userTapped = false;

                    // Any non-empty response counts as success, and its content is not inspected.
                    // A null or empty response shows nothing and leaves the page open with
                    // _userTapped already cleared.
                    if (!string.IsNullOrEmpty(response))
                    {
                        isSuccess = true;
                    }

                    if (isSuccess)
                    {
                        var popup = new AlertPopup("A", "Preferences saved successfully.", true, 50, 30);
                        popup.Show();
                        // The confirmation popup is shown and the page is popped without awaiting,
                        // so the pop starts while the popup is displayed.
                        Navigation.PopAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed save shows a message and the page stays open, so the user can save again.
                string message = ex.Message;
                _userTapped = false;
                await DisplayAlert("Error", "Preferences could not be saved. Please try again.", "OK");
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // When MenuPage.isBack is true, back opens a fresh dashboard page on top of the stack
            // instead of leaving this page. Either branch then leaves the flag true.
            if (MenuPage.isBack)
            {
                Navigation.PushAsync(new Dashboard.DashboardNewPage(App.Resolve<IDashboardBusiness>()));
                MenuPage.isBack = true;
            }
            else
            {
                Navigation.PopAsync();
                MenuPage.isBack = true;
            }

            // Returning true marks the back press as handled, so the platform's default back
            // navigation does not also run.
            return true;
        }
    }
}
