/*
 * Runs a customer sign-up form for one service provider and sends it as JSON. The constructor
 * reads the provider id from the application properties and shows or hides each profile field
 * according to the provider's RequiredFieldsModel. The Unfocused and picker handlers give feedback
 * as the user leaves each field. ButtonRegister_Clicked runs CheckValidations, then requires the
 * terms to be accepted, then builds a SaveCustomerModel and passes the serialized JSON to the
 * customer business. It branches on the message text that comes back. Form state shared between
 * handlers lives in _gender (set by the gender picker), _checkTermsandConditions (set by the two
 * terms buttons) and SelectedDate (set by the date picker).
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using BaseXamarinApp.Business;
using BaseXamarinApp.Common;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using Newtonsoft.Json;
using Plugin.LatestVersion;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerRegistrationPage : ContentPage
    {
        /// <summary>
        /// Does the saving; it takes the JSON request and returns a status message that
        /// ButtonRegister_Clicked compares against fixed texts.
        /// </summary>
        private readonly ICustomerBusiness _customerBusiness;
        /// <summary>
        /// Per-provider switches; the *Show flags drive control visibility and which request
        /// members are filled, and the *Required flags drive the empty checks.
        /// </summary>
        private readonly RequiredFieldsModel _requiredFieldsModel;
        /// <summary>
        /// Copied from the "ProviderId" application property when the page is built and sent as
        /// serviceProviderId; that key must already be set before this page is created.
        /// </summary>
        private string _providerId;
        /// <summary>
        /// Name of the chosen GenderModel, written only by gender_SelectedIndexChanged_1; it stays
        /// null until a gender is picked and is sent as the gender member.
        /// </summary>
        private string _gender;
        /// <summary>
        /// Acceptance state of the terms, flipped by addBtnTerms_Clicked and checkBtnTerms_Clicked;
        /// registration stops until it is true.
        /// </summary>
        private bool _checkTermsandConditions;
        private int cnt;
        /// <summary>
        /// Number of password rules passed on the last password_Unfocused call, reset to 0 at the
        /// start of each call; a value of 3 hides the rule labels.
        /// </summary>
        private int showvalidationmsg;
        /// <summary>
        /// Both patterns match anywhere in the text, so "abc1" passes both. hasLowerChar only
        /// accepts ASCII a-z, so "ABC123" fails the letter rule.
        /// </summary>
        Regex hasNumber = new Regex(@"[0-9]+");
        Regex hasLowerChar = new Regex(@"[a-z]+");
        /// <summary>
        /// Null until the date picker reports a date; while it is null, the focus and tap handlers
        /// wipe whatever is in the dob box.
        /// </summary>
        public DateTime? SelectedDate;
        public string Format { get; set; }

        /// <summary>
        /// Shows only the profile fields the provider's model shows; the others are sent as null.
        /// Email and password are always asked for, as CheckValidations always checks them.
        /// </summary>
        public CustomerRegistrationPage(ICustomerBusiness customerBusiness, RequiredFieldsModel requiredFieldsModel)
        {
            _customerBusiness = customerBusiness;
            _requiredFieldsModel = requiredFieldsModel;
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            InitializeComponent();

            // The picker shows these items, and gender_SelectedIndexChanged_1 casts SelectedItem
            // back to GenderModel. Only Name is kept, so "Female" is what gets sent, not Id 2.
            gender.ItemsSource = new List<GenderModel> { new GenderModel { Name = "Male", Id = 1 },
                new GenderModel { Name = "Female", Id = 2 },
                new GenderModel { Name = "Other", Id = 3 }
            };

            // Each shown field depends only on its *Show flag. The zip code box has no flag here,
            // and its value goes into the request unconditionally.
            title.IsVisible = _requiredFieldsModel.TitleShow;
            firstName.IsVisible = _requiredFieldsModel.FirstnameShow;
            lastName.IsVisible = _requiredFieldsModel.LastnameShow;
            gender.IsVisible = _requiredFieldsModel.GenderShow;
            dob.IsVisible = _requiredFieldsModel.DobShow;
            address.IsVisible = _requiredFieldsModel.AddressShow;
            homePhone.IsVisible = _requiredFieldsModel.HomeNumberShow;
            mobile.IsVisible = _requiredFieldsModel.MobileNumberShow;
            businessPhone.IsVisible = _requiredFieldsModel.BusinessPhoneShow;
            businessName.IsVisible = _requiredFieldsModel.BusinessNameShow;
            website.IsVisible = _requiredFieldsModel.WebsiteShow;
            referral.IsVisible = _requiredFieldsModel.ReferralShow;
        }

        /// <summary>
        /// Runs every check without stopping at the first failure, so all failing fields show their
        /// messages at once. Returns false if any check failed. It only ever makes labels visible;
        /// hiding them is left to the Unfocused handlers.
        /// </summary>
        private bool CheckValidations()
        {
            var isValidationSuccss = true;            
            // An empty email is reported as required only when the provider requires it. Otherwise
            // the text goes on to the format check below, which an empty text fails.
            if (string.IsNullOrEmpty(email.Text) && _requiredFieldsModel.EmailRequired)
            {
                valdiationMsgemail.Text = "Email is required.";
                valdiationMsgemail.IsVisible = true;
                // Inside this branch the text is already null or empty, so this assignment only
                // turns null into an empty string. The same pattern recurs in the branches below.
                email.Text = !string.IsNullOrEmpty(email.Text) ? email.Text.Trim() : "";
                isValidationSuccss = false;
            }
            else
            {
              
                // Only a trimmed copy is checked; the box keeps its spaces, and email.Text is
                // later sent untrimmed.
                if (!StringExtensions.ValidateEmail(string.IsNullOrEmpty(email.Text) ? "" : email.Text.Trim()))
                {
                    valdiationMsgemail.Text = "Enter valid email.";
                    valdiationMsgemail.IsVisible = true;
                    isValidationSuccss = false;
                }
            }
            // The main password label is shown, but its Text is not set on this path, so it shows
            // whatever text it last held.
            if (string.IsNullOrEmpty(password.Text))
            {
                password.Text = !string.IsNullOrEmpty(password.Text) ? password.Text.Trim() : "";
                valdiationMsgPassword.IsVisible = true;
                isValidationSuccss = false;
            }
            else
            {
                // Cleared first so the checks below can use an empty main label to mean "no rule
                // has failed yet".
                valdiationMsgPassword.Text = "";
                // A length of 5 or less fails, which matches the ">= 6" test in password_Unfocused
                // and the "> 5" test in ButtonRegister_Clicked.
                if (password.Text.Length <= 5)
                {
                    if (string.IsNullOrEmpty(valdiationMsgPassword.Text))
                    {
                        valdiationMsgPassword.Text = "Your password must have at least 6 chars.";
                    }
                    isValidationSuccss = false;
                }

                if (!hasLowerChar.IsMatch(password.Text))
                {
                    if (string.IsNullOrEmpty(valdiationMsgPassword.Text))
                    {
                        valdiationMsgPassword.Text = "Your password must have at least 1 letter.";
                    }
                    else
                    {
                        // The letter message goes to the second label, prefixed with the main
                        // label's text, only when an earlier rule already filled the main label.
                        valdiationMsgPassword1.Text = valdiationMsgPassword.Text + "\nYour password must have at least 1 letter."; 
                    }
                    isValidationSuccss = false;
                }
                // For "abcde" the length rule fills the main label and the letter rule passes.
                // This rule then puts the length line plus the number line into the third label.
                // The second and third labels are not cleared at the start, so they can keep text
                // from an earlier call.
                if (!hasNumber.IsMatch(password.Text))
                {
                    if (string.IsNullOrEmpty(valdiationMsgPassword.Text))
                    {
                        valdiationMsgPassword2.Text = "Your password must have at least 1 number.";
                    }
                    else
                    {
                        valdiationMsgPassword2.Text = valdiationMsgPassword.Text + "\nYour password must have at least 1 number.";
                    }
                    isValidationSuccss = false;
                }

                // All three rule labels are made visible whenever a password was typed, even if
                // every rule passed; password_Unfocused is what hides them again.
                valdiationMsgPassword.IsVisible = true;
                valdiationMsgPassword1.IsVisible = true;
                valdiationMsgPassword2.IsVisible = true;
            }

            if (string.IsNullOrEmpty(confirmpassword.Text))
            {
                confirmpassword.Text = !string.IsNullOrEmpty(confirmpassword.Text) ? confirmpassword.Text.Trim() : "";
                valdiationMsgConfrimPassword.Text = "Confirm password is required.";
                valdiationMsgConfrimPassword.IsVisible = true;
                isValidationSuccss = false;
            }
            else
            {
                // A plain ordinal comparison: case counts and no trimming is done, so "Abc123" and
                // "abc123 " both fail against "abc123".
                if (password.Text != confirmpassword.Text)
                {
                    valdiationMsgConfrimPassword.Text = "Password and confirm password should match.";
                    valdiationMsgConfrimPassword.IsVisible = true;
                    isValidationSuccss = false;
                }
            }

            // Each optional field blocks registration only when it is both shown and required; a
            // required field that is hidden never fails here.
            if (_requiredFieldsModel.FirstnameShow && string.IsNullOrEmpty(firstName.Text) && _requiredFieldsModel.FirstnameRequired)
            {
                firstName.Text = !string.IsNullOrEmpty(firstName.Text) ? firstName.Text.Trim() : "";
                valdiationMsgfirstName.Text = "First name is required.";
                valdiationMsgfirstName.IsVisible = true;
                isValidationSuccss = false;
            }


            if (_requiredFieldsModel.LastnameShow && string.IsNullOrEmpty(lastName.Text) && _requiredFieldsModel.LastnameRequired)
            {
                lastName.Text = !string.IsNullOrEmpty(lastName.Text) ? lastName.Text.Trim() : "";
                valdiationMsglastName.Text = "Last name is required.";
                valdiationMsglastName.IsVisible = true;
                isValidationSuccss = false;
            }


            if (_requiredFieldsModel.TitleShow && string.IsNullOrEmpty(title.Text) && _requiredFieldsModel.TitleRequired)
            {
                title.Text = !string.IsNullOrEmpty(title.Text) ? title.Text.Trim() : "";
                valdiationMsgTitle.Text = "Title is required.";
                valdiationMsgTitle.IsVisible = true;
                isValidationSuccss = false;
            }

            // The picker reports -1 when nothing is chosen; the referral picker below uses the
            // same test.
            if (_requiredFieldsModel.GenderShow && gender.SelectedIndex == -1 && _requiredFieldsModel.GenderRequired)
            {
                valdiationMsggender.Text = "Gender is required.";
                valdiationMsggender.IsVisible = true;
                isValidationSuccss = false;
            }

            if (_requiredFieldsModel.DobShow && string.IsNullOrEmpty(dob.Text) && _requiredFieldsModel.DobRequired)
            {
                dob.Text = !string.IsNullOrEmpty(dob.Text) ? dob.Text.Trim() : "";
                valdiationMsgdob.Text = "Date of Birth is required.";
                valdiationMsgdob.IsVisible = true;
                isValidationSuccss = false;
            }

            if (_requiredFieldsModel.AddressShow && string.IsNullOrEmpty(address.Text) && _requiredFieldsModel.AddressRequired)
            {
                address.Text = !string.IsNullOrEmpty(address.Text) ? address.Text.Trim() : "";
                valdiationMsgAddress.Text = "Address is required.";
                valdiationMsgAddress.IsVisible = true;
                isValidationSuccss = false;
            }


            if (_requiredFieldsModel.HomeNumberShow && string.IsNullOrEmpty(homePhone.Text) && _requiredFieldsModel.HomeNumberRequired)
            {
                homePhone.Text = !string.IsNullOrEmpty(homePhone.Text) ? homePhone.Text.Trim() : "";
                valdiationMsgHomePhone.Text = "Home Phone is required.";
                valdiationMsgHomePhone.IsVisible = true;
                isValidationSuccss = false;
            }


            if (_requiredFieldsModel.MobileNumberShow && string.IsNullOrEmpty(mobile.Text) && _requiredFieldsModel.MobileNumberRequired)
            {
                mobile.Text = !string.IsNullOrEmpty(mobile.Text) ? mobile.Text.Trim() : "";
                valdiationMsgMobilePhone.Text = "Mobile is required.";
                valdiationMsgMobilePhone.IsVisible = true;
                isValidationSuccss = false;
            }

            if (_requiredFieldsModel.BusinessPhoneShow && string.IsNullOrEmpty(businessPhone.Text) && _requiredFieldsModel.BusinessPhoneRequired)
            {
                businessPhone.Text = !string.IsNullOrEmpty(businessPhone.Text) ? businessPhone.Text.Trim() : "";
                valdiationMsgBusinessPhone.Text = "Business Phone is required.";
                valdiationMsgBusinessPhone.IsVisible = true;
                isValidationSuccss = false;
            }


            if (_requiredFieldsModel.BusinessNameShow && string.IsNullOrEmpty(businessName.Text) && _requiredFieldsModel.BusinessNameRequired)
            {
                businessName.Text = !string.IsNullOrEmpty(businessName.Text) ? businessName.Text.Trim() : "";
                valdiationMsgBusinessName.Text = "Business Name is required.";
                valdiationMsgBusinessName.IsVisible = true;
                isValidationSuccss = false;
            }

            if (_requiredFieldsModel.WebsiteShow && string.IsNullOrEmpty(website.Text) && _requiredFieldsModel.WebsiteRequired)
            {
                website.Text = !string.IsNullOrEmpty(website.Text) ? website.Text.Trim() : "";
                valdiationMsgWebsite.Text = "Website is required.";
                valdiationMsgWebsite.IsVisible = true;
                isValidationSuccss = false;
            }

            if (_requiredFieldsModel.ReferralShow && referral.SelectedIndex == -1 && _requiredFieldsModel.ReferralRequired)
            {
                valdiationMsgReferral.Text = "Referral is required.";
                valdiationMsgReferral.IsVisible = true;
                isValidationSuccss = false;
            }

            return isValidationSuccss;
        }
        /// <summary>
        /// Calling Focus on the hidden date picker is what brings up the picker UI; the picker is
        /// made visible only for that call and hidden again at the end.
        /// </summary>
        private void DOBText_OnFocused(object sender, FocusEventArgs e)
        {
            dobDate.IsVisible = true;
            dobDate.Focus();

            // Limits the newest date to 31 December two years before the current year; in year Y
            // the latest pick is 31 Dec of Y-2.
            dobDate.MaximumDate = new DateTime(DateTime.Now.Year - 2, 12, 31);
            // Until a date has been picked, any text typed into the dob box is wiped, so the box
            // only holds text written by dobDate_OnDateSelected.
            if (SelectedDate == null)
            {
                dob.Text = "";
            }

            dobDate.IsVisible = false;
        }
        /// <summary>
        /// Keeps the picked date even when it is rejected, so later focus events no longer clear
        /// the dob box.
        /// </summary>
        private void dobDate_OnDateSelected(object sender, DateChangedEventArgs e)
        {
            SelectedDate = e.NewDate;
            // A date after today leaves the dob box unchanged and shows an error instead.
            if (SelectedDate <= DateTime.Now.Date)
            {
                // Both branches give month/day/year; 5 March becomes "03/05/" followed by the
                // year. In .NET the '/' in a custom format is the current culture's date
                // separator. This string is what is sent as dateOfBirth.
                dob.Text = !string.IsNullOrEmpty(Format)
               ? e.NewDate.Date.ToString("MM/dd/yyyy")
               : e.NewDate.Date.ToString("MM/dd/yyyy");
                valdiationMsgdob.IsVisible = false;
            }
            else
            {
                valdiationMsgdob.Text = "Date should not exceed today date.";
                valdiationMsgdob.IsVisible = true;
            }
            cnt++;
        }
        /// <summary>
        /// Opens the same hidden picker as DOBText_OnFocused when the calendar icon is tapped, with
        /// the same date limit and the same clearing of unpicked text.
        /// </summary>
        private void TapGestureRecognizerCalendar_Tapped(object sender, EventArgs e)
        {
            dobDate.IsVisible = true;
            dobDate.Focus();
            dobDate.IsVisible = false;
            dobDate.MaximumDate = new DateTime(DateTime.Now.Year - 2, 12, 31);
            if (SelectedDate == null)
            {
                dob.Text = "";
            }
        }

        /// <summary>
        /// Only the field labels give feedback when validation fails. The terms message appears
        /// only after every field check has passed.
        /// </summary>
        private async void ButtonRegister_Clicked(object sender, EventArgs e)
        {

            var isSuccess = false;
            string errirMessage = "";
            if (CheckValidations())
            {
                if (!_checkTermsandConditions)
                {
                    valdiationMsgCheckTerms.Text = "Please accept terms & conditions.";
                    valdiationMsgCheckTerms.IsVisible = true;
                    return;
                }
                else
                {
                    try
                    {
                        // CheckValidations fails any password of 5 or fewer characters, so this
                        // test always holds when it is reached.
                        if (password.Text.Length >5)
                        {
                            registrationLoader.IsRunning = true;
                            registrationLoader.IsVisible = true;
                            // For each field, a hidden one is sent as null and a shown but empty
                            // one as "". The email and password members depend on EmailShow and
                            // PasswordShow, which the constructor does not bind to any control,
                            // while CheckValidations checks both fields regardless. checkTerms is
                            // always "1" here, because this point is only reached after
                            // acceptance.
                            SaveCustomerModel saveCustomerModel = new SaveCustomerModel()
                            {
                                requestType = "saveCustomer",
                                customerId = "0",
                                serviceProviderId = _providerId,
                                email = _requiredFieldsModel.EmailShow ? email.Text : null,
                                password = _requiredFieldsModel.PasswordShow ? password.Text : null,
                                firstName = _requiredFieldsModel.FirstnameShow ? firstName.Text : null,
                                lastName = _requiredFieldsModel.LastnameShow ? string.IsNullOrEmpty(lastName.Text) ? "" : lastName.Text.Trim() : null,
                                gender = _requiredFieldsModel.GenderShow ? _gender : null,
                                dateOfBirth = _requiredFieldsModel.DobShow ? string.IsNullOrEmpty(dob.Text) ? "" : dob.Text.Trim() : null,
                                phone = _requiredFieldsModel.HomeNumberShow ? (string.IsNullOrEmpty(homePhone.Text) ? "" : homePhone.Text.Trim()) : null,
                                mobile = _requiredFieldsModel.MobileNumberShow ? (string.IsNullOrEmpty(mobile.Text) ? "" : mobile.Text.Trim()) : null,
                                address = _requiredFieldsModel.AddressShow ? (string.IsNullOrEmpty(address.Text) ? "" : address.Text.Trim()) : null,
                                zipCode = string.IsNullOrEmpty(zipCode.Text) ? "" : zipCode.Text.Trim(),
                                businessPhone = _requiredFieldsModel.BusinessPhoneShow ? (string.IsNullOrEmpty(businessPhone.Text) ? "" : businessPhone.Text.Trim()) : null,
                                businessName = _requiredFieldsModel.BusinessNameShow ? (string.IsNullOrEmpty(businessName.Text) ? "" : businessName.Text.Trim()) : null,
                                website = _requiredFieldsModel.WebsiteShow ? (string.IsNullOrEmpty(website.Text) ? "" : website.Text.Trim()) : null,
                                checkTerms = _checkTermsandConditions ? "1" : "0",
                                smsReminder = "0",
                            };
                            var reqJson = JsonConvert.SerializeObject(saveCustomerModel);
                            // Any failure inside the call, or a null reply (ToLower on null
                            // throws), ends up in the catch below with the generic error alert.
                            errirMessage = await _customerBusiness.SaveCustomerMember(reqJson);

                            // A match is exact after lowercasing: "Customer Registered" counts,
                            // but "Customer registered." with a period falls through to the
                            // generic error.
                            if (errirMessage.ToLower() == "customer registered")
                            {
                                isSuccess = true;

                            }
                            else if (errirMessage.ToLower() == "customer already registered")
                            {
                                isSuccess = false;
                            }

                            // The loader is stopped before any alert so it does not spin behind
                            // the dialog.
                            registrationLoader.IsRunning = false;
                            registrationLoader.IsVisible = false;
                            if (isSuccess)
                            {
                                await DisplayAlert("Success", "Registraion successfull. Login with your email and password.", "OK");
                                // Pushes the login page on top of this one, so going back returns
                                // to the filled-in form.
                                await Navigation.PushAsync(new LoginPage(App.Resolve<ILoginBusiness>()));
                            }
                            else
                            {
                                if (errirMessage.ToLower() == "customer already registered")
                                {
                                    await DisplayAlert("Warning", "Customer with email already existed. Please login with your email. ", "OK");
                                }
                                else
                                {
                                    await DisplayAlert("Error", " Error while saving details...", "OK");

                                }

                            }


                        }

                    }
                    catch (Exception ex)
                    {
                        registrationLoader.IsRunning = false;
                        var msg = ex.Message;
                        await DisplayAlert("Error", "Error while saving details...", "OK");
                    }
                }


            }

        }

        /// <summary>
        /// Together with checkBtnTerms_Clicked, this swaps two buttons to act as one checkbox; the
        /// visible button shows the current state. Neither handler hides the terms error label.
        /// </summary>
        private void addBtnTerms_Clicked(object sender, EventArgs e)
        {
            _checkTermsandConditions = true;
            addBtnTerms.IsVisible = false;
            checkBtnTerms.IsVisible = true;
        }

        private void checkBtnTerms_Clicked(object sender, EventArgs e)
        {
            _checkTermsandConditions = false;
            addBtnTerms.IsVisible = true;
            checkBtnTerms.IsVisible = false;
        }

        /// <summary>
        /// Checks run in order and each failure returns early. An empty password clears the
        /// confirmation and hides its message, so the confirmation is judged only against a typed
        /// password.
        /// </summary>
        private void confirmpassword_Unfocused(object sender, FocusEventArgs e)
        {
            if (password.Text == "")
            {
                confirmpassword.Text = "";
                valdiationMsgConfrimPassword.Text = "";
                valdiationMsgConfrimPassword.IsVisible = false;
                return;
            }
            if (string.IsNullOrEmpty(confirmpassword.Text))
            {
                valdiationMsgConfrimPassword.Text = "Confirm password is required.";
                valdiationMsgConfrimPassword.IsVisible = true;
                return;
            }
            if (password.Text != confirmpassword.Text)
            {
                valdiationMsgConfrimPassword.Text = "Password and confirm password shoud match.";
                valdiationMsgConfrimPassword.IsVisible = true;
                return;
            }
            valdiationMsgConfrimPassword.IsVisible = false;
        }

        /// <summary>
        /// Colours each rule label green or red: the main label for length, the second for a letter
        /// and the third for a number. Only when all three pass are the labels hidden; otherwise
        /// their visibility is left as it was. For "abc12" the length rule fails, so the count is 2
        /// and the labels stay.
        /// </summary>
        private void password_Unfocused(object sender, FocusEventArgs e)
        {
            showvalidationmsg = 0;
            if (password.Text != null && password.Text.Length >= 6)
            {
                valdiationMsgPassword.TextColor = Color.Green; showvalidationmsg++;
            }
            else
            {
                valdiationMsgPassword.TextColor = Color.Red;
            }
            if (password.Text != null && hasLowerChar.IsMatch(password.Text))
            {
                valdiationMsgPassword1.TextColor = Color.Green; showvalidationmsg++;
            }
            else
            {
                valdiationMsgPassword1.TextColor = Color.Red;
            }
            if (password.Text != null && hasNumber.IsMatch(password.Text))
            {
                valdiationMsgPassword2.TextColor = Color.Green; showvalidationmsg++;
            }
            else
            {
                valdiationMsgPassword2.TextColor = Color.Red;
            }
            if (showvalidationmsg == 3)
            {
                valdiationMsgPassword.IsVisible = false;
                valdiationMsgPassword1.IsVisible = false;
                valdiationMsgPassword2.IsVisible = false;
            }
        }

        /// <summary>
        /// Unlike CheckValidations, an empty email is always reported here, whether or not the
        /// provider requires it.
        /// </summary>
        private void email_Unfocused(object sender, FocusEventArgs e)
        {
            if (!string.IsNullOrEmpty(email.Text))
            {
                if (!StringExtensions.ValidateEmail(email.Text.Trim()))
                {
                    valdiationMsgemail.Text = "Enter valid email.";
                    valdiationMsgemail.IsVisible = true;
                    return;
                }
                valdiationMsgemail.IsVisible = false;
            }
            else
            {
                valdiationMsgemail.Text = "Enter valid email.";
                valdiationMsgemail.IsVisible = true;
            }
        }

        /// <summary>
        /// This and the field handlers below check only the *Required flag, not *Show. Each one
        /// shows the required message on empty text and otherwise hides the label.
        /// </summary>
        private void firstName_Unfocused(object sender, FocusEventArgs e)
        {
            if (_requiredFieldsModel.FirstnameRequired && string.IsNullOrEmpty(firstName.Text))
            {
                valdiationMsgfirstName.Text = "First name is required.";
                valdiationMsgfirstName.IsVisible = true;
            }
            else
            {
                valdiationMsgfirstName.IsVisible = false;
            }
        }

        /// <summary>
        /// When gender is not required and the selection goes back to -1, _gender keeps the
        /// previously chosen name.
        /// </summary>
        private void gender_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            if (_requiredFieldsModel.GenderRequired && gender.SelectedIndex == -1)
            {
                valdiationMsggender.Text = "Gender is required.";
                valdiationMsggender.IsVisible = true;
            }
            else
            {
                if (gender.SelectedIndex != -1)
                {
                    valdiationMsggender.IsVisible = false;
                    var strString = gender.Items[gender.SelectedIndex];
                    // The cast relies on the GenderModel items set in the constructor; index 2
                    // gives "Other".
                    var selectedGender = (GenderModel)gender.SelectedItem;
                    _gender = selectedGender.Name;
                }

            }
        }
        /// <summary>
        /// Does nothing unless the "TermsofService" application property exists. Its text is shown
        /// in a popup titled "Terms of Service", and the popup is pushed with animation.
        /// </summary>
        public async void TapGestureRecognizerTermsofuse_Tapped(object sender, EventArgs e)
        {
            if (Application.Current.Properties.ContainsKey("TermsofService"))
            {
                await PopupNavigation.Instance.PushAsync(new TermsofServicePopup(Application.Current.Properties["TermsofService"].ToString(), "Terms of Service"), true);
            }
        }
        private void lastName_Unfocused(object sender, FocusEventArgs e)
        {
            if (_requiredFieldsModel.LastnameRequired && string.IsNullOrEmpty(lastName.Text))
            {
                valdiationMsglastName.Text = "Last name is required.";
                valdiationMsglastName.IsVisible = true;
            }
            else
            {
                valdiationMsglastName.IsVisible = false;
            }
        }
        private void title_Unfocused(object sender, FocusEventArgs e)
        {
            if (_requiredFieldsModel.TitleRequired && string.IsNullOrEmpty(title.Text))
            {
                valdiationMsgTitle.Text = "Title is required.";
                valdiationMsgTitle.IsVisible = true;
            }
            else
            {
                valdiationMsgTitle.IsVisible = false;
            }
        }
        private void homePhone_Unfocused(object sender, FocusEventArgs e)
        {
            if (_requiredFieldsModel.HomeNumberRequired && string.IsNullOrEmpty(homePhone.Text))
            {
                valdiationMsgHomePhone.Text = "Home Phone is required.";
                valdiationMsgHomePhone.IsVisible = true;
            }
            else
            {
                valdiationMsgHomePhone.IsVisible = false;
            }
        }
        private void mobile_Unfocused(object sender, FocusEventArgs e)
        {
            if (_requiredFieldsModel.MobileNumberRequired && string.IsNullOrEmpty(mobile.Text))
            {
                valdiationMsgMobilePhone.Text = "Mobile is required.";
                valdiationMsgMobilePhone.IsVisible = true;
            }
            else
            {
                valdiationMsgMobilePhone.IsVisible = false;
            }
        }
        private void businessPhone_Unfocused(object sender, FocusEventArgs e)
        {
            if (_requiredFieldsModel.BusinessPhoneRequired && string.IsNullOrEmpty(businessPhone.Text))
            {
                valdiationMsgBusinessPhone.Text = "Business Phone is required.";
                valdiationMsgBusinessPhone.IsVisible = true;
            }
            else
            {
                valdiationMsgBusinessPhone.IsVisible = false;
            }
        }
        private void businessName_Unfocused(object sender, FocusEventArgs e)
        {
            if (_requiredFieldsModel.BusinessNameRequired && string.IsNullOrEmpty(businessName.Text))
            {
                valdiationMsgBusinessName.Text = "Business Name is required.";
                valdiationMsgBusinessName.IsVisible = true;
            }
            else
            {
                valdiationMsgBusinessName.IsVisible = false;
            }
        }
        private void website_Unfocused(object sender, FocusEventArgs e)
        {
            if (_requiredFieldsModel.WebsiteRequired && string.IsNullOrEmpty(website.Text))
            {
                valdiationMsgWebsite.Text = "Website is required.";
                valdiationMsgWebsite.IsVisible = true;
            }
            else
            {
                valdiationMsgWebsite.IsVisible = false;
            }
        }
        private void address_Unfocused(object sender, FocusEventArgs e)
        {
            if (_requiredFieldsModel.AddressRequired && string.IsNullOrEmpty(address.Text))
            {
                valdiationMsgAddress.Text = "Address is required.";
                valdiationMsgAddress.IsVisible = true;
            }
            else
            {
                valdiationMsgAddress.IsVisible = false;
            }
        }
        /// <summary>
        /// The zip code has no checks; whatever is typed is sent trimmed, or as "" when empty.
        /// </summary>
        private void zipCode_Unfocused(object sender, FocusEventArgs e)
        {
        }
        /// <summary>
        /// The dob box is filled only by the picker, so this reports an empty value when a required
        /// date was never picked.
        /// </summary>
        private void dob_Unfocused(object sender, FocusEventArgs e)
        {
            if (_requiredFieldsModel.DobRequired && string.IsNullOrEmpty(dob.Text))
            {
                valdiationMsgdob.Text = "Date of Birth is required.";
                valdiationMsgdob.IsVisible = true;
            }
            else
            {
                valdiationMsgdob.IsVisible = false;
            }
        }

        /// <summary>
        /// The sender must be an ImageButton, because its Source is set without a null check. With
        /// an empty password the field is always masked again with the closed-eye icon; otherwise
        /// the masking is toggled and the icon swapped to match.
        /// </summary>
        private void ImageButton_Clicked(object sender, EventArgs e)
        {
            var btn = sender as ImageButton;
            if (!string.IsNullOrEmpty(password.Text))
            {
                if (password.IsPassword == true)
                {

                    btn.Source = ImageSource.FromFile("eye.png"); //Image file to be used when button is toggled
                    password.IsPassword = false;
                }
                else
                {

                    btn.Source = ImageSource.FromFile("closed_eye.png");//Image file to be used when button is toggled
                    password.IsPassword = true;
                }
            }
            else

            {
                btn.Source = ImageSource.FromFile("closed_eye.png");//Image file to be used when button is toggled
                password.IsPassword = true;
            }
        }
        /// <summary>
        /// Same toggle as ImageButton_Clicked, applied to the confirm-password field.
        /// </summary>
        private void ImageButton1_Clicked(object sender, EventArgs e)
        {
            var btn = sender as ImageButton;
            if (!string.IsNullOrEmpty(confirmpassword.Text))
            {
                if (confirmpassword.IsPassword == true)
                {

                    btn.Source = ImageSource.FromFile("eye.png"); //Image file to be used when button is toggled
                    confirmpassword.IsPassword = false;
                }
                else
                {

                    btn.Source = ImageSource.FromFile("closed_eye.png");//Image file to be used when button is toggled
                    confirmpassword.IsPassword = true;
                }
            }
            else

            {
                btn.Source = ImageSource.FromFile("closed_eye.png");//Image file to be used when button is toggled
                confirmpassword.IsPassword = true;
            }
        }

    }
}
