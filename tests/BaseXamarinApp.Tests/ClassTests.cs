/*
 * Drives the app through booking a class as a signed-in customer, then checks both the screen text
 * and the portal's state, mostly the cart lines of customer 1001. Each test opens its own
 * AppSession, so portal data and the phone's folder start fresh and are removed when the using
 * block ends. Lines and SessionsAndMembers read the cart as JSON models and reduce class lines to
 * sorted "session/member" keys. OpenVinyasa is the shared path up to the add-on step. Some tests
 * change portal data before or during the flow, such as an access code or the membership list, to
 * make the app take a different branch.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BaseXamarinApp.Tests
{
    /// <summary>
    /// C1-C4: booking a class, with its add-ons, forms and agreements, and packages.
    /// </summary>
    public class ClassTests
    {
        /// <summary>
        /// Customer id whose portal records are read after SignIn; every cart, form, invoice and
        /// enrollment lookup below is keyed by it.
        /// </summary>
        const int Jane = 1001;

        /// <summary>
        /// Reads Jane's cart from the portal and keeps the line models whose ItemType matches, such
        /// as "class" or "product". Lines stay in the cart's own order, so callers that compare
        /// sets sort them first.
        /// </summary>
        static JObject[] Lines(AppSession app, string itemType) =>
            app.Portal.Cart(Jane).Select(l => l.Model).Where(m => (string)m["ItemType"] == itemType).ToArray();

        /// <summary>
        /// Turns each class line into "ClassSessionId/MemberId" and sorts the results, so the order
        /// in which lines were added does not matter. For example, Self (member 0) and John (2001)
        /// on sessions 4011 and 4013 give 4011/0, 4011/2001, 4013/0, 4013/2001. The session id is
        /// read as a string because a members-only line holds "4041,4042".
        /// </summary>
        static string[] SessionsAndMembers(AppSession app) =>
            Lines(app, "class").Select(m => (string)m["ClassSessionId"] + "/" + (int)m["MemberId"]).OrderBy(s => s).ToArray();

        /// <summary>
        /// Morning Vinyasa Yoga up to its members: sessions, payment option, no add-on.
        /// </summary>
        static void OpenVinyasa(AppSession app, string payment, params string[] sessions)
        {
            app.SignIn();
            // Pages are reached by the text shown on them; this path ends on the session picker of
            // Morning Vinyasa Yoga.
            app.Do("tap GO TO BOOKING", "tap Classes", "tap Yoga", "tap Morning Vinyasa Yoga", "tap GO TO PICK SESSION");
            // Each session name becomes its own select command, so passing no sessions leaves the
            // picker as it is.
            app.Do(sessions.Select(s => "select " + s).ToArray());
            // Leaves the app on the add-on step with the payment option chosen; callers go on from
            // there with add-ons or NEXT STEP.
            app.Do("tap GO TO PAYMENT OPTION", "select " + payment);
        }

        /// <summary>
        /// Books Restorative Yoga for Self and follows the order all the way through: the cart
        /// line, the unpaid invoice, the Enrolled mark and My Purchases.
        /// </summary>
        [Fact]
        public void C1_BookAClass()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap GO TO BOOKING", "tap Classes", "tap Yoga", "tap Restorative Yoga", "tap GO TO PICK SESSION",
                    "select Session 1", "tap GO TO FAMILY MEMBER", "select Self", "tap NEXT", "tap Add to Cart");
                // Session 1 of this class is session 4031, and Self is member 0.
                Assert.Equal(new[] { "4031/0" }, SessionsAndMembers(app));
                // No payment option: the cart skips billing and the order is placed unpaid.
                app.Do("tap CHECKOUT", "tap CHECKOUT", "tap OK");
                Assert.Contains("Your transaction id is", app.Screen);
                // The enrollment row links the booking to its invoice; Single fails if checkout
                // wrote no row or more than one for this session.
                var seat = app.Portal.Data.ClassEnrollments.Single(e => e.CustomerId == Jane && e.SessionId == 4031);
                var invoice = app.Portal.Customer(Jane).Invoices.Single(i => i.Id == seat.InvoiceId);
                // The class costs 18.0 and nothing is paid, since no payment step ran.
                Assert.Equal((18.0, 0.0, "Unpaid"), (invoice.Amount, invoice.PaidAmount, invoice.Status));
                app.Do("tap CONTINUE SHOPPING", "tap Classes", "tap Yoga", "tap Restorative Yoga", "tap GO TO PICK SESSION");
                // Exactly one row of the session list may end in "| Enrolled", and that row must
                // be Session 1.
                Assert.Contains("Session 1 |", app.Screen.Split('\n').Single(l => l.EndsWith("| Enrolled")));
                Assert.Contains("Restorative Yoga - ", app.Do("tap menu", "select My Account", "tap My Purchases"));
            }
        }

        /// <summary>
        /// Books two sessions for two members with a mat add-on that needs a colour, then pays in
        /// full.
        /// </summary>
        [Fact]
        public void C2_ClassAddOns()
        {
            using (var app = new AppSession())
            {
                OpenVinyasa(app, "PAY IN FULL", "Session 1", "Session 3");
                // Apply is refused first because no colour is picked, then because Plum is out of
                // stock; only Ocean Blue gets past Apply.
                app.Do("select Eco Yoga Mat", "tap Apply");
                Assert.Contains("Please select Color", app.Screen);
                app.Do("pick Color Plum", "tap Apply");
                Assert.Contains("Out of Stock", app.Screen);
                // The class form needs a signature before Submit leads to the review page, which
                // lists the add-on.
                app.Do("pick Color Ocean Blue", "tap Apply", "tap NEXT STEP", "select Self", "select John", "tap NEXT", "type signature Jane Doe", "tap Submit");
                Assert.Contains("Eco Yoga Mat (product)", app.Screen);
                // Don't Redeem turns down the package offer that follows Add to Cart, so the lines
                // go in without a package.
                app.Do("tap Add to Cart", "tap Don't Redeem");
                Assert.Contains("has been added to cart", app.Screen);
                // Two sessions for two members give four class lines.
                Assert.Equal(new[] { "4011/0", "4011/2001", "4013/0", "4013/2001" }, SessionsAndMembers(app));
                // Each member's mat goes with that member's first session line only.
                var firstLines = Lines(app, "class").Where(m => (string)m["ClassSessionId"] == "4011").Select(m => (string)m["Id"]);
                var mats = Lines(app, "product");
                // Each mat's ParentCartId must match the Id of a 4011 line. This proves there is
                // one mat per member, tied to that member's first session and not to 4013.
                Assert.Equal(firstLines.OrderBy(x => x), mats.Select(m => (string)m["ParentCartId"]).OrderBy(x => x));
                // Every mat carries item 302, inventory 30202 and the chosen colour, which shows
                // the option picked on screen reached the cart.
                Assert.All(mats, m => Assert.Equal((302, true, 30202, "Ocean Blue"), ((int)m["ItemId"], (bool)m["IsAddOn"], (int)m["InventoryId"], (string)m["Options"][0]["OptionName"])));
                app.Do("tap CHECKOUT", "tap CHECKOUT", "tap PROCEED", "tap PROCEED", "tap PAY", "tap CONFIRM & PAY");
                Assert.Contains("Your payment was successful", app.Screen);
                // The order holds the four class lines plus the two mats, 6 lines in all.
                Assert.Equal(6, app.Portal.Data.Orders.Last().Lines.Count);
            }
        }

        /// <summary>
        /// Goes back from the member step after choosing a colour, then returns, and checks that
        /// the mat line still has Ocean Blue and its inventory.
        /// </summary>
        [Fact]
        public void C2_AddOnKeepsItsOptionsWhenComingBack()
        {
            using (var app = new AppSession())
            {
                OpenVinyasa(app, "PAY IN FULL", "Session 1");
                // back after NEXT STEP returns to the add-on step; the second NEXT STEP must go
                // through without the colour being picked again.
                app.Do("select Eco Yoga Mat", "pick Color Ocean Blue", "tap Apply", "tap NEXT STEP", "back", "tap NEXT STEP",
                    "select Self", "tap NEXT", "type signature Jane Doe", "tap Submit", "tap Add to Cart", "tap Don't Redeem");
                Assert.Contains("has been added to cart", app.Screen);
                var mat = Lines(app, "product").Single();
                Assert.Equal((30202, "Ocean Blue"), ((int)mat["InventoryId"], (string)mat["Options"][0]["OptionName"]));
            }
        }

        /// <summary>
        /// Books Pilates Reformer Series for Emma and fills in its waiver form, including the
        /// refusal when no signature is given.
        /// </summary>
        [Fact]
        public void C3_ClassFormsAndAgreements()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap GO TO BOOKING", "tap Classes", "tap Pilates", "tap Pilates Reformer Series", "tap GO TO PICK FAMILY MEMBER",
                    "select Emma", "tap NEXT");
                Assert.Contains("== ClassItemShowFormPage", app.Screen);
                Assert.Contains("Class Liability Waiver", app.Screen);
                // Submit with no signature is refused with this message.
                Assert.Contains("Please sign with your full name.", app.Do("tap Submit"));
                // BACK from the message returns to the form with an empty signature field.
                Assert.Contains("signature: «»", app.Do("tap BACK"));
                // The agree box must be ticked and the name typed before Submit is accepted.
                app.Do("tap agree", "type signature Jane Doe");
                Assert.Contains("[x] agree", app.Screen);
                app.Do("tap Submit");
                Assert.Contains("== ClassItemReviewPage", app.Screen);
                // The signed form is stored on the portal under form 3 and item 402; Single also
                // fails if it was saved twice.
                var signed = app.Portal.Customer(Jane).Forms.Single(f => f.FormId == 3 && f.ItemId == 402);
                Assert.Equal(("class", "Signed"), (signed.ItemType, signed.Status));
            }
        }

        /// <summary>
        /// With PER SESSION, Add to Cart offers a package, and redeeming it ties the class line to
        /// that package.
        /// </summary>
        [Fact]
        public void C4_RedeemAPackage()
        {
            using (var app = new AppSession())
            {
                OpenVinyasa(app, "PER SESSION", "Session 1");
                app.Do("tap NEXT STEP", "select Self", "tap NEXT", "type signature Jane Doe", "tap Submit", "tap Add to Cart");
                Assert.Contains("-- popup PackageReedemDetailsPopup", app.Screen);
                Assert.Contains("Yoga 10-Class Pass", app.Screen);
                app.Do("tap Redeem Now");
                Assert.Contains("has been added to cart", app.Screen);
                var line = Lines(app, "class").Single();
                // The line records the package enrollment and the package item next to session
                // 4011, which is Session 1 of this class.
                Assert.Equal(("8102", "8112", "4011"), ((string)line["PackageEnrollmentId"], (string)line["PackageItemId"], (string)line["ClassSessionId"]));
                Assert.Equal("Yoga 10-Class Pass", (string)line["PackageName"]);
            }
        }

        [Fact]
        public void OneSessionClass_NeedsASessionAndAMember_AndIsNotAddedTwice()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap GO TO BOOKING", "tap Classes", "tap Yoga", "tap Restorative Yoga", "tap GO TO PICK SESSION", "tap GO TO FAMILY MEMBER");
                // GO TO FAMILY MEMBER with no session chosen raises an alert, which answer OK
                // closes.
                Assert.Contains("Select at least one session", app.Screen);
                // This class takes one session: selecting Session 1 and then Session 2 leaves only
                // Session 2, as the 4032 line below shows.
                app.Do("answer OK", "select Session 1", "select Session 2", "tap GO TO FAMILY MEMBER", "tap NEXT");
                Assert.Contains("Select at least one member", app.Screen);
                app.Do("answer OK", "select Emma", "tap NEXT", "tap Add to Cart");
                Assert.Equal(new[] { "4032/2002" }, SessionsAndMembers(app));
                app.Do("tap CONTINUE SHOPPING", "tap Classes", "tap Yoga", "tap Restorative Yoga", "tap GO TO PICK SESSION",
                    "select Session 2", "tap GO TO FAMILY MEMBER", "select Emma", "tap NEXT", "tap Add to Cart");
                // Adding the same session for the same member again is refused, and the cart keeps
                // its one line.
                Assert.Contains("This session has already been in cart for the selected family/guest.", app.Screen);
                Assert.Single(Lines(app, "class"));
            }
        }

        /// <summary>
        /// Self already holds Session 2, so choosing Self is refused. After the alert, selecting
        /// Self again and then John changes the choice, and NEXT reaches the form page.
        /// </summary>
        [Fact]
        public void EnrolledMembers_AreCheckedForTheMembersChosen()
        {
            using (var app = new AppSession())
            {
                OpenVinyasa(app, "PER SESSION", "Session 2");
                app.Do("tap NEXT STEP", "select Self", "tap NEXT");
                Assert.Contains("This session has already been booked for this family/guest.", app.Screen);
                app.Do("answer OK", "select Self", "select John", "tap NEXT");
                Assert.Contains("== ClassItemShowFormPage", app.Screen);
            }
        }

        [Fact]
        public void FullClass_TakesOneMemberOnItsWaitList()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap GO TO BOOKING", "tap Classes", "tap Pilates");
                // The class list marks the full class before it is opened.
                Assert.Contains("Wait List Only", app.Screen);
                app.Do("tap Pilates Reformer Series");
                Assert.Contains("This class is full. You will be added to the waitlist. (available :3/3)", app.Screen);
                app.Do("tap GO TO PICK FAMILY MEMBER", "select Self", "select John", "tap NEXT");
                // A wait list takes only one member, so choosing two is refused.
                Assert.Contains("You should select only one member.", app.Screen);
                app.Do("answer OK", "select Self", "tap NEXT", "type signature Jane Doe", "tap Submit", "tap Add to Cart");
                var line = Lines(app, "class").Single();
                // The line is a wait-list entry: WaitlistStart "1", member 2001 and a price of
                // 0.0.
                Assert.Equal(("1", 2001, 0.0), ((string)line["WaitlistStart"], (int)line["MemberId"], (double)line["ProductTotalPrice"]));
            }
        }

        [Fact]
        public void MembersOnlyClass_NeedsAMembership()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap GO TO BOOKING", "tap Classes", "tap Mindfulness", "tap Members' Meditation", "tap GO TO PICK FAMILY MEMBER");
                // This class goes straight to the member step, with no session picker.
                Assert.Contains("Family Members:", app.Screen);
                app.Do("tap Add to Cart");
                // A members-only class puts both of its sessions, 4041 and 4042, on one line for
                // Self.
                Assert.Equal(new[] { "4041,4042/0" }, SessionsAndMembers(app));
                // Clearing Jane's memberships on the portal during the session makes the next
                // opening of the class refuse the booking.
                app.Portal.Customer(Jane).Memberships.Clear();
                app.Do("tap CONTINUE SHOPPING", "tap Classes", "tap Mindfulness", "tap Members' Meditation");
                Assert.Contains("This class requires membership to book.", app.Screen);
            }
        }

        [Fact]
        public void AccessCode_OpensTheClass()
        {
            using (var app = new AppSession())
            {
                // The code is set on class 403 before sign-in, so the page asks for it when the
                // class is opened.
                app.Portal.Class(403).AccessCode = "YOGA5";
                app.SignIn();
                app.Do("tap GO TO BOOKING", "tap Classes", "tap Yoga", "tap Restorative Yoga", "tap Next");
                Assert.Contains("Please enter access code", app.Screen);
                // A wrong code keeps the entry page and shows an error; the right code opens the
                // class page at its session step.
                app.Do("type entryAccessCode yoga", "tap Next");
                Assert.Contains("Incorrect access code", app.Screen);
                app.Do("type entryAccessCode YOGA5", "tap Next");
                Assert.Contains("== ClassItemPage", app.Screen);
                Assert.Contains("[GO TO PICK SESSION]", app.Screen);
            }
        }
    }
}
