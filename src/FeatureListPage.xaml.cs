/*
 * Shows the home screen with a rotating banner carousel and a list of feature modules loaded from
 * the business layer, and routes taps to each module's list page. The constructor reads the
 * session values, clears the navigation stack and starts the module load. OnAppearing fills the
 * carousel and starts a 6-second timer that advances it. Any banner tap or swipe sets shouldRun to
 * false, which stops that timer. When constructed with popupShow, the page also offers a cart
 * popup that can lead to CartPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.Class;
using BaseXamarinApp.Views.Membership;
using BaseXamarinApp.Views.Product;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace BaseXamarinApp.Views
{
    public partial class FeatureListPage : ContentPage, ISwipeCallBack
    {
        private readonly IFeatureListBusiness                _featureListBusiness;
        /// <summary>
        /// Public and shared with the carousel timer, which uses its Count to wrap the slide index,
        /// so it must be assigned before the first tick.
        /// </summary>
        public List<MobileBannerImagesModel>                 _imagesViewList;
        private readonly ICartBusiness                       _cartBusiness;
        public System.Windows.Input.ICommand                 GetEntryCommand { get; private set; }
        public                                    string     _username, _apiKey, _customerId;
        /// <summary>
        /// Index of the banner the timer shows next; it lives on the page, so it carries over
        /// between timer ticks and repeated appearances.
        /// </summary>
        private                                   int        SlidePosition  = 0;
        private static System.Threading.CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// The carousel timer returns this value, so setting it to false stops auto-advance at the
        /// next tick and it stays stopped for this page instance.
        /// </summary>
        private                                   bool       shouldRun = true;
        private                                   TimeSpan   _totalSeconds = new TimeSpan(0, 0, 5, 10);
        private                                   bool       _popupShow = false;
        /// <summary>
        /// Set while a module tap is navigating so that a second tap during the await is ignored.
        /// </summary>
        private                                   bool       _userTapped = false;
        private                                   Image      imgSwipe;
        /// <summary>
        /// popupShow is stored and only acted on in OnAppearing, where it decides whether the cart
        /// count is fetched and the popup offered.
        /// </summary>
        public FeatureListPage(IFeatureListBusiness featureListBusiness,
           ICartBusiness cartBusiness, Boolean popupShow = false)
        {
            this._featureListBusiness = featureListBusiness;
            this._cartBusiness = cartBusiness;
            // The indexer reads CustomerName, apiKey and customerId without a key check, so these
            // must already be in Application.Current.Properties when the page is built.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _popupShow = popupShow;
            InitializeComponent();
            // Runs before this page is pushed, so it removes whatever pages are on the stack at
            // that moment.
            ResetNavigationStack();
            // Passes this page as the ISwipeCallBack, so swipes on the Swipe element reach
            // onLeftSwipe and onRightSwipe.
            var swipe = new SwipeListener(Swipe, this);
            // The background image is optional, so this key is checked before it is read.
            if (Application.Current.Properties.ContainsKey("backgroundImageSource")) 
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
            // Fire-and-forget: the constructor returns before modules load, and errors are
            // handled inside GetDataHandler.
            GetDataHandler();
        }

        protected override async void OnAppearing()
        {

            // Uses the server banners when the list has at least one item; otherwise it falls back
            // to the single built-in image from GetImageModelList.
            _imagesViewList = (await _featureListBusiness.GetMobileBannerImagesList(_username, _apiKey, "")).ToList();
            if(_imagesViewList != null) 
            {
                if (_imagesViewList.Count() > 0)

                    cvImageList.ItemsSource = _imagesViewList;
                else
                    cvImageList.ItemsSource = GetImageModelList().ToList();

            }
            else
                cvImageList.ItemsSource = GetImageModelList().ToList();

            var cts = new System.Threading.CancellationTokenSource();
            // Each tick moves one slide forward and wraps to 0 at the end of _imagesViewList; with
            // 3 images the position goes 0, 1, 2, 0 every 6 seconds. With an empty list, 1 >= 0
            // resets it to 0 every tick.
            Device.StartTimer(TimeSpan.FromSeconds(6), () =>
            {
                System.Threading.Interlocked.Exchange(ref cts, new System.Threading.CancellationTokenSource()).Cancel();
                SlidePosition++;

                if ((SlidePosition) >= _imagesViewList.Count)
                {
                    SlidePosition = 0;
                }
                cvImageList.Position = SlidePosition;
                // The Xamarin.Forms timer keeps firing while the callback returns true.
                return shouldRun; // True = Repeat again, False = Stop the timer
            });

            // GetCartPopup is not awaited, so the page finishes appearing while the cart count
            // loads.
            if (_popupShow)
                GetCartPopup();
        }

        /// <summary>
        /// Fetches the cart count for this customer and shows the popup only when the count is
        /// above zero. The popup gets the customer's full name, the count and a new empty
        /// CartModel.
        /// </summary>
        private async void GetCartPopup()
        {
            var cartCount = await _cartBusiness.GetCartCount(_username, _apiKey, "&customerId=" + _customerId);
            var cartModel = new CartModel();
            if (cartCount > 0)
            {
                PopUp.CartInfoDisplayPopup cartInfoDisplayPopup = new PopUp.CartInfoDisplayPopup(Application.Current.Properties["CustomerFullName"].ToString(), cartCount.ToString(), cartModel);

                // The popup reports back through this event; CallbackCheckOutMethod opens the cart
                // only when the flag is true.
                cartInfoDisplayPopup.CallbackEvent += (object sender, bool isPopupdone) =>
                {
                    CallbackCheckOutMethod(sender, isPopupdone); };
                await PopupNavigation.Instance.PushAsync(cartInfoDisplayPopup);
            }

        }

        /// <summary>
        /// A true flag opens CartPage with a cart business taken from App.Resolve; a false flag
        /// does nothing.
        /// </summary>
        async void CallbackCheckOutMethod(object sender, bool isPopupdone)
        {

            if (isPopupdone)
            {
                await Navigation.PushAsync(new CartPage(App.Resolve<ICartBusiness>()));
            }
        }
        private void GetEntry(object obj)
        {
            imgSwipe = (Image)obj;
            
        }

        /// <summary>
        /// Stops the banner timer by clearing shouldRun. The new token source is what gets
        /// cancelled, and a fresh one is left in the shared static field.
        /// </summary>
        private void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
        {
            try
            {
                _cancellationTokenSource = new System.Threading.CancellationTokenSource();
                {
                    System.Threading.Interlocked.Exchange(ref _cancellationTokenSource, new System.Threading.CancellationTokenSource()).Cancel();
                    shouldRun = false;
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }

        /// <summary>
        /// Called by the SwipeListener; only swipes on the Swipe element stop the carousel, and a
        /// swipe from any other view is ignored.
        /// </summary>
        public void onLeftSwipe(View view)
        {
            try
            {
                if (view == Swipe)
                {
                    _cancellationTokenSource = new System.Threading.CancellationTokenSource();
                    {
                        System.Threading.Interlocked.Exchange(ref _cancellationTokenSource, new System.Threading.CancellationTokenSource()).Cancel();
                        shouldRun = false;
                    }
                }

            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
            
        }

        /// <summary>
        /// Same as onLeftSwipe: a swipe on the Swipe element stops the carousel timer.
        /// </summary>
        public void onRightSwipe(View view)
        {
            try
            {
                if (view == Swipe)
                {
                    _cancellationTokenSource = new System.Threading.CancellationTokenSource();
                    {
                        System.Threading.Interlocked.Exchange(ref _cancellationTokenSource, new System.Threading.CancellationTokenSource()).Cancel();
                        shouldRun = false;
                    }
                }

            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }

         /// <summary>
         /// Binds the fetched modules to FeatureList, then stores the title-cased SingularName of
         /// the first module of each known type under its own key for the other pages.
         /// </summary>
         private async void GetDataHandler()
        {
            try
            {
                FeatureListLoader.IsRunning = true;
                FeatureListLoader.IsVisible = true;
                var result = await _featureListBusiness.GetModulesList(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), "");
                FeatureList.ItemsSource = result;
                // ToTitleCase with en-US capitalises each word, e.g. "massage session" becomes
                // "Massage Session"; words already in all capitals stay unchanged.
                var textInfo = new System.Globalization.CultureInfo("en-US", false).TextInfo;

                // Type is compared in lower case, so "Appointment" and "APPOINTMENT" both match; a
                // module whose Type is null throws here, which the catch turns into the error
                // alert.
                if (result.Where(t => t.Type.ToLower() == "appointment").Any())
                {
                    Application.Current.Properties["AppointmentName"] = textInfo.ToTitleCase(result.Where(t => t.Type.ToLower() == "appointment").FirstOrDefault().SingularName);
                }

                if (result.Where(t => t.Type.ToLower() == "class").Any())
                {
                    Application.Current.Properties["ClassName"] = textInfo.ToTitleCase(result.Where(t => t.Type.ToLower() == "class").FirstOrDefault().SingularName);
                }

                if (result.Where(t => t.Type.ToLower() == "product").Any())
                {
                    Application.Current.Properties["ProductName"] = textInfo.ToTitleCase(result.Where(t => t.Type.ToLower() == "product").FirstOrDefault().SingularName);
                }

                if (result.Where(t => t.Type.ToLower() == "package").Any())
                {
                    Application.Current.Properties["PackageName"] = textInfo.ToTitleCase(result.Where(t => t.Type.ToLower() == "package").FirstOrDefault().SingularName);
                }

                if (result.Where(t => t.Type.ToLower() == "membership").Any())
                {
                    Application.Current.Properties["MembershipName"] = textInfo.ToTitleCase(result.Where(t => t.Type.ToLower() == "membership").FirstOrDefault().SingularName);
                }

                if (result.Where(t => t.Type.ToLower() == "giftcard").Any())
                {
                    Application.Current.Properties["GiftcardName"] = textInfo.ToTitleCase(result.Where(t => t.Type.ToLower() == "giftcard").FirstOrDefault().SingularName);
                }
                // The loader is hidden here on success; if the fetch or a lookup throws, the
                // catch hides it and shows a message.
                FeatureListLoader.IsRunning = false;
                FeatureListLoader.IsVisible = false;
            }
            catch(Exception ex)
            {
                var message = ex.Message;
                FeatureListLoader.IsRunning = false;
                FeatureListLoader.IsVisible = false;
                await DisplayAlert("Error", "Unable to load modules. Please try again.", "OK");
            }
           
        }

        /// <summary>
        /// Opens the list page for the tapped module's Type. The page and cart services come from
        /// App.Resolve; the package and gift card pages take no cart service.
        /// </summary>
        private async void TapGestureRecognizer_TappedName(object sender, EventArgs e)
        {
            if (_userTapped)
                return;
            try
            {
                _userTapped = true;
                var selectedItem = ((Frame)sender).BindingContext as FeatureListItemModel;
                // A Type outside these six cases pushes nothing, and the flag below is cleared so
                // later taps still work.
                switch (selectedItem.Type.ToLower())
                {
                    case "appointment":
                        await Navigation.PushAsync(new Appointment.AppointmentListPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>()));
                        break;
                    case "class":
                        await Navigation.PushAsync(new ClassListPage(App.Resolve<IClassBusiness>(), App.Resolve<ICartBusiness>()));
                        break;
                    case "membership":
                        await Navigation.PushAsync(new MembershipListPage(App.Resolve<IMembershipBusiness>(), App.Resolve<ICartBusiness>()));
                        break;
                    case "product":
                        await Navigation.PushAsync(new ProductListPage(App.Resolve<IProductBusiness>(), App.Resolve<ICartBusiness>()));
                        break;
                    case "package":
                        await Navigation.PushAsync(new Package.PackageListPage(App.Resolve<IPackageBusiness>()));
                        break;
                    case "giftcard":
                        await Navigation.PushAsync(new GiftCard.GIftCardListPage(App.Resolve<IGiftCardBusiness>()));
                        break;
                }
                // Reached only when navigation finishes without throwing; the catch below does not
                // clear the flag.
                _userTapped = false;
            }
            catch(Exception ex)
            {
                var message = ex.Message;
            }
            
        }

        /// <summary>
        /// Builds a fixed list of five features, in the order appointments, classes, products,
        /// memberships, packages, each with a name, a short description and an icon file.
        /// </summary>
        public static IList<FeatureModel> GetFeatureModelList()
        {
            return new List<FeatureModel>
            {
                new FeatureModel
                {
                    Name = "Appointments",
                    Details = "Book an appointment/service",
                    SourceImage = "appointmentIcon.png"
                },
                new FeatureModel
                {
                    Name = "Classes",
                    Details = "Book a class/session",
                    SourceImage = "classesIcon.png"
                },
                new FeatureModel
                {
                    Name = "Products",
                    Details = "Order a Product",
                    SourceImage = "productsIcon.png"
                },
                new FeatureModel
                {
                    Name = "Memberships",
                    Details = "Subscribe to a membership",
                    SourceImage = "membershipIcon.png"
                },
                new FeatureModel
                {
                    Name = "Packages",
                    Details = "Book a package",
                    SourceImage = "packagesIcon.png"
                }
            };
        }

        /// <summary>
        /// Fallback carousel content holding one local image; it is static and rebuilt on each
        /// call.
        /// </summary>
        public static IList<ImageCollectionModel> GetImageModelList()
        {

            return new List<ImageCollectionModel>
            {
                new ImageCollectionModel
                {
                    Id=1,
                    DisplayName="Image1",
                    Details = "image1",
                    SourceImage = "salesoffer2.jpg"
                },
            };
        }

        /// <summary>
        /// Copies the stack with ToList before removing pages, because removing from the live
        /// NavigationStack while enumerating it would change the collection being walked.
        /// </summary>
        private void ResetNavigationStack()
        {
            try
            {
                if (Navigation != null && Navigation.NavigationStack.Count() > 0)
                {
                    foreach (var item in Navigation.NavigationStack.ToList())
                    {
                        Navigation.RemovePage(item);
                    }
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }

        /// <summary>
        /// Returning true consumes the hardware back button, so it cannot pop this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        /// <summary>
        /// Stops the carousel and opens the promotion details page for a tapped banner.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The cast expects a MobileBannerImagesModel; when the fallback
                // ImageCollectionModel is bound the cast throws, the catch ends the handler, and
                // no page is pushed.
                var selectedItem = (MobileBannerImagesModel)((Image)sender).BindingContext;
                _cancellationTokenSource = new System.Threading.CancellationTokenSource();
                {
                    System.Threading.Interlocked.Exchange(ref _cancellationTokenSource, new System.Threading.CancellationTokenSource()).Cancel();
                    shouldRun = false;
                }
                // Only a fixed title is passed, so the details page receives nothing from the
                // tapped banner.
                await Navigation.PushAsync(new promotionDetailsPage("Promotional Image"));
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }

        /// <summary>
        /// A swipe on the carousel stops auto-advance in the same way as a tap, so the timer does
        /// not override the user's position.
        /// </summary>
        private void SwipeGestureRecognizer_Swiped(object sender, SwipedEventArgs e)
        {
            try
            {
                _cancellationTokenSource = new System.Threading.CancellationTokenSource();
                {
                    System.Threading.Interlocked.Exchange(ref _cancellationTokenSource, new System.Threading.CancellationTokenSource()).Cancel();
                    shouldRun = false;
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
        }
    }
}
