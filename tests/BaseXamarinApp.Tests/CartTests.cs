/*
 * These xUnit tests check the cart, its codes and credit, and checkout by driving an AppSession
 * with text commands such as "tap", "type" and "select", then reading its rendered screen text and
 * the portal's data. Each test opens its own session in a using block and signs in before doing
 * anything else. Cart lines come either from the BuyOil and BuyGiftCard scripts or from AddToCart,
 * which posts the portal's own request instead of using the phone. To make a call fail, a test
 * points AppConfigs.AppUrl at an unreachable local port, checks the error message, then restores
 * app.Url and tries again.
 */
using System.Linq;
using System.Net.Http;
using System.Text;
using StandInPortal.Data;
using StandInPortal.Portal;
using Xunit;

namespace BaseXamarinApp.Tests
{
    /// <summary>
    /// K1-K15: the cart, its codes and credit, and checkout (pay later, free, by card, outstanding
    /// invoices).
    /// </summary>
    public class CartTests
    {
        /// <summary>
        /// Customer id used for every data lookup below; the JSON in AddToCart spells "1001" on its
        /// own, so both must change together.
        /// </summary>
        const int Jane = 1001;

        /// <summary>Lavender Massage Oil, 100 ml, one: $18 and $9.95 shipping with $0.80 tax.</summary>
        static readonly string[] BuyOil =
        {
            "tap GO TO BOOKING", "tap Products", "select Body Care", "select Lavender", "tap 100 ml", "tap +",
            "tap Add To Cart", "tap CHECKOUT",
        };

        /// <summary>The $25 gift card for John: nothing shipped, nothing to pay later.</summary>
        static readonly string[] BuyGiftCard =
        {
            "tap GO TO BOOKING", "tap Gift Cards", "select $25 Gift", "type toText John Doe",
            "type toEmail john@example.com", "type greetingMsg Happy birthday", "tap Add to Cart", "tap CHECKOUT",
        };

        /// <summary>
        /// Reads the portal's data directly, not through the app; First throws if no customer has
        /// this id.
        /// </summary>
        static Customer Customer(AppSession app) => app.Portal.Data.Customers.First(c => c.Id == Jane);

