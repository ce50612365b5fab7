/*
 * Builds the side drawer menu from values kept in App.Current.Properties and turns each selection
 * into a fresh RootPage whose Detail hosts the chosen page. The constructor reads the session keys
 * once. OnAppearing rebuilds the item list each time the drawer shows. OnMenuItemSelected then
 * creates the target page by reflection from the item's TargetType and args. Exit and Logout ask
 * for confirmation, clear the server cart and remove stored keys before swapping
 * App.Current.MainPage, while Booking may be rerouted depending on provider and stored location.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using BaseXamarinApp.Model;
using BaseXamarinApp.Business;
using BaseXamarinApp.Views.MyAccount;
using BaseXamarinApp.Views.Login;
using BaseXamarinApp.Views.Notification;
using BaseXamarinApp.Views.Dashboard;
using BaseXamarinApp.Views.Appointment;
using BaseXamarinApp.Repository;

namespace BaseXamarinApp.Views.Sidebar
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        /// <summary>
        /// Rebuilt on every loadMenuList call and bound as the ListView's items source, so list
        /// order is drawer order.
        /// </summary>
        IList<MenuItemModel> menuList;
        public NavigationPage NavigationPage { get; private set; }
        public static bool isBack = true;
        public string _username;
        public string _apiKey;
        public string _customerId;
        public string _providerId;
        /// <summary>
        /// Guards the Exit confirmation against re-entry: it is set while the popup is awaited and
        /// reset afterwards or in the catch block, so a second Exit tap during the await returns
        /// early.
        /// </summary>
        bool _userTapped;
        readonly ICartBusiness _cartBusiness;
        AppStylesModel _stylesModel;
        readonly ILoginBusiness _loginBusiness;
        /// <summary>
        /// Reads four session keys with the indexer, so CustomerName, apiKey, customerId and
        /// ProviderId must already be stored, or a KeyNotFoundException is thrown before
        /// InitializeComponent runs. The values are captured once, so later property changes are
        /// not seen by this instance.
        /// </summary>
        public MenuPage()
        {
			_loginBusiness = new LoginBusiness(App.Resolve<DorvevexRepository>(), App.Resolve<CartBusiness>(), null);
			_stylesModel = new AppStylesModel();
            _cartBusiness = App.Resolve<ICartBusiness>();
            _username = App.Current.Properties["CustomerName"].ToString();
            _apiKey = App.Current.Properties["apiKey"].ToString();
            _customerId = App.Current.Properties["customerId"].ToString();
            _providerId = App.Current.Properties["ProviderId"].ToString();
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Rebuilding on every appearance picks up a changed notification count, greeting name
            // or chat flags.
            this.loadMenuList();
        }

        /// <summary>
        /// Any exception here, such as int.Parse failing on a non-numeric NotificationCount, is
        /// caught and dropped, leaving the drawer with its previous items.
        /// </summary>
        internal void loadMenuList()
        {
            try
            {
                int iCount = 0;
                if (App.Current.Properties.ContainsKey("NotificationCount"))
                {
                    // An empty stored count becomes 0; the count only feeds the Notifications
                    // item's IconCount badge.
                    iCount = string.IsNullOrEmpty(App.Current.Properties["NotificationCount"].ToString()) ? 0 : int.Parse(App.Current.Properties["NotificationCount"].ToString());
                }
                if (App.Current.Properties.ContainsKey("CustomerFullName"))
                {
                    menuName.Text = "Hello, " + App.Current.Properties["CustomerFullName"].ToString();
                }
                else
                    menuName.Text = "Hello ";

                menuList = new List<MenuItemModel>()
                            {
                            new MenuItemModel { Title = "Dashboard", Icon = '\ue900'.ToString(), IconCount = 0, TargetType = typeof (DashboardNewPage),  args = new object[] { App.Resolve<IDashboardBusiness>() } },
                            new MenuItemModel { Title = "Booking", Icon = '\ue953'.ToString(), IconCount = 0, TargetType = typeof (FeatureListPage),  args = new object[] { App.Resolve<IFeatureListBusiness>(), App.Resolve<ICartBusiness>(), false } },
                            new MenuItemModel { Title = "My Account", Icon = '\ue901'.ToString(), IconCount = 0, TargetType = typeof (MyAccountPage) }
                            };
                // Talk to us is added only when DisableTalktoUs exists and is not "True"; then
                // CustomerDisableChat, if present, must also differ from "True". Example:
                // DisableTalktoUs "False" and no CustomerDisableChat key adds the item, while no
                // DisableTalktoUs key at all adds nothing. The comparison is case-sensitive on
                // ToString().
                if (App.Current.Properties.ContainsKey("DisableTalktoUs"))
                {
                    if (App.Current.Properties["DisableTalktoUs"].ToString() != "True")
                    {
                        if (App.Current.Properties.ContainsKey("CustomerDisableChat"))
                        {
                            if (App.Current.Properties["CustomerDisableChat"].ToString() != "True")
                                menuList.Add(new MenuItemModel { Title = "Talk to us", Icon = '\ue96d'.ToString(), IconCount = 0, TargetType = typeof(ChatListPage), args = new object[] { App.Resolve<IChatBusiness>(), false } });
                        }
                        else
                            menuList.Add(new MenuItemModel { Title = "Talk to us", Icon = '\ue96d'.ToString(), IconCount = 0, TargetType = typeof(ChatListPage), args = new object[] { App.Resolve<IChatBusiness>(), false } });
                    }
                }
                 // Each args array must match a constructor of its TargetType, because
                 // OnMenuItemSelected hands it to Activator.CreateInstance; null entries are
                 // passed as null arguments.
                 menuList.Add(new MenuItemModel { Title = "Notifications", Icon = '\ue911'.ToString(), IconCount = iCount, TargetType = typeof(ReceiveNotificationPage), args= new object[]{ App.Resolve<IChatBusiness>(), null, false } });

                menuList.Add(new MenuItemModel { Title = "Preferences", Icon = '\ue994'.ToString(), IconCount = 0, TargetType = typeof(PreferencesPage),  args = new object[] { App.Resolve<IMyAccountBusiness>() } });
                menuList.Add(new MenuItemModel { Title = "About App", Icon = '\ue953'.ToString(), IconCount = 0, TargetType = typeof (AboutAppPage) });
                menuList.Add(new MenuItemModel { Title = "Reset PIN", Icon = '\ue98d'.ToString(), IconCount = 0, TargetType = typeof (ResetPinPage) });
                menuList.Add(new MenuItemModel { Title = "Exit", Icon= '\uea14'.ToString(), IconCount = 0, TargetType = typeof(PinPage), args = new object[] { App.Resolve<ILoginBusiness>(), App.Resolve<IFeatureListBusiness>(), null, null, App.Resolve<IMyAccountBusiness>() } });
                menuList.Add(new MenuItemModel { Title = "Logout", Icon= '\ue90e'.ToString(), IconCount = 0, TargetType = typeof (LoginPage), args = new object[] { App.Resolve<ILoginBusiness>() }  });
                
                // ItemsSource is cleared and then set to the new list inside a call posted to the
                // main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    navigationDrawerList.ItemsSource = null;
                    navigationDrawerList.ItemsSource = menuList;
                });    
            }
            catch (Exception ex)
            {
                var s = ex.Message;
            }
        }
        /// <summary>
        /// Every selection builds a new MenuPage and RootPage and replaces App.Current.MainPage,
        /// discarding the previous navigation stack. Branches are chosen by comparing the item's
        /// Title string.
        /// </summary>
        async void OnMenuItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                // Clearing SelectedItem below raises this event again with a null item; this
                // return ends that second call.
                if (e.SelectedItem == null)
                {
                    return;
                }
                var item = (MenuItemModel) e.SelectedItem;
                Type page = item.TargetType;
                // Created before any keys are removed, so its constructor still finds the session
                // values; App.menuPage is pointed at this new instance.
                var root = new MenuPage();
                App.menuPage = root;
                RootPage rootPage = new RootPage();
                rootPage.Master = root;
                // Clearing the selection lets the same item be chosen again later.
                navigationDrawerList.SelectedItem = null;
                if (item.Title == "Exit")
                {
                    if (_userTapped)
                        return;
                    _userTapped = true;
                    var confirm = await new BaseXamarinApp.Views.PopUp.ConfirmPopup("Confirm", "Do you really want to exit?", "OK", "Cancel").Show();
                    if (confirm == true)
                    {
                        // UserLoggedIn is removed and saved before the cart call, so that removal
                        // persists even if the cart deletion then throws.
                        App.Current.Properties.Remove("UserLoggedIn");
                        await Xamarin.Forms.Application.Current.SavePropertiesAsync();
                        // The cart is cleared on the server before navigating, so a failure here
                        // aborts the exit and is reported to the user.
                        await _cartBusiness.DeleteAllCartItems(_username, _apiKey, "&customerId=" + _customerId);
                        // For Exit the target is built with five arguments, two of them null.
                        rootPage.Detail = new NavigationPage((Page)Activator.CreateInstance(page, item.args));
                        rootPage.IsPresented = false;//close side menu
                        // Disabling the gesture keeps the drawer from being swiped open over the
                        // target page.
                        rootPage.IsGestureEnabled = false;
                        App.Current.MainPage = (Page)rootPage;
                    }
                    else
                    {
                        ((ListView)sender).SelectedItem = null;
                    }
                    // Reached on both the confirm and the cancel path, re-arming the guard.
                    _userTapped = false;
                    return;
                }
                if (item.Title == "Logout")
                {
                    var confirm = await new BaseXamarinApp.Views.PopUp.ConfirmPopup("Confirm", "Are you sure do you want logout from the app?\n     You must recreate your PIN in login.", "OK", "Cancel").Show();
                    if (confirm == true)
                    {
                        // The cart is deleted before any key is removed; if it throws, the catch
                        // shows the message and every session key stays in place.
                        await _cartBusiness.DeleteAllCartItems(_username, _apiKey, "&customerId=" + _customerId);
                        rootPage.Detail = new NavigationPage((Page)Activator.CreateInstance(page, item.args));
                        rootPage.IsPresented = false;//close sideMenu
                        rootPage.IsGestureEnabled = false;
                        App.Current.MainPage = (Page)rootPage;
                        // Keys are removed after MainPage is swapped. The two location keys are
                        // checked with ContainsKey first, while the others are removed directly.
                        App.Current.Properties.Remove("apiKey");
                        App.Current.Properties.Remove("CustomerName");
                        App.Current.Properties.Remove("customerId");
                        App.Current.Properties.Remove("CustomerFullName");
                        App.Current.Properties.Remove("Pin");
                        App.Current.Properties.Remove("UserLoggedIn");
                        if (App.Current.Properties.ContainsKey("SelectedLocationId"))
                        {
                            App.Current.Properties.Remove("SelectedLocationId");
                        }
                        if (App.Current.Properties.ContainsKey("SelectedLocationName"))
                        {
                            App.Current.Properties.Remove("SelectedLocationName");
                        }
                        // Saving makes the removals survive an app restart.
                        await Xamarin.Forms.Application.Current.SavePropertiesAsync();
                    }
                    else
                    {
                        ((ListView)sender).SelectedItem = null;
                    }
                    return;
                }
                if (item.Title == "Booking")
                {
                    // For this one provider id, Booking goes to the appointment list when a
                    // SelectedLocationId is stored, otherwise to location selection; other
                    // providers keep FeatureListPage. TargetType and args are overwritten on the
                    // item itself, which is why item.TargetType is read below instead of the
                    // earlier page variable.
                    if (_providerId == "2669")
                    {
                        if (App.Current.Properties.ContainsKey("SelectedLocationId"))
                        {
                            item.TargetType = typeof(AppointmentListPage);
                            item.args = new object[] { App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>() };
                        }
                        else
                        {
                            item.TargetType = typeof(SelectOrChangeLocationPage);
                            item.args = new object[] { App.Resolve<IAddressBusiness>(), false };
                        }
                    }

                    rootPage.Detail = new NavigationPage((Page)Activator.CreateInstance(item.TargetType, item.args));
                    rootPage.IsPresented = false;//close sideMenu
                    App.Current.MainPage = (Page)rootPage;
                    return;
                }
                // Default path for the remaining items; unlike Exit and Logout, the drawer gesture
                // stays enabled.
                rootPage.Detail = new NavigationPage((Page)Activator.CreateInstance(page, item.args));
                rootPage.IsPresented = false;//close sideMenu
                App.Current.MainPage = (Page)rootPage;
            }
            catch (Exception ex)
            {
                // Resetting the guard lets Exit be tried again after a failure, and the message is
                // shown in an alert.
                var s = ex.Message;
                _userTapped = false;
                await DisplayAlert("Error", s, "OK");
            }
        }

        /// <summary>
        /// Does nothing when no PrivacyPolicy key is stored; otherwise the stored text is shown in
        /// a popup titled Privacy Policy.
        /// </summary>
        async void TapGestureRecognizerPrivacy_Tapped(object sender, System.EventArgs e)
        {
            if (App.Current.Properties.ContainsKey("PrivacyPolicy"))
            {
                await new BaseXamarinApp.Views.PopUp.TermsofServicePopup(App.Current.Properties["PrivacyPolicy"].ToString(), "Privacy Policy").Show();
            }
        }

        /// <summary>
        /// Same as the privacy handler, using the TermsofService key and a Terms of Service title.
        /// </summary>
        async void TapGestureRecognizerTerms_Tapped(object sender, System.EventArgs e)
        {
            if (App.Current.Properties.ContainsKey("TermsofService"))
            {
                await new BaseXamarinApp.Views.PopUp.TermsofServicePopup(App.Current.Properties["TermsofService"].ToString(), "Terms of Service").Show();
            }
        }
    }
}
