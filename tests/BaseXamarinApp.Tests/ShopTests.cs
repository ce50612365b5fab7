/*
 * Buys each kind of shop item through the booking menus and checks the cart lines the portal
 * stores for customer 1001, read back as the JSON models the app posted. Each test signs in, walks
 * the menus with tap, select and type commands, and asserts the confirmation text. It then
 * inspects fields such as ItemId, MemberId and payment option ids on the lines. Some tests change
 * portal data first, such as a membership's size, a product's stock or its inventory setting, so
 * the app takes another branch. Refusals are checked to leave the cart empty or unchanged. The
 * "wait" steps advance the session's clock in minutes, as the countdown and idle-lock tests in the
 * sign-in tests show.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BaseXamarinApp.Tests
{
    /// <summary>
    /// M1-M3, P1, R1, J40, F1: memberships, packages, products, gift cards and family members,
    /// each bought from the booking page into the cart.
    /// </summary>
    public class ShopTests
    {
        /// <summary>
        /// Projects customer 1001's stored cart lines onto their JSON models in the portal's order;
        /// indexing lines [0] and [1] relies on that order.
        /// </summary>
        static JObject[] Cart(AppSession app) => app.Portal.Cart(1001).Select(l => l.Model).ToArray();

        [Fact]
        public void M1_BuyIndividualMembership()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap menu", "select Booking", "tap Memberships", "tap Individual", "select Gold Membership");
                // The option row shows the total price with the registration fee named inside it.
                Assert.Contains("Monthly | Monthly | $104.00 (incl. $25.00 registration fee)", app.Screen);
                app.Do("select Downtown Studio", "select John Doe", "tap ADD TO CART");
                Assert.Contains("Your Membership has been added to cart successfully!", app.Screen);
                // Assert.Single checks that there is exactly one line and returns it for the field
                // checks.
                var line = Assert.Single(Cart(app));
                Assert.Equal(701, (int)line["ItemId"]);
                // 2001 is the family member chosen by name in the step above.
                Assert.Equal(2001, (int)line["MemberId"]);
                // Exactly one payment option goes with the line.
                Assert.Equal(1, ((JArray)line["MembershipPaymentOptionModelList"]).Count);
                app.Do("tap CHECKOUT");
                // A cart row reads as name, minus, quantity, plus and price.
                Assert.Contains("Gold Membership | [-] | 1 | [+] | $104.00", app.Screen);
            }
        }

        [Fact]
        public void M2_BuyFamilyMembership()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap menu", "select Booking", "tap Memberships", "tap Family", "select Family Wellness Plan", "select Downtown Studio");
                // The plan allows two family members besides the primary; the double space belongs
                // to the expected text.
                Assert.Contains("You can include  2  family member(s) along with Self/Primary", app.Screen);
                // Self is ticked already.
                app.Do("tap addBtn in John Doe", "tap SELECT ADDITIONAL MEMBERS");
                // The additional-members page offers only family not already included: member 2002
                // appears, while 2001, ticked on the page before, does not.
                Assert.Contains("== IncludeAdditionalFamilyMemberPage", app.Screen);
                Assert.Contains("- Emma Doe", app.Screen);
                Assert.DoesNotContain("- John Doe", app.Screen);
                app.Do("tap addBtn in Emma Doe", "tap ADD TO CART");
                Assert.Contains("Your Membership has been added to cart successfully!", app.Screen);
                var lines = Cart(app);
                // A purchase with an additional member yields two lines. The first holds the
                // included ids, the second the additional ones.
                Assert.Equal(2, lines.Length);
                // Included ids are joined by commas in tick order, with 0 in the Self position
                // followed by 2001.
                Assert.Equal("0,2001", (string)lines[0]["IncludedmemberIds"]);
                Assert.Equal("2002", (string)lines[1]["AdditionalmemberIds"]);
                app.Do("tap CHECKOUT");
                // The family plan's cart row shows one unit at $30.00.
                Assert.Contains("Family Wellness Plan | [-] | 1 | [+] | $30.00", app.Screen);
            }
        }

        [Fact]
        public void M2_RowTapsKeepSelfAndOpenAdditionalMembers()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                // Self stays ticked; John is the second member the plan includes.
                app.Do("tap menu", "select Booking", "tap Memberships", "tap Family", "select Family Wellness Plan", "select Downtown Studio",
                    "select Self", "select John Doe", "tap SELECT ADDITIONAL MEMBERS");
                Assert.Contains("== IncludeAdditionalFamilyMemberPage", app.Screen);
                app.Do("tap ADD TO CART");
                // Row taps give the same included ids as the add buttons in M2, so selecting Self
                // again did not untick it.
                Assert.Equal("0,2001", (string)Cart(app)[0]["IncludedmemberIds"]);
            }
        }

        [Fact]
        public void M3_BuyCorporateMembership()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap menu", "select Booking", "tap Memberships", "tap Family", "select Corporate Wellness", "tap Next");
                // The confirmation text is matched exactly as shown, including the space before
                // the full stop.
                Assert.Contains("Are you sure do you want to purchase membership to Cart .", app.Screen);
                app.Do("answer Cancel");
                // Cancelling the confirmation adds nothing to the cart.
                Assert.Empty(Cart(app));
                app.Do("tap Next", "answer OK");
                Assert.Contains("Your Membership has been added to cart successfully!", app.Screen);
                var line = Assert.Single(Cart(app));
                Assert.Equal(703, (int)line["ItemId"]);
                // A corporate line carries SignupType "corporate" and MemberId 0, since no person
                // was chosen for it.
                Assert.Equal("corporate", (string)line["SignupType"]);
                Assert.Equal(0, (int)line["MemberId"]);
            }
        }

        [Fact]
        public void P1_BuyPackage()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap menu", "select Booking", "tap Packages", "tap Massage Packages", "select Massage 5-Pack", "select Downtown Studio");
                // The installment option lists the package's total amount beside it.
                Assert.Contains("3 monthly installments | Total Amount: | $420.00", app.Screen);
                app.Do("select 3 monthly installments", "select John Doe", "tap REVIEW");
                Assert.Contains("== PackageReviewPage", app.Screen);
                Assert.Contains("Installments", app.Screen);
                app.Do("tap Add to Cart");
                Assert.Contains("Your Package has been added to cart successfully!", app.Screen);
                var line = Assert.Single(Cart(app));
                Assert.Equal(801, (int)line["ItemId"]);
                Assert.Equal(2001, (int)line["MemberId"]);
                // The chosen installment option is posted by its id, 2.
                Assert.Equal(2, (int)line["PackagePaymentOptionModel"]["Id"]);
            }
        }

        [Fact]
        public void R1_BuyProduct()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                // Four + taps against a stock of three: the fourth is refused with the stock
                // message, and the quantity stays at 3.
                app.Do("tap menu", "select Booking", "tap Products", "tap Yoga Gear", "select Eco Yoga Mat", "tap Ocean Blue",
                    "tap +", "tap +", "tap +", "tap +");
                // Ocean Blue has 3 in stock.
                Assert.Contains("Product available quantity is '3'.", app.Screen);
                // Advances the clock by 0.1 minutes, six seconds, before the next tap.
                app.Do("wait 0.1", "tap Add To Cart");
                Assert.Contains("Your Product has been added to cart successfully!", app.Screen);
                var line = Assert.Single(Cart(app));
                // The line names the chosen colour's inventory row and option id, not only the
                // product.
                Assert.Equal(30202, (int)line["InventoryId"]);
                Assert.Equal(3, (int)line["Quantity"]);
                Assert.Equal(3022, (int)line["Options"][0]["OptionId"]);
                app.Do("tap CHECKOUT");
                // The cart row shows three mats and the price for all three.
                Assert.Contains("Eco Yoga Mat | [-] | 3 | [+] | $90.00", app.Screen);
            }
        }

        [Fact]
        public void J40_BuyGiftCard()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                // The recipient's name, address and greeting are typed into the card form before
                // it is added.
                app.Do("tap menu", "select Booking", "tap Gift Cards", "select $50 Gift Card",
                    "type toText Ann Smith", "type toEmail ann@example.com", "type greetingMsg Happy birthday!", "tap Add to Cart");
                Assert.Contains("Your Gift Card has been added to cart successfully!", app.Screen);
                var line = Assert.Single(Cart(app));
                // Each typed value lands in its own GiftCard field on the line.
                Assert.Equal(902, (int)line["ItemId"]);
                Assert.Equal("Ann Smith", (string)line["GiftCardToName"]);
                Assert.Equal("ann@example.com", (string)line["GiftCardToEmail"]);
                Assert.Equal("Happy birthday!", (string)line["GiftCardGreetingMessage"]);
                app.Do("tap CHECKOUT");
                Assert.Contains("$50 Gift Card | [-] | 1 | [+] | $50.00", app.Screen);
            }
        }

        [Fact]
        public void F1_AddFamilyMemberWhileBooking()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap menu", "select Booking", "tap Packages", "tap Class Passes", "select Yoga 10-Class Pass", "tap Next", "tap GO TO NEXT",
                    "tap ADD FAMILY MEMBER", "type firstName Lily", "type lastName Doe", "pick relationship Daughter", "pick gender Female",
                    "pick dobDate 2016-04-02", "type email lily@example.com", "tap SAVE");
                // Saving the new family member mid-booking returns to the package person list with
                // that member listed.
                Assert.Contains("Member saved successfully.", app.Screen);
                Assert.Contains("== PackagePersonListPage", app.Screen);
                Assert.Contains("- Lily Doe", app.Screen);
                var lily = app.Portal.Customer(1001).Family.Single(f => f.FirstName == "Lily");
                // The date picked as 2016-04-02 is stored on the member in the same ISO form.
                Assert.Equal("2016-04-02", lily.Dob);
                // The Daughter relationship is stored as relation id 3.
                Assert.Equal(3, lily.RelationId);
                Assert.Equal("lily@example.com", lily.Email);
                app.Do("wait 0.1", "select Lily Doe", "tap REVIEW", "tap Add to Cart");
                // The package line's MemberId is the portal id given to the newly saved member.
                Assert.Equal(lily.Id, (int)Assert.Single(Cart(app))["MemberId"]);
            }
        }

        [Fact]
        public void AddFamilyMember_EditsAMemberWithNoEmailWhileBooking()
        {
            using (var app = new AppSession())
            {
                // Blanks the first family member's e-mail, which makes ADD PERSON open that record
                // to be completed.
                app.Portal.Customer(1001).Family[0].Email = "";
                app.SignIn();
                // Finds the next Wednesday strictly after today. From a Wednesday it lands seven
                // days on, and from a Thursday six.
                var day = app.Phone.Now.Date.AddDays(1);
                while (day.DayOfWeek != System.DayOfWeek.Wednesday)
                    day = day.AddDays(1);
                app.Do("tap menu", "select Booking", "tap Appointments", "select Massage", "tap BOOK in Couples Massage", "tap PROCEED",
                    "select Maria Lopez", "pick maxallowedList 1", "tap NEXT");
                // If that Wednesday falls in the next month, the calendar pages forward once. It
                // is at most seven days ahead, so one page always suffices.
                if (day.Month != app.Phone.Now.Month)
                    app.Do("pick calendar >");
                app.Do("pick calendar " + day.ToString("yyyy-MM-dd"));
                // Takes the first bracketed time on screen, such as "[10:00 AM]". Groups[1] is the
                // time without its brackets, which is then tapped.
                var slot = System.Text.RegularExpressions.Regex.Match(app.Screen, @"\[(\d\d:\d\d [AP]M)\]").Groups[1].Value;
                app.Do("tap " + slot, "tap PROCEED", "tap PROCEED", "pick familymember John Doe", "tap ADD PERSON");
                // John has no e-mail: his record opens to be completed.
                Assert.Contains("== AddFamilyMember", app.Screen);
                Assert.Contains("firstName: «John»", app.Screen);
                // The form shows the birth date as month/day/year, 02/03/1986, while the portal
                // keeps 1986-02-03, as checked below.
                Assert.Contains("dob: «02/03/1986»", app.Screen);
                app.Do("type email john@example.org", "tap SAVE");
                Assert.Contains("Member saved successfully.", app.Screen);
                Assert.Contains("== AppointmentPersonListPage", app.Screen);
                var family = app.Portal.Customer(1001).Family;
                // There are still two family members, so the save updated member 2001 rather than
                // adding one.
                Assert.Equal(2, family.Count);
                Assert.Equal("john@example.org", family.Single(f => f.Id == 2001).Email);
                Assert.Equal("1986-02-03", family.Single(f => f.Id == 2001).Dob);
            }
        }

        [Fact]
        public void AddFamilyMember_RequiresNameRelationshipAndValidEmail()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap menu", "select Booking", "tap Memberships", "tap Individual", "select Gold Membership", "select Downtown Studio",
                    "tap ADD FAMILY MEMBER", "tap SAVE");
                // An empty form reports every missing required field at once.
                Assert.Contains("First name is required.", app.Screen);
                Assert.Contains("Please select relationship.", app.Screen);
                Assert.Contains("Email is required.", app.Screen);
                app.Do("type firstName Lily", "pick relationship Daughter", "type email lily@", "tap SAVE");
                // A malformed address keeps the form open, and the family count stays at two.
                Assert.Contains("Enter valid email.", app.Screen);
                Assert.Contains("== AddFamilyMember", app.Screen);
                Assert.Equal(2, app.Portal.Customer(1001).Family.Count);
            }
        }

        [Fact]
        public void Membership_MemberChoiceRules()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                // An individual plan needs one person ticked.
                app.Do("tap menu", "select Booking", "tap Memberships", "tap Individual", "select Gold Membership", "select Downtown Studio", "tap ADD TO CART");
                // Adding with nobody ticked is refused before anything reaches the cart.
                Assert.Contains("Select at least one member", app.Screen);
                // The same person twice is refused by the portal.
                app.Do("answer OK", "select Self", "tap ADD TO CART", "tap CONTINUE SHOPPING", "tap Memberships", "tap Individual",
                    "select Gold Membership", "select Downtown Studio", "select Self", "tap ADD TO CART");
                // The second identical add is refused by the portal, and the cart keeps a single
                // line.
                Assert.Contains("Same record already there in cart for same membership.", app.Screen);
                Assert.Single(Cart(app));
            }
            // A fresh session gives an empty cart for the family-plan rule.
            using (var app = new AppSession())
            {
                app.SignIn();
                // A family plan counts Self among its members.
                app.Do("tap menu", "select Booking", "tap Memberships", "tap Family", "select Family Wellness Plan", "select Downtown Studio",
                    "tap addBtn in John Doe", "tap addBtn in Emma Doe", "tap ADD TO CART");
                // Self plus two ticked members makes three against the plan's two, so nothing is
                // added.
                Assert.Contains("You can include only 2 members in this membership .", app.Screen);
                Assert.Empty(Cart(app));
            }
        }

        [Fact]
        public void Membership_GroupPlanWithMembersGoesToCustomerList()
        {
            using (var app = new AppSession())
            {
                // Giving the corporate plan a member count makes Next open the customer list
                // instead of the confirmation seen in M3.
                app.Portal.Membership(703).NoOfMembers = 3;
                app.SignIn();
                app.Do("tap menu", "select Booking", "tap Memberships", "tap Family", "select Corporate Wellness", "tap Next");
                Assert.Contains("== MembershipCustomerListPage", app.Screen);
                Assert.Contains("You can include 3 member(s) along with Self\\Primary", app.Screen);
                app.Do("tap ADD TO CART");
                Assert.Contains("Your Membership has been added to cart successfully!", app.Screen);
                // The added line still carries MemberId 0.
                Assert.Equal(0, (int)Assert.Single(Cart(app))["MemberId"]);
            }
        }

        [Fact]
        public void Product_OptionAndStockChecks()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                // Add To Cart with no quantity is refused first.
                app.Do("tap menu", "select Booking", "tap Products", "tap Body Care", "select Lavender Massage Oil", "tap Add To Cart");
                Assert.Contains("Please enter quantity.", app.Screen);
                app.Do("wait 0.1", "tap +");
                // Then + with no size picked asks for the size.
                Assert.Contains("Please select Size.", app.Screen);
                // Another size starts again from no quantity.
                app.Do("wait 0.1", "tap 100 ml", "tap +", "tap 250 ml", "tap Add To Cart");
                Assert.Contains("Please enter quantity.", app.Screen);
                // 250 ml has none left.
                app.Do("wait 0.1", "tap +");
                // A + on the 250 ml size, which has none left, raises the stock alert.
                Assert.Contains("Product out of Stock.", app.Screen);
                app.Do("wait 0.1");
                Assert.Contains("Out of stock", app.Screen);
                // Once the alert has gone, the page shows Out of stock and no add button.
                Assert.DoesNotContain("Add To Cart", app.Screen);
                Assert.Empty(Cart(app));
            }
            // A second session starts again from the original stock.
            using (var app = new AppSession())
            {
                // A product that keeps no stock has no limit; a refused save can be tried again.
                app.Portal.Product(303).ManageInventory = 0;
                app.SignIn();
                app.Do("tap menu", "select Booking", "tap Products", "tap Body Care", "select Soy Gift Candle", "tap +", "tap +");
                // With ManageInventory at 0, two + taps bring no available-quantity message.
                Assert.DoesNotContain("available quantity", app.Screen);
                // The first add comes back with an "Unknown apiKey" message. After OK, the same
                // add succeeds and keeps the quantity of 2.
                Assert.Contains("Unknown apiKey", app.Refused("tap Add To Cart"));
                app.Do("tap OK", "tap Add To Cart");
                Assert.Contains("Your Product has been added to cart successfully!", app.Screen);
                Assert.Equal(2, (int)Assert.Single(Cart(app))["Quantity"]);
            }
        }

        [Fact]
        public void Package_IncludedProductOutOfStock()
        {
            using (var app = new AppSession())
            {
                // Empties every inventory row of product 301, the product this package includes.
                app.Portal.Product(301).Inventory.ForEach(i => i.Quantity = 0);
                app.SignIn();
                app.Do("tap menu", "select Booking", "tap Packages", "tap Gift Sets", "select Spa Starter Kit", "select Downtown Studio", "tap GO TO NEXT");
                // The stock refusal appears both at GO TO NEXT and on choosing a payment option,
                // and the user stays on the options page each time.
                Assert.Contains("No stock avialable for included product(s).", app.Screen);
                Assert.Contains("== PackagePaymentOptionListPage", app.Screen);
                app.Do("select Pay in full");
                Assert.Contains("No stock avialable for included product(s).", app.Screen);
                Assert.Contains("== PackagePaymentOptionListPage", app.Screen);
                Assert.Empty(Cart(app));
            }
        }
    }
}