        /// <summary>
        /// Puts a line in Jane's cart with the portal's own request, as another device would.
        /// </summary>
        static void AddToCart(AppSession app, string fields)
        {
            // The caller's fields are joined after Quantity, so they must be JSON members with no
            // leading comma. Quantity is always 1. Last takes the most recently added key and
            // throws on an empty list, which is why every test signs in before calling this.
            var json = "{\"requestType\":\"savetoCart\",\"apiUsername\":\"jane@example.com\",\"apiKey\":\"" + Customer(app).ApiKeys.Last()
                + "\",\"customerId\":\"1001\",\"providerId\":\"2129\",\"Quantity\":1," + fields + "}";
            // The Result calls block until the reply arrives, and asserting "Cart added" makes a
            // refused line fail the test here rather than at a later screen check.
            using (var client = new HttpClient())
                Assert.Contains("Cart added", client.PostAsync(app.Url + "/api/mobile", new StringContent(json, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// From the dashboard, the cart icon of the booking page.
        /// </summary>
        static void OpenCart(AppSession app)
        {
            // The first tap leaves the dashboard, the second taps the cart icon; the assertion
            // stops the test early if the cart page did not open.
            app.Do("tap GO TO BOOKING", "tap TapGestureRecognizer_Tapped");
            Assert.Contains("== CartPage", app.Screen);
        }

        /// <summary>
        /// The newest order in the portal's list; Last throws if no order was placed.
        /// </summary>
        static Order LastOrder(AppSession app) => app.Portal.Data.Orders.Last();

        [Fact]
        public void K1_ReviewTheCart()
        {
            // Disposing the session at the end of the using block ends it, so no cart or order
            // state carries into the next test.
            using (var app = new AppSession())
            {
                app.SignIn();
                AddToCart(app, "\"ItemType\":\"appointments\",\"ItemId\":101,\"LocationId\":1");
                AddToCart(app, "\"ItemType\":\"product\",\"ItemId\":301");
                AddToCart(app, "\"ItemType\":\"giftcard\",\"ItemId\":901");
                AddToCart(app, "\"ItemType\":\"product\",\"ItemId\":303");
                OpenCart(app);
                // $90 + $18 + $25 + $22, less the Gold membership's 10% on the massage, plus the
                // shipping of the oil (the candle is picked up) and its tax.
                Assert.Contains("Swedish Massage", app.Screen);
                Assert.Contains("Lavender Massage Oil", app.Screen);
                Assert.Contains("$25 Gift Card", app.Screen);
                // 90 + 18 + 25 + 22 = 155, the four lines before any discount.
                Assert.Contains("Subtotal\n$155.00", app.Screen);
                Assert.Contains("Discount:   $9.00", app.Screen);
                Assert.Contains("Shipping\n$9.95", app.Screen);
                Assert.Contains("Tax\n$0.80", app.Screen);
                // 155 − 9 + 9.95 + 0.80 = 156.75.
                Assert.Contains("Total\n$156.75", app.Screen);
                // Totals is fed the portal's own stored cart, with no code applied, so the
                // server-side sum must match what the phone shows.
                Assert.Equal(156.75, CartPricing.Totals(app.Portal, app.Portal.Cart(Jane), null).Total);
            }
        }

        [Fact]
        public void K2_ChangeAQuantityOrRemoveALine()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                AddToCart(app, "\"ItemType\":\"appointments\",\"ItemId\":101,\"LocationId\":1");
                app.Do(BuyOil);
                // "#2" picks the second control with that label: the massage is the first line and
                // the oil the second.
                app.Do("tap +#2");
                // Two oils at $18 each give $36.00 on the line.
                Assert.Contains("Lavender Massage Oil | [-] | 2 | [+] | $36.00", app.Screen);
                Assert.Contains("Total\n$133.15", app.Screen);
                // The stored cart line's Quantity follows the phone's taps, so the change reached
                // the portal and is not only on screen.
                Assert.Equal(2, (int)app.Portal.Cart(Jane).Last().Model["Quantity"]);

                app.Do("tap -#2");
                // With one oil again: 90 + 18 − 9 + 9.95 + 0.80 = 109.75.
                Assert.Contains("Total\n$109.75", app.Screen);
                Assert.Equal(1, (int)app.Portal.Cart(Jane).Last().Model["Quantity"]);

                app.Do("tap Remove#2");
                // Removing a line asks for confirmation first, and only the OK on the next line
                // deletes it.
                Assert.Contains("Are you sure do you want delete the item.", app.Screen);
                app.Do("tap OK");
                // The massage is left, with no shipping.
                Assert.Contains("Shipping\n$0.00", app.Screen);
                // 90 less the 10% membership discount of 9 is 81.
                Assert.Contains("Total\n$81.00", app.Screen);
                Assert.Equal(81, CartPricing.Totals(app.Portal, app.Portal.Cart(Jane), null).Total);
                // The phone loses the portal: totals that can't be loaded say so.
                AppConfigs.AppUrl = "http://127.0.0.1:1";
                // With the oil gone, the only "+" left belongs to the massage line.
                app.Do("tap +");
                Assert.Contains("Error while loading the cart totals. Please try again.", app.Screen);
            }
        }

        [Fact]
        public void K3_PromoCode()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do(BuyOil);
                // The phone loses the portal: a code that can't be checked says so.
                AppConfigs.AppUrl = "http://127.0.0.1:1";
                // The code is checked by the portal, so with no reachable portal the apply step
                // reports an error instead of changing the total.
                app.Do("tap PROMO CODE", "type entryCode SAVE5", "tap APPLY");
                Assert.Contains("Error while applying the code. Please try again.", app.Screen);
                AppConfigs.AppUrl = app.Url;
                // The popup is opened again to retry with the portal reachable.
                app.Do("wait 0.1", "tap PROMO CODE");
                Assert.Contains("Promotional Code", app.Screen);
                app.Do("type entryCode SAVE5", "tap APPLY");
                Assert.Contains("Promotion \"SAVE5\" applied for \"Lavender Massage Oil\". Amount Deducted - $5.00", app.Screen);
                // The oil alone costs 18 + 9.95 + 0.80 = 28.75, and SAVE5 takes 5 off, leaving
                // 23.75.
                Assert.Contains("Total\n$23.75", app.Screen);
                // Opening a policy page and going back reloads the cart, so an unchanged total
                // shows the code is kept across the reload.
                app.Do("tap Shipping Policy", "back");
                Assert.Contains("Total\n$23.75", app.Screen);

                // A shipped item goes through two PROCEED steps before PAY; the gift-card tests go
                // through one.
                app.Do("tap CHECKOUT", "tap PROCEED", "tap PROCEED", "tap PAY", "tap CONFIRM & PAY");
                Assert.Contains("Your payment was successful", app.Screen);
                Assert.Equal("SAVE5", LastOrder(app).CouponCode);
                Assert.Equal(23.75, LastOrder(app).Total);
                // A successful payment empties the customer's cart on the portal.
                Assert.Empty(app.Portal.Cart(Jane));
            }
        }

