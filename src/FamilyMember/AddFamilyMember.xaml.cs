/*
 * A Xamarin.Forms page that adds a family member or edits an existing one, then saves it through
 * IFamilyMembersBusiness and moves to the next page. The constructor reads session values from
 * Application.Current.Properties and stores optional context models. OnAppearing fills the
 * pickers, prefills the form from an existing member, and can lock the form. The picker handlers
 * copy each choice into _relation, _emergencyrelation and _gender, which the save handler reads
 * after checking first name, relationship and email. Which context model was passed decides where
 * the page goes after a successful save.
 */
using BaseXamarinApp.Model;
using BaseXamarinApp.Business;
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using BaseXamarinApp.Common;
using BaseXamarinApp.Views.PopUp;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.FamilyMember
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddFamilyMember : ContentPage
    {
        /// <summary>
        /// Stays null until the hidden date picker raises DateSelected; the focus and tap handlers
        /// clear the visible dob text while it is null.
        /// </summary>
        public DateTime? SelectedDate;
        readonly IFamilyMembersBusiness _familyMemberBusiness;
        public string Format { get; set; }
        /// <summary>
        /// _relation and _emergencyrelation hold the Id of the chosen RelationshipModel, with 0
        /// meaning nothing chosen yet; _gender holds the chosen GenderModel's Name.
        /// </summary>
        public string _username, _apiKey, _customerId, _providerId, _gender; public int _relation,_emergencyrelation;
        public AppointmentItemModel _appoinmentItemModel;
        public ClassItemModel _classItemModel;
        public PackageItemModel _packageItemModel;
        MembershipItemModel _membershipItemModel;
        bool _isAppointment;
        FamilyMembersModel _familyMembersModel;
        /// <summary>
        /// Remains 0 for a new member and is set only while prefilling from an existing model; it
        /// is sent as memberId and compared with the customer id to decide whether the form is
        /// locked.
        /// </summary>
        int _memberId;
        RequiredFieldsModel _requiredFieldsModel;
        /// <summary>
        /// Must equal "FamilyDetails" when the page appears for the read-only lock in OnAppearing
        /// to apply; it starts empty.
        /// </summary>
        public string pageType = string.Empty;
        /// <summary>
        /// Incremented once per DateSelected event.
        /// </summary>
        public int cnt;
        Appointment.AppointmentPersonListPage _objAppointmentPersonListPage;


        /// <summary>
        /// Each optional argument sets the context for navigation after a save. Pass a class,
        /// package or membership item, set isAppointment, or pass none of them to return to the
        /// family details list. familyMemberModel switches the page into edit mode.
        /// </summary>
        public AddFamilyMember(IFamilyMembersBusiness familyMemberBusiness
            ,AppointmentItemModel appoinmentItemModel=null,
            ClassItemModel classItemModel = null,
            PackageItemModel packageItemModel =null,
            MembershipItemModel membershipItemModel=null,
            bool isAppointment=false, FamilyMembersModel familyMemberModel=null,Appointment.AppointmentPersonListPage objAppointmentPersonListPage= null)
        {
            _familyMemberBusiness = familyMemberBusiness;
            // The indexer on Properties throws for a missing key, so CustomerName, apiKey,
            // customerId and ProviderId must all be stored before this page is built.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            _appoinmentItemModel = appoinmentItemModel;
            _classItemModel = classItemModel;
            _packageItemModel = packageItemModel;
            _relation = 0; _emergencyrelation = 0; _gender = "";
            _isAppointment = isAppointment;
            _membershipItemModel = membershipItemModel;
            _familyMembersModel = familyMemberModel;
            _objAppointmentPersonListPage = objAppointmentPersonListPage;
            // Named XAML elements such as bgImage are assigned here, so they can only be used
            // after this call.
            InitializeComponent();
            // The background image is optional and is set only when the key exists.
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }
        protected override async void OnAppearing()
        {
            // This runs each time the page appears, so the relationship list is fetched again and
            // the prefilled values are applied again on every appearance.
            var relations = await _familyMemberBusiness.GetRelationship(_username, _apiKey);

            // Each picker gets its own list built by ToList, so the two pickers do not share one
            // ItemsSource instance.
            relationship.ItemsSource = relations.ToList();
            contactrelationship.ItemsSource = relations.ToList();

            // The existing member's Gender string is matched against these Name values, and the
            // chosen Name is what gets sent. A stored value spelled any other way leaves the
            // picker empty.
            List <GenderModel> genderModels = new List<GenderModel>()
            {
                new GenderModel(){ Name="Male", Id=1},
                new GenderModel(){ Name="Female", Id=2},
                new GenderModel(){ Name="Other", Id=3}
            };
            gender.ItemsSource = genderModels;


            if (_familyMembersModel != null)
            {
                // If anything here throws, for example DateTime.Parse on a Dob it cannot read, the
                // catch swallows it. Every assignment after that point is skipped, including
                // _memberId and the emergency contact fields.
                try
                {
                    // first name
                    firstName.Text = _familyMembersModel.FirstName;
                    //middle name
                    middleName.Text = string.IsNullOrEmpty(_familyMembersModel.MiddleName) ? "" : _familyMembersModel.MiddleName; 
                    //last name
                    lastName.Text = string.IsNullOrEmpty(_familyMembersModel.LastName) ? "" : _familyMembersModel.LastName;
                    // relation

                    relationship.SelectedItem = relations.Where(r => r.Id == _familyMembersModel.RelationId).FirstOrDefault();

                    // Setting SelectedItem makes the picker raise SelectedIndexChanged, so the
                    // relationship and gender handlers set _relation and _gender from the
                    // prefilled values. With no match, FirstOrDefault yields null and the field
                    // keeps its default.
                    gender.SelectedItem = genderModels.Where(r => r.Name == _familyMembersModel.Gender).FirstOrDefault();

                    //DOB
                    if (_familyMembersModel.Dob == "0000-00-00")
                    {
                        // A Dob of "0000-00-00" is treated as no date, which keeps it away from
                        // DateTime.Parse.
                        dob.Text = "";
                    }
                    else {
                        // A readable Dob is shown as month/day/four-digit year, the same format
                        // the date picker writes, so a date saved unchanged keeps one format.
                        dob.Text = string.IsNullOrEmpty(_familyMembersModel.Dob) ? "" : DateTime.Parse(_familyMembersModel.Dob).ToString("MM/dd/yyyy");
                    }
                    //email
                    email.Text = _familyMembersModel.Email;
                    //home phone
                    phone.Text = string.IsNullOrEmpty(_familyMembersModel.HomePhone) ? "" : _familyMembersModel.HomePhone;
                    //mobile phone
                    mobile.Text = string.IsNullOrEmpty(_familyMembersModel.MobilePhone) ? "" : _familyMembersModel.MobilePhone;
                    //additional details
                    details.Text= string.IsNullOrEmpty(_familyMembersModel.Details) ? "" : _familyMembersModel.Details;
                    // Taken from the existing record so that the save request refers to this
                    // member.
                    _memberId = _familyMembersModel.Id;
                    //emergencyconatact details
                    emgcontactName.Text= string.IsNullOrEmpty(_familyMembersModel.EmgcontactName) ? "" : _familyMembersModel.EmgcontactName;
                    contactrelationship.SelectedItem = relations.Where(r => r.Id == _familyMembersModel.ContactrelationshipId).FirstOrDefault();
                    emgcontactphone.Text = string.IsNullOrEmpty(_familyMembersModel.Emgcontactphone) ? "" :_familyMembersModel.Emgcontactphone;
                }
                catch (Exception ex)
                {
                    var msg =ex.Message;
                }

            }

            // int.Parse throws if the stored customerId is not numeric. The lock applies only when
            // the member being shown is the logged-in customer and the page was opened as
            // FamilyDetails.
            if (_memberId == int.Parse(_customerId) && pageType=="FamilyDetails")
            {
                slFirstName.IsEnabled = false;
                slMiddleName.IsEnabled = false;
                slLastName.IsEnabled = false;
                slRelationShip.IsEnabled = false;
                slGender.IsEnabled = false;
                stkDob.IsEnabled = false;
                slEmail.IsEnabled = false;
                slPhone.IsEnabled = false;
                slMobile.IsEnabled = false;
                slAdditionDetails.IsEnabled = false;
                slEmgContactName.IsEnabled = false;
                // Hiding the save button is what makes the locked form read-only in practice,
                // because SaveFamilyMember_Clicked cannot be reached.
                slBtnSave.IsVisible = false;
            }
        }

        /// <summary>
        /// The visible dob field only opens the hidden DatePicker. The picker is briefly made
        /// visible so that Focus can open the native date dialog, and is then hidden again.
        /// </summary>
        void DOBText_OnFocused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
            dobDate.IsVisible = true;
            dobDate.Focus();
            // The latest date allowed is December 31 of the year two years before the current
            // year; in year Y that is 31 Dec of Y-2.
            dobDate.MaximumDate = new DateTime(DateTime.Now.Year - 2, 12, 31);


            // Until a date has actually been chosen, any text typed into the dob field is cleared.
            if (SelectedDate == null)
            {
                dob.Text = "";
            }
            dobDate.IsVisible = false;
        }

        /// <summary>
        /// The calendar icon opens the same hidden picker as focusing the dob field does, with the
        /// same two-year limit.
        /// </summary>
        void TapGestureRecognizerCalendar_Tapped(System.Object sender, System.EventArgs e)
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
        void dob_Unfocused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
        }

        /// <summary>
        /// Fires when the picker's date changes, and only a change writes text back into the dob
        /// field.
        /// </summary>
        void dobDate_OnDateSelected(System.Object sender, Xamarin.Forms.DateChangedEventArgs e)
        {
            SelectedDate = e.NewDate;
            // Compared against today's date, so a selection later than today shows the message and
            // leaves the dob text as it was.
            if (SelectedDate <= DateTime.Now.Date)

            {
                // Either way the text comes out as month/day/four-digit year.
                var value = (string.IsNullOrEmpty(Format)) ? e.NewDate.Date.ToString("MM/dd/yyyy") : e.NewDate.Date.ToString("MM/dd/yyyy");
                dob.Text = value;
                valdiationMsgdob.IsVisible = false;
            }
            else
            {
                valdiationMsgdob.Text = "Date should not exceed today date.";
                valdiationMsgdob.IsVisible = true;
            }
            // Counts every selection, including ones rejected by the check above.
            cnt += 1;
        }

        /// <summary>
        /// When the index is -1 only the message is shown; _relation keeps its last value.
        /// </summary>
        void relationship_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (relationship.SelectedIndex == -1)
            {
                valdiationMsgrelationship.IsVisible = true;
            }
            else
            {
                valdiationMsgrelationship.IsVisible = false;
                var item = relationship.Items[relationship.SelectedIndex];
                var selectedRelationship = (RelationshipModel)relationship.SelectedItem;
               
                // SelectedItem is cast straight to RelationshipModel, so ItemsSource must hold
                // only that type.
                _relation = selectedRelationship.Id;
            }

        }

        /// <summary>
        /// This works like the primary relationship handler, but for the emergency contact. It
        /// shows and hides the same valdiationMsgrelationship label.
        /// </summary>
        void emergencyrelationship_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (contactrelationship.SelectedIndex == -1)
            {
                valdiationMsgrelationship.IsVisible = true;
            }
            else
            {
                valdiationMsgrelationship.IsVisible = false;
                var item = contactrelationship.Items[contactrelationship.SelectedIndex];
                var selectedRelationship = (RelationshipModel)contactrelationship.SelectedItem;
                _emergencyrelation = selectedRelationship.Id;
            }

        }

        /// <summary>
        /// Gender is optional: an index of -1 changes nothing, and _gender keeps its last value,
        /// which is empty at start.
        /// </summary>
        void gender_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (gender.SelectedIndex != -1)
            {
                var item = gender.Items[gender.SelectedIndex];
                var selectedGender = (GenderModel)gender.SelectedItem;
                _gender = selectedGender.Name;
            }

        }

        /// <summary>
        /// Returns true only when the whole string matches. The local part is either quoted, or
        /// dotted and ending in a letter or digit. After the @ comes either a bracketed
        /// dotted-number literal or dot-separated domain labels. A null email makes Regex.IsMatch
        /// throw.
        /// </summary>
        public bool Validateemail(string email)
        {

            bool b = false;
            string filter = @"^(?("")("".+?(?<!\\)""@)|"
                    + @"(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)"
                    + @"(?<=[0-9a-z])@))"
                    + @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$";
            if (System.Text.RegularExpressions.Regex.IsMatch(email, filter))
            {
                b = true;
            }
            return b;
        }


        /// <summary>
        /// All three checks run before anything is sent, so every failing field shows its message
        /// at once instead of stopping at the first error.
        /// </summary>
        async void SaveFamilyMember_Clicked(object sender, System.EventArgs e)
        {
            bool isSuccess = false;
            bool valid = true;

            if (string.IsNullOrEmpty(firstName.Text))
            {
                // Reached only when the text is null or empty, so this turns a null Text into an
                // empty string.
                firstName.Text = (!string.IsNullOrEmpty(firstName.Text)) ? firstName.Text.Trim() : "";
                valdiationMsgfirstName.Text = "First name is required.";
                valdiationMsgfirstName.IsVisible = true;
                valid = false;
            }

            // Relationship is required; a missing emergency contact relationship is not checked
            // here.
            if (_relation == 0) 
            {

                valdiationMsgrelationship.Text = "Please select relationship.";
                valdiationMsgrelationship.IsVisible = true;
                valid = false;
            }

            if (string.IsNullOrEmpty(email.Text))
            {
                valdiationMsgemail.Text = "Email is required.";
                valdiationMsgemail.IsVisible = true;
                email.Text = (!string.IsNullOrEmpty(email.Text)) ? email.Text.Trim() : "";
                valid = false;
            }
            else if (!email.Text.Trim().ValidateEmail())
                {
                    valdiationMsgemail.Text = "Enter valid email.";
                    valdiationMsgemail.IsVisible = true;
                    valid = false;
                }
            

            if (valid)
            {
                try
                {
                    // Because the check above rejects _relation of 0, the "6" fallback can only
                    // take effect for contactrelationship. int.Parse throws on a non-numeric
                    // customer or provider id, and the catch below reports that as a save error.
                    var data = new SaveFamilyMemberModel
                    {
                        requestType = "saveFamilyMember",
                        apiUsername = _username,
                        apiKey = _apiKey,
                        customerId = int.Parse(_customerId),
                        providerId = int.Parse(_providerId),
                        firstName = firstName.Text,
                        middleName=  middleName.Text,
                        memberId = _memberId,
                        lastName = lastName.Text,
                        relationShip = (_relation == 0) ? "6" : _relation.ToString(),
                        contactrelationship = (_emergencyrelation == 0) ? "6" : _emergencyrelation.ToString(),
                        emgcontactphone=emgcontactphone.Text,
                        emgcontactName=emgcontactName.Text,
                        gender = _gender,
                        doB = string.IsNullOrEmpty(dob.Text) ? "" : dob.Text,
                        email = email.Text,
                        phone = phone.Text,
                        mobile = mobile.Text,
                        details=details.Text
                    };

                    // Newtonsoft serializes with default settings, so the JSON keys are the
                    // property names exactly as declared on SaveFamilyMemberModel.
                    var dataJson = Newtonsoft.Json.JsonConvert.SerializeObject(data);
                    isSuccess = await _familyMemberBusiness.SaveFamilyMember(dataJson);
                }
                catch (Exception ex)
                {
                    var userrole = ex.Message;
                    // Any exception while building, serializing or sending the request ends here
                    // with a generic popup, and isSuccess stays false.
                    AlertPopup alertPopup = new AlertPopup("A", "Error while saving member details...", true, 50, 30);
                    alertPopup.Show();
                }

                // isSuccess stays false both when the service reports failure and when an
                // exception was caught. Either way the page stays open; only the exception shows a
                // message.
                if (isSuccess)
                {
                    // The success popup is shown before navigation starts.
                    AlertPopup alertPopup = new AlertPopup("A", "Member saved successfully.", true, 50, 30);
                    alertPopup.Show();
                    // Only the first context that applies is used: class, then package, then
                    // membership, then appointment, then the family details list.
                    if (_classItemModel != null)
                    {
                        await Navigation.PushAsync(new Class.ClassPersonListPage( App.Resolve<ICartBusiness>(), App.Resolve<IFamilyMembersBusiness>(), _classItemModel));
                    }
                    else if (_packageItemModel != null)
                    {
                        await Navigation.PushAsync(new Package.PackagePersonListPage(App.Resolve<IFamilyMembersBusiness>(), _packageItemModel));
                    }
                    else if (_membershipItemModel != null)
                    {
                        // A membership flow that came from the additional-member page goes back to
                        // that page; otherwise it goes to the membership person list.
                        if (_membershipItemModel.FromAdditionalMemberPage)
                            await Navigation.PushAsync(new Membership.IncludeAdditionalFamilyMemberPage( App.Resolve<ICartBusiness>(), App.Resolve<IFamilyMembersBusiness>(), _membershipItemModel));
                        else
                            await Navigation.PushAsync(new Membership.MembershipPersonListPage( App.Resolve<ICartBusiness>(), App.Resolve<IFamilyMembersBusiness>(), _membershipItemModel));
                    }
                    else if (_isAppointment)
                    {
                        if (_objAppointmentPersonListPage != null)
                        {
                            // The calling appointment list reloads its members before this page is
                            // popped, so the new member appears when that list shows again.
                            _objAppointmentPersonListPage.personFamilymembersGet();
                        }

                        await Navigation.PopAsync();
                    }
                    else {
                        // This page is popped first and then a new FamilyDetailsPage is pushed, so
                        // this form does not stay in the navigation stack.
                        await Navigation.PopAsync();
                        await Navigation.PushAsync(new MyAccount.FamilyDetailsPage(App.Resolve<IFamilyMembersBusiness>()));
                    }

                }

            }

        }
        /// <summary>
        /// Gives feedback on leaving the field without running the full save checks; the label
        /// keeps whatever text it had.
        /// </summary>
        void firstName_Unfocused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(firstName.Text))
            {
                valdiationMsgfirstName.IsVisible = true;
            }
            else
            {
                valdiationMsgfirstName.IsVisible = false;
            }
        }

        /// <summary>
        /// Uses the same ValidateEmail extension as the save handler, so leaving the field and
        /// saving agree on what counts as a valid address.
        /// </summary>
        void email_Unfocused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(email.Text))
            {
                valdiationMsgemail.IsVisible = true;
            }
            else if (email.Text.Trim().ValidateEmail())
                {
                valdiationMsgemail.IsVisible = false;
                
            }
            else
            {
                valdiationMsgemail.Text = "Enter valid email.";
                valdiationMsgemail.IsVisible = true;
            }
        }
    }
}
