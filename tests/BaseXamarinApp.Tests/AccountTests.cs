/*
 * Drives the app's account and billing screens through AppSession with scripted text commands,
 * then checks both the rendered screen text and the portal's stored record for customer 1001. Each
 * test opens its own session in a using block, signs in, and feeds steps to Do in order. Screen
 * holds the current page as text: pages show as "== " lines, popups as "-- popup" and alerts as
 * "!! alert:". Restart followed by the four PIN digits brings the app back to a signed-in state,
 * so tests can check what persists.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace BaseXamarinApp.Tests
{
    /// <summary>
    /// J19-J25, J28-J36: my account (profile, addresses, password, PIN, family, cards, purchases,
    /// billing, forms, loyalty points and preferences).
    /// </summary>
    public class AccountTests
    {
        /// <summary>
        /// Looks the customer up again on every call, so asserts made after a save read the
        /// portal's stored state rather than the screen; some tests also change this record before
        /// SignIn to alter seed data.
        /// </summary>
        static StandInPortal.Data.Customer Jane(AppSession app) => app.Portal.Customer(1001);

        /// <summary>
        /// Makes one type command per digit, addressed to fields named prefix plus One to Four; for
        /// prefix "pin" and "1234" it yields "type pinOne 1", "type pinTwo 2", "type pinThree 3"
        /// and "type pinFour 4". A fifth digit would index past the array and throw, and a shorter
        /// PIN yields fewer commands.
        /// </summary>
        static string[] Pin(string prefix, string pin) => pin.Select((digit, i) => "type " + prefix + new[] { "One", "Two", "Three", "Four" }[i] + " " + digit).ToArray();

        [Fact]
        public void J19_ViewAndEditProfile()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                // The test places me.jpg in the phone's data folder before opening the profile;
                // after choosing Library, tapping userImage opens the photo popup, and the same
                // tap still opens it after Restart.
                File.WriteAllBytes(Path.Combine(app.Phone.DataFolder, "me.jpg"), new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3, 0xFF, 0xD9 });
                app.Do("tap menu", "select My Account", "tap My Profile");
                // The profile row joins email, birth date, gender and phone with pipes; the gender
                // part of this row is checked again after the edit.
                Assert.Contains("jane@example.com | 06/14/1988 | Female | (217) 555-0123", app.Screen);
                app.Do("tap SelectImageClicked", "answer Library", "tap userImage");
                Assert.Contains("-- popup PhotoViewPopupPage", app.Screen);
                // back closes the photo popup first, so the EDIT PROFILE tap lands on the profile
                // page.
                app.Do("back", "tap EDIT PROFILE", "type middleName Ann", "type businessName Acme Spa", "pick gender Other", "tap SAVE");
                Assert.Contains("Details saved successfully.", app.Screen);
                Assert.Contains("jane@example.com | 06/14/1988 | Other |", app.Screen);
                Assert.Contains("| Acme Spa", app.Screen);
                // These asserts confirm that the save reached the portal record and did not only
                // change the screen.
                Assert.Equal("Ann", Jane(app).MiddleName);
                Assert.Equal("Acme Spa", Jane(app).BusinessName);
                Assert.Equal("Other", Jane(app).Gender);
                // The photo is kept on the phone.
                app.Restart();
                // After Restart the app asks for the PIN; the seeded PIN here is 1234.
                app.Do(Pin("pin", "1234"));
                app.Do("tap menu", "select My Account", "tap My Profile", "tap userImage");
                Assert.Contains("-- popup PhotoViewPopupPage", app.Screen);
            }
        }

        [Fact]
        public void J20_ManageAddresses()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap menu", "select My Account", "tap Manage Address", "tap ADD ADDRESS", "pick txtlocationName Office",
                    "type txtStreetAddress 5 Elm Street", "type txtCity Madison", "type txtState WI", "type txtZip 53703", "type txtCountry USA", "tap SAVE");
                Assert.Contains("Address Saved successfully.", app.Screen);
                Assert.Contains("- Office: 5 Elm Street, Madison, WI 53703, USA", app.Screen);
                // A short wait comes before taps on list rows after a save; "in 5 Elm Street"
                // targets the row button inside the row that holds that text.
                app.Do("wait 0.1", "tap EditAddress in 5 Elm Street", "type txtSuit Suite 4", "tap SAVE");
                Assert.Contains("- Office: 5 Elm Street, Suite 4, Madison, WI 53703, USA", app.Screen);
                // Single throws if the address is missing or appears twice, so this also proves
                // the edit changed the row in place and added no copy.
                Assert.Equal("Suite 4", Jane(app).Addresses.Single(a => a.Street == "5 Elm Street").Suite);
                app.Do("wait 0.1", "tap removeAddress in 5 Elm Street");
                // Deleting asks for confirmation first; the record stays until OK is tapped.
                Assert.Contains("Are you sure do you want delete address.", app.Screen);
                app.Do("tap OK");
                Assert.Contains("Address deleted successfully.", app.Screen);
                Assert.DoesNotContain("5 Elm Street", app.Screen);
                Assert.DoesNotContain(Jane(app).Addresses, a => a.Street == "5 Elm Street");
                // The seeded Home address is still listed, so only the chosen row was removed.
                Assert.Contains("Home: 12 Oak Lane", app.Screen);
            }
        }

        [Fact]
        public void J21_ChangePassword()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                // Old, Must and Should are the current, new and confirm password fields; Secret1!
                // is the seeded password, as PasswordChangeChecksAndRefusals shows.
                app.Do("tap menu", "select My Account", "tap Reset Password", "type Old Secret1!", "type Must NewPass1", "type Should NewPass1", "tap RESET");
                Assert.Contains("== MyAccountPage", app.Screen);
                Assert.Contains("Password successfully updated", app.Screen);
                Assert.Equal("NewPass1", Jane(app).Password);
            }
        }

        [Fact]
        public void J22_ChangePin()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap menu", "select Reset PIN");
                // Concat keeps the twelve commands in order: old PIN, new PIN, then confirmation.
                app.Do(Pin("oldpin", "1234").Concat(Pin("newpin", "5678")).Concat(Pin("pinCnf", "5678")).ToArray());
                app.Do("tap RESET");
                Assert.Contains("Pin changed successfully.", app.Screen);
                // Signing back in with 5678 after Restart proves the new PIN was stored, not just
                // accepted on screen.
                app.Restart();
                app.Do(Pin("pin", "5678"));
                Assert.Contains("== DashboardNewPage", app.Screen);
            }
        }

        [Fact]
        public void J23_ManageFamilyMembers()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap menu", "select My Account", "tap My Family", "tap ADD MEMBER", "type firstName Max", "type lastName Doe",
                    "pick relationship Son", "pick gender Male", "pick dobDate 2015-03-02", "type email max.doe@example.com", "tap SAVE");
                Assert.Contains("Member saved successfully.", app.Screen);
                // Family rows show labels and values as separate pipe-joined parts.
                Assert.Contains("- Max Doe | Relation: | Son | Email: | max.doe@example.com", app.Screen);
                app.Do("wait 0.1", "tap editMember in John Doe", "type mobile (217) 555-0199", "tap SAVE");
                // Editing only the mobile number keeps the other fields of that member unchanged.
                Assert.Contains("John Doe | Relation: | Spouse | Email: | john.doe@example.com | Home: | (217) 555-0187 | Mobile: | (217) 555-0199", app.Screen);
                app.Do("wait 0.1", "tap removeMember in Emma Doe", "tap OK");
                Assert.Contains("Member deleted successfully.", app.Screen);
                Assert.DoesNotContain("Emma Doe", app.Screen);
                var family = Jane(app).Family;
                // After adding Max and deleting Emma, John and Max remain; sorting the names keeps
                // the assert independent of list order.
                Assert.Equal(new[] { "John", "Max" }, family.Select(m => m.FirstName).OrderBy(n => n));
                Assert.Equal("(217) 555-0199", family.Single(m => m.FirstName == "John").MobilePhone);
                // The portal no longer takes the session's key, so the save call fails and says so.
                app.Do("wait 0.1", "tap editMember in John Doe", "type mobile (217) 555-0100");
                // Refused is used in place of Do because this save is meant to fail; the error
                // text is searched in its result.
                Assert.Contains("Error while saving member details...", app.Refused("tap SAVE"));
            }
        }

        [Fact]
        public void J24_ManageSavedCards()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap menu", "select My Account", "tap Manage Payment Options", "tap ADD NEW CARD");
                // The «» marks show a field's current value; the card name is prefilled with the
                // customer's name.
                Assert.Contains("txtCardName: «Jane Doe»", app.Screen);
                // Expiry is typed as MMYY, so 0930 is shown as "Expires 09/2030" and stored with
                // year 2030; the number is masked down to its last four digits.
                app.Do("type txtCardNo 5555555555554444", "type txtExpiration 0930", "type txtCvv 123", "tap SAVE");
                Assert.Contains("- Card: | XXXX XXXX XXXX 4444 | Name: | Jane Doe | Expiry: | Expires 09/2030", app.Screen);
                var card = Jane(app).Cards.Single(c => c.Last4 == "4444");
                Assert.Equal("2030", card.ExpiryYear);
                app.Do("tap removeCard in 4444", "tap OK");
                Assert.Contains("card deleted successfully", app.Screen);
                Assert.DoesNotContain("4444", app.Screen);
                // Only the seeded card ending 1111 remains in the record.
                Assert.Equal(new[] { "1111" }, Jane(app).Cards.Select(c => c.Last4));
            }
        }

        [Fact]
        public void J25_ViewPurchases()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap menu", "select My Account", "tap My Purchases");
                Assert.Contains("- Gold Membership - Active until", app.Screen);
                // The pager reads first item, last item and total: 7 purchases on a single page.
                Assert.Contains("1 - 7 of 7", app.Screen);
                app.Do("tap Details in Gold Membership", "tap Membership Items in Gold Membership");
                Assert.Contains("-- popup PurchasesMembershipItemPopup", app.Screen);
                Assert.Contains("Signature Facial (members only) | Type: | service | Discount: | 10%", app.Screen);
                // Switching the picker to Packages and searching Massage narrows the list to one
                // purchase.
                app.Do("back", "pick purchase Packages", "type searchBar Massage");
                Assert.Contains("1 - 1 of 1", app.Screen);
                app.Do("tap Details in Massage 5-Pack", "tap Package Items in Massage 5-Pack");
                // Available is Quantity less Used: 5 - 2 = 3.
                Assert.Contains("Item: | Swedish Massage | Type: | service | Quantity: | 5 | Used: | 2 | Available: | 3", app.Screen);
                app.Do("back", "tap ... in Massage 5-Pack", "tap Invoice in Massage 5-Pack");
                Assert.Contains("== InvoicePDFPage", app.Screen);
                // The invoice opens from a URL ending in 5003.pdf, and the same file is written to
                // Downloads on the phone.
                Assert.Contains("/invoices/5003.pdf", app.Screen);
                Assert.True(File.Exists(Path.Combine(app.Phone.DataFolder, "Downloads", "5003.pdf")));
            }
        }

        [Fact]
        public void J28_AllInvoicesOpenPdfAndPay()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap menu", "select My Account", "tap My Billings", "tap All Invoices");
                // The payment status filter starts on Unpaid.
                Assert.Contains("Select Payment Status: <Unpaid>", app.Screen);
                Assert.Contains("- Invoice #: | INV-1048 | ", app.Screen);
                app.Do("pick paidnonpaid Paid", "select INV-1045");
                Assert.Contains("== InvoicePDFPage", app.Screen);
                Assert.Contains("/invoices/5004.pdf", app.Screen);
                // Going back to Unpaid before PAY AMOUNT brings the unpaid INV-1048 onto the
                // payment page.
                app.Do("back", "pick paidnonpaid Unpaid", "tap PAY AMOUNT");
                Assert.Contains("== PaymentPage", app.Screen);
                Assert.Contains("INV-1048", app.Screen);
                app.Do("tap PAY");
                Assert.Contains("Your payment was successful", app.Screen);
                var invoice = Jane(app).Invoices.Single(i => i.Number == "INV-1048");
                Assert.Equal("Paid", invoice.Status);
                // The stored paid amount matches the $65.50 the invoice showed as outstanding.
                Assert.Equal(65.5, invoice.PaidAmount);
            }
        }

        [Fact]
        public void J29_OutstandingPayments()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap menu", "select My Account", "tap My Billings", "tap Outstanding Payments");
                Assert.Contains("- Invoice #: | INV-1048 | Amount: | $65.50 | Waffle Robe (M), shipping", app.Screen);
                // The total label and its amount sit on separate lines, joined by a newline.
                Assert.Contains("Total:\n$65.50", app.Screen);
                // 0000 matches no invoice number, so the INV-1048 row drops out.
                app.Do("type searchBar 0000");
                Assert.DoesNotContain("INV-1048", app.Screen);
            }
        }

        [Fact]
        public void J30_CardsOnFile()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap menu", "select My Account", "tap My Billings", "tap CC on File");
                Assert.Contains("- Jane Doe | Default Card: | Yes | CardNumber: | XXXX XXXX XXXX 1111 | ExpiryDate: | 12/2028", app.Screen);
            }
        }

        [Fact]
        public void J31_SubscriptionPlans()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap menu", "select My Account", "tap My Billings", "tap Subscription Plans");
                Assert.Contains("- MEM-701 | $79.00 | 10% off every appointment", app.Screen);
                app.Do("type searchBar gold");
                Assert.Contains("MEM-701", app.Screen);
                app.Do("type searchBar zzz");
                // zzz matches no plan, which brings up the empty-list text.
                Assert.Contains("No Records Found.", app.Screen);
            }
        }

        [Fact]
        public void J32_AccountSummaryByYear()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap menu", "select My Account", "tap My Billings", "tap Account Summary");
                // The year picker starts on the current year, read from the clock when the test
                // runs.
                Assert.Contains("acctSummary: <" + System.DateTime.Now.Year + ">", app.Screen);
                app.Do("pick acctSummary 2021");
                // Balance is Amount Due less Amount Paid: 120.00 - 120.00 = 0.00.
                Assert.Contains("- Invoice #: | INV-0612 | 03/18/2021 | Amount Due: | $120.00 | Amount Paid: | $120.00 | Balance: | $0.00", app.Screen);
                Assert.Contains("Total:\n$215.00", app.Screen);
                app.Do("pick acctSummary 2020");
                Assert.Contains("No Records Found.", app.Screen);
                // 2021 is picked again before searching because the 2020 view has no records; the
                // search then keeps INV-0655 and hides INV-0612.
                app.Do("pick acctSummary 2021", "type SEARCH 0655");
                Assert.Contains("INV-0655", app.Screen);
                Assert.DoesNotContain("INV-0612", app.Screen);
            }
        }

        [Fact]
        public void J33_FormsAndAgreementsOnFile()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap menu", "select My Account", "tap Forms/Agreements");
                Assert.Contains("- Member: | Jane Doe | Filled in", app.Screen);
                Assert.Contains("Health Intake Form", app.Screen);
                app.Do("select Health Intake Form");
                Assert.Contains("== InvoicePDFPage", app.Screen);
                // A filled form opens through a view URL that carries its entry id, here 9701.
                Assert.Contains("/forms/1/view?entry=9701", app.Screen);
                // The homeIcon in the Massage Consent row opens the signed agreement in a web
                // view.
                app.Do("back", "tap Agreements", "tap homeIcon in Massage Consent");
                Assert.Contains("== FormsNotesWebviewPage", app.Screen);
                Assert.Contains("Signed on", app.Screen);
                Assert.Contains("/ signed: Jane Doe", app.Screen);
            }
        }

        [Fact]
        public void J33_SearchThenNextPagesTheFilteredForms()
        {
            using (var app = new AppSession())
            {
                // Ten newer forms fill the first page; with the seeded one, twelve intake forms follow.
                for (var i = 0; i < 21; i++)
                    Jane(app).Forms.Add(new StandInPortal.Data.CustomerForm { Id = 9800 + i, FormId = i < 10 ? 4 : 1, Status = "Filled",
                        Date = StandInPortal.Portal.Dates.IsoMoment(app.Portal.Today.AddDays(i < 10 ? -1 - i : -30 - i)) });
                // The loop above adds ids 9800 to 9820: i 0 to 9 get FormId 4, dated 1 to 10 days
                // ago, and i 10 to 20 get FormId 1, dated 40 to 50 days ago; those 11 plus the
                // seeded entry 9701 make the 12 intake forms.
                app.SignIn();
                app.Do("tap menu", "select My Account", "tap Forms/Agreements", "type searchBar Intake");
                // The search keeps the 12 intake forms, and the first page shows 10 of them.
                Assert.Contains("1 - 10 of 12", app.Screen);
                app.Do("tap Next");
                // Next pages within the filtered set, giving 11 to 12 of 12 rather than a count
                // over all forms.
                Assert.Contains("11 - 12 of 12", app.Screen);
            }
        }

        [Fact]
        public void J34_SignPendingForms()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                // Pending Forms is reached straight from the dashboard, not through the menu.
                app.Do("tap Pending Forms");
                Assert.Contains("Jane Doe | Agreement | Photo Release | DOB | 1988-06-14 | Status | Pending", app.Screen);
                app.Do("tap Sign Agreement in Photo Release");
                Assert.Contains("== FormSubmitPage", app.Screen);
                app.Do("tap agree", "type signature Jane Doe", "tap Submit");
                Assert.Contains("== PendingFormsAgreements", app.Screen);
                Assert.Contains("Photo Release | DOB | 1988-06-14 | Status | Signed", app.Screen);
                Assert.Contains("Wellness Screening | DOB | 2009-09-21 | Status | Pending", app.Screen);
                // MemberId 0 picks the customer's own entry among the forms with FormId 5.
                Assert.Equal("Signed", Jane(app).Forms.Single(f => f.FormId == 5 && f.MemberId == 0).Status);
            }
        }

        [Fact]
        public void J35_LoyaltyPoints()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap menu", "select My Account", "tap Crestwood Loyalty");
                // The points balance follows the colon after the program name.
                Assert.Contains("Contoso Loyalty :750", app.Screen);
                Assert.Contains("Invoice No/Appointment: | Reward: free Hot Stone Upgrade | Points: | -100 | Status: | Redeemed", app.Screen);
                // Searching 1045 keeps the INV-1045 entry and hides INV-1044.
                app.Do("type searchBar 1045");
                Assert.Contains("INV-1045 | Points: | 180 | Status: | Earned", app.Screen);
                Assert.DoesNotContain("INV-1044", app.Screen);
            }
        }

        [Fact]
        public void J36_CommunicationPreferences()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap menu", "select My Account", "tap Preferences");
                Assert.Contains("newletterEmailReminder: off", app.Screen);
                Assert.Contains("autorespondersMobile: on", app.Screen);
                // Each tap flips one toggle: email newsletter goes from off to on, mobile
                // autoresponders from on to off.
                app.Do("tap newletterEmailReminder", "tap autorespondersMobile", "tap SAVE");
                Assert.Contains("Preferences saved successfully.", app.Screen);
                Assert.Contains("== MyAccountPage", app.Screen);
                // Screen toggles map to different stored keys;
                // MobileNotificationUnsubscribeAutoresponder turns true when autorespondersMobile
                // is switched off, so that flag is stored as the inverse of the toggle.
                Assert.True(Jane(app).Preferences["EmailNewsletter"]);
                Assert.True(Jane(app).Preferences["MobileNotificationUnsubscribeAutoresponder"]);
                // Opening Preferences again shows the saved values, so they were read back and not
                // left over on the page.
                app.Do("wait 0.1", "tap Preferences");
                Assert.Contains("newletterEmailReminder: on", app.Screen);
                Assert.Contains("autorespondersMobile: off", app.Screen);
            }
        }

        [Fact]
        public void ProfileSaveChecksEmailAndNames()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                // A type command with no value clears the field; both errors appear after one
                // SAVE.
                app.Do("tap menu", "select My Account", "tap My Profile", "tap EDIT PROFILE", "type email jane.example.com", "type firstName", "tap SAVE");
                Assert.Contains("Enter valid email.", app.Screen);
                Assert.Contains("First name is required.", app.Screen);
                // A blank email shows the required message rather than the valid-email one.
                app.Do("type email", "type firstName Jane", "tap SAVE");
                Assert.Contains("Email is required.", app.Screen);
                // With last name cleared, SAVE keeps the app on EditProfilePage and the record
                // keeps Doe, so the blank last name blocks the save.
                app.Do("type email jane@example.com", "type lastName", "tap SAVE");
                Assert.Contains("== EditProfilePage", app.Screen);
                Assert.Equal("Doe", Jane(app).LastName);
                Assert.Equal("jane@example.com", Jane(app).Email);
            }
        }

        [Fact]
        public void ProfileSaveKeepsNoMemberId()
        {
            using (var app = new AppSession())
            {
                // MemberId is cleared before sign-in, so the profile shows Not a member, and
                // saving leaves it empty.
                Jane(app).MemberId = "";
                app.SignIn();
                app.Do("tap menu", "select My Account", "tap My Profile", "tap EDIT PROFILE");
                Assert.Contains("Not a member", app.Screen);
                app.Do("tap SAVE");
                Assert.Contains("Details saved successfully.", app.Screen);
                Assert.Equal("", Jane(app).MemberId);
            }
        }

        [Fact]
        public void PasswordChangeChecksAndRefusals()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                // An empty form shows all three messages after a single RESET.
                app.Do("tap menu", "select My Account", "tap Reset Password", "tap RESET");
                Assert.Contains("Old password is required.", app.Screen);
                Assert.Contains("Password is required.", app.Screen);
                Assert.Contains("Your password must have at least 6 chars.", app.Screen);
                app.Do("type Old Secret1!", "type Must NewPass1", "type Should NewPass2", "tap RESET");
                Assert.Contains("Password and confirm password shoud match.", app.Screen);
                // The mismatch message does not repeat the typed old password.
                Assert.DoesNotContain("Secret1!", app.Screen);
                // Only Old and Should are retyped; Must still holds NewPass1, so the confirm
                // matches and the wrong old password is the only thing left to refuse.
                app.Do("type Old wrong1", "type Should NewPass1", "tap RESET");
                Assert.Contains("Old password is incorrect.", app.Screen);
                Assert.Contains("== ResetPasswordPage", app.Screen);
                // The stored password is still the seeded one after both refusals.
                Assert.Equal("Secret1!", Jane(app).Password);
            }
        }

        [Fact]
        public void PinChangeNeedsTheOldPinAndAMatchingConfirmation()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap menu", "select Reset PIN");
                // 1235 differs from the seeded 1234, so the old PIN check fails.
                app.Do(Pin("oldpin", "1235").Concat(Pin("newpin", "5678")).Concat(Pin("pinCnf", "5678")).ToArray());
                app.Do("tap RESET");
                Assert.Contains("!! alert: Error: Wrong old pin..", app.Screen);
                // answer OK closes the alert; the new PIN fields still hold 5678, so only the old
                // PIN and a confirmation of 5679 are typed, which fails the match.
                app.Do(new[] { "answer OK" }.Concat(Pin("oldpin", "1234")).Concat(Pin("pinCnf", "5679")).ToArray());
                app.Do("tap RESET");
                Assert.Contains("!! alert: Error: Confirm pin doesn't matches with new pin", app.Screen);
                app.Do("answer OK");
                // Signing in with 1234 after Restart shows neither attempt changed the PIN.
                app.Restart();
                app.Do(Pin("pin", "1234"));
                Assert.Contains("== DashboardNewPage", app.Screen);
            }
        }

        [Fact]
        public void CardChecksAndTheDefaultCardStays()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                // The seeded card 1111 cannot be removed.
                app.Do("tap menu", "select My Account", "tap Manage Payment Options", "tap removeCard in 1111");
                Assert.Contains("Customer cannot delete his card details.", app.Screen);
                // The card-number warning shows once the expiry is typed, and the year warning for
                // 0120 once the CVV is typed, so each field is checked as the next one is filled.
                app.Do("wait 0.1", "tap ADD NEW CARD", "type txtCardNo 4111", "type txtExpiration 0120");
                Assert.Contains("!! alert: Warning: Invalid Card Number", app.Screen);
                app.Do("answer OK", "type txtCvv 123");
                Assert.Contains("!! alert: Warning: Enter valid year.", app.Screen);
                // SAVE checks the card number again and stores nothing.
                app.Do("answer OK", "tap SAVE");
                Assert.Contains("!! alert: Warning: Invalid Card Number", app.Screen);
                Assert.Equal(new[] { "1111" }, Jane(app).Cards.Select(c => c.Last4));
            }
        }

        [Fact]
        public void NoInvoiceTickedNothingToPay()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap menu", "select My Account", "tap My Billings", "tap All Invoices", "tap TapGestureRecognizercheckAll_Tapped");
                // After the check-all tap, Amount to Pay reads $0.00.
                Assert.Contains("Amount to Pay:\n$0.00", app.Screen);
                app.Do("tap PAY AMOUNT");
                // Paying zero is refused and the app stays on the invoice list.
                Assert.Contains("No amount to proceed.", app.Screen);
                Assert.Contains("== MyInvoicePage", app.Screen);
                // INV-1048 is still Unpaid in the record, so no payment was made.
                Assert.Equal("Unpaid", Jane(app).Invoices.Single(i => i.Number == "INV-1048").Status);
            }
        }
    }
}
