/*
 * Lets the user attach extra people to an appointment: family members picked from a member picker,
 * or new guests typed in and first saved on the server. The number of people allowed comes from
 * the selected index of maxallowedList. All handlers share myAdditionalPeopleList as the working
 * list. After each change they assign a copy of it to SeladditionalPeople and show or hide the
 * sladditionalPeople panel. The guest entry fields are checked when they lose focus and again on
 * save, with the date of birth kept as MM/dd/yyyy text. Exceptions in the tap handlers fall into
 * empty catch blocks, so a failed step simply ends the handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using BaseXamarinApp.Common;
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using System.Net.Http.Headers;
using BaseXamarinApp.Views.PopUp;
using Newtonsoft.Json;
using Application = Xamarin.Forms.Application;
using BaseXamarinApp.Views.FamilyMember;

namespace BaseXamarinApp.Views.Appointment
{
    public partial class AppointmentPersonListPage : ContentPage
    {
        private void guestlastname_Unfocused(object sender, FocusEventArgs e)
        {
            // This handler only toggles visibility; the message text itself is set by
            // SaveGuestMember_Tapped.
            if (string.IsNullOrEmpty(guestlastname.Text))
            {
                valdiationMsgguestlastName.IsVisible = true;
            }
            else
            {
                valdiationMsgguestlastName.IsVisible = false;
            }
        }

        private void guestemail_Unfocused(object sender, FocusEventArgs e)
        {
            // An empty email leaves the message as it was; the required-field case is reported
            // only on save.
            if (!string.IsNullOrEmpty(guestemail.Text))
            {
                if (guestemail.Text.Trim().ValidateEmail() == true)
                {
                    valdiationMsgguestemail.IsVisible = false;
                }
                else
                {
                    valdiationMsgguestemail.Text = "Enter valid email.";
                    valdiationMsgguestemail.IsVisible = true;
                }
            }
        }

        private void guestdobDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            SelectedDate = e.NewDate;
            // Both branches produce MM/dd/yyyy with the current culture, which is the same pattern
            // and culture SaveGuestMember_Tapped parses back, so the two stay consistent even
            // where "/" maps to another date separator.
            guestdob.Text = string.IsNullOrEmpty(Format) ? e.NewDate.Date.ToString("MM/dd/yyyy") : e.NewDate.Date.ToString("MM/dd/yyyy");
        }

        private void guestdob_Focused(object sender, FocusEventArgs e)
        {
            // The text entry is never typed into. Focus is handed to the date picker, which is
            // made visible just for the Focus call that opens its dialog and is then hidden again,
            // leaving only the text entry on the page.
            guestdob.Unfocus();
            guestdobDate.IsVisible = true;
            guestdobDate.Focus();
            guestdobDate.IsVisible = false;
        }

        private async void TapGestureRecognizerSelect_Tapped(object sender, EventArgs e)
        {
            try
            {
                // An index of 0 or less means no extra people are allowed, so any pick is refused.
                if (maxallowedList.SelectedIndex > 0)
                {
                    if (familymember.SelectedIndex != -1)
                    {
                        // Index n allows n entries. For example, index 2 with 1 entry gives 2 < 2,
                        // which is false, so the pick is added; with 2 entries it gives 2 < 3, so
                        // the limit is reported.
                        if (maxallowedList.SelectedIndex != 0 && maxallowedList.SelectedIndex < (myAdditionalPeopleList.Count + 1))
                        {
                            await DisplayAlert("Warning", "Maximum limit reached.", "OK");
                        }
                        else
                        {
                            sladditionalPeople.IsVisible = true;
                            FamilyMembersModel familyItem = (FamilyMembersModel)familymember.SelectedItem;
                            bool allow = true;
                            // Duplicates are detected by an exact, case-sensitive match on first
                            // and last name only, not on member id.
                            for (int f = 0; f < myAdditionalPeopleList.Count; f++)
                            {
                                if (myAdditionalPeopleList[f].guestFirstName == familyItem.FirstName && myAdditionalPeopleList[f].guestLastName == familyItem.LastName)
                                {
                                    allow = false;
                                    await DisplayAlert("Warning", "Alreay selected this person.", "OK");
                                    break;
                                }
                            }
                            if (allow)
                            {
                                AppointmentGuestPersonItemModel objAdditionalPeopleModel = new AppointmentGuestPersonItemModel();
                                objAdditionalPeopleModel.apiUsername = _username;
                                objAdditionalPeopleModel.apiKey = _apiKey;
                                // A non-numeric id throws here, and the empty catch ends the
                                // handler without adding anything.
                                objAdditionalPeopleModel.customerId = int.Parse(_customerId);
                                objAdditionalPeopleModel.providerId = int.Parse(_providerId);
                                // Entries from the member picker carry additionalMemberId, while
                                // typed guests carry additionalGuestId instead.
                                objAdditionalPeopleModel.additionalMemberId = familyItem.Id.ToString();
                                objAdditionalPeopleModel.guestFirstName = familyItem.FirstName;
                                objAdditionalPeopleModel.guestLastName = familyItem.LastName;
                                if (familyItem.Email != "")
                                {
                                    objAdditionalPeopleModel.guestEmail = familyItem.Email;
                                }
                                else
                                {
                                    // The entry is not added; the member's details are
                                    // completed on this page first, and its save reloads the
                                    // member picker here.
                                    await Navigation.PushAsync(new AddFamilyMember(App.Resolve<IFamilyMembersBusiness>(), _selectedAppoinmentItemModel, null, null, null, true, familyItem, this));
                                    familymember.SelectedIndex = -1;
                                    return;
                                }
                                if (familyItem.Dob != "")
                                {
                                    objAdditionalPeopleModel.guestDob = familyItem.Dob;
                                }
                                else
                                {
                                    // As with email, the entry is not added while guestDob is
                                    // missing.
                                    await Navigation.PushAsync(new AddFamilyMember(App.Resolve<IFamilyMembersBusiness>(), _selectedAppoinmentItemModel, null, null, null, true, familyItem, this));
                                    familymember.SelectedIndex = -1;
                                    return;
                                }
                                objAdditionalPeopleModel.guestfullName = familyItem.FirstName + " " + familyItem.LastName;
                                myAdditionalPeopleList.Add(objAdditionalPeopleModel);
                                // The list is not observable, so a fresh copy is assigned to give
                                // the view a new source to redraw from.
                                SeladditionalPeople.ItemsSource = myAdditionalPeopleList.ToList();
                            }
                            // Clearing the picker means the next selection always raises a change,
                            // even for the same member.
                            familymember.SelectedIndex = -1;
                        }
                    }
                    else
                    {
                        // With no member selected, the panel is hidden and nothing is added.
                        sladditionalPeople.IsVisible = false;
                        await DisplayAlert("Warning", "Please Select Member.", "OK");
                    }
                }
                else
                {
                    await DisplayAlert("Warning", "Maximum limit reached.", "OK");
                }
            }
            catch (Exception Ex)
            {
            }
        }

        private async void SaveGuestMember_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Every check below runs even after one fails, so all missing or invalid fields
                // are flagged in a single tap.
                sladditionalPeople.IsVisible = true;
                bool flag = true;
                if (string.IsNullOrEmpty(guestfirstname.Text))
                {
                    // Inside this branch the text is always null or empty, so this just turns null
                    // into "". Non-empty names are not trimmed and are sent as typed.
                    guestfirstname.Text = !string.IsNullOrEmpty(guestfirstname.Text) ? guestfirstname.Text.Trim() : "";
                    valdiationMsgguestfirstname.Text = "First name is required.";
                    valdiationMsgguestfirstname.IsVisible = true;
                    flag = false;
                }
                if (string.IsNullOrEmpty(guestlastname.Text))
                {
                    guestlastname.Text = !string.IsNullOrEmpty(guestlastname.Text) ? guestlastname.Text.Trim() : "";
                    valdiationMsgguestlastName.Text = "Last name is required.";
                    valdiationMsgguestlastName.IsVisible = true;
                    flag = false;
                }
                if (string.IsNullOrEmpty(guestemail.Text))
                {
                    valdiationMsgguestemail.Text = "Email is required.";
                    valdiationMsgguestemail.IsVisible = true;
                    guestemail.Text = !string.IsNullOrEmpty(guestemail.Text) ? guestemail.Text.Trim() : "";
                    flag = false;
                }
                else
                {
                    // Only the trimmed value is validated; the untrimmed text is what gets sent
                    // and stored.
                    if (guestemail.Text.Trim().ValidateEmail() == false)
                    {
                        valdiationMsgguestemail.Text = "Enter valid email.";
                        valdiationMsgguestemail.IsVisible = true;
                        flag = false;
                    }
                }
                if (string.IsNullOrEmpty(guestdob.Text))
                {
                    guestdob.Text = !string.IsNullOrEmpty(guestdob.Text) ? guestdob.Text.Trim() : "";
                    valdiationMsgguestdob.Text = "DOB is required.";
                    valdiationMsgguestdob.IsVisible = true;
                    flag = false;
                }
                else
                {
                    if (!string.IsNullOrEmpty(guestdob.Text))
                    {
                        int currentYear = Convert.ToDateTime(DateTime.Now).Year;
                        // The text is parsed back with the same MM/dd/yyyy pattern it is filled
                        // with. A parse failure throws into the catch below and stops the
                        // save.
                        int guestDOBYear = DateTime.ParseExact(guestdob.Text, "MM/dd/yyyy", CultureInfo.CurrentCulture).Year;
                        // The age is a plain difference of years, ignoring month and day. Someone
                        // born late in the year twelve years ago counts as 12 and passes, even
                        // before their twelfth birthday.
                        int guestAge = currentYear - guestDOBYear;
                        if (guestAge < 12)
                        {
                            valdiationMsgguestdob.Text = "Cannot add minor person as guest.";
                            valdiationMsgguestdob.IsVisible = true;
                            flag = false;
                        }
                    }
                }
                if (flag)
                {
                    // When index 0 is selected the limit check is skipped. When nothing is
                    // selected (-1) with no entries, -1 < 1 holds, so the limit is reported.
                    if (maxallowedList.SelectedIndex != 0 && maxallowedList.SelectedIndex < (myAdditionalPeopleList.Count + 1))
                    {
                        await DisplayAlert("Warning", "Maximum limit reached.", "OK");
                        return;
                    }
                    // The request is sent as JSON with requestType saveGuestMember, using the same
                    // model type that the list entries use.
                    string isformatted = JsonConvert.SerializeObject(new AppointmentGuestPersonItemModel()
                    {
                        requestType = "saveGuestMember",
                        apiUsername = _username,
                        apiKey = _apiKey,
                        customerId = int.Parse(_customerId),
                        providerId = int.Parse(_providerId),
                        guestFirstName = guestfirstname.Text,
                        guestLastName = guestlastname.Text,
                        guestEmail = guestemail.Text,
                        guestDob = string.IsNullOrEmpty(guestdob.Text) ? "" : guestdob.Text
                    });
                    // The capacity is checked above before the guest is saved on the server.
                    string newid = await _appointmentBusiness.SaveAppointmentGuestMember(isformatted);
                    // The server answers with this exact string when the guest already exists. In
                    // that case a popup is shown and no entry is added. Any other answer is taken
                    // as the new guest id.
                    if (newid == "Guest is Already Member Added")
                    {
                        var popup = new AlertPopup("A", "Email Id is Already Added.", false, 140, 100);
                        popup.Show();
                        return;
                    }
                    // The limit is checked again because the list can change while the request is
                    // awaited. If it is now full, the guest stays saved on the server but is not
                    // added to the list.
                    if (maxallowedList.SelectedIndex != 0 && maxallowedList.SelectedIndex < (myAdditionalPeopleList.Count + 1))
                    {
                        await DisplayAlert("Warning", "Maximum limit reached.", "OK");
                    }
                    else
                    {
                        AppointmentGuestPersonItemModel savedPerson = new AppointmentGuestPersonItemModel();
                        savedPerson.guestFirstName = guestfirstname.Text;
                        savedPerson.guestLastName = guestlastname.Text;
                        savedPerson.guestEmail = guestemail.Text;
                        savedPerson.guestDob = string.IsNullOrEmpty(guestdob.Text) ? "" : guestdob.Text;
                        // The "(Guest)" suffix marks typed-in guests in the shown list, while
                        // family members appear by name only.
                        savedPerson.guestfullName = guestfirstname.Text + " " + guestlastname.Text + "(Guest)";
                        savedPerson.additionalGuestId = newid;
                        myAdditionalPeopleList.Add(savedPerson);
                        SeladditionalPeople.ItemsSource = myAdditionalPeopleList.ToList();
                        // The fields are cleared only after a successful add, ready for the next
                        // guest. On any failure the typed values stay in place.
                        guestfirstname.Text = "";
                        guestlastname.Text = "";
                        guestemail.Text = "";
                        guestdob.Text = "";
                    }
                }
            }
            catch (Exception Ex)
            {
            }
        }

        private void deletePerson_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Each row's delete label is bound to its item. Because ToList copies references,
                // this is the same object held in myAdditionalPeopleList.
                var removedPerson = (AppointmentGuestPersonItemModel)((Label)sender).BindingContext;
                myAdditionalPeopleList.Remove(removedPerson);
                if (myAdditionalPeopleList.Count > 0)
                {
                    SeladditionalPeople.ItemsSource = myAdditionalPeopleList.ToList();
                }
                else
                {
                    // When the last entry is removed, the panel is hidden rather than rebound, so
                    // the emptied list is not pushed to the view.
                    sladditionalPeople.IsVisible = false;
                }
            }
            catch (Exception Ex)
            {
            }
        }
        private void maxallowed_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Choosing no selection or the first option throws away every picked person.
                // Choosing any other index keeps the current list as it is.
                if (maxallowedList.SelectedIndex <= 0)
                {
                    // A new list instance replaces the old one, so earlier copies handed to the
                    // view no longer share state with it.
                    myAdditionalPeopleList = new List<AppointmentGuestPersonItemModel>();
                    SeladditionalPeople.ItemsSource = null;
                    sladditionalPeople.IsVisible = false;
                }
            }
            catch (Exception Ex)
            {
            }
        }
    }
}
