/*
 * Shows the account menu page and sends the user to the matching sub-page when a row is tapped.
 * The constructor applies a stored background image and hides the back arrow. OnAppearing rebuilds
 * the row list from values held in Application.Current.Properties. The tap handler reads the
 * tapped row's Type string and pushes the page for it, resolving that page's dependencies through
 * App.Resolve at tap time. A row only navigates if its Type, lowercased, matches a case in the
 * handler's switch.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.MyAccount;
using BaseXamarinApp.Views.Sidebar;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyAccountPage : ContentPage
    {
        public MyAccountPage()
        {
            InitializeComponent();
            // Hides the navigation bar's back arrow, so hardware or system back presses go through
            // OnBackButtonPressed below.
            NavigationPage.SetHasBackButton(this, false);          
            // The key check guards the indexer, which throws for a missing key; with no stored
            // value the image keeps whatever source the XAML gave it.
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                this.bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
            // Clears the static isBack flag on MenuPage each time a new instance of this page is
            // built.
            MenuPage.isBack = false;

        }

        /// <summary>
        /// Runs every time the page becomes visible, not only once, so the rows and the
        /// notification badge reflect current Properties values after returning from a sub-page.
        /// </summary>
        protected override void OnAppearing()
        {
            int notifiCnt = 0;
            if (Application.Current.Properties.ContainsKey("NotificationCount"))
            {
                // The count is stored as text: a missing key or empty string gives 0, and "3"
                // parses to 3.
                notifiCnt = string.IsNullOrEmpty(Application.Current.Properties["NotificationCount"].ToString()) ? 0
                    : int.Parse(Application.Current.Properties["NotificationCount"].ToString());
            }

            // The order of the Add calls below is the order the rows are displayed in.
            var listItems = new List<MyAccountModel>();
            // Each row's Type is the key the tap handler switches on; IconCount is 0 for every row
            // except Notifications.
            listItems.Add(new MyAccountModel() { Name = "My Profile", Type = "profile", Icon = char.ConvertFromUtf32(0xe923), IconCount = 0, IconFamilyType = 0 });
            listItems.Add(new MyAccountModel() { Name = "Manage Address", Type = "address", Icon = char.ConvertFromUtf32(0xe904), IconCount = 0, IconFamilyType = 0 });
            listItems.Add(new MyAccountModel() { Name = "Reset Password", Type = "resetpwd", Icon = char.ConvertFromUtf32(0xe91d), IconCount = 0, IconFamilyType = 2 });
            listItems.Add(new MyAccountModel() { Name = "My Family", Type = "family", Icon = char.ConvertFromUtf32(0xe91c), IconCount = 0, IconFamilyType = 2 });
            listItems.Add(new MyAccountModel() { Name = "Manage Payment Options", Type = "payment", Icon = char.ConvertFromUtf32(0xe92f), IconCount = 0, IconFamilyType = 1 });
            listItems.Add(new MyAccountModel() { Name = "My Purchases", Type = "purchasenew", Icon = char.ConvertFromUtf32(0xe910), IconCount = 0, IconFamilyType = 1 });
            listItems.Add(new MyAccountModel() { Name = "My Billings", Type = "billing", Icon = char.ConvertFromUtf32(0xe91f), IconCount = 0, IconFamilyType = 1 });
            // The chat row is added only when both keys exist and both hold exactly "False"; the
            // comparison is case-sensitive, so "false", "True" or a missing key all leave the row
            // out.
            if (Application.Current.Properties.ContainsKey("DisableTalktoUs") && Application.Current.Properties.ContainsKey("CustomerDisableChat") && Application.Current.Properties["DisableTalktoUs"].ToString() == "False" && Application.Current.Properties["CustomerDisableChat"].ToString() == "False")
            {
                listItems.Add(new MyAccountModel() { Name = "Talk to us", Type = "chat", Icon = char.ConvertFromUtf32(0xe91a), IconCount = 0, IconFamilyType = 0 });
            }
            listItems.Add(new MyAccountModel() { Name = "Forms/Agreements", Type = "forms", Icon = char.ConvertFromUtf32(0xe926), IconCount = 0, IconFamilyType = 1 });
            // Only this row passes the parsed notifiCnt as its IconCount.
            listItems.Add(new MyAccountModel() { Name = "Notifications", Type = "notification", Icon = char.ConvertFromUtf32(0xe91b), IconCount = notifiCnt, IconFamilyType = 0 });
            // This row is added only when ProviderId, read as a string, equals "2129".
            if (Application.Current.Properties["ProviderId"].ToString() == "2129")
            {
                listItems.Add(new MyAccountModel() { Name = "Crestwood Loyalty", Type = "loyalty", Icon = char.ConvertFromUtf32(0xe91F), IconCount = 0, IconFamilyType = 0 });
            }
            listItems.Add(new MyAccountModel() { Name = "Preferences", Type = "preference", Icon = char.ConvertFromUtf32(0xe994), IconCount = 0, IconFamilyType = 0 });

            // Assigning a fresh list replaces the rows from any earlier appearance instead of
            // adding to them.
            MyAcountList.ItemsSource = listItems;
        }

        /// <summary>
        /// Raised by the tap gesture on a row; sender is cast to StackLayout, and its
        /// BindingContext is taken to be that row's MyAccountModel.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

            try
            {
                // Type is lowercased before matching, so "PurchaseNew" would still match
                // "purchasenew"; a Type with no matching case falls through and nothing happens.
                switch ((((StackLayout)sender).BindingContext as MyAccountModel).Type.ToLower())
                {
                    case "hours":
                        await Navigation.PushAsync(new Dashboard.ContactandHoursPage(App.Resolve<IAddressBusiness>(), true, true));
                        break;
                    case "profile":
                        await Navigation.PushAsync(new ProfilePage(App.Resolve<IMyAccountBusiness>()));
                        break;
                    case "address":
                        await Navigation.PushAsync(new ManageAddressPage(App.Resolve<IAddressBusiness>()));
                        break;
                    case "resetpwd":
                        await Navigation.PushAsync(new ResetPasswordPage(App.Resolve<IMyAccountBusiness>()));
                        break;
                    case "resetpin":
                        await Navigation.PushAsync(new ResetPinPage());
                        break;
                    case "family":
                        await Navigation.PushAsync(new FamilyDetailsPage(App.Resolve<IFamilyMembersBusiness>()));
                        break;
                    case "payment":
                        await Navigation.PushAsync(new ManageCreditCardPage(App.Resolve<IPaymentBusiness>()));
                        break;
                    case "purchase":
                        await Navigation.PushAsync(new MyPurchasesPage(App.Resolve<IFeatureListBusiness>(), App.Resolve<IMyAccountBusiness>()));
                        break;
                    case "dashboard":
                        await Navigation.PushAsync(new BaseXamarinApp.Views.Dashboard.DashboardPage(App.Resolve<IDashboardBusiness>()));
                        break;
                    case "purchasenew":
                        // Passes false for showPreviousList into MyPurchaseNewPage.
                        bool showPreviousList = false;
                        await Navigation.PushAsync(new MyPurchaseNewPage(App.Resolve<IFeatureListBusiness>(), App.Resolve<IMyAccountBusiness>(), showPreviousList));
                        break;
                    case "billing":
                        await Navigation.PushAsync(new MyBillingPage());
                        break;
                    case "review":
                        await Navigation.PushAsync(new MyProfilePage(App.Resolve<IMyAccountBusiness>()));
                        break;
                    case "notification":
                        // Opens the notification page with null and false as its second and third
                        // arguments.
                        await Navigation.PushAsync(new Notification.ReceiveNotificationPage(App.Resolve<IChatBusiness>(), null, false));
                        break;
                    case "chat":
                        await Navigation.PushAsync(new BaseXamarinApp.Views.Notification.ChatListPage(App.Resolve<IChatBusiness>(), true));
                        break;
                    case "forms":
                        await Navigation.PushAsync(new CustomerFromsNotesPage(App.Resolve<IMyAccountBusiness>()));
                        break;
                    case "preference":
                        await Navigation.PushAsync(new PreferencesPage(App.Resolve<IMyAccountBusiness>()));
                        break;
                    case "loyalty":
                        await Navigation.PushAsync(new LoyaltyPage(App.Resolve<IMyAccountBusiness>()));
                        break;
                }
            }
            catch (Exception ex)
            {

                // A failed cast, a null model or a navigation error is only written to debug
                // output; the user gets no message and stays on this page.
                Debug.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Returning true marks the back press as handled, which stops the default back behaviour;
        /// the page is popped by the PopAsync call instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PopAsync();
            return true;
        }
    }
}
