/*
 * Lets the user edit a customer profile and send it to the customer service. The constructor reads
 * the session's name, API key and ids from Application.Current.Properties and keeps the profile
 * passed in. Each time the page appears it fetches carriers, fills the carrier and gender pickers
 * and prefills the entries from the profile. The picker handlers copy the chosen carrier id and
 * gender name into fields, and the focus handlers show inline validation. Save checks the email
 * and both names, then serializes the entries and those fields as JSON with the stored credentials
 * and closes the page when the service replies "customer updated".
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Common;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditProfilePage : ContentPage
    {
        /// <summary>
        /// Holds the last date picked in dobDate; the save request uses the formatted dob text
        /// instead.
        /// </summary>
        public DateTime? SelectedDate;
        private readonly ICustomerBusiness _customerBusiness;
        /// <summary>
        /// Supplies the prefilled values in OnAppearing and the CustomerId sent on save.
        /// </summary>
        private CustomerModel _myProfileModel;
        public string Format { get; set; }
        public string _username;
        public string _apiKey;
        public string _customerId, _providerId;
        /// <summary>
        /// Both start as "" in the constructor and change only in the picker handlers. Setting
        /// SelectedItem in OnAppearing moves the index from -1, so those handlers also capture the
        /// prefilled choice.
        /// </summary>
        public string _gender, _carrier;
        /// <summary>
        /// Set from the profile in OnAppearing, possibly to null; save reads the memberId entry
        /// rather than this field.
        /// </summary>
        public string _memberId = "";

        public EditProfilePage(ICustomerBusiness customerBusiness, CustomerModel myProfileModel)
        {
            _customerBusiness = customerBusiness;
            _myProfileModel = myProfileModel;
            // The Properties indexer throws if a key is absent and ToString throws on a null
            // value, so all four session keys must be stored before this page is built.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            _carrier = "";
            _gender = "";
            InitializeComponent();
        }

        /// <summary>
        /// Runs on every appearance, so returning to this page reloads the carriers. If the fetch
        /// throws, a popup is shown and nothing is filled in.
        /// </summary>
        protected override async void OnAppearing()
        {
            IEnumerable<CarrierModel> carrierdetails;
            try
            {
                carrierdetails = await _customerBusiness.GetCarrier(_username, _apiKey);
            }
            catch (Exception)
            {
                AlertPopup loadAlert = new AlertPopup("A", "Error while loading details...", true, 50, 30);
                loadAlert.Show();
                return;
            }
            carrier.ItemsSource = carrierdetails.ToList();

            // Fixed list, matched to the profile by exact Name. A stored "male" finds no entry,
            // FirstOrDefault yields null and the picker stays empty.
            List<GenderModel> gendertDetails = new List<GenderModel> { new GenderModel { Name = "Male", Id = 1 },
                new GenderModel { Name = "Female", Id = 2 },
                new GenderModel { Name = "Other", Id = 3 }
            };
            gender.ItemsSource = gendertDetails;

            if (_myProfileModel != null)
            {
                firstName.Text = _myProfileModel.FirstName;
                middleName.Text = string.IsNullOrEmpty(_myProfileModel.MiddleName) ? "" : _myProfileModel.MiddleName;
                lastName.Text = string.IsNullOrEmpty(_myProfileModel.LastName) ? "" : _myProfileModel.LastName;

                // A CarrierId with no match gives null, which leaves the carrier picker
                // unselected.
                var loc = carrierdetails.Where(r => r.CarrierId == _myProfileModel.CarrierId).FirstOrDefault();
                carrier.SelectedItem = loc;

                var newlocation = gendertDetails.Where(r => r.Name == _myProfileModel.Gender).FirstOrDefault();
                gender.SelectedItem = newlocation;

                // Empty or "0000-00-00" shows a blank field. Otherwise DateTime.Parse (current
                // culture) must succeed, or the exception escapes this async void method. For
                // example, "1990-04-07" becomes "04/07/1990".
                dob.Text = (!string.IsNullOrEmpty(_myProfileModel.Birthday) && _myProfileModel.Birthday != "0000-00-00") ? DateTime.Parse(_myProfileModel.Birthday).ToString("MM/dd/yyyy") : "";
                email.Text = _myProfileModel.Email;
                homePhone.Text = string.IsNullOrEmpty(_myProfileModel.HomePhone) ? "" : _myProfileModel.HomePhone;
                businessPhone.Text = string.IsNullOrEmpty(_myProfileModel.BusinessPhone) ? "" : _myProfileModel.BusinessPhone;
                businessName.Text = string.IsNullOrEmpty(_myProfileModel.BusinessName) ? "" : _myProfileModel.BusinessName;
                mobile.Text = string.IsNullOrEmpty(_myProfileModel.MobilePhone) ? "" : _myProfileModel.MobilePhone;
                fax.Text = string.IsNullOrEmpty(_myProfileModel.Fax) ? "" : _myProfileModel.Fax;
                website.Text = string.IsNullOrEmpty(_myProfileModel.Website) ? "" : _myProfileModel.Website;
                // The "Not a member" placeholder lives in the field itself; on save it is sent
                // as an empty memberId.
                memberId.Text = string.IsNullOrEmpty(_myProfileModel.MemberId) ? "Not a member" : _myProfileModel.MemberId;
                _memberId = _myProfileModel.MemberId;
            }
        }
        private void middleName_Unfocused(object sender, FocusEventArgs e)
        {
        }
        /// <summary>
        /// The dob entry never takes typed input. It gives up focus, and the hidden DatePicker is
        /// briefly made visible so Focus can open its dialog, then hidden again. The picked date
        /// arrives in dobDate_OnDateSelected.
        /// </summary>
        private void DOBText_OnFocused(object sender, FocusEventArgs e)
        {
            dob.Unfocus();
            dobDate.IsVisible = true;
            dobDate.Focus();
            dobDate.IsVisible = false;
        }
        private void dobDate_OnDateSelected(object sender, DateChangedEventArgs e)
        {
            this.SelectedDate = e.NewDate;
            // Only the date part is kept. For example, 7 April 1990 becomes "04/07/1990", the same
            // form OnAppearing produces.
            dob.Text = string.IsNullOrEmpty(Format) ? e.NewDate.Date.ToString("MM/dd/yyyy") : e.NewDate.Date.ToString("MM/dd/yyyy");
        }
        /// <summary>
        /// On empty text only visibility changes, so the label keeps whatever text it last held,
        /// such as "Email is required." from a save attempt.
        /// </summary>
        private void email_Unfocused(object sender, FocusEventArgs e)
        {
            if (!string.IsNullOrEmpty(email.Text))
            {
                if (email.Text.Trim().ValidateEmail())
                {
                    valdiationMsgemail.IsVisible = false;
                }
                else
                {
                    valdiationMsgemail.Text = "Enter valid email.";
                    valdiationMsgemail.IsVisible = true;
                }
            }
            else
            {
                valdiationMsgemail.IsVisible = true;
            }
        }
        private void firstName_Unfocused(object sender, FocusEventArgs e)
        {
            if (!string.IsNullOrEmpty(firstName.Text))
            {
                valdiationMsgfirstName.IsVisible = false;
            }
            else
            {
                valdiationMsgfirstName.IsVisible = true;
            }
        }
        /// <summary>
        /// Index -1 means nothing is selected; _gender then keeps its previous value.
        /// </summary>
        private void gender_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            if (gender.SelectedIndex != -1)
            {
                string selectedItem = gender.Items[gender.SelectedIndex];
                GenderModel gm = (GenderModel)gender.SelectedItem;
                _gender = gm.Name;
            }
        }
        /// <summary>
        /// Stores the id, not the display text, because the save request sends CarrierId.
        /// </summary>
        private void carrier_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (carrier.SelectedIndex != -1)
            {
                string selectedItem = carrier.Items[carrier.SelectedIndex];
                CarrierModel cm = (CarrierModel)carrier.SelectedItem;
                _carrier = cm.CarrierId;
            }
        }
        /// <summary>
        /// Every check runs before result is tested, so all failing messages appear together. An
        /// empty last name blocks the save, but no message is set for it here.
        /// </summary>
        private async void btnSave_Clicked(object sender, EventArgs e)
        {

            bool logInSuccess = false;
            bool result = true;
            if (string.IsNullOrEmpty(email.Text))
            {
                valdiationMsgemail.Text = "Email is required.";
                valdiationMsgemail.IsVisible = true;
                // Inside this branch the text is null or empty, so this only turns null into "".
                email.Text = !string.IsNullOrEmpty(email.Text) ? email.Text.Trim() : "";
                result = false;
            }
            else if (!email.Text.Trim().ValidateEmail())
            {
                valdiationMsgemail.Text = "Enter valid email.";
                valdiationMsgemail.IsVisible = true;
                result = false;
            }

            if (string.IsNullOrEmpty(firstName.Text))
            {
                firstName.Text = !string.IsNullOrEmpty(firstName.Text) ? firstName.Text.Trim() : "";
                valdiationMsgfirstName.Text = "First name is required.";
                valdiationMsgfirstName.IsVisible = true;
                result = false;
            }

            if (string.IsNullOrEmpty(lastName.Text))
            {
                lastName.Text = !string.IsNullOrEmpty(lastName.Text) ? lastName.Text.Trim() : "";
                result = false;
            }
            if (result)
            {
                try
                {
                    editProfileLoader.IsRunning = true;
                    editProfileLoader.IsVisible = true;

                    // The first name and email go out as typed. The other text fields are trimmed,
                    // with null sent as "". The "Not a member" placeholder becomes an empty
                    // memberId. Gender and carrier come from the fields set by the picker
                    // handlers.
                    string customerJson = JsonConvert.SerializeObject(new UpdateCustomerModel
                    {
                        customerId = _myProfileModel.CustomerId.ToString(),
                        serviceProviderId = _providerId,
                        requestType = "saveCustomer",
                        apiUsername = _username,
                        apiKey = _apiKey,
                        firstName = firstName.Text,
                        lastName = string.IsNullOrEmpty(lastName.Text) ? "" : lastName.Text.Trim(),
                        middleName = string.IsNullOrEmpty(middleName.Text) ? "" : middleName.Text.Trim(),
                        email = email.Text,
                        gender = _gender,
                        phone = string.IsNullOrEmpty(homePhone.Text) ? "" : homePhone.Text.Trim(),
                        mobile = string.IsNullOrEmpty(mobile.Text) ? "" : mobile.Text.Trim(),
                        dateOfBirth = string.IsNullOrEmpty(dob.Text) ? "" : dob.Text,
                        memberId = (string.IsNullOrEmpty(memberId.Text) || memberId.Text.Trim() == "Not a member") ? "" : memberId.Text.Trim(),
                        carrier = _carrier,
                        businessPhone = string.IsNullOrEmpty(businessPhone.Text) ? "" : businessPhone.Text.Trim(),
                        businessName = string.IsNullOrEmpty(businessName.Text) ? "" : businessName.Text.Trim(),
                        website = string.IsNullOrEmpty(website.Text) ? "" : website.Text.Trim(),
                        fax = string.IsNullOrEmpty(fax.Text) ? "" : fax.Text.Trim()
                    });
                    // Success is recognized only by this exact reply, compared in lower case; any
                    // other text counts as a failure. A null reply throws at ToLower and ends in
                    // the catch block.
                    var sendResult = await _customerBusiness.SaveCustomerMember(customerJson);
                    if (sendResult.ToLower() == "customer updated")
                    {
                        logInSuccess = true;
                    }
                    else
                    {
                        logInSuccess = false;
                    }
                    // The loader is hidden before either popup; the catch block hides it too, so
                    // it never stays spinning.
                    editProfileLoader.IsRunning = false;
                    editProfileLoader.IsVisible = false;
                    if (logInSuccess)
                    {
                        AlertPopup alert = new AlertPopup("A", "Details saved successfully.", true, 50, 30);
                        alert.Show();
                        // Disabled before PopAsync, so a second tap while the page is closing
                        // cannot send the request again.
                        btnSave.IsEnabled = false;
                        await Navigation.PopAsync();
                    }
                    else
                    {
                        AlertPopup alert = new AlertPopup("A", "Error while saving details...", true, 50, 30);
                        alert.Show();
                    }
                }
                catch (Exception ex)
                {
                    editProfileLoader.IsRunning = false;
                    editProfileLoader.IsVisible = false;
                    // The exception text is captured but not shown; the user sees the same generic
                    // message as a rejected save.
                    var error = ex.Message;
                    AlertPopup alert = new AlertPopup("A", "Error while saving details...", true, 50, 30);
                    alert.Show();
                }
            }
        }
    }
}
