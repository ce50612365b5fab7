/*
 * Covers start-up, login, PIN creation and unlock, password recovery, sign-up, the drawer, the
 * header and the cart countdown. Each test drives an AppSession and checks the screen, the phone's
 * stored properties and the portal's customer records. App.Properties keeps login state across
 * app.Restart, so each restart lands on LoginPage, ConfirmPinPage or PinPage according to what
 * earlier steps stored. Several tests change portal styles or flags before signing in or
 * restarting so the app picks them up on the next page or start.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using StandInPortal.Data;
using Xunit;

namespace BaseXamarinApp.Tests
{
    /// <summary>
    /// J1-J11, J18: the app's start, sign-in and frame.
    /// </summary>
    public class SignInTests
    {
        /// <summary>
        /// Builds one "type" command per box, pairing box i with digits[i]. For example,
        /// Pin("1234", true) gives "type pinCnfOne 1" through "type pinCnfFour 4". A string shorter
        /// than four characters makes the indexing throw.
        /// </summary>
        static string[] Pin(string digits, bool confirm = false)
        {
            var boxes = confirm ? new[] { "pinCnfOne", "pinCnfTwo", "pinCnfThree", "pinCnfFour" } : new[] { "pinOne", "pinTwo", "pinThree", "pinFour" };
            return boxes.Select((box, i) => "type " + box + " " + digits[i]).ToArray();
        }

        /// <summary>
        /// Reads customer 1001 straight from the portal's customer list on each call.
        /// </summary>
        static Customer Jane(AppSession app) => app.Portal.Data.Customers.Single(c => c.Id == 1001);

        /// <summary>
        /// Places a cart line directly in the portal's data so tests can see login, unlock, exit or
        /// logout empty the cart.
        /// </summary>
        static void PutInCart(AppSession app) =>
            app.Portal.Data.Carts.Add(new CartLine { Id = 90001, CustomerId = 1001, Model = new JObject { ["ItemName"] = "Swedish Massage" } });

        [Fact]
        public void J1_OpenTheApp()
        {
            using (var app = new AppSession())
            {
                // A fresh session with nothing stored starts at the login page.
                Assert.Contains("== LoginPage", app.Screen);
                // Signed in but no PIN made yet: the next start asks for a new PIN.
                app.Do("type txtCustomerName jane@example.com", "type txtPassword Secret1!", "tap LOGIN");
                Assert.Contains("== ConfirmPinPage", app.Restart());
                // The four PIN digits, the four matching confirmation digits and OK create the
                // PIN.
                app.Do(Pin("1234").Concat(Pin("1234", true)).Append("tap OK").ToArray());
                Assert.Contains("== PinPage", app.Restart());
                Assert.DoesNotContain("crashed", app.Screen);
            }
        }

        [Fact]
        public void J2_LogIn()
        {
            using (var app = new AppSession())
            {
                PutInCart(app);
                // An app updated since its first install reports the version it runs now.
                File.WriteAllText(Path.Combine(app.Phone.DataFolder, "versiontracking.txt"), "version 0.9");
                // Track runs after the tracking file is written, so the older version is recorded
                // before login.
                Xamarin.Essentials.VersionTracking.Track();
                app.Do("type txtCustomerName jane@example.com", "type txtPassword Secret1!", "tap chkRemerme", "tap LOGIN");
                Assert.Contains("== ConfirmPinPage", app.Screen);
                // The cart is emptied at each login, and the phone is reported with its own id.
                Assert.Empty(app.Portal.Cart(1001));
                // Login registers exactly one device for the customer, with the platform, the
                // running version and the phone's stored androidID.
                var device = Jane(app).Devices.Single();
                Assert.Equal("Android", (string)device["platform"]);
                Assert.Equal(Xamarin.Essentials.AppInfo.VersionString, (string)device["appVersion"]);
                Assert.Equal(app.Phone.App.Properties["androidID"], (string)device["deviceId"]);
                // The single API key the portal issued is the one the phone keeps under apiKey.
                Assert.Equal(Jane(app).ApiKeys.Single(), app.Phone.App.Properties["apiKey"]);
            }
        }

        [Fact]
        public void J3_CreatePin()
        {
            using (var app = new AppSession())
            {
                app.Do("type txtCustomerName jane@example.com", "type txtPassword Secret1!", "tap LOGIN");
                app.Do(Pin("1234").Concat(Pin("1234", true)).Append("tap OK").ToArray());
                Assert.Contains("== DashboardNewPage", app.Screen);
                Assert.Contains("Hi, Jane Doe", app.Screen);
                // The created PIN is stored under Pin as the typed digits.
                Assert.Equal("1234", app.Phone.App.Properties["Pin"]);
            }
        }

        [Fact]
        public void J4_UnlockWithThePin()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                // A restart with a PIN stored lands on the PIN page.
                app.Restart();
                // The stand-in phone has no fingerprint sensor.
                app.Do("tap Login with Finger/Face ID");
                Assert.Contains("!! alert: Error: Biometric authentication is not available or is not configured.", app.Screen);
                PutInCart(app);
                app.Do(new[] { "answer OK" }.Concat(Pin("1234")).ToArray());
                Assert.Contains("== DashboardNewPage", app.Screen);
                Assert.DoesNotContain("crashed", app.Screen);
                // Unlocking also empties the cart and adds a second device entry after the one
                // from SignIn.
                Assert.Empty(app.Portal.Cart(1001));
                Assert.Equal(2, Jane(app).Devices.Count);
                // An app updated since its first install reports the version it runs now.
                File.WriteAllText(Path.Combine(app.Phone.DataFolder, "versiontracking.txt"), "version 0.9");
                Xamarin.Essentials.VersionTracking.Track();
                app.Restart();
                app.Do(Pin("1234"));
                // The device entry added at this unlock reports the version now running.
                Assert.Equal(Xamarin.Essentials.AppInfo.VersionString, (string)Jane(app).Devices.Last()["appVersion"]);
            }
        }

        [Fact]
        public void J5_ForgotPin()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Restart();
                // Forgot Pin goes back through login and sets a new PIN that replaces the old one;
                // the following restart accepts 4321.
                app.Do("tap Forgot Pin?", "type txtCustomerName jane@example.com", "type txtPassword Secret1!", "tap LOGIN");
                app.Do(Pin("4321").Concat(Pin("4321", true)).Append("tap OK").ToArray());
                Assert.Contains("== DashboardNewPage", app.Screen);
                app.Restart();
                Assert.Contains("== DashboardNewPage", app.Do(Pin("4321")));
            }
        }

        [Fact]
        public void J6_ForgotPassword()
        {
            using (var app = new AppSession())
            {
                app.Do("type txtCustomerName jane@example.com", "tap Forgot Password ?");
                Assert.Contains("-- popup ForgotPasswordPopup", app.Screen);
                // The popup opens with the typed login name carried over.
                Assert.Contains("username: \u00abjane@example.com\u00bb", app.Screen);
                app.Do("tap Submit");
                Assert.Contains("please check your email for your new password", app.Screen);
                // The portal changes the password and logs an e-mail containing the new one, which
                // then works for login.
                var password = Jane(app).Password;
                Assert.NotEqual("Secret1!", password);
                Assert.Contains(password, Jane(app).EmailLog.Last().Content);
                app.Do("tap Back to Login", "type txtPassword " + password, "tap LOGIN");
                Assert.Contains("== ConfirmPinPage", app.Screen);
            }
        }

        [Fact]
        public void J7_SignUp()
        {
            using (var app = new AppSession())
            {
                app.Do("tap Sign Up", "type firstName Ann", "type lastName Lee", "type email ann@example.com",
                    "type password abc123", "type confirmpassword abc123", "type mobile 5551234567", "pick dobDate 1990-05-01", "tap \u2610", "tap REGISTER");
                Assert.Contains("!! alert: Success: Registraion successfull. Login with your email and password.", app.Screen);
                var ann = app.Portal.Data.Customers.Single(c => c.Email == "ann@example.com");
                Assert.Equal("Lee", ann.LastName);
                Assert.Equal("5551234567", ann.MobilePhone);
                // The date picked as 1990-05-01 is stored as Birthday in the same form.
                Assert.Equal("1990-05-01", ann.Birthday);
                app.Do("answer OK", "type txtCustomerName ann@example.com", "type txtPassword abc123", "tap LOGIN");
                Assert.Contains("== ConfirmPinPage", app.Screen);
            }
        }

        /// <summary>
        /// The portal address page has no way in (README); its choice is the stored "appurl"
        /// setting, which the phone stores on a first start, and which every later start reads.
        /// </summary>
        [Fact]
        public void J8_ChooseThePortal()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                // After sign-in the phone holds the session's portal address under appurl.
                Assert.Equal(app.Url, app.Phone.App.Properties["appurl"]);
                // A new start of the app has no address in memory until it reads the setting.
                AppConfigs.AppUrl = null;
                app.Restart();
                app.Do(Pin("1234"));
                // After restart and unlock, the in-memory address equals the stored one again, and
                // the dashboard shows the balance loaded from the portal.
                Assert.Equal(app.Url, AppConfigs.AppUrl);
                Assert.Contains("Outstanding Balance | $65.50", app.Screen);
            }
        }

        [Fact]
        public void J9_Exit()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                PutInCart(app);
                app.Do("tap menu", "select Exit");
                Assert.Contains("Do you really want to exit?", app.Screen);
                // Exit locks to the PIN page and empties the cart but keeps the login, so the PIN
                // still opens the dashboard.
                app.Do("tap OK");
                Assert.Contains("== PinPage", app.Screen);
                // The lock can't be passed by the drawer.
                Assert.DoesNotContain("[menu]", app.Screen);
                Assert.Empty(app.Portal.Cart(1001));
                Assert.Contains("== DashboardNewPage", app.Do(Pin("1234")));
            }
        }

        [Fact]
        public void J10_LogOut()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                PutInCart(app);
                app.Do("tap menu", "select Logout");
                Assert.Contains("Are you sure do you want logout from the app?", app.Screen);
                // Logout removes apiKey from the phone, so a later restart still starts at login.
                app.Do("tap OK");
                Assert.Contains("== LoginPage", app.Screen);
                Assert.DoesNotContain("[menu]", app.Screen);
                Assert.Empty(app.Portal.Cart(1001));
                Assert.False(app.Phone.App.Properties.ContainsKey("apiKey"));
                Assert.Contains("== LoginPage", app.Restart());
            }
        }

        [Fact]
        public void J11_SideMenu()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap menu");
                Assert.Contains("Hello, Jane Doe", app.Screen);
                Assert.Contains("- Talk to us", app.Screen);
                // The Notifications entry is prefixed with the unread count, 2 before any is
                // opened.
                Assert.Contains("- 2 | Notifications", app.Screen);
                app.Do("tap Privacy");
                Assert.Contains("-- popup TermsofServicePopup", app.Screen);
                Assert.Contains("We never sell your data.", app.Screen);
                app.Do("back", "tap Terms of Services");
                // Searches only from the popup marker on, so the match comes from the popup and
                // not the drawer's own entry of that name.
                Assert.Contains("Terms of Service", app.Screen.Substring(app.Screen.IndexOf("-- popup")));
                app.Do("back", "select About App");
                Assert.Contains("== AboutAppPage", app.Screen);
                Assert.Contains("Version Number", app.Screen);
                app.Do("tap menu", "select Dashboard");
                Assert.Contains("== DashboardNewPage", app.Screen);
            }
        }

        [Fact]
        public void J18_Header()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap GO TO BOOKING", "tap Gift Cards", "select $25 Gift Card", "type toText Bob", "type toEmail bob@example.com",
                    "tap Add to Cart", "tap CONTINUE SHOPPING", "wait 1");
                // The header: unread notifications, the cart session's countdown (15 minutes) and the cart's count.
                var header = app.Screen.Split('\n').SkipWhile(l => !l.StartsWith("== FeatureListPage")).Skip(1).Take(5).ToList();
                // Where drops the countdown by index, leaving the bell, unread count 2, the cart
                // control and cart count 1.
                Assert.Equal(new[] { "{bellIcon}", "2", "{TapGestureRecognizer_Tapped}", "1" }, header.Where((l, i) => i != 2));
                // One minute into a 15-minute session the countdown reads 14:xx, or 13:xx if a
                // little more time has passed, so both leading digits are accepted.
                Assert.Matches(@"^1[34]:\d\d$", header[2]);
                app.Do("tap TapGestureRecognizer_Tapped");
                Assert.Contains("== CartPage", app.Screen);
                Assert.Contains("$25 Gift Card", app.Screen);
                app.Do("tap bellIcon");
                Assert.Contains("== ReceiveNotificationPage", app.Screen);
            }
        }

        [Fact]
        public void LogIn_RefusesEmptyFieldsAndAWrongPassword()
        {
            using (var app = new AppSession())
            {
                app.Do("tap LOGIN");
                // An empty login name is refused first, then an empty password, each with its own
                // warning.
                Assert.Contains("!! alert: Warning: User Id\\Email can't be empty..", app.Screen);
                app.Do("answer OK", "type txtCustomerName jane@example.com", "tap LOGIN");
                Assert.Contains("!! alert: Warning: Password can't be empty..", app.Screen);
                app.Do("answer OK", "type txtPassword Secret2!", "tap LOGIN");
                Assert.Contains("!! alert: Error: Invalid credentials..", app.Screen);
                app.Do("answer OK");
                // A wrong password clears the password box and no API key is issued.
                Assert.Contains("txtPassword: \u00ab\u00bb", app.Screen);
                Assert.Empty(Jane(app).ApiKeys);
            }
        }

        [Fact]
        public void NewPin_RefusesEmptyBoxesAndAConfirmationThatDiffers()
        {
            using (var app = new AppSession())
            {
                // Tapping OK with every box empty is refused as a wrong PIN.
                app.Do("type txtCustomerName jane@example.com", "type txtPassword Secret1!", "tap LOGIN", "tap OK");
                Assert.Contains("!! alert: Error: Wrong pin..", app.Screen);
                // A confirmation of 1235 against 1234 is refused. All eight boxes are then
                // cleared, and no Pin is stored.
                app.Do(new[] { "answer OK" }.Concat(Pin("1234")).Concat(Pin("1235", true)).Append("tap OK").ToArray());
                Assert.Contains("!! alert: Error: Confirm pin doesn't matches the set pin", app.Screen);
                app.Do("answer OK");
                Assert.Contains("pinOne: \u00ab\u00bb", app.Screen);
                Assert.Contains("pinCnfFour: \u00ab\u00bb", app.Screen);
                Assert.False(app.Phone.App.Properties.ContainsKey("Pin"));
            }
        }

        [Fact]
        public void Unlock_RefusesAWrongPin()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Restart();
                // 9999 does not match the stored 1234, and the PIN page comes back with its boxes
                // cleared.
                app.Do(Pin("9999"));
                Assert.Contains("!! alert: Error: Wrong pin..", app.Screen);
                app.Do("answer OK");
                Assert.Contains("== PinPage", app.Screen);
                Assert.Contains("pinFour: \u00ab\u00bb", app.Screen);
            }
        }

        [Fact]
        public void RememberMe_FillsTheLoginPageAfterLogout()
        {
            using (var app = new AppSession())
            {
                // With chkRemerme ticked, the page after logout is filled in with the name, a
                // masked password and the box ticked.
                app.Do("type txtCustomerName jane@example.com", "type txtPassword Secret1!", "tap chkRemerme", "tap LOGIN");
                app.Do(Pin("1234").Concat(Pin("1234", true)).Append("tap OK").ToArray());
                app.Do("tap menu", "select Logout", "tap OK");
                Assert.Contains("txtCustomerName: \u00abjane@example.com\u00bb", app.Screen);
                Assert.Contains("txtPassword: \u00ab********\u00bb", app.Screen);
                Assert.Contains("[x] chkRemerme", app.Screen);
                // Logging in without it forgets the password.
                app.Do("tap chkRemerme", "tap LOGIN");
                app.Do(Pin("1234").Concat(Pin("1234", true)).Append("tap OK").ToArray());
                app.Do("tap menu", "select Logout", "tap OK");
                Assert.Contains("txtPassword: \u00ab\u00bb", app.Screen);
            }
        }

        [Fact]
        public void IdleLock_AfterTenMinutesAsleep()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                // Nine minutes asleep keeps the dashboard, while eleven lock to the PIN page, so
                // the limit lies between the two.
                app.Do("sleep", "wait 9", "resume");
                Assert.Contains("== DashboardNewPage", app.Screen);
                app.Do("sleep", "wait 11", "resume");
                Assert.Contains("== PinPage", app.Screen);
                Assert.Contains("== DashboardNewPage", app.Do(Pin("1234")));
            }
        }

        [Fact]
        public void ForgotPassword_NeedsAKnownEmail()
        {
            using (var app = new AppSession())
            {
                // With no login name the popup does not open. A name that is not an address is
                // refused as invalid, and an unknown address as not found.
                app.Do("tap Forgot Password ?");
                Assert.Contains("!! alert: Warning: Enter User Id\\Email to proceed.", app.Screen);
                app.Do("answer OK", "type txtCustomerName jane", "tap Forgot Password ?", "tap Submit");
                Assert.Contains("Invalid email address or email address not in the system.", app.Screen);
                app.Do("type username nobody@example.com", "tap Submit");
                Assert.Contains("Email address not found in the system.", app.Screen);
                // Neither refused request changed the stored password.
                Assert.Equal("Secret1!", Jane(app).Password);
            }
        }

        [Fact]
        public void SignUp_ChecksTheFieldsAndAKnownEmail()
        {
            using (var app = new AppSession())
            {
                // An empty form reports every missing required field at once.
                app.Do("tap Sign Up", "tap REGISTER");
                Assert.Contains("Email is required.", app.Screen);
                Assert.Contains("First name is required.", app.Screen);
                Assert.Contains("Mobile is required.", app.Screen);
                app.Do("type firstName Jane", "type lastName Doe", "type email jane@example.com", "type password abc123",
                    "type confirmpassword abc124", "type mobile 5551234567", "tap \u2610", "tap REGISTER");
                // A mismatched confirmation is caught on the form. Once it matches, the portal
                // refuses the existing e-mail and no second customer is added.
                Assert.Contains("Password and confirm password should match.", app.Screen);
                app.Do("type confirmpassword abc123", "tap REGISTER");
                Assert.Contains("!! alert: Warning: Customer with email already existed.", app.Screen);
                Assert.Single(app.Portal.Data.Customers, c => c.Email == "jane@example.com");
            }
        }

        /// <summary>
        /// The sign-up form follows the portal's shown and required flags, and says what stops it.
        /// </summary>
        [Fact]
        public void SignUp_FollowsTheShownAndRequiredFlags()
        {
            using (var app = new AppSession())
            {
                var flags = app.Portal.Business.RequiredFields;
                // Makes e-mail optional and requires gender and a shown referral field, then
                // restarts before opening the form.
                flags["EmailRequired"] = false; flags["GenderRequired"] = true; flags["ReferralShow"] = true; flags["ReferralRequired"] = true;
                app.Restart();
                app.Do("tap Sign Up", "type password abc12", "type confirmpassword abc12");
                // A five-character password is flagged as soon as it is typed, before REGISTER.
                Assert.Contains("Password should contain Minimum 6 Characters", app.Screen);
                app.Do("tap REGISTER");
                Assert.Contains("Enter valid email.", app.Screen);
                Assert.Contains("Gender is required.", app.Screen);
                Assert.Contains("Referral is required.", app.Screen);
                // Dropping the referral requirement lets the filled form register, with the picked
                // gender stored on the new customer.
                flags["ReferralRequired"] = false;
                app.Restart();
                app.Do("tap Sign Up", "type firstName Ann", "type lastName Lee", "type email ann@example.com", "type password abc123",
                    "type confirmpassword abc123", "type mobile 5551234567", "pick gender Female", "tap \u2610", "tap REGISTER");
                Assert.Contains("!! alert: Success: Registraion successfull.", app.Screen);
                Assert.Equal("Female", app.Portal.Data.Customers.Single(c => c.Email == "ann@example.com").Gender);
            }
        }

        [Fact]
        public void CartCountdown_WarnsThenEmptiesTheCart()
        {
            using (var app = new AppSession())
            {
                // The business's cart session is two minutes; the drawer reads the styles again.
                app.Portal.Business.Styles["timerminutes"] = 2;
                app.SignIn();
                app.Do("tap menu", "select Booking", "tap Gift Cards", "select $25 Gift Card", "type toText Bob",
                    "type toEmail bob@example.com", "tap Add to Cart", "tap CONTINUE SHOPPING", "wait 1.05");
                // In a two-minute session, 1.05 minutes is 63 seconds, leaving 57, which is past
                // the 60-second warning.
                Assert.Contains("Cart session expiring in 60 sec, want to continue cart session.", app.Screen);
                // Declining and waiting one more minute reaches 123 seconds, past the session's
                // 120.
                app.Do("tap NO", "wait 1");
                // The session ran out: the countdown and the cart's count are gone, and so is the cart.
                var header = app.Screen.Split('\n').SkipWhile(l => !l.StartsWith("== FeatureListPage")).Skip(1).Take(4).ToList();
                // With the countdown and cart count gone, the fourth line after the header is the
                // BOOKING text.
                Assert.Equal(new[] { "{bellIcon}", "2", "{TapGestureRecognizer_Tapped}", "BOOKING" }, header);
                Assert.Empty(app.Portal.Cart(1001));
                // A one-minute session has no tick at 60 seconds and still ends; a page opened meanwhile drops its countdown.
                app.Portal.Business.Styles["timerminutes"] = 1;
                // A one-minute session passes its end after 1.05 minutes with no warning first,
                // even though My Account was opened in the meantime.
                app.Do("tap menu", "select Booking", "tap Gift Cards", "select $25 Gift Card", "type toText Bob", "type toEmail bob@example.com",
                    "tap Add to Cart", "tap CONTINUE SHOPPING", "tap menu", "select My Account", "wait 1.05");
                Assert.Empty(app.Portal.Cart(1001));
                // No countdown is left showing zero.
                Assert.DoesNotContain("00:00", app.Screen);
            }
        }

        [Fact]
        public void CartCountdown_EndsWhenTheCartIsEmptied()
        {
            using (var app = new AppSession())
            {
                app.Portal.Business.Styles["timerminutes"] = 2;
                app.SignIn();
                // OK on the first warning keeps the session going.
                app.Do("tap menu", "select Booking", "tap Gift Cards", "select $25 Gift Card", "type toText Bob",
                    "type toEmail bob@example.com", "tap Add to Cart", "tap CONTINUE SHOPPING", "wait 1.05", "tap OK");
                // While the next warning waits for an answer, the session's end keeps the cart.
                app.Do("wait 2.05");
                // After 2.05 more minutes the cart still holds its one line.
                Assert.Single(app.Portal.Cart(1001));
                app.Do("tap OK");
                // The user empties the cart, then opens a page: the countdown ends without an expiry.
                app.Do("tap TapGestureRecognizer_Tapped", "tap Remove", "tap OK", "tap menu", "select My Account", "wait 0.05");
                Assert.DoesNotContain("Cart items has been removed.", app.Screen);
            }
        }

        [Fact]
        public void CartCountdown_SendsAFailedExpiryOnce()
        {
            using (var app = new AppSession())
            {
                app.Portal.Business.Styles["timerminutes"] = 2;
                app.SignIn();
                app.Do("tap menu", "select Booking", "tap Gift Cards", "select $25 Gift Card", "type toText Bob",
                    "type toEmail bob@example.com", "tap Add to Cart", "tap CONTINUE SHOPPING", "wait 1.05", "tap NO", "wait 0.5");
                // The portal fails the calls while the session runs out, then answers again.
                app.Refused("wait 0.7");
                app.Do("wait 0.1");
                // After the refused interval, another 0.1 minutes with the portal answering leaves
                // the cart's single line in place.
                Assert.Single(app.Portal.Cart(1001));
            }
        }
    }
}
