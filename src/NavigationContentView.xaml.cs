/*
 * A navigation bar view with cart, bell, home and booking icons, a cart badge, a notification
 * badge and a cart-session countdown. Each constructor copies the customer's login values from
 * Application.Current.Properties, chooses which icons show, and calls GetCount. GetCount fills
 * both badges and then does one of three things: it starts the shared countdown, mirrors one
 * already running, or tears it down when the cart is empty or timing is off. The countdown and
 * string flags such as IsCountDownTimerStart, ZeroSeconds and CartTimerPopup live in application
 * properties, so every bar built from this class sees the same timer. The bar whose GetCount found
 * IsCountDownTimerStart set to "True" and no stored timer warns at 60 seconds; at zero it deletes
 * all cart items and moves the user off checkout pages.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Common;
using BaseXamarinApp.Model;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using SQLite;
using System;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BaseXamarinApp.Views.PopUp;

namespace BaseXamarinApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavigationContentView : ContentView
    {
        #region Constructors

        private readonly SQLiteAsyncConnection _connection = DependencyService.Get<ISQLiteDB>().GetConnection();
        private readonly ICartBusiness _cartBusiness;
        /// <summary>
        /// Login values copied from application properties by the constructors. The indexer throws
        /// when a key is missing, so these keys must be stored before any bar is built. Together
        /// they form the arguments of every cart service call.
        /// </summary>
        public string _username;
        public string _apiKey;
        public string _customerId;

        /// <summary>
        /// Only the first two constructors set this; the other overloads leave it null. The methods
        /// below read ProviderId from the properties directly.
        /// </summary>
        public string _providerId;

            /// <summary>
            /// The countdown this bar shows. It is replaced by the instance stored under
            /// CartCountdownTimer whenever one is found, so several bars can hold the same object.
            /// </summary>
            CountDownTimer _timer;
        /// <summary>
        /// Last count returned by the cart service. The timer callbacks read it to decide on
        /// warning and expiry, and only GetCount assigns it.
        /// </summary>
        int _cartCount;
        /// <summary>
        /// Holds the token that the timer loops check each second. To stop them, the code swaps in
        /// a fresh source with Interlocked.Exchange and cancels the old one. Each loop captured the
        /// old source, so it stops, while a later GetCount on this bar gets an uncancelled source.
        /// </summary>
        private CancellationTokenSource _TimerNavbarCancellationTokenSource;
        /// <summary>
        /// True only when an overload showed the booking icon. The booking tap then asks before
        /// leaving the current transaction.
        /// </summary>
        private bool _showCancelTransactionPopup;
        /// <summary>
        /// Default bar: the booking icon is hidden, and the cart and bell keep the visibility the
        /// XAML gives them.
        /// </summary>
        public NavigationContentView()
        {
            _cartBusiness = App.Resolve<ICartBusiness>();
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            _TimerNavbarCancellationTokenSource = new CancellationTokenSource();
            _cartCount = 0;
            // Runs before the logo and icon frames are touched, since those elements come from the
            // XAML.
            InitializeComponent();

            // A saved logo is applied only when the XAML image has no source yet. The stored
            // string is converted to an image source implicitly.
            if (Application.Current.Properties.ContainsKey("logoImageSource") && logoImage.Source.IsEmpty)
            {
                logoImage.Source = Application.Current.Properties["logoImageSource"].ToString();
            }

            bookingStack.IsVisible = false;

            // Every constructor ends here, after the visual elements exist, because GetCount
            // writes to the badge labels and the timer frame.
            GetCount();
               
        }

        /// <summary>
        /// Same as the default bar, with the bell shown or hidden by hideBell.
        /// </summary>
        public NavigationContentView(bool hideBell)
        {
            _cartBusiness = App.Resolve<ICartBusiness>();
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            _TimerNavbarCancellationTokenSource = new CancellationTokenSource();
            _cartCount = 0;
            InitializeComponent();

            if (Application.Current.Properties.ContainsKey("logoImageSource") && logoImage.Source.IsEmpty)
            {
                logoImage.Source = Application.Current.Properties["logoImageSource"].ToString();
            }

            bookingStack.IsVisible = false;
            if (hideBell)
            {
                bellStack.IsVisible = false;
            }
            else 
            {
                bellStack.IsVisible = true;
            }

            GetCount();
        }

        /// <summary>
        /// Overload that sets cart and booking visibility. Showing the booking icon also turns on
        /// the cancel-transaction prompt.
        /// </summary>
        public NavigationContentView(bool hideCart, bool hideBooking, bool hideHome)
        {
            _cartBusiness = App.Resolve<ICartBusiness>();
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _TimerNavbarCancellationTokenSource = new CancellationTokenSource();
            _cartCount = 0;
            InitializeComponent();

            if (Application.Current.Properties.ContainsKey("logoImageSource") && logoImage.Source.IsEmpty)
            {
                logoImage.Source = Application.Current.Properties["logoImageSource"].ToString();
            }

            if (hideCart)
            { cartStack.IsVisible = false; }
            else 
            { cartStack.IsVisible = true; }
            
            if (hideBooking)
            {
                bookingStack.IsVisible = false;
            }
            else
            {
                bookingStack.IsVisible = true;
                _showCancelTransactionPopup = true;
            }
            GetCount();
        }

        /// <summary>
        /// Like the three-argument overload, with the bell visibility set as well.
        /// </summary>
        public NavigationContentView(bool hideCart, bool hideBooking, bool hideHome, bool hideBell)
        {
            _cartBusiness = App.Resolve<ICartBusiness>();
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _TimerNavbarCancellationTokenSource = new CancellationTokenSource();
            _cartCount = 0;
            InitializeComponent();

            if (Application.Current.Properties.ContainsKey("logoImageSource") && logoImage.Source.IsEmpty)
            {
                logoImage.Source = Application.Current.Properties["logoImageSource"].ToString();
            }

            if (hideCart)
            { cartStack.IsVisible = false; }
            else
            { cartStack.IsVisible = true; }

            if (hideBell)
            { bellStack.IsVisible = false; }
            else
            { bellStack.IsVisible = true; }


            if (hideBooking)
            {
                bookingStack.IsVisible = false;
            }
            else
            {
                bookingStack.IsVisible = true;
                _showCancelTransactionPopup = true;
            }
            

            GetCount();
        }
        #endregion
        /// <summary>
        /// async void, so constructors return before the cart count arrives, and an exception
        /// raised after the await cannot be caught by the caller.
        /// </summary>
        public async void GetCount()
        {
            var count3 = 0;
            // Badge value comes from NotificationCount. A missing key or an empty string gives 0
            // and a blank badge, while "5" shows "5". A non-numeric value makes int.Parse throw.
            if (Application.Current.Properties.ContainsKey("NotificationCount"))
            {
                count3 = string.IsNullOrEmpty(Application.Current.Properties["NotificationCount"].ToString()) ? 0 : int.Parse(Application.Current.Properties["NotificationCount"].ToString());
            }
            bellCount.Text = count3 > 0 ? count3.ToString() : "";

            // The customer id is passed as a ready-made query fragment, for example
            // "&customerId=42".
            _cartCount = await _cartBusiness.GetCartCount(_username,_apiKey,"&customerId="+_customerId);
            // A count of 0 keeps the current label text. Only the expiry path and ClearCartCount
            // set it to empty.
            cart.Text = _cartCount > 0 ? _cartCount.ToString() : cart.Text;

            // Timing applies only with items in the cart and IsCartTimerON stored as "True". Flags
            // here are compared as strings, so a stored bool true also matches through ToString.
            if (_cartCount > 0 && Application.Current.Properties.ContainsKey("IsCartTimerON") && Application.Current.Properties["IsCartTimerON"].ToString() == "True")
            {
                if(Application.Current.Properties.ContainsKey("IsCountDownTimerStart"))
                {
                    // Captured now, so the loops below keep checking this source even after the
                    // field is swapped for a new one.
                    var CTSTimer = _TimerNavbarCancellationTokenSource;
                    if (Application.Current.Properties["IsCountDownTimerStart"].ToString() == "True")
                    {
                        bool _popupshow;
                        // Cleared at once, so bars built later take the mirror-only branch instead
                        // of starting a second countdown.
                        Application.Current.Properties["IsCountDownTimerStart"] = "False"; 
                        // Return value of the tick callback. It is set to false inside the queued
                        // main-thread action, so the loop stops on the first tick after that
                        // action clears it. That can be several ticks later when the action waits
                        // on the delete call.
                        bool retn = true;
                        if (!Application.Current.Properties.ContainsKey("CartCountdownTimer") || (Application.Current.Properties.ContainsKey("CartCountdownTimer") && Application.Current.Properties["CartCountdownTimer"] == null))
                        {
                            // No warning is pending yet, so the session can end even when no tick
                            // lands on 60 seconds (a one-minute session). Zero minutes starts no
                            // countdown and so never ends the session.
                            _popupshow = Application.Current.Properties["CartTimerMinutes"].ToString() == "0";
                            _timer = new CountDownTimer();
                            _timer.IsVisible = true;
                            // int.Parse throws if CartTimerMinutes is not numeric.
                            _timer.CountDownMinutes = int.Parse(Application.Current.Properties["CartTimerMinutes"].ToString());
                            Application.Current.Properties["CartCountdownTimer"] = _timer;
                            // One-second tick. Work that awaits popups or the service is queued
                            // through BeginInvokeOnMainThread, so the tick itself returns right
                            // away.
                            Device.StartTimer(new TimeSpan(0, 0, 1), () =>
                            {
                                if (CTSTimer.IsCancellationRequested)
                                {
                                    return false;
                                }

                                // Storing the timer in application properties shares one countdown
                                // across every page's navigation bar. Pages built later read it
                                // back instead of starting their own. A timer that another bar
                                // cancelled and cleared is not stored again.
                                if (!_timer.TimerCancel)
                                {
                                    Application.Current.Properties["CartCountdownTimer"] = _timer;
                                }
                                // Label and frame update from this bar's own reference before the
                                // queued action checks whether the shared timer still exists.
                                lblCartTimer.Text = _timer.Text;
                                frmCartTimer.IsVisible = true;

                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    // If another bar has cleared the shared timer, the else branch
                                    // below stops this loop instead.
                                    if (Application.Current.Properties.ContainsKey("CartCountdownTimer") && Application.Current.Properties["CartCountdownTimer"] != null)
                                    {
                                        frmCartTimer.IsVisible = true;
                                        _timer = (CountDownTimer)Application.Current.Properties["CartCountdownTimer"];
                                        lblCartTimer.Text = ((CountDownTimer)Application.Current.Properties["CartCountdownTimer"]).Text;
                                        // Remaining seconds are also published under
                                        // IsTimerSeconds.
                                        Application.Current.Properties["IsTimerSeconds"] = _timer.TotalSec;

                                        // "ZeroSeconds" is set while still missing and reset only
                                        // while the countdown runs, so the expiry below runs once
                                        // each time it reaches zero. "CartTimerPopup" is reset on
                                        // every tick, so its check just below always passes. The
                                        // warning shows only because TotalSec equals 60 for a
                                        // single tick.
                                        if (_timer.TotalSec > 0 || !Application.Current.Properties.ContainsKey("ZeroSeconds"))
                                        {
                                            Application.Current.Properties["ZeroSeconds"] = "False";
                                        }
                                        Application.Current.Properties["CartTimerPopup"] = "False";
                                        if (_cartCount > 0 && _timer.TotalSec == 60 && Application.Current.Properties["CartTimerPopup"].ToString() == "False" )
                                        {
                                            Application.Current.Properties["CartTimerPopup"] = "True";
                                            ConfirmPopup confirmPopup = new ConfirmPopup("Warning", "Cart session expiring in 60 sec, want to continue cart session.", "OK", "NO");
                                            // A true result (the OK button) restarts the session.
                                            // The setter is driven to 0 and then back to the
                                            // configured minutes so the countdown restarts from
                                            // the full value. The warning is pending until it is
                                            // answered.
                                            _popupshow = true;
                                            // Show is awaited inside the queued action, so the
                                            // tick loop keeps running and updating the label while
                                            // the popup is open.
                                            bool isRemove = await confirmPopup.Show();
                                            if (isRemove && _cartCount > 0)
                                            {
                                                _popupshow =false;
                                                _timer.CountDownMinutes = 0;
                                                _timer.CountDownMinutes = int.Parse(Application.Current.Properties["CartTimerMinutes"].ToString());
                                               
                                            }
                                            else if(!isRemove)
                                            {
                                                _popupshow = false;
                                            }
                                        }
                                        // Expiry needs four things: zero seconds left, expiry not
                                        // yet handled for this run, no warning awaiting an answer,
                                        // and items in the cart. For example, after the warning is
                                        // answered NO, TotalSec keeps falling and the first tick
                                        // at 0 enters here. While the warning is still open,
                                        // expiry waits.
                                        if (_timer.TotalSec == 0 && Application.Current.Properties["ZeroSeconds"].ToString() == "False"  && !_popupshow && _cartCount > 0)
                                        {
                                            // Marked before the awaited delete, so ticks that land
                                            // while the call is pending do not start a second
                                            // delete.
                                            Application.Current.Properties["ZeroSeconds"] = "True";
                                            frmCartTimer.IsVisible = false;
                                            if (_cartCount> 0)
                                            {
                                                try
                                                {
                                                    // Every cart item is deleted through the service.
                                                    // Only a true response runs the clean-up below; on
                                                    // false nothing else changes and ZeroSeconds stays
                                                    // "True".
                                                    var response = await _cartBusiness.DeleteAllCartItems(_username, _apiKey, "&customerId=" + _customerId);
                                                    if (response)
                                                    {
                                                        // The current page comes from Prism's PageUtilities
                                                        // and is matched by exact title. The cart page
                                                        // reloads its list, and the payment, confirm,
                                                        // billing and shipping address pages lead to the
                                                        // booking flow. Any other page just gets the alert
                                                        // and a blank badge.
                                                        var CurrentPage = Prism.Common.PageUtilities.GetCurrentPage(Xamarin.Forms.Application.Current.MainPage);
                                                        if (CurrentPage.Title != null && CurrentPage.Title == "Cart")
                                                        {
                                                            (CurrentPage as CartPage)?.CartRefreshList();
                                                        }
                                                        else if ((CurrentPage.Title != null && CurrentPage.Title == "Payment") || (CurrentPage.Title != null && CurrentPage.Title == "Confirm") || (CurrentPage.Title != null && CurrentPage.Title == "Billing Address") || (CurrentPage.Title != null && CurrentPage.Title == "Shipping Address"))
                                                        {
                                                            NavigatetoBookingPage();
                                                        }
                                                        else
                                                        {
                                                            ClearCartCount();
                                                            // Cleared here as well as inside ClearCartCount's
                                                            // queued action, so the badge is blank at once.
                                                            cart.Text = "";
                                                        }
                                                        // Teardown: zero the timer and reset the start flag,
                                                        // then cancel this bar's loops. Marking the timer
                                                        // cancelled makes other bars' mirror loops hide
                                                        // their frames. Removing it from the properties
                                                        // makes the next start build a new countdown.
                                                        _timer.CountDownMinutes = 0;
                                                        Application.Current.Properties["IsCountDownTimerStart"] = "False";
                                                        CancellationTokenSource cts = Interlocked.Exchange(ref _TimerNavbarCancellationTokenSource, new CancellationTokenSource());
                                                        cts.Cancel();
                                                        _timer.TimerCancel = true;
                                                        frmCartTimer.IsVisible = false;
                                                        Application.Current.Properties["CartCountdownTimer"] = null;
                                                        retn = false;
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    // On failure the timer is only marked cancelled.
                                                    // Mirror loops stop, but this loop keeps ticking and
                                                    // the shared timer stays stored. ZeroSeconds stays
                                                    // "True", so the delete is not retried for this run.
                                                    var st = ex.Message;
                                                    _timer.TimerCancel = true;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Another bar cleared the shared timer, so this bar
                                        // cancels its own source and its loop returns false.
                                        _timer.CountDownMinutes = 0;
                                        Application.Current.Properties["IsCountDownTimerStart"] = "False";
                                        CancellationTokenSource cts = Interlocked.Exchange(ref _TimerNavbarCancellationTokenSource, new CancellationTokenSource());
                                        cts.Cancel();
                                        retn = false;
                                    }
                                });
                                return retn;
                            });
                        }
                        else
                        {
                            // A timer is already stored while a new start was requested. It is
                            // reused and reset to the full minutes instead of a second one being
                            // built, and this bar only mirrors it.
                            _timer = (CountDownTimer)Application.Current.Properties["CartCountdownTimer"];
                            _timer.CountDownMinutes = 0;
                            _timer.CountDownMinutes = int.Parse(Application.Current.Properties["CartTimerMinutes"].ToString());
                            // Zero configured minutes gives no display loop at all.
                            if (_timer.CountDownMinutes > 0)
                            {
                                Device.StartTimer(new TimeSpan(0, 0, 1), () =>
                                {
                                    if (CTSTimer.IsCancellationRequested || _timer.TimerCancel)
                                    {
                                        frmCartTimer.IsVisible = false;
                                        return false;
                                    }
                                    frmCartTimer.IsVisible = true;
                                    lblCartTimer.Text = _timer.Text;
                                    return true;
                                });
                            }
                        }
                    }
                    else
                    {
                        // Display-only loop: it mirrors the shared timer's text every second and
                        // never triggers the warning or expiry itself. Expiry is left to the
                        // instance that started the countdown; once that cancels the shared timer,
                        // this loop hides the frame and stops.
                        _timer = (CountDownTimer)Application.Current.Properties["CartCountdownTimer"];
                        Device.StartTimer(new TimeSpan(0, 0, 1), () =>
                        {
                            if (CTSTimer.IsCancellationRequested || _timer.TimerCancel)
                            {
                                frmCartTimer.IsVisible = false;
                                return false;
                            }
                            frmCartTimer.IsVisible = true;
                            lblCartTimer.Text = _timer.Text;
                            return true;

                        });
                    }
                }
            }
            else if (Application.Current.Properties.ContainsKey("CartCountdownTimer") && Application.Current.Properties["CartCountdownTimer"] != null)
            {
                // The cart is empty or timing is off while a countdown is stored. The shared timer
                // is torn down the same way as after expiry, so no bar keeps showing it.
                _timer = (CountDownTimer)Application.Current.Properties["CartCountdownTimer"];
                _timer.CountDownMinutes = 0;
                Application.Current.Properties["IsCountDownTimerStart"] = "False"; 
                CancellationTokenSource cts = Interlocked.Exchange(ref _TimerNavbarCancellationTokenSource, new CancellationTokenSource());
                cts.Cancel();
                _timer.TimerCancel = true;
                frmCartTimer.IsVisible = false;
                Application.Current.Properties["CartCountdownTimer"] = null;
            }
        }
        /// <summary>
        /// Queued on the main thread. The alert's Show is not awaited, so the badge clears while
        /// the alert is still open.
        /// </summary>
        private void ClearCartCount()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                var alertPopup = new AlertPopup("A", "Cart items has been removed.", true, 50, 30);
                alertPopup.Show();
                cart.Text = "";
            });
        }
        /// <summary>
        /// Used when expiry hits on a checkout page. After the alert, a specific ProviderId goes to
        /// the appointment list and every other provider to the feature list. The new page is
        /// pushed on this bar's Navigation, so the checkout pages stay below it in the stack.
        /// </summary>
        private void NavigatetoBookingPage()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                var alertPopup = new AlertPopup("A", "Cart items has been removed.", true, 50, 30);
                alertPopup.Show();
                if (Application.Current.Properties["ProviderId"].ToString() == "2669")
                {
                    await Navigation.PushAsync(new Appointment.AppointmentListPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>()));
                }
                else
                {
                    await Navigation.PushAsync(new FeatureListPage(App.Resolve<IFeatureListBusiness>(), App.Resolve<ICartBusiness>(), false));
                }
                });
        }
        /// <summary>
        /// Each icon tap pushes a fresh page, so repeated taps stack further copies. The cart page
        /// gets null as its second argument.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CartPage(App.Resolve<ICartBusiness>(), null));
        }

        private async void TapGestureRecognizerHomeIcon_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Dashboard.DashboardNewPage(App.Resolve<IDashboardBusiness>()));
        }

        private async void TapGestureRecognizerBellIcon_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Notification.ReceiveNotificationPage(App.Resolve<IChatBusiness>(), null, false));
        }

        /// <summary>
        /// Confirmation is asked only when this bar enabled the prompt and the current page is
        /// neither Cart nor AppointmentList; answering NO stays on the page. Otherwise, or after
        /// Yes, the specific ProviderId goes to the dashboard and any other to the feature list.
        /// This differs from the expiry path, which sends that provider to the appointment list.
        /// </summary>
        private async void TapGestureRecognizerBookIcon_Tapped(object sender, EventArgs e)
        {
            bool showCancelTransaction = true;
            var currentPage = Prism.Common.PageUtilities.GetCurrentPage(Xamarin.Forms.Application.Current.MainPage);
            if (currentPage.Title != null && (currentPage.Title == "Cart" || currentPage.Title == "AppointmentList"))
            {
                showCancelTransaction = false;
            }

            if(_showCancelTransactionPopup && showCancelTransaction)
            {
                ConfirmPopup confirmPopup = new ConfirmPopup("Warning", "Do you want to cancel this transaction?", "Yes", "NO");
                bool isRemove = await confirmPopup.Show();
                if (isRemove)
                {
                    if (Application.Current.Properties["ProviderId"].ToString() == "2669")
                    {
                        await Navigation.PushAsync(new Dashboard.DashboardNewPage(App.Resolve<IDashboardBusiness>()));
                    }
                    else
                    {
                        await Navigation.PushAsync(new FeatureListPage(App.Resolve<IFeatureListBusiness>(), App.Resolve<ICartBusiness>(), false));
                    }
                }
            }
            else if (Application.Current.Properties["ProviderId"].ToString() == "2669")
                {
                    await Navigation.PushAsync(new Dashboard.DashboardNewPage(App.Resolve<IDashboardBusiness>()));
                }
                else
                {
                    await Navigation.PushAsync(new FeatureListPage(App.Resolve<IFeatureListBusiness>(), App.Resolve<ICartBusiness>(), false));
                }

            
        }
    }
}
