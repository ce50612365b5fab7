/*
 * Loads a provider's contact and hours data once, offers its locations in a picker, and shows the
 * contact details, about text, address, hours and a map for the location the user picks. The
 * constructor reads session values from Application.Current.Properties. OnAppearing fetches the
 * model on first appearance, fills the picker and sets its index to 0, which raises
 * location_SelectedIndexChanged. That handler stores the chosen name and calls
 * GetContactAndHoursDetails, which reads only the cached model. The tap handlers open the dialer,
 * mail, maps or a popup using the values already shown.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Common;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using static BaseXamarinApp.Common.CustomPicker;

namespace BaseXamarinApp.Views.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactandHoursPage : ContentPage
    {
        ServiceProviderAddressModel _serviceProviderAddressModel = null;
        /// <summary>
        /// Cached result of the fetch. While it is null, OnAppearing fetches again, so later
        /// appearances reuse the loaded data and keep the current selection.
        /// </summary>
        ContactAndHoursModel _contactAndHoursModel = null;
        /// <summary>
        /// Full about text, kept so the popup can show it while the label shows a shortened copy.
        /// </summary>
        string _aboutInfo = "";
        public string _username; public string _apiKey;
        public string _customerId; public string _providerId;

        private readonly IAddressBusiness _addressBusiness;
        /// <summary>
        /// Name of the picked location, compared without regard to case when the model has more
        /// than one location.
        /// </summary>
        string _locationSelected = "";

        Geocoder geocoder;
        /// <summary>
        /// These four keys are read through the indexer and not checked with ContainsKey as
        /// backgroundImageSource is, so each must already be present.
        /// </summary>
        public ContactandHoursPage(IAddressBusiness addressBusiness,bool multipleHours=true,bool multipleAddress=true)
        {
            _addressBusiness = addressBusiness;
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();

            geocoder = new Xamarin.Forms.Maps.Geocoder();

            // Named XAML elements such as bgImage are only assigned once InitializeComponent has
            // run.
            InitializeComponent();

            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }
        protected async override void OnAppearing()
        {
            if (_contactAndHoursModel == null)
            {
                _contactAndHoursModel = await _addressBusiness.GetProviderContactAndHoursDetails(_username, _apiKey, "");
                if (_contactAndHoursModel.LocationDetailList != null)
                {
                    // Each picker item carries only LocationName. The full details are looked up
                    // by that name in the cached model.
                    var locationdetail = _contactAndHoursModel.LocationDetailList.Select(item => new LocationDetailModel { LocationName = item.LocationName }).ToList();
                    this.location.ItemsSource = locationdetail.ToList();
                    // Selecting index 0 raises SelectedIndexChanged, which loads the first
                    // location. If LocationDetailList is null, the picker stays empty and no
                    // details are shown.
                    this.location.SelectedIndex = 0;
                }
            }
        }
        private async void GetContactAndHoursDetails()
        {
            contactAndHoursLoader.IsRunning = true;
            contactAndHoursLoader.IsVisible = true;
            if (_contactAndHoursModel != null)
            {
                if (_contactAndHoursModel.Image != null)
                {
                    contactImage.Source = _contactAndHoursModel.Image;
                }
                if (!string.IsNullOrEmpty(_contactAndHoursModel.AboutUs))
                {
                    _aboutInfo = _contactAndHoursModel.AboutUs;
                }
                // Text of 150 characters or more is cut to its first 150 and the "more" label is
                // shown. A 200-character text shows 150, and so does text of exactly 150.
                if (_aboutInfo.Length >= 150)
                {
                    aboutInfo.Text = _aboutInfo.Substring(0, 150);
                    lblmore.IsVisible = true;
                }
                else
                {
                    aboutInfo.Text = _aboutInfo;
                    lblmore.IsVisible = false;
                }
                if (_contactAndHoursModel.LocationDetailList.Count>0)
                {
                    LocationDetailModel newLocationDet = null;
                    // With a single location the picker row is hidden, and that location is used
                    // whatever _locationSelected holds.
                    if (_contactAndHoursModel.LocationDetailList.Count == 1)
                    {
                        stackLocation.IsVisible = false;
                        newLocationDet = _contactAndHoursModel.LocationDetailList.FirstOrDefault();
                    }
                    else
                    {
                        stackLocation.IsVisible = true;
                        // If no name matches, newLocationDet stays null and the fields keep the
                        // previous location's values.
                        newLocationDet = _contactAndHoursModel.LocationDetailList.Where(p => p.LocationName.ToLower() == _locationSelected.ToLower()).FirstOrDefault();
                    }
                    if (newLocationDet != null)
                    {
                        //contact
                        contactNumber.Text = "";
                        extNumber.Text = "";
                        stkExtNumber.IsVisible = false;
                        contactEmail.Text = "";
                        if (!string.IsNullOrEmpty(newLocationDet.WorkPhone))
                        {
                            contactNumber.Text = newLocationDet.WorkPhone;
                        }
                        if (!string.IsNullOrEmpty(newLocationDet.Extension))
                        {
                            extNumber.Text = newLocationDet.Extension;
                            // The extension row is hidden above and shown again only when the
                            // location has an extension.
                            stkExtNumber.IsVisible = true;
                        }
                        if (!string.IsNullOrEmpty(newLocationDet.WorkingEmail))
                        {
                            contactEmail.Text = newLocationDet.WorkingEmail;
                        }
                        //address
                        try
                        {
                            address.Text = "";
                            // The address is split on spaces, and only the first occurrence of
                            // each word is kept, ignoring case. For example, "12 Main St Main st"
                            // becomes "12 Main St " with a trailing space. A null Address throws,
                            // the exception is caught here, and the field stays empty.
                            var Address = newLocationDet.Address.Split(' ');
                            foreach (var lists in Address.Distinct(StringComparer.CurrentCultureIgnoreCase))
                            {
                                address.Text += lists + " ";
                            }
                        }
                        catch(Exception ex)
                        {
                            string ex1 = ex.Message;
                        }
                        //hours
                        hoursList.Text = newLocationDet.WorkingHours;
                        // A map is built only when an address was produced. The trailing space
                        // left by the loop is trimmed before geocoding.
                        if (!string.IsNullOrEmpty(address.Text))
                        {
                            mapLoader.IsRunning = true;
                            mapLoader.IsVisible = true;
                            try
                            {
                                IList<Position> positions = new List<Position>();
                                Position AddressPosition = new Position();
                                var address1 = address.Text.Trim();
                                // Only the last position returned is kept. If none is returned,
                                // the default Position (0, 0) is still added and pinned.
                                foreach (var position in await geocoder.GetPositionsForAddressAsync(address1))
                                {
                                    AddressPosition = new Position(position.Latitude, position.Longitude);
                                }
                                positions.Add(AddressPosition);
                                var map = new Map()
                                {
                                    IsShowingUser = true,
                                    MapType = MapType.Street,
                                    // assign the height once!
                                    HeightRequest = 200,
                                    WidthRequest = 960,
                                    VerticalOptions = LayoutOptions.FillAndExpand,
                                    HorizontalOptions = LayoutOptions.Fill
                                };

                                // Removing the old map means switching locations replaces it
                                // rather than stacking a second map.
                                Maplayout.Children.Clear();
                                Maplayout.Children.Add(map);
                                foreach (var position in positions)
                                {

                                    var placemarker = new Pin { Type = PinType.Place, Position = position, Label = "Imagination Hunt" };
                                    map.Pins.Add(placemarker);
                                }
                                if (positions.Count() > 0)
                                {
                                    int zoomLevel = 16;
                                    // The span is 360 / 2^16 = 360 / 65536, about 0.0055 degrees,
                                    // used for both latitude and longitude.
                                    double longitudelatitude = 360 / (Math.Pow(2, zoomLevel));
                                    MapSpan mapSpan = new MapSpan(positions.First(), longitudelatitude, longitudelatitude);
                                    map.MoveToRegion(mapSpan);
                                }
                            }
                            catch (Exception e)
                            {
                                // Geocoding or map errors are only logged. The loader below is
                                // hidden whether or not they occur.
                                Console.WriteLine(e);
                            }
                            mapLoader.IsRunning = false;
                            mapLoader.IsVisible = false;
                        }
                    }
                }
                // This is reached only after the awaited geocoding step has finished.
                contactAndHoursLoader.IsRunning = false;
                contactAndHoursLoader.IsVisible = false;
            }
        }
        private async void MoreLabel_Tapped(object sender, EventArgs e)
        {
            // The popup gets the untruncated text rather than the 150-character label text.
            await PopupNavigation.Instance.PushAsync(new DescriptionPopup(_aboutInfo, "About"));
        }

        [Obsolete]
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Any "ext" in the shown number is removed before the tel: URI is built.
            Device.OpenUri(new Uri(String.Format("tel:{0:###-###-####}", contactNumber.Text.ToString().Replace("ext", ""))));
        }

        [Obsolete]
        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            // The mail app is opened with the email address currently shown.
            Device.OpenUri(new Uri("mailto:" + contactEmail.Text.ToString()));
        }

        private async void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
        {
            // iOS gets an Apple Maps query URL and Android a geo: search URI. On any other
            // platform nothing happens.
            if (Device.RuntimePlatform == "iOS")
            {
                await Launcher.OpenAsync("http://maps.apple.com/?q=" + address.Text);
            }
            else if (Device.RuntimePlatform == "Android")
            {
                await Launcher.OpenAsync("geo:0,0?q=" + address.Text);
            }
        }

        private void location_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An index of -1 means there is no selection, so there is nothing to load.
            if (location.SelectedIndex != -1)
            {
                var model = location.Items[location.SelectedIndex];
                // SelectedItem is one of the name-only models built in OnAppearing.
                var data = (LocationDetailModel)location.SelectedItem;
                _locationSelected = data.LocationName.ToString();
                // The call is not awaited because the method is async void, so this handler
                // returns before loading finishes.
                GetContactAndHoursDetails();
            }
        }
    }
}
