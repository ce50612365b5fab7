/*
 * Checks the dashboard a signed-in customer lands on and the pages its tiles open, reading the
 * screen text and, where the app writes back, the portal's record for customer 1001. Each test
 * runs in its own AppSession. Some tests change the portal or the phone before signing in so the
 * dashboard or login takes another branch.
 */
using System.Linq;
using Xunit;

namespace BaseXamarinApp.Tests
{
    /// <summary>
    /// J12-J17: the dashboard and what it leads to.
    /// </summary>
    public class HomeTests
    {
        [Fact]
        public void J12_Dashboard()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                Assert.Contains("== DashboardNewPage", app.Screen);
                // The greeting, membership, $65.50 balance and two unread notifications all come
                // from the seeded portal data.
                Assert.Contains("Hi, Jane Doe", app.Screen);
                Assert.Contains("Gold Membership", app.Screen);
                Assert.Contains("Outstanding Balance | $65.50 | Pending Forms", app.Screen);
                Assert.Contains("Upcoming Schedules | Swedish Massage - ", app.Screen);
                Assert.Contains("Unread Notifications - 2", app.Screen);
                // The tag of a wide tile opens its page as the tile does.
                app.Do("tap CLICK TO VIEW");
                Assert.Contains("== CustomerFromsNotesPage", app.Screen);
                // back returns to the dashboard so the Pending Forms tile can be checked as well.
                app.Do("back", "tap Pending Forms");
                Assert.Contains("== PendingFormsAgreements", app.Screen);
            }
        }

        [Fact]
        public void J13_StartBooking()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                // The module chooser can't be left by the back button.
                app.Do("tap GO TO BOOKING", "back");
                Assert.Contains("== FeatureListPage", app.Screen);
                Assert.Contains("- Gift Cards", app.Screen);
                // The promotion is opened through the gesture named TapGestureRecognizer_Tapped_2
                // and leads to its details page.
                app.Do("doubletap TapGestureRecognizer_Tapped_2");
                Assert.Contains("== promotionDetailsPage", app.Screen);
                app.Do("back", "tap Classes");
                Assert.Contains("== ClassListPage", app.Screen);
                Assert.Contains("== Yoga", app.Screen);
            }
        }

        /// <summary>
        /// Location preference is a feature of business 2669's app: the phone's stored ProviderId,
        /// which stands for the settings file, is set to that business before anything is done,
        /// and the login sends the password as that business's app does (Base64).
        /// </summary>
        [Fact]
        public void J14_ChooseLocation()
        {
            using (var app = new AppSession())
            {
                app.Phone.App.Properties["ProviderId"] = "2669";
                // Restart sends sleep and starts a new phone on the same folder, so the app starts
                // again and reads the ProviderId just set.
                app.Restart();
                app.SignIn();
                Assert.Contains("SET YOUR LOCATION PREFERENCE", app.Screen);
                app.Do("select Wisconsin", "select Lakeside Studio");
                Assert.Contains("Location: Lakeside Studio", app.Screen);
                // Picking Lakeside Studio saves preference 2 on the portal; searching illinois
                // then picks Downtown Studio and saves preference 1.
                Assert.Equal(2, app.Portal.Customer(1001).LocationPreferenceId);
                app.Do("tap Click here to select", "type searchBar illinois", "tap SELECT");
                Assert.Contains("Location: Downtown Studio", app.Screen);
                Assert.Equal(1, app.Portal.Customer(1001).LocationPreferenceId);
                app.Do("tap GO TO BOOKING");
                // The booking header follows the preference just saved.
                Assert.Contains("APPOINTMENTS FOR DOWNTOWN STUDIO", app.Screen);
            }
        }

        [Fact]
        public void J15_ContactAndHours()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap Contact & Hours");
                Assert.Contains("(217) 555-0140", app.Screen);
                // Picking another location replaces the address and contacts shown on the page.
                app.Do("pick location Lakeside Studio");
                Assert.Contains("48 Harbor Road, Madison, WI 53703", app.Screen);
                // The phone reports each link it opens as a "!! opened" line, so tel, mailto and
                // geo links can be checked as text.
                Assert.Contains("!! opened tel:(608) 555-0172", app.Do("tap contactNumber"));
                Assert.Contains("!! opened mailto:lakeside@willowandstone.example", app.Do("tap contactEmail"));
                Assert.Contains("!! opened geo:0,0?q=48 Harbor Road", app.Do("tap address"));
            }
        }

        [Fact]
        public void J16_PayOutstandingBalance()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap Outstanding Balance");
                Assert.Contains("INV-1048", app.Screen);
                app.Do("tap PdfImage");
                Assert.Contains("== InvoicePDFPage", app.Screen);
                Assert.Contains("/invoices/", app.Screen);
                // Sharing records a request, which shows on screen with its title.
                Assert.Contains("!! share Invoice PDF", app.Do("tap lblshare"));
                app.Do("back", "tap PAY AMOUNT", "select Jane Doe", "tap PAY");
                Assert.Contains("Your payment was successful", app.Screen);
                app.Do("tap CONTINUE SHOPPING");
                // Paying the one open invoice brings the dashboard balance to $0.00 and marks
                // INV-1048 as Paid on the portal.
                Assert.Contains("Outstanding Balance | $0.00", app.Screen);
                Assert.Equal("Paid", app.Portal.Customer(1001).Invoices.Single(i => i.Number == "INV-1048").Status);
            }
        }

        [Fact]
        public void J17_MembershipBarcode()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                Assert.Contains("Membership Check-in | Open to scan barcode and checkin", app.Screen);
                app.Do("tap Membership Check-in");
                Assert.Contains("== BarcodeImagPage", app.Screen);
                Assert.Contains("SCAN BARCODE", app.Screen);
                Assert.Contains("Jane Doe", app.Screen);
            }
        }

        [Fact]
        public void NothingTickedIsNotPaid()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                // tap check unticks the invoice, so the amount to pay drops to zero.
                app.Do("tap Outstanding Balance", "tap check");
                // Carriage returns are dropped so the two-line label matches whatever line endings
                // the screen uses.
                Assert.Contains("Amount to Pay:\n$0.00", app.Screen.Replace("\r", ""));
                app.Do("tap PAY AMOUNT");
                Assert.Contains("No amount to proceed.", app.Screen);
                // Refusing the zero amount leaves the invoice Unpaid on the portal.
                Assert.Equal("Unpaid", app.Portal.Customer(1001).Invoices.Single(i => i.Number == "INV-1048").Status);
            }
        }

        [Fact]
        public void BarcodeNeedsAMemberId()
        {
            using (var app = new AppSession())
            {
                // An empty MemberId, set before sign-in, turns the check-in tile into a prompt,
                // and tapping it stays on the dashboard.
                app.Portal.Customer(1001).MemberId = "";
                app.SignIn();
                Assert.Contains("Membership Check-in | Please add your MemberId in your profile.", app.Screen);
                app.Do("tap Membership Check-in");
                Assert.Contains("== DashboardNewPage", app.Screen);
            }
        }
    }
}
