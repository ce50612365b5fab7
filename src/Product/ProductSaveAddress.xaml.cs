/*
 * Creates or edits a customer address on a page whose fields can be typed by hand or filled from
 * Google Places autocomplete. OnAppearing wires the search bar and result list and fills the
 * location-type picker. It then either loads the existing address by id or blanks the form. Typing
 * shows a spinner until PlacesRetrieved fills the result list, and picking a result fetches place
 * details and copies their parts into the text fields. Paired billing and shipping buttons keep
 * two flags that go out with the save. SaveAddress_Clicked checks the required fields, then
 * saveAddress builds the model, posts it through the address business layer and pops the page.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Essentials;
using BaseXamarinApp.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BaseXamarinApp.Views.MyAccount;
using BaseXamarinApp.Repository;
using BaseXamarinApp.Views.PopUp;
using BaseXamarinApp.Business;
using BaseXamarinApp.PlacesSearchBar;

namespace BaseXamarinApp.Views.Product
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductSaveAddress : ContentPage
    {
        /// <summary>
        /// Injected service used both to load an existing address by id and to save the form.
        /// </summary>
        private readonly IAddressBusiness _addressBusiness;
        public bool _pickUpfromStore;
        /// <summary>
        /// "0" means a new address; a positive integer string means editing that address, and it is
        /// parsed again in OnAppearing and SaveAddress_Clicked.
        /// </summary>
        public string _addressId;
        public bool _showShippingAddress;
        /// <summary>
        /// The billing and shipping flags are set by the paired toggle buttons and by loading an
        /// address marked as default, and are copied into the save model unchanged.
        /// </summary>
        bool billingAddress = false;
        bool shippingAddress = false;
        /// <summary>
        /// Used both by the search bar for predictions and by Places.GetPlace for the details of a
        /// chosen prediction.
        /// </summary>
        private string GooglePlacesApiKey = "YOUR_GOOGLE_PLACES_API_KEY";
        /// <summary>
        /// Holds the rows returned by the lookup by id; only customerAddressById reads it.
        /// </summary>
        private List<CustomerAddressByIdModel> _addressDetailsModelList;
        public ProductSaveAddress(IAddressBusiness addressBusiness, bool pickUpfromStore, bool showShippingAddress, string AddressId = "0")
        {
            _addressBusiness = addressBusiness;
            _pickUpfromStore = pickUpfromStore;
            _addressId = AddressId;
            _showShippingAddress = showShippingAddress;

            InitializeComponent();

            // A background image path stored in the app properties is applied when present;
            // otherwise the image from the XAML stays.
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }

        protected override void OnAppearing()
        {
            try
            {

                // Sets up autocomplete and the picker, then fills the form for either an edit or a
                // new address.
                search_bar.ApiKey = GooglePlacesApiKey;
                search_bar.Type = PlaceType.Address;
                // Google Places components filter that limits predictions to addresses in the US
                // and India.
                search_bar.Components = new Components("country:us|country:in");
                search_bar.PlacesRetrieved += Search_Bar_PlacesRetrieved;
                search_bar.TextChanged += Search_Bar_TextChanged;
                // Predictions are only requested once at least three characters are typed.
                search_bar.MinimumSearchText = 3;
                results_list.ItemSelected += results_list_ItemSelected;

                locationClass[] locations;
                // The array order fixes the picker indexes that customerAddressById maps from
                // Type: Home is 0, Business is 1, Office is 2 and Other is 3.
                locations = new locationClass[] {
               new locationClass { Name = "Home" , Id = 1, },
               new locationClass {  Name = "Business", Id = 2},
               new locationClass {  Name = "Office", Id = 3},
               new locationClass {  Name = "Other", Id = 4}
            };
                txtlocationName.ItemsSource = locations;

                // "0" short-circuits before parsing, and "-1" fails the > 0 test, so both blank
                // the form as a new address; a non-numeric id throws into the outer catch and
                // leaves the fields as they were.
                if (_addressId != "0" && int.Parse(_addressId) > 0)
                {
                    try
                    {
                        // The method is async void, so it returns at its first await and the
                        // fields are filled later, when the lookup completes.
                        customerAddressById(_addressId);
                    }
                    catch (Exception ex)
                    {
                        var err = ex.Message;
                    }
                }
                else
                {
                    // For a new address the first type is selected and every field is blanked,
                    // which keeps SelectedItem set for saveAddress.
                    txtlocationName.SelectedIndex = 0;
                    search_bar.Text = "";
                    txtStreetAddress.Text = "";
                    txtCity.Text = "";
                    txtCountry.Text = "";
                    txtSuit.Text = "";
                    txtState.Text = "";
                    txtZip.Text = "";
                }
            }
            catch (Exception e1)
            {
                var errow = e1.Message;
            }
        }

        private async void customerAddressById(string addressId)
        {
            try
            {
                // The customer name and api key from app properties accompany the request, and the
                // id goes as a query fragment, for example "&addressId=5".
                _addressDetailsModelList = (await _addressBusiness.GetCustomerAddressListById(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(),
                    "&addressId=" + addressId.ToString())).ToList();
                // Each returned row overwrites the same fields, so with several rows the last one
                // wins; a Type outside the four names leaves the picker selection as it was.
                for (int i = 0; i < _addressDetailsModelList.Count; i++)
                {
                    if (_addressDetailsModelList[i].Type == "Home")
                    {
                        txtlocationName.SelectedIndex = 0;
                    }
                    else if (_addressDetailsModelList[i].Type == "Business")
                    {
                        txtlocationName.SelectedIndex = 1;
                    }
                    else if (_addressDetailsModelList[i].Type == "Office")
                    {
                        txtlocationName.SelectedIndex = 2;
                    }
                    else if (_addressDetailsModelList[i].Type == "Other")
                    {
                        txtlocationName.SelectedIndex = 3;
                    }
                    // ToString on a null property throws and ends the loop part way, with fields
                    // set so far kept; the catch below swallows it.
                    search_bar.Text = _addressDetailsModelList[i].Address.ToString();
                    txtStreetAddress.Text = _addressDetailsModelList[i].StreetAddress.ToString();
                    txtCity.Text = _addressDetailsModelList[i].City.ToString();
                    txtCountry.Text = _addressDetailsModelList[i].Country.ToString();
                    txtSuit.Text = _addressDetailsModelList[i].Suit.ToString();
                    txtState.Text = _addressDetailsModelList[i].State.ToString();
                    txtZip.Text = _addressDetailsModelList[i].ZipCode.ToString();
                    // A default flag only switches its button pair to the selected state; when the
                    // flag is false, the pair and the field keep their initial state.
                    if (_addressDetailsModelList[i].DefaultBilling)
                    {
                        chkBilling.IsVisible = true;
                        chkaddBilling.IsVisible = false;
                        billingAddress = true;
                    }
                    if (_addressDetailsModelList[i].DefaultShipping)
                    {
                        chkShipping.IsVisible = true;
                        chkaddShipping.IsVisible = false;
                        shippingAddress = true;
                    }
                }
            }
            catch (Exception er1)
            {
                var e1 = er1.Message;
            }
        }
        /// <summary>
        /// Each pair of buttons acts as one checkbox, with one of the two visible at a time;
        /// chkShipping is the checked state, so tapping it shows the add button and clears the
        /// flag.
        /// </summary>
        private void chkShipping_Clicked(object sender, EventArgs e)
        {
            try
            {
                chkaddShipping.IsVisible = true;
                chkShipping.IsVisible = false;
                shippingAddress = false;

            }
            catch (Exception er2)
            {
            }
        }

        /// <summary>
        /// Reverse of chkShipping_Clicked: shows the checked button and sets the shipping flag.
        /// </summary>
        private void chkaddShipping_Clicked(object sender, EventArgs e)
        {
            try
            {
                chkShipping.IsVisible = true;
                chkaddShipping.IsVisible = false;
                shippingAddress = true;

            }
            catch (Exception er3)
            {

            }
        }

        /// <summary>
        /// Billing pair works like the shipping pair: chkBilling is the checked state, so tapping
        /// it shows the add button and clears the flag.
        /// </summary>
        private void chkBilling_Clicked(object sender, EventArgs e)
        {
            try
            {
                chkaddBilling.IsVisible = true;
                chkBilling.IsVisible = false;
                billingAddress = false;

            }
            catch (Exception e4)
            {

            }
        }

        /// <summary>
        /// Reverse of chkBilling_Clicked: shows the checked button and sets the billing flag.
        /// </summary>
        private void chkaddBilling_Clicked(object sender, EventArgs e)
        {
            try
            {
                chkBilling.IsVisible = true;
                chkaddBilling.IsVisible = false;
                billingAddress = true;
            }
            catch (Exception e5)
            {

            }
        }

        /// <summary>
        /// Sends a new address when AddressId is "0" and an update to that id otherwise.
        /// </summary>
        private async void saveAddress(string AddressId)
        {
            try
            {
                // Buttonframe works as a one-shot guard: it is disabled before the first await and
                // only re-enabled here when the save fails, so a second tap during or after a
                // successful save does nothing. If an exception is thrown after this point, the
                // button is enabled again and an alert is shown.
                if (Buttonframe.IsEnabled == true)
                {
                    Buttonframe.IsEnabled = false;
                    SaveAddressDetailsModel saveAddressDetailsModel = new SaveAddressDetailsModel();
                    // Type tells the service which operation to run, with Id 0 for a new record.
                    if (AddressId == "0")
                    {
                        saveAddressDetailsModel.Id = 0;
                        saveAddressDetailsModel.Type = "saveAddress";
                    }
                    else
                    {
                        saveAddressDetailsModel.Id = int.Parse(AddressId);
                        saveAddressDetailsModel.Type = "modifyAddress";
                    }
                    // customerId and ProviderId are read from app properties and must parse as
                    // int, or the catch below runs and the button is enabled again.
                    saveAddressDetailsModel.CustomerId = int.Parse(Application.Current.Properties["customerId"].ToString());
                    saveAddressDetailsModel.ProviderId = int.Parse(Application.Current.Properties["ProviderId"].ToString());
                    // SelectedItem must be set, or this throws and the save is not sent.
                    // OnAppearing selects index 0 for a new address; for an edit it is set from
                    // the loaded Type.
                    saveAddressDetailsModel.LocationName = txtlocationName.SelectedItem.ToString();
                    // The search bar text is sent as the full address; the other fields are
                    // trimmed before they are sent.
                    saveAddressDetailsModel.Address = search_bar.Text.ToString();
                    saveAddressDetailsModel.StreetAddress = txtStreetAddress.Text.ToString().Trim();
                    saveAddressDetailsModel.Suit = txtSuit.Text.ToString().Trim();
                    saveAddressDetailsModel.City = txtCity.Text.ToString().Trim();
                    saveAddressDetailsModel.State = txtState.Text.ToString().Trim();
                    saveAddressDetailsModel.ZipCode = txtZip.Text.ToString().Trim();
                    saveAddressDetailsModel.Country = txtCountry.Text.ToString().Trim();
                    saveAddressDetailsModel.ShippingAddress = shippingAddress;
                    saveAddressDetailsModel.BillingAddress = billingAddress;

                    // Both branches send the same request, show the same popup and pop the page;
                    // the ManageAddressPage check only selects which branch runs.
                    if (ManageAddressPage.objManageAddressPage != null && ManageAddressPage.objManageAddressPage.manageAddress)
                    {
                        await _addressBusiness.SavetoAddress(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), saveAddressDetailsModel);
                        var popup = new AlertPopup("A", "Address Saved successfully.", true, 50, 30);
                        popup.Show();
                        await Navigation.PopAsync();
                    }
                    else
                    {
                        await _addressBusiness.SavetoAddress(Application.Current.Properties["CustomerName"].ToString(), Application.Current.Properties["apiKey"].ToString(), saveAddressDetailsModel);
                        var popup = new AlertPopup("A", "Address Saved successfully.", true, 50, 30);
                        popup.Show();
                        await Navigation.PopAsync();
                    }
                }
            }
            catch (Exception e)
            {
                var err = e.Message;
                Buttonframe.IsEnabled = true;
                await DisplayAlert("Error", "Address could not be saved. Please try again.", "OK");
            }
        }
        /// <summary>
        /// Fields are checked in order street, city, state, zip, country, and the first empty one
        /// shows its warning and stops the save; the trimmed text is written back, so a field
        /// holding "  " becomes "".
        /// </summary>
        private void SaveAddress_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtStreetAddress.Text.Trim()))
                {
                    txtStreetAddress.Text = txtStreetAddress.Text.Trim();
                    // DisplayAlert is not awaited, so the handler returns while the warning is
                    // still showing.
                    DisplayAlert("Warning", "Street Address Can't be empty..", "OK");
                }
                else if (string.IsNullOrEmpty(txtCity.Text.Trim()))
                {
                    txtCity.Text = txtCity.Text.Trim();
                    DisplayAlert("Warning", "City Can't be empty..", "OK");
                }
                else if (string.IsNullOrEmpty(txtState.Text.Trim()))
                {
                    txtState.Text = txtState.Text.Trim();
                    DisplayAlert("Warning", "State Can't be empty..", "OK");
                }
                else if (string.IsNullOrEmpty(txtZip.Text.Trim()))
                {
                    txtZip.Text = txtZip.Text.Trim();
                    DisplayAlert("Warning", "Zip Code Can't be empty..", "OK");
                }
                else if (string.IsNullOrEmpty(txtCountry.Text.Trim()))
                {
                    txtCountry.Text = txtCountry.Text.Trim();
                    DisplayAlert("Warning", "Country Can't be empty..", "OK");
                }
                else if (_addressId != "0" && int.Parse(_addressId) > 0)
                {
                    saveAddress(_addressId);
                }
                else
                {
                    saveAddress("0");
                }
            }
            catch (Exception e1)
            {
                // Any exception during the checks, such as a null Text or an id that does not
                // parse, makes the handler save the form as a new address.
                saveAddress("0");
            }
        }

        #region Google Autocomplete
        /// <summary>
        /// Replaces the list with the new predictions but only shows it when at least one came
        /// back; an empty result leaves it as TextChanged set it, which is hidden.
        /// </summary>
        private void Search_Bar_PlacesRetrieved(object sender, AutoCompleteResult result)
        {
            try
            {
                results_list.ItemsSource = result.AutoCompletePlaces;
                if (result.AutoCompletePlaces != null && result.AutoCompletePlaces.Count > 0)
                {
                    results_list.IsVisible = true;
                }
            }
            catch (Exception e)
            {
                var s = e.Message;
            }
        }

        /// <summary>
        /// Non-empty text hides the list and starts the spinner while predictions load; clearing
        /// the bar shows the list again and blanks the fields filled from a place, but not txtSuit.
        /// </summary>
        private void Search_Bar_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(e.NewTextValue))
                {
                    results_list.IsVisible = false;
                    spinner.IsVisible = true;
                    spinner.IsRunning = true;
                }
                else
                {
                    results_list.IsVisible = true;
                    spinner.IsRunning = false;
                    spinner.IsVisible = false;
                    txtStreetAddress.Text = "";
                    txtCountry.Text = "";
                    txtState.Text = "";
                    txtCity.Text = "";
                    txtZip.Text = "";
                }
            }
            catch (Exception e1)
            {
                var s = e1.Message;
            }
        }

        /// <summary>
        /// Fetches the details of the chosen prediction by its Place_ID and copies their components
        /// into the form.
        /// </summary>
        private async void results_list_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                var item = e.SelectedItem as AutoCompletePrediction;
                if (e.SelectedItem != null)
                {
                    var resultDetail1 = await Places.GetPlace(item.Place_ID, GooglePlacesApiKey, null);
                    // Setting the search bar text raises TextChanged, which hides the list and
                    // starts the spinner again.
                    search_bar.Text = resultDetail1.FormattedAddress.ToString();
                    // Each component is copied only when present, so a missing part keeps what the
                    // field held before; the city comes from Vicinity rather than from an address
                    // component.
                    if (resultDetail1.StreetName != null)
                    {
                        txtStreetAddress.Text = resultDetail1.StreetName.LongName.ToString();
                    }
                     
                    if (resultDetail1.Country != null)
                    {
                        txtCountry.Text = resultDetail1.Country.LongName.ToString();
                    }
                    if (resultDetail1.AdminArea != null)
                    {
                        txtState.Text = resultDetail1.AdminArea.LongName.ToString();
                    }
                    if (resultDetail1.Vicinity != null)
                    {
                        txtCity.Text = resultDetail1.Vicinity.ToString();
                    }
                    if (resultDetail1.PostalCode != null)
                    {
                        txtZip.Text = resultDetail1.PostalCode.LongName.ToString();
                    }

                    // Clearing the selection raises ItemSelected again with a null item, which the
                    // null check ignores, and lets the same row be chosen a second time.
                    results_list.SelectedItem = null;
                }
            }
            catch (Exception e1)
            {
                var s = e1.Message;
            }
        }
        #endregion
    }
}