        [Fact]
        public void K4_DealSiteCode()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                // Service 302 is the Blowout named on screen.
                AddToCart(app, "\"ItemType\":\"appointments\",\"ItemId\":302,\"LocationId\":1");
                OpenCart(app);
                Assert.Contains("Blowout", app.Screen);
                // Credit applied and taken off again leaves the code's button.
                app.Do("tap APPLY IN-STORE CREDIT", "tap Remove#2", "wait 0.1", "tap GROUPON CODE");
                Assert.Contains("Groupon Code", app.Screen);
                app.Do("type entryCode GRPN-3582-1177", "tap APPLY");
                Assert.Contains("Groupon code GRPN-3582-1177 applied successfully.", app.Screen);
                // The deal-site code covers the Blowout's whole price.
                Assert.Contains("Total\n$0.00", app.Screen);
                // The cart refreshed keeps the code off its total.
                app.Do("tap Shipping Policy", "back");
                Assert.Contains("Total\n$0.00", app.Screen);

                // With nothing left to pay, the test confirms with CONFIRM BOOKING and an OK on
                // the dialog instead of going through card payment.
                app.Do("tap CONFIRM BOOKING");
                Assert.Contains("Confirm checkout.", app.Screen);
                app.Do("tap OK");
                Assert.Contains("Your transaction id is", app.Screen);
                // Using the code marks it as used in the portal's coupon list.
                Assert.True(app.Portal.Data.Coupons.First(c => c.Code == "GRPN-3582-1177").Used);
                // The booked appointment carries the invoice of the order just placed.
                Assert.Contains(app.Portal.Data.Appointments, a => a.CustomerId == Jane && a.ServiceId == 302 && a.InvoiceId == LastOrder(app).InvoiceId);
                Assert.Empty(app.Portal.Cart(Jane));
            }
        }

        [Fact]
        public void K4_DealSiteServiceWithAProductAddOn()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                // The oil sold with the Blowout is listed in the Products group, after it.
                app.Portal.Service(302).AddOns.Add(new AddOn { Id = 503, Type = "product", ItemId = 301, Name = "Lavender Massage Oil to take home", Price = 15 });
                AddToCart(app, "\"ItemType\":\"appointments\",\"ItemId\":302,\"LocationId\":1");
                // Index 0 is the Blowout line added just before, so the oil is attached to it
                // through ParentCartId and refers to add-on 503 from above.
                AddToCart(app, "\"ItemType\":\"product\",\"ItemId\":301,\"IsAddOn\":true,\"addonId\":503,\"ParentCartId\":\"" + app.Portal.Cart(Jane)[0].Id + "\"");
                OpenCart(app);
                app.Do("tap GROUPON CODE", "type entryCode GRPN-3582-1177", "tap APPLY");
                // The code zeroes the Blowout only; the add-on is still charged: 15 + 9.95 + 0.80
                // = 25.75.
                Assert.Contains("Total\n$25.75", app.Screen);
                app.Do("tap CHECKOUT", "tap PROCEED", "tap PROCEED", "tap PAY", "tap CONFIRM & PAY");
                Assert.Contains("Your payment was successful", app.Screen);
                Assert.Equal(25.75, LastOrder(app).Total);
            }
        }

        /// <summary>
        /// Business 2669 locks no code for a deal-site item: the code taken off with the promotion
        /// can be entered again.
        /// </summary>
        [Fact]
        public void K4_DealSiteCodeRemovedAndEnteredAgain()
        {
            using (var app = new AppSession())
            {
                // The provider id is set before Restart so the app starts up under business 2669.
                app.Phone.App.Properties["ProviderId"] = "2669";
                app.Restart();
                app.SignIn();
                AddToCart(app, "\"ItemType\":\"appointments\",\"ItemId\":302,\"LocationId\":1");
                // This business asks for a state and a location before the cart opens.
                app.Do("select Illinois", "select Downtown Studio");
                OpenCart(app);
                // After SAVE5 and then the deal-site code, Remove#2 takes off a code, and the next
                // assertion expects the coupon-removed message.
                app.Do("tap PROMO CODE", "type entryCode SAVE5", "tap APPLY", "tap GROUPON CODE", "type entryCode GRPN-3582-1177", "tap APPLY", "wait 0.1", "tap Remove#2");
                Assert.Contains("Coupon code has been removed.", app.Screen);
                app.Do("wait 0.1", "tap GROUPON CODE", "type entryCode GRPN-3582-1177", "tap APPLY");
                // Entering the same code again is accepted, and it covers the whole Blowout again.
                Assert.Contains("Total\n$0.00", app.Screen);
            }
        }

        [Fact]
        public void K5_GiftCard()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do(BuyOil);
                // The "+" makes two oils, which cost 52.15 with shipping and tax (seen after
                // removal below); the gift card takes 50 off, leaving 2.15.
                app.Do("tap +", "tap GIFT CARD", "type entryCode GC-2024-5000", "tap APPLY");
                Assert.Contains("Gift card code \"GC-2024-5000\" applied successfully. Amount Deducted - $50.00", app.Screen);
                Assert.Contains("Total\n$2.15", app.Screen);
                app.Do("tap Remove#2");
                Assert.Contains("Total\n$52.15", app.Screen);

                // The card is applied again so it can be tested against a refused code next.
                app.Do("wait 0.1", "tap GIFT CARD", "type entryCode GC-2024-5000", "tap APPLY");
                // A code refused after the card takes the card off once.
                app.Do("tap PROMO CODE", "type entryCode WELCOME10", "tap APPLY", "wait 0.1");
                Assert.Contains("Total\n$2.15", app.Screen);
                // The cart refreshed keeps the card off its total.
                app.Do("tap Shipping Policy", "back");
                Assert.Contains("Total\n$2.15", app.Screen);
                // The confirm page must show the same reduced total as the cart.
                app.Do("tap CHECKOUT", "tap PROCEED", "tap PROCEED", "tap PAY");
                Assert.Contains("Total:\n$2.15", app.Screen);
                app.Do("tap CONFIRM & PAY");
                Assert.Contains("Your payment was successful", app.Screen);
                Assert.Equal("GC-2024-5000", LastOrder(app).CouponCode);
                Assert.Equal(2.15, LastOrder(app).Total);
                // The 50 taken from the card leaves it with a balance of 0.
                Assert.Equal(0, app.Portal.Data.Coupons.First(c => c.Code == "GC-2024-5000").Balance);
                Assert.Empty(app.Portal.Cart(Jane));
            }
        }

        [Fact]
        public void K6_ReferralCode()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do(BuyGiftCard);
                // The gift card costs 25 and the referral code takes 15 off, leaving 10.
                app.Do("tap REFERRAL CODE", "type entryCode FRIEND-ALEX", "tap APPLY");
                Assert.Contains("Referral code \"FRIEND-ALEX\" applied successfully. Amount Deducted - $15.00", app.Screen);
                Assert.Contains("Total\n$10.00", app.Screen);
                app.Do("tap Remove#2");
                Assert.Contains("Referral code has been removed.", app.Screen);
                Assert.Contains("Total\n$25.00", app.Screen);

                // After reapplying the code, the reload through the policy page must keep it.
                app.Do("wait 0.1", "tap REFERRAL CODE", "type entryCode FRIEND-ALEX", "tap APPLY");
                app.Do("tap Shipping Policy", "back");
                Assert.Contains("Total\n$10.00", app.Screen);
                // A gift card ships nothing, so there is only one PROCEED before PAY.
                app.Do("tap CHECKOUT", "tap PROCEED", "tap PAY", "tap CONFIRM & PAY");
                Assert.Contains("Your payment was successful", app.Screen);
                Assert.Equal("FRIEND-ALEX", LastOrder(app).CouponCode);
                Assert.Equal(10, LastOrder(app).Total);
            }
        }

        [Fact]
        public void K7_InStoreCredit()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do(BuyOil);
                // Jane starts with 20 in in-store credit.
                Assert.Contains("Available in-store credit in your account  $20.00", app.Screen);
                app.Do("tap APPLY IN-STORE CREDIT");
                // 28.75 − 20 = 8.75 left to pay, and the credit is used up.
                Assert.Contains("In-store credit of $20 applied. Remaining in-store credit $0.00.Remaining balance $8.75", app.Screen);
                Assert.Contains("Total\n$8.75", app.Screen);

                // The portal takes the rest of the order from the credit.
                app.Do("tap CHECKOUT", "tap PROCEED", "tap PROCEED", "tap PAY");
                Assert.Contains("Total:\n$8.75", app.Screen);
                app.Do("tap CONFIRM & PAY");
                var invoice = Customer(app).Invoices.First(i => i.Id == LastOrder(app).InvoiceId);
                // The tuple checks both of the invoice's amounts in one assertion: 8.75 paid by
                // card and 20 paid from credit.
                Assert.Equal((8.75, 20.0), (invoice.Amount, invoice.InstoreCredit));
                Assert.Equal(0, Customer(app).InstoreCredit);
            }
        }

        [Fact]
        public void K7_RemovingTheCredit_KeepsTheGiftCard()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do(BuyOil);
                // The third Remove belongs to the credit, after the oil line and the gift card.
                app.Do("tap +", "tap GIFT CARD", "type entryCode GC-2024-5000", "tap APPLY", "tap APPLY IN-STORE CREDIT", "tap Remove#3");
                Assert.Contains("Instore amount has been removed.", app.Screen);
                // Only the credit comes off, so the gift card still brings the total down to 2.15.
                Assert.Contains("Total\n$2.15", app.Screen);
            }
        }

        [Fact]
        public void K8_ReadThePolicies()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do(BuyOil);
                app.Do("tap Cancellation & Returns");
                // The two store policies open their own pages, and the screen shows each page's
                // path.
                Assert.Contains("/policies/cancellation", app.Screen);
                app.Do("back", "tap Shipping Policy");
                Assert.Contains("/policies/shipping", app.Screen);
                app.Do("back", "tap Privacy Policy");
                // The privacy policy opens in a popup inside the app instead.
                Assert.Contains("-- popup TermsofServicePopup --", app.Screen);
                Assert.Contains("We never sell your data.", app.Screen);
            }
        }

        [Fact]
        public void K9_PayLater()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                AddToCart(app, "\"ItemType\":\"appointments\",\"ItemId\":101,\"LocationId\":1");
                OpenCart(app);
                // One massage at 90, less the 10% membership discount, is 81.
                Assert.Contains("Total\n$81.00", app.Screen);
                // The phone loses the portal, then the cart is emptied elsewhere: each order not
                // placed says so, and pay later can be tapped again.
                AppConfigs.AppUrl = "http://127.0.0.1:1";
                app.Do("tap PAY LATER");
                Assert.Contains("Your order could not be placed. Please try again.", app.Screen);
                AppConfigs.AppUrl = app.Url;
                // ToList copies the lines before Clear, so they can be put back afterwards.
                var lines = app.Portal.Data.Carts.ToList();
                app.Portal.Data.Carts.Clear();
                // With no cart lines on the portal, the order fails even though the phone still
                // shows them.
                app.Do("wait 0.1", "tap PAY LATER");
                Assert.Contains("Your order could not be placed. Please try again.", app.Screen);
                // Restoring the copied lines makes the third attempt succeed.
                app.Portal.Data.Carts.AddRange(lines);
                app.Do("wait 0.1", "tap PAY LATER");
                Assert.Contains("Your transaction id is", app.Screen);
                var invoice = Customer(app).Invoices.First(i => i.Id == LastOrder(app).InvoiceId);
                Assert.Contains(invoice.Number, app.Screen);
                // Pay later records an unpaid invoice for the full 81.
                Assert.Equal("Unpaid", invoice.Status);
                Assert.Equal(81, invoice.Amount);
                Assert.True(LastOrder(app).PayLater);
                Assert.Empty(app.Portal.Cart(Jane));
            }
        }

        [Fact]
        public void K10_ConfirmAFreeBooking()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                // A Swedish Massage from Jane's Massage 5-Pack (2 of 5 used).
                AddToCart(app, "\"ItemType\":\"appointments\",\"ItemId\":101,\"LocationId\":1,\"PackageEnrollmentId\":\"8101\",\"PackageItemId\":\"8111\"");
                OpenCart(app);
                // The package discount equals the massage's full 90, so nothing is left to pay.
                Assert.Contains("Discount:   $90.00", app.Screen);
                Assert.Contains("Total\n$0.00", app.Screen);
                app.Do("tap CONFIRM BOOKING");
                Assert.Contains("Confirm checkout.", app.Screen);
                // The phone loses the portal: the booking not placed says so.
                AppConfigs.AppUrl = "http://127.0.0.1:1";
                // The OK sends the booking, so with no reachable portal this step fails.
                app.Do("tap OK");
                Assert.Contains("Your order could not be placed. Please try again.", app.Screen);
                AppConfigs.AppUrl = app.Url;
                // The wait comes before the booking is confirmed again with the portal restored.
                app.Do("wait 0.1", "tap CONFIRM BOOKING", "tap OK");
                Assert.Contains("Your transaction id is", app.Screen);
                Assert.Contains(app.Portal.Data.Appointments, a => a.CustomerId == Jane && a.ServiceId == 101 && a.PackageEnrollmentId == 8101);
                // The package item's use count goes from 2 to 3.
                Assert.Equal(3, Customer(app).Packages.First(p => p.Id == 8101).Items[0].Used);
                Assert.Empty(app.Portal.Cart(Jane));
            }
        }

        [Fact]
        public void K11_ChooseAShippingAddress()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do(BuyOil);
                app.Do("tap CHECKOUT");
                Assert.Contains("SHIPPING ADDRESS", app.Screen);
                // Ticking chkaddShipping makes the new Office address the default for shipping.
                app.Do("tap ADD ADDRESS", "pick txtlocationName Office", "type search_bar 500 Elm Street, Madison, WI",
                    "type txtStreetAddress 500 Elm Street", "type txtCity Madison", "type txtState WI", "type txtZip 53703",
                    "type txtCountry USA", "tap chkaddShipping", "tap SAVE");
                Assert.Contains("Address Saved successfully.", app.Screen);
                app.Do("back");
                // "(o)" marks the saved Office address in the address list.
                Assert.Contains("(o)  | Office | Jane Doe | 500 Elm Street, Madison, WI 53703, USA", app.Screen);

                // Only the suite is typed, and the rest of the address is kept.
                app.Do("tap EditAddress", "type txtSuit Suite 4", "tap SAVE", "back");
                Assert.Contains("500 Elm Street, Suite 4, Madison, WI 53703, USA", app.Screen);
                var office = Customer(app).Addresses.Single(a => a.Type == "Office");
                Assert.Equal("Suite 4", office.Suite);
                Assert.True(office.DefaultShipping);

                // Picking the Home address for this order overrides the new default.
                app.Do("select 12 Oak Lane", "tap PROCEED", "tap PROCEED", "tap PAY");
                Assert.Contains("Shipping to:\nHome\n12 Oak Lane, Springfield, IL 62704, USA", app.Screen);
            }
        }

        [Fact]
        public void K12_ChooseABillingAddress()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do(BuyGiftCard);
                app.Do("tap CHECKOUT");
                Assert.Contains("BILLING ADDRESS", app.Screen);
                // chkaddBilling marks the new Business address for billing.
                app.Do("tap ADD BILLING ADDRESS", "pick txtlocationName Business", "type search_bar 77 Lake Road, Madison, WI",
                    "type txtStreetAddress 77 Lake Road", "type txtCity Madison", "type txtState WI", "type txtZip 53704",
                    "type txtCountry USA", "tap chkaddBilling", "tap SAVE", "back");
                Assert.Contains("(o)  | Business | 77 Lake Road, Madison, WI 53704, USA", app.Screen);
                // Changing the zip alone is saved to the stored address, as the last assertion
                // checks.
                app.Do("tap EditAddress", "type txtZip 53705", "tap SAVE", "back");
                Assert.Contains("77 Lake Road, Madison, WI 53705, USA", app.Screen);

                // A gift card order reaches PAY after a single PROCEED.
                app.Do("select 12 Oak Lane", "tap PROCEED", "tap PAY");
                Assert.Contains("Billing to:\nHome\n12 Oak Lane, Springfield, IL 62704, USA", app.Screen);
                app.Do("tap CONFIRM & PAY");
                Assert.Contains("Your payment was successful", app.Screen);
                Assert.Equal(3001, LastOrder(app).BillingAddressId);
                Assert.Equal("53705", Customer(app).Addresses.Single(a => a.Type == "Business").ZipCode);
            }
        }

        [Fact]
        public void K13_PayByCardAndPlaceTheOrder()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do(BuyGiftCard);
                app.Do("tap CHECKOUT", "tap PROCEED");
                Assert.Contains("Amount to pay\n$25.00", app.Screen);
                app.Do("tap PAY");
                // With no new card added, payment uses the card already on file, ending in 1111.
                Assert.Contains("VISA Card ending With 1111", app.Screen);
                Assert.Contains("Total:\n$25.00", app.Screen);
                app.Do("tap CONFIRM & PAY");
                var invoice = Customer(app).Invoices.First(i => i.Id == LastOrder(app).InvoiceId);
                // The success screen shows the invoice number recorded for the order.
                Assert.Contains("Your transaction id is\n  " + invoice.Number, app.Screen);
                Assert.Equal("Paid", invoice.Status);
                Assert.Equal(4001, LastOrder(app).CardId);
                // The gift card's recipient, not Jane, gets the code by email.
                Assert.Contains(Customer(app).EmailLog, m => m.To == "john@example.com" && m.Content.Contains("Gift card code"));
                Assert.Empty(app.Portal.Cart(Jane));

                // After checkout, CONTINUE SHOPPING leads back to the feature list.
                app.Do("tap CONTINUE SHOPPING");
                Assert.Contains("== FeatureListPage", app.Screen);
            }
        }

        [Fact]
        public void K14_SaveANewCardWhilePaying()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do(BuyGiftCard);
                app.Do("tap CHECKOUT", "tap PROCEED", "tap ADD NEW CARD");
                // The card-holder name is filled in with the customer's name.
                Assert.Contains("txtCardName: «Jane Doe»", app.Screen);
                // addBtnSaveCard asks for the card to be kept on the account.
                app.Do("type txtCardNo 4242 4242 4242 4242", "type MM/YY 12/29", "type CVV 123", "tap addBtnSaveCard", "tap SAVE CARD");
                // The saved card shows its last four digits and the expiry with the full year.
                Assert.Contains("XXXX XXXX XXXX 4242 | Exp: Expires 12/2029", app.Screen);
                // Single throws unless exactly one saved card ends in 4242.
                var card = Customer(app).Cards.Single(c => c.Last4 == "4242");

                app.Do("tap addBtn", "tap PAY");
                Assert.Contains("VISA Card ending With 4242", app.Screen);
                app.Do("tap CONFIRM & PAY");
                Assert.Contains("Your payment was successful", app.Screen);
                // The order records the id of the card just saved.
                Assert.Equal(card.Id, LastOrder(app).CardId);
            }
        }

        [Fact]
        public void K14_ExpiryTypedWithADash()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do(BuyGiftCard);
                // A dash instead of a slash in the expiry is typed on purpose.
                app.Do("tap CHECKOUT", "tap PROCEED", "tap ADD NEW CARD", "type txtCardNo 4242 4242 4242 4242", "type MM/YY 12-29", "type CVV 123");
                Assert.DoesNotContain("crashed", app.Screen);
                // The dash is refused with a message instead of crashing the app.
                Assert.Contains("Invalid Expiration.", app.Screen);
            }
        }

        [Fact]
        public void K15_PayOutstandingInvoices()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap Outstanding Balance");
                Assert.Contains("INV-1048", app.Screen);
                app.Do("tap PAY AMOUNT");
                // The outstanding invoice asks for 65.50.
                Assert.Contains("Amount to pay\n$65.50", app.Screen);
                app.Do("tap PAY");
                Assert.Contains("Your invoice number details", app.Screen);
                Assert.Contains("INV-1048", app.Screen);
                // Paying from the outstanding balance marks that invoice Paid on the portal.
                Assert.Equal("Paid", Customer(app).Invoices.Single(i => i.Number == "INV-1048").Status);
            }
        }

        /// <summary>
        /// A refused code leaves the total as it was and says why: the portal's message for a
        /// promotion, the cart's own words for a gift card or a referral code.
        /// </summary>
        [Theory]
        [InlineData("PROMO CODE", "WELCOME10", "Promotion WELCOME10 does not apply to the items in your cart.")]
        [InlineData("GIFT CARD", "GC-2024-0000", "Invalid Giftcard applied..")]
        [InlineData("REFERRAL CODE", "FRIEND-JANE", "Invalid Referralcode applied..")]
        public void Codes_RefusedCodeKeepsTheTotal(string button, string code, string message)
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do(BuyOil);
                // The same script is run for each kind of code; only the button, the code and the
                // expected message change.
                app.Do("tap " + button, "type entryCode " + code, "tap APPLY");
                // The refusal shows in an alert popup, and the message's first line is matched
                // exactly.
                Assert.Contains("-- popup AlertPopup --\n  " + message, app.Screen);
                // 28.75 is the oil's total before any code, so the refused code removed nothing.
                Assert.Contains("Total\n$28.75", app.Screen);
            }
        }

        [Fact]
        public void Codes_ClosedPopupKeepsTheTotal()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do(BuyOil);
                // The promo popup is closed without applying a code, then the test goes straight
                // to the confirm page.
                app.Do("tap PROMO CODE", "tap ClosesButton_Clicked", "tap CHECKOUT", "tap PROCEED", "tap PROCEED", "tap PAY");
                Assert.Contains("Total:\n$28.75", app.Screen);
            }
        }

        [Fact]
        public void Card_NewCardChecks()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do(BuyGiftCard);
                app.Do("tap CHECKOUT", "tap PROCEED", "tap ADD NEW CARD", "tap PAY");
                // Each missing field raises its own alert, checked in order: card number, then
                // expiration, then CVV.
                Assert.Contains("!! alert: Warning: Enter Card Number", app.Screen);
                app.Do("answer OK", "type txtCardNo 4242 4242 4242 4242", "tap PAY");
                Assert.Contains("!! alert: Warning: Enter Expiration", app.Screen);
                app.Do("answer OK", "type MM/YY 12/29", "tap PAY");
                Assert.Contains("!! alert: Warning: Enter CVV", app.Screen);
                // The alerts stop payment before the confirm page is ever reached.
                Assert.DoesNotContain("== ConfirmPage", app.Screen);
            }
        }

        [Fact]
        public void Card_RefusedCardKeepsTheCart()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do(BuyGiftCard);
                // Well formed for the app, but its check digit is wrong.
                app.Do("tap CHECKOUT", "tap PROCEED", "tap ADD NEW CARD", "type txtCardNo 4242 4242 4242 4241",
                    "type MM/YY 12/29", "type CVV 123", "tap PAY", "tap CONFIRM & PAY");
                // The portal's refusal shows as an error on the phone.
                Assert.Contains("Transaction was not completed because of the following error.", app.Screen);
                // No order is made for Jane, and her single gift-card line stays in the cart.
                Assert.DoesNotContain(app.Portal.Data.Orders, o => o.CustomerId == Jane);
                Assert.Single(app.Portal.Cart(Jane));
            }
        }
    }
}
