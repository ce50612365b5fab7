/*
 * Runs a two-row, four-box PIN setup screen: focus moves forward as each box is filled and back
 * when a box is cleared or backspaced, and each change rebuilds the Pin or CnfPin string. While
 * the page is being built, GetModules runs without being awaited and copies title-cased module
 * names into Application.Current.Properties. When OK is pressed, all eight boxes must be non-empty
 * and the two strings must be equal. On a match, the PIN and a logged-in flag are saved and the
 * main page is replaced by a master-detail root with the dashboard. On a mismatch, every box is
 * cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using BaseXamarinApp.Business;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ImageCircle.Forms.Plugin.Abstractions;
using BaseXamarinApp.Repository;
using BaseXamarinApp.Views.Sidebar;
using System.Net.Http;
using System.Globalization;

namespace BaseXamarinApp.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmPinPage : ContentPage
    {
        /// <summary>
        /// Module-list service passed in through the constructor, used only by GetModules.
        /// </summary>
        private readonly IFeatureListBusiness _featureListBusiness;

        /// <summary>
        /// Set only after a successful PIN match, where it wraps the dashboard page and becomes the
        /// root page's Detail.
        /// </summary>
        public NavigationPage NavigationPage { get; private set; }
        public Func<IList<char>, bool> ValidatorFunc { get; }

        /// <summary>
        /// Digits of the first row, joined in box order. GetValue and SetValue make it a bindable
        /// property.
        /// </summary>
        public string Pin
        {
            get { return (string)GetValue(PinProperty); }
            set { SetValue(PinProperty, value); }
        }

        /// <summary>
        /// Digits of the confirmation row, built the same way as Pin from pinCnfOne to pinCnfFour.
        /// </summary>
        public string CnfPin
        {
            get { return (string)GetValue(PincnfProperty); }
            set { SetValue(PincnfProperty, value); }
        }

        /// <summary>
        /// Both PIN strings start empty so the comparison in BtnOK_Clicked never sees null. Text
        /// handlers are wired for all eight boxes, but backspace handlers only for boxes two to
        /// four of each row, since the first box has nothing before it.
        /// </summary>
        public ConfirmPinPage(IFeatureListBusiness featureListBusiness)
        {
            _featureListBusiness = featureListBusiness;
            InitializeComponent();
            Pin = string.Empty;
            CnfPin = string.Empty;

            // The background image is set only when a source was stored earlier under this key.
            // Otherwise the XAML default stays.
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }

            pinOne.TextChanged += PinOne_TextChanged;
            pinTwo.TextChanged += PinTwo_TextChanged;
            pinThree.TextChanged += PinThree_TextChanged;
            pinFour.TextChanged += PinFour_TextChanged;
            pinCnfOne.TextChanged += PinCnfOne_TextChanged;
            pinCnfTwo.TextChanged += PinCnfTwo_TextChanged;
            pinCnfThree.TextChanged += PinCnfThree_TextChanged;
            pinCnfFour.TextChanged += PinCnfFour_TextChanged;
            BtnOK.Clicked += BtnOK_Clicked;

            pinTwo.OnBackspace += PinTwo_OnBackspace;
            pinThree.OnBackspace += PinThree_OnBackspace;
            pinFour.OnBackspace += PinFour_OnBackspace;
            pinCnfTwo.OnBackspace += PinCnfTwo_OnBackspace;
            pinCnfThree.OnBackspace += PinCnfThree_OnBackspace;
            pinCnfFour.OnBackspace += PinCnfFour_OnBackspace;

            // Not awaited, so the constructor returns before the module names arrive.
            GetModules();
        }

        /// <summary>
        /// Waits 600 ms, then puts focus in the first PIN box. Because the method is async void,
        /// the framework does not wait for this delay.
        /// </summary>
        protected override async void OnAppearing()
        {
            await Task.Delay(600);
            pinOne.Focus();
        }

        /// <summary>
        /// Fetches the module list for the stored customer name and API key. The Properties indexer
        /// throws if either key is missing, and the catch below swallows that error.
        /// </summary>
        async void GetModules()
        {
            try
            {
            var items = await _featureListBusiness.GetModulesList(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), "");
            // A fixed en-US TextInfo gives the same title-casing on every device culture. For
            // example, "gift card" becomes "Gift Card", while an all-capitals word is left as it
            // is.
            var myTI = new CultureInfo("en-US", false).TextInfo;

            // Type is matched case-insensitively through ToLower. Only the first matching item's
            // SingularName is stored. A type missing from the list leaves any earlier value in
            // Properties unchanged.
            if (items.Where(t => t.Type.ToLower() == "appointment").Any())
            {
                App.Current.Properties["AppointmentName"] = myTI.ToTitleCase(items.Where(t => t.Type.ToLower() == "appointment").FirstOrDefault().SingularName);
            }
            if (items.Where(t => t.Type.ToLower() == "class").Any())
            {
                App.Current.Properties["ClassName"] = myTI.ToTitleCase(items.Where(t => t.Type.ToLower() == "class").FirstOrDefault().SingularName);
            }
            if (items.Where(t => t.Type.ToLower() == "product").Any())
            {
                App.Current.Properties["ProductName"] = myTI.ToTitleCase(items.Where(t => t.Type.ToLower() == "product").FirstOrDefault().SingularName);
            }
            if (items.Where(t => t.Type.ToLower() == "package").Any())
            {
                App.Current.Properties["PackageName"] = myTI.ToTitleCase(items.Where(t => t.Type.ToLower() == "package").FirstOrDefault().SingularName);
            }
            if (items.Where(t => t.Type.ToLower() == "membership").Any())
            {
                App.Current.Properties["MembershipName"] = myTI.ToTitleCase(items.Where(t => t.Type.ToLower() == "membership").FirstOrDefault().SingularName);
            }
            if (items.Where(t => t.Type.ToLower() == "giftcard").Any())
            {
                App.Current.Properties["GiftcardName"] = myTI.ToTitleCase(items.Where(t => t.Type.ToLower() == "giftcard").FirstOrDefault().SingularName);
            }
            }
            catch (Exception ex)
            {
                // Any failure from the service call or the property lookups ends here, and the
                // message is discarded, so the page stays usable without module names.
                string err = ex.Message;
            }
        }
        /// <summary>
        /// Backspace in box two moves focus back to box one. The other backspace handlers follow
        /// the same one-step-back pattern in each row.
        /// </summary>
        void PinTwo_OnBackspace(object sender, EventArgs e)
        {
            try
            {
                pinOne.Focus();
            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }
        }

        void PinThree_OnBackspace(object sender, EventArgs e)
        {
            try
            {
                pinTwo.Focus();
            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }
        }

        void PinFour_OnBackspace(object sender, EventArgs e)
        {
            try
            {
                pinThree.Focus();
            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }
        }

        void PinCnfTwo_OnBackspace(object sender, EventArgs e)
        {
            try
            {
                pinCnfOne.Focus();
            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }
        }

        void PinCnfThree_OnBackspace(object sender, EventArgs e)
        {
            try
            {
                pinCnfTwo.Focus();
            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }
        }

        void PinCnfFour_OnBackspace(object sender, EventArgs e)
        {
            try
            {
                pinCnfThree.Focus();
            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }
        }
        /// <summary>
        /// Checks only that each of the eight boxes holds some text. It does not check the
        /// characters or compare the rows; BtnOK_Clicked does the comparison.
        /// </summary>
        bool Validate()
        {
            var flag = true;
            if (pinOne.Text == null || pinOne.Text == "")
                flag = false;
            if (pinTwo.Text == null || pinTwo.Text == "")
                flag = false;
            if (pinThree.Text == null || pinThree.Text == "")
                flag = false;
            if (pinFour.Text == null || pinFour.Text == "")
                flag = false;

            if (pinCnfOne.Text == null || pinCnfOne.Text == "")
                flag = false;
            if (pinCnfTwo.Text == null || pinCnfTwo.Text == "")
                flag = false;
            if (pinCnfThree.Text == null || pinCnfThree.Text == "")
                flag = false;
            if (pinCnfFour.Text == null || pinCnfFour.Text == "")
                flag = false;

            return flag;
        }
        /// <summary>
        /// The last box of the first row. When it is filled, Pin is rebuilt and focus jumps
        /// straight to the first confirmation box, so the pinFour.Focus() just before it is
        /// replaced at once. When it is cleared, focus goes back to box three and Pin is not
        /// rebuilt here.
        /// </summary>
        void PinFour_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (pinFour.Text.Length > 0)
                {
                    pinFour.Focus();
                    // Concatenating a null Text adds nothing. For example, "1" + "2" + null + null
                    // gives "12", so Pin can be shorter than four characters.
                    Pin = pinOne.Text + pinTwo.Text + pinThree.Text + pinFour.Text;
                    pinCnfOne.Focus();
                }
                else
                {
                    pinThree.Focus();
                }
            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }
        }
        /// <summary>
        /// Filled moves forward to box four; cleared moves back to box two. Pin is rebuilt in both
        /// cases.
        /// </summary>
        void PinThree_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (pinThree.Text.Length > 0)
                {
                    pinFour.Focus();
                }
                else
                {
                    pinTwo.Focus();
                }
                Pin = pinOne.Text + pinTwo.Text + pinThree.Text + pinFour.Text;
            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }
        }

        void PinTwo_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (pinTwo.Text.Length > 0)
                {
                    pinThree.Focus();
                }
                else
                {
                    pinOne.Focus();
                }
                Pin = pinOne.Text + pinTwo.Text + pinThree.Text + pinFour.Text;
            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }
        }

        /// <summary>
        /// Has no backward branch, since box one is the first box. If Text is null when the event
        /// fires, reading Length throws and the catch swallows it.
        /// </summary>
        void PinOne_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (pinOne.Text.Length > 0)
                {
                    pinTwo.Focus();
                }
                Pin = pinOne.Text + pinTwo.Text + pinThree.Text + pinFour.Text;
            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }
        }

        /// <summary>
        /// Same forward step as PinOne_TextChanged, but for the confirmation row, and it rebuilds
        /// CnfPin instead of Pin.
        /// </summary>
        void PinCnfOne_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (pinCnfOne.Text.Length > 0)
                {
                    pinCnfTwo.Focus();
                }
                CnfPin = pinCnfOne.Text + pinCnfTwo.Text + pinCnfThree.Text + pinCnfFour.Text;
            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }
        }

        void PinCnfTwo_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (pinCnfTwo.Text.Length > 0)
                {
                    pinCnfThree.Focus();
                }
                else
                {
                    pinCnfOne.Focus();
                }
                CnfPin = pinCnfOne.Text + pinCnfTwo.Text + pinCnfThree.Text + pinCnfFour.Text;
            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }
        }

        void PinCnfThree_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (pinCnfThree.Text.Length > 0)
                {
                    pinCnfFour.Focus();
                }
                else
                {
                    pinCnfTwo.Focus();
                }
                CnfPin = pinCnfOne.Text + pinCnfTwo.Text + pinCnfThree.Text + pinCnfFour.Text;
            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }
        }

        /// <summary>
        /// When the last confirmation box is filled, focus goes to pinCnfFive. pinCnfFive_Focused
        /// then passes focus on to the OK button.
        /// </summary>
        void PinCnfFour_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (pinCnfFour.Text.Length > 0)
                {
                    pinCnfFive.Focus();
                    CnfPin = pinCnfOne.Text + pinCnfTwo.Text + pinCnfThree.Text + pinCnfFour.Text;
                }
                else
                {
                    pinCnfThree.Focus();
                }
            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }
        }

        /// <summary>
        /// The loader is shown first, because the alerts and the properties save are awaited and
        /// can take time.
        /// </summary>
        async void BtnOK_Clicked(object sender, EventArgs e)
        {
            try
            {
                confrimPinLoader.IsVisible = true;
                confrimPinLoader.IsRunning = true;
                if (Validate())
                {
                    // An exact, case-sensitive string comparison. For example, "1234" against
                    // "1243" takes the mismatch branch.
                    if (Pin.ToString() == CnfPin.ToString())
                    {
                        // The PIN and the logged-in flag are persisted with SavePropertiesAsync
                        // before navigating, so they are stored before this page is replaced.
                        App.Current.Properties["Pin"] = Pin.ToString();
                        App.Current.Properties["UserLoggedIn"] = "True";
                        await App.Current.SavePropertiesAsync();

                        // App.menuPage keeps a reference to the same menu instance that becomes
                        // the root page's Master.
                        var menuPage = new MenuPage();
                        App.menuPage = menuPage;
                        NavigationPage = new NavigationPage(new BaseXamarinApp.Views.Dashboard.DashboardNewPage(App.Resolve<IDashboardBusiness>()));

                        var mainPage = new RootPage();
                        mainPage.Master = menuPage;
                        mainPage.Detail = NavigationPage;

                        // Replacing MainPage swaps out the whole login stack rather than pushing a
                        // page onto it.
                        App.Current.MainPage = mainPage;
                    }
                    else
                    {
                        await this.DisplayAlert("Error", "Confirm pin doesn't matches the set pin", "OK");
                        // Each assignment fires that box's TextChanged handler, which moves focus
                        // backward and rebuilds Pin or CnfPin. The final pinOne.Focus() therefore
                        // sets where the cursor ends up after all eight boxes are cleared.
                        pinOne.Text = "";
                        pinTwo.Text = "";
                        pinThree.Text = "";
                        pinFour.Text = "";

                        pinCnfOne.Text = "";
                        pinCnfTwo.Text = "";
                        pinCnfThree.Text = "";
                        pinCnfFour.Text = "";
                        pinOne.Focus();
                    }
                }
                else
                {
                    // Reached when any of the eight boxes is empty. The entered digits are kept.
                    await this.DisplayAlert("Error", "Wrong pin..", "OK");
                }
                // These lines run after every branch above, unless an exception jumps to the
                // catch.
                confrimPinLoader.IsVisible = false;
                confrimPinLoader.IsRunning = false;
            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }
        }

        /// <summary>
        /// Passes focus straight on to BtnOK, so pinCnfFive never keeps focus after
        /// PinCnfFour_TextChanged moves it there.
        /// </summary>
        void pinCnfFive_Focused(object sender, FocusEventArgs e)
        {
            BtnOK.Focus();
        }
    }
}
