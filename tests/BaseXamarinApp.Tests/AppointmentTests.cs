/*
 * Each test drives one full run of the app through typed commands, then checks the screen text and
 * the portal's in-memory state: cart lines as JSON models, appointments, and the customer's
 * guests, forms and invoices. Every test opens its own AppSession in a using block, so the portal
 * data and the phone folder start fresh and are removed afterwards. OpenSwedish and SlotAndSelf
 * replay the shared booking navigation, Day picks a date for the 11 AM slot, and Lines filters
 * what was saved. Several tests change portal state partway through, through Refused or by adding
 * appointments, to force an error screen, then retry.
 */
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using StandInPortal.Portal;
using Xunit;

namespace BaseXamarinApp.Tests
{
    /// <summary>
    /// A1-A7, J26, J27: booking appointments into the cart, and rescheduling or cancelling a
    /// booked one.
    /// </summary>
    public class AppointmentTests
    {
        /// <summary>
        /// Id of the seeded customer that SignIn logs into and that Refused strips of keys; every
        /// cart, guest, form and invoice lookup here goes through it.
        /// </summary>
        const int Jane = 1001;

        /// <summary>
        /// Takes each of the customer's cart lines from the portal, reads its JSON Model and keeps
        /// those whose ItemType string equals itemType, such as "appointments" or "product". A line
        /// without ItemType casts to null and is dropped.
        /// </summary>
        static JObject[] Lines(AppSession app, string itemType) =>
            app.Portal.Cart(Jane).Select(l => l.Model).Where(m => (string)m["ItemType"] == itemType).ToArray();

        /// <summary>
        /// The first day from three days on, on one of the given week days, that no seeded booking or
        /// time off touches at 11 AM (Maria is off five days on).
        /// </summary>
        static DateTime Day(params DayOfWeek[] days)
        {
            // Starts three days out and steps one day at a time until the weekday is in the list
            // and the day is not exactly five days out. If today is Wednesday, +3 is Saturday and
            // +4 is Sunday, both rejected, and +5 is Monday but excluded, so +6, a Tuesday, is
            // returned. The list must hold at least one weekday or the loop does not end.
            var day = DateTime.Today.AddDays(3);
            while (!days.Contains(day.DayOfWeek) || day == DateTime.Today.AddDays(5))
                day = day.AddDays(1);
            return day;
        }

        /// <summary>
        /// Monday to Friday, used by most tests; the two form tests narrow the choice to Tuesday
        /// through Friday.
        /// </summary>
        static readonly DayOfWeek[] Weekdays = { DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday };

        /// <summary>
        /// The text the "pick calendar" and "pick appointmentDate" commands take, and the format
        /// the portal keeps in Appointment.Date, which the reschedule test compares against.
        /// </summary>
        static string Iso(DateTime day) => day.ToString("yyyy-MM-dd");

        /// <summary>
        /// The Slot text expected on a saved cart line: abbreviated month in invariant culture,
        /// two-digit day, four-digit year, then " 11:00 AM", because the tests book that hour. It
        /// differs from the "ddd, dd MMM yyyy" form the review page shows.
        /// </summary>
        static string CartSlot(DateTime day) => day.ToString("MMM dd yyyy", CultureInfo.InvariantCulture) + " 11:00 AM";

        /// <summary>Swedish Massage with Maria at the Downtown Studio, up to the add-on page.</summary>
        static void OpenSwedish(AppSession app)
        {
            // SignIn ends on the dashboard with the PIN set; the taps then pass through category,
            // service, location and provider and stop on the add-on page, so callers either select
            // add-ons or tap GO TO NEXT.
            app.SignIn();
            app.Do("tap GO TO BOOKING", "tap Appointments", "tap Massage", "tap Swedish Massage", "select Downtown Studio", "select Maria Lopez");
        }

        /// <summary>From the slot page: the day, 11 AM, the review and the person page (for Jane).</summary>
        static void SlotAndSelf(AppSession app, DateTime day)
        {
            // The three PROCEED taps go from the slot page to the review, then to the person page,
            // and then confirm the customer as the person booked. What follows depends on the
            // service: a package offer, a payment option, forms, or the added-to-cart message.
            app.Do("pick calendar " + Iso(day), "tap 11:00 AM", "tap PROCEED", "tap PROCEED", "tap PROCEED");
        }

        [Fact]
        public void A1_BookAnAppointmentSlot()
        {
            using (var app = new AppSession())
            {
                var day = Day(Weekdays);
                OpenSwedish(app);
                app.Do("tap GO TO NEXT", "pick calendar " + Iso(day), "tap 11:00 AM", "tap PROCEED");
                Assert.Contains("== AppointmentReviewPage", app.Screen);
                Assert.Contains("Maria Lopez", app.Screen);
                Assert.Contains(day.ToString("ddd, dd MMM yyyy", CultureInfo.InvariantCulture) + " 11:00 AM", app.Screen);
                app.Do("tap PROCEED", "tap PROCEED");
                Assert.Contains("Massage 5-Pack", app.Screen);
                app.Do("tap Don't Redeem");
                Assert.Contains("Your Appointment has been added to cart successfully!", app.Screen);
                var line = Lines(app, "appointments").Single();
                // MemberId 0 marks a booking for the customer themself; the form test filters its
                // records on the same value.
                Assert.Equal((101, "1", 1, 0, CartSlot(day)), ((int)line["ItemId"], (string)line["ResourceId"], (int)line["Quantity"], (int)line["MemberId"], (string)line["Slot"]));
                // Choosing "Don't Redeem" must leave the line without a package enrollment.
                Assert.True(string.IsNullOrEmpty((string)line["PackageEnrollmentId"]));
                // Recomputes the slots offered for service 101 on that day with the portal's own
                // planner. After the line is saved, 11 AM must no longer be offered, so the cart
                // line is expected to hold the slot.
                var offered = new SlotPlanner(app.Portal).Day(app.Portal.Service(101), 1, 1, day).Select(s => s.Start.TimeOfDay);
                Assert.DoesNotContain(TimeSpan.FromHours(11), offered);
                Assert.Contains("== CartPage", app.Do("tap CHECKOUT"));
            }
        }

        [Fact]
        public void A2_BuyAppointmentsWithoutASlot()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap GO TO BOOKING", "tap Appointments", "tap Facials", "tap Express Facial", "select Downtown Studio", "select Priya Nair");
                Assert.Contains("How many express facials would you like to buy?", app.Screen);
                // Buys three of a service sold without a slot; the quantity page appears instead
                // of a calendar.
                app.Do("type txtpurchasenumber 3", "tap PROCEED");
                Assert.Contains("Qty", app.Screen);
                Assert.Contains("Priya Nair", app.Screen);
                app.Do("tap PROCEED");
                // Refused clears the customer's API keys for this one command and then restores
                // them, so the next PROCEED after dismissing the error succeeds.
                Assert.Contains("Error while adding to cart...", app.Refused("tap PROCEED"));
                app.Do("tap OK", "tap PROCEED");
                Assert.Contains("has been added to cart", app.Screen);
                var line = Lines(app, "appointments").Single();
                // Quantity 3 and ResourceId "3" come from the count typed and the provider chosen;
                // Slot must stay empty because none was picked.
                Assert.Equal((202, 3, 40.0, "3"), ((int)line["ItemId"], (int)line["Quantity"], (double)line["Price"], (string)line["ResourceId"]));
                Assert.True(string.IsNullOrEmpty((string)line["Slot"]));
            }
        }

        [Fact]
        public void A3_AddOns()
        {
            using (var app = new AppSession())
            {
                var day = Day(Weekdays);
                OpenSwedish(app);
                app.Do("select Hot Stone Upgrade", "select Lavender Massage Oil");
                // The double space is part of the screen text being matched.
                Assert.Contains("Select Options/Quantity for  Lavender Massage Oil", app.Screen);
                app.Do("tap Select");
                Assert.Contains("Quantity: 1", app.Screen);
                app.Do("tap GO TO NEXT", "pick calendar " + Iso(day), "tap 11:00 AM", "tap PROCEED", "tap PROCEED");
                Assert.Contains("Error while adding to cart...", app.Refused("tap PROCEED"));
                app.Do("answer OK", "tap PROCEED");
                Assert.Contains("has been added to cart", app.Screen);
                // Each add-on is saved as its own cart line. A service add-on is an "appointments"
                // line with IsAddOn and addonId, a product add-on is a "product" line, and both
                // point back to the main booking through ParentCartId equal to its Id.
                var service = Lines(app, "appointments").Single(m => (int)m["ItemId"] == 101);
                var upgrade = Lines(app, "appointments").Single(m => (int)m["ItemId"] == 104);
                var oil = Lines(app, "product").Single();
                Assert.Equal((true, 501, 25.0), ((bool)upgrade["IsAddOn"], (int)upgrade["addonId"], (double)upgrade["Price"]));
                Assert.Equal((301, 1, true), ((int)oil["ItemId"], (int)oil["Quantity"], (bool)oil["IsAddOn"]));
                Assert.Equal((string)service["Id"], (string)upgrade["ParentCartId"]);
                Assert.Equal((string)service["Id"], (string)oil["ParentCartId"]);
            }
        }

        [Fact]
        public void A4_BookForAFamilyMemberWithAGuest()
        {
            using (var app = new AppSession())
            {
                var day = Day(Weekdays);
                app.SignIn();
                app.Do("tap GO TO BOOKING", "tap Appointments", "tap Massage", "tap Couples Massage", "tap PROCEED", "select Maria Lopez");
                // The service allows at most one additional person, and the following pick fills
                // that one place.
                Assert.Contains("(MAX ALLOWED: 1)", app.Screen);
                app.Do("pick maxallowedList 1", "tap NEXT", "pick calendar " + Iso(day), "tap 11:00 AM", "tap PROCEED", "tap PROCEED");
                // "Someone Else" books for a family member, and MemberId 2002 on the saved line is
                // expected to be that member rather than 0.
                app.Do("tap Someone Else", "select Emma Doe", "tap PROCEED");
                Assert.Contains("Please Provide Additional Person(s) Details.", app.Screen);
                app.Do("tap OK", "type guestfirstname Alex", "type guestlastname Stone",
                    "type guestemail alex.stone@example.com", "type guestdob 05/01/1990", "tap SAVE GUEST");
                Assert.Contains("Alex Stone(Guest)", app.Screen);
                app.Do("tap PROCEED");
                Assert.Contains("has been added to cart", app.Screen);
                var line = Lines(app, "appointments").Single();
                Assert.Equal((103, 2002, 1), ((int)line["ItemId"], (int)line["MemberId"], (int)line["AdditionalPersonmaxallow"]));
                var guest = (JObject)line["AdditionalAppointments"].Single();
                Assert.Equal("Alex", (string)guest["guestFirstName"]);
                // The guest entered on the form is stored among the customer's guests, and the
                // line refers to it by its id as a string.
                Assert.Contains(app.Portal.Customer(Jane).Guests, g => g.Id.ToString() == (string)guest["additionalGuestId"]);
            }
        }

        [Fact]
        public void A5_RedeemAPackage()
        {
            using (var app = new AppSession())
            {
                OpenSwedish(app);
                app.Do("tap GO TO NEXT");
                SlotAndSelf(app, Day(Weekdays));
                // Redeeming fills both package ids on the line from the customer's seeded
                // enrollment.
                app.Do("tap Redeem Now");
                Assert.Contains("has been added to cart", app.Screen);
                var line = Lines(app, "appointments").Single();
                Assert.Equal(("8101", "8111"), ((string)line["PackageEnrollmentId"], (string)line["PackageItemId"]));
            }
        }

        [Fact]
        public void A6_FullPaymentOrDeposit()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap GO TO BOOKING", "tap Appointments", "tap Massage", "tap Deep Tissue Massage", "tap PROCEED", "select James Carter");
                SlotAndSelf(app, Day(Weekdays));
                Assert.Contains("Pick Payment Option", app.Screen);
                // This service offers a deposit; choosing it saves the deposit amount as the
                // line's Price and sets initialDeposit.
                Assert.Contains("Initial Deposit | Price: | $40.00", app.Screen);
                app.Do("select Initial Deposit");
                Assert.Contains("has been added to cart", app.Screen);
                var line = Lines(app, "appointments").Single();
                Assert.Equal(("Initial Deposit", 40.0, true, "2"), ((string)line["PaymentOption"], (double)line["Price"], (bool)line["initialDeposit"], (string)line["ResourceId"]));
            }
        }

        [Fact]
        public void A7_FormsAndAgreements()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap GO TO BOOKING", "tap Appointments", "tap Massage", "tap Hot Stone Therapy", "select Downtown Studio", "select Priya Nair");
                SlotAndSelf(app, Day(DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday));
                Assert.Contains("Please complete the following form", app.Screen);
                Assert.Contains("Wellness Screening", app.Screen);
                app.Do("type answer No", "type signature Jane Doe", "tap Submit");
                Assert.Contains("Please complete the following agreement", app.Screen);
                // The first BACK leaves the agreement and shows the form as already filled. The
                // second BACK returns to a blank form, so the form has to be answered and signed
                // again before the agreement.
                app.Do("tap BACK");
                Assert.Contains("Your form has been filled.", app.Screen);
                app.Do("tap BACK");
                Assert.Contains("answer: «»", app.Screen);
                app.Do("type answer No", "type signature Jane Doe", "tap Submit", "tap agree", "type signature Jane Doe", "tap Submit");
                Assert.Contains("has been added to cart", app.Screen);
                Assert.Equal(104, (int)Lines(app, "appointments").Single()["ItemId"]);
                // Submitting the form twice can store the same form twice, so Distinct collapses
                // repeats and OrderBy fixes the order for the comparison. Only the customer's own
                // records (MemberId 0) with FormId 4 or more are counted.
                var filled = app.Portal.Customer(Jane).Forms.Where(f => f.MemberId == 0 && f.FormId >= 4).Select(f => f.FormId + " " + f.Status).Distinct().OrderBy(s => s);
                Assert.Equal(new[] { "4 Filled", "5 Signed" }, filled);
            }
        }

        [Fact]
        public void J26_RescheduleAnAppointment()
        {
            using (var app = new AppSession())
            {
                var day = Day(Weekdays);
                app.SignIn();
                app.Do("tap menu", "select My Account", "tap My Purchases", "pick \"Select Type\" Appointments", "tap ...", "tap Reschedule", "tap OK");
                Assert.Contains("== RescheduleAppointmentPage", app.Screen);
                app.Do("pick appointmentDate " + Iso(day), "tap 11:00 AM");
                // With the keys removed the reschedule call fails and the error is answered, after
                // which the same PROCEED succeeds.
                Assert.Contains("Unable to reschedule the appointment.", app.Refused("tap PROCEED"));
                app.Do("answer OK", "tap PROCEED");
                Assert.Contains("Purchased item has been rescheduled.", app.Screen);
                Assert.Contains("Swedish Massage - " + day.ToString("MMM dd, yyyy", CultureInfo.InvariantCulture) + " 11:00 AM", app.Screen);
                // Appointment 6001 is the seeded booking listed under My Purchases; rescheduling
                // must update that record in place to the new date, "11:00" and "booked".
                var booked = app.Portal.Data.Appointments.Single(a => a.Id == 6001);
                Assert.Equal((Iso(day), "11:00", "booked"), (booked.Date, booked.Time, booked.Status));
            }
        }

        [Fact]
        public void J27_CancelAnAppointment()
        {
            using (var app = new AppSession())
            {
                var soon = DateTime.Now.AddHours(3);
                // booked is the portal's own record, so setting Date and Time moves the booking
                // the app will list, and later asserts read its updated Status. With the booking
                // three hours ahead, the cancel screen is expected to quote a 45.00 penalty.
                var booked = app.Portal.Data.Appointments.Single(a => a.Id == 6001);
                booked.Date = Iso(soon);
                booked.Time = soon.ToString("HH:mm");
                app.SignIn();
                app.Do("tap menu", "select My Account", "tap My Purchases", "pick \"Select Type\" Appointments", "tap ...", "tap Cancel", "tap OK");
                Assert.Contains("Applicable cancellation penalty will be 45.00.", app.Screen);
                // The first Cancel on the penalty prompt must leave the booking "booked" and raise
                // no 45 invoice.
                app.Do("tap Cancel");
                Assert.Equal("booked", booked.Status);
                Assert.DoesNotContain(app.Portal.Customer(Jane).Invoices, i => i.Amount == 45);
                // Cancelling for real marks the booking "cancelled", drops it from the list and
                // adds an unpaid invoice for the penalty.
                app.Do("tap Cancel", "tap OK", "tap OK");
                Assert.Contains("Purchased item has been cancelled.", app.Screen);
                Assert.DoesNotContain("Swedish Massage", app.Screen);
                Assert.Equal("cancelled", booked.Status);
                Assert.Contains(app.Portal.Customer(Jane).Invoices, i => i.Amount == 45 && i.Status == "Unpaid");
            }
        }

        [Fact]
        public void NewBookingProcess_ReviewsAndSavesTheSlotOfTheChosenDayAndStylist()
        {
            using (var app = new AppSession())
            {
                var day = Day(Weekdays);
                app.SignIn();
                // No provider is chosen up front: a day is picked first, and the next page lists
                // slots across providers, so the provider comes from the slot tapped.
                app.Do("tap GO TO BOOKING", "tap Appointments", "tap Hair", "tap Haircut & Style", "tap PROCEED", "pick calendar " + Iso(day), "tap PROCEED");
                Assert.Contains("== AppointmentProviderSlotsListPage", app.Screen);
                app.Do("tap 02:30 PM", "tap PROCEED");
                Assert.Contains(day.ToString("ddd, dd MMM yyyy", CultureInfo.InvariantCulture) + " 02:30 PM", app.Screen);
                Assert.Contains("Daniel Kim", app.Screen);
                app.Do("back");
                // After going back, the provider's name must appear on exactly one screen line,
                // not once per visit.
                Assert.Single(app.Screen.Split('\n'), l => l == "Daniel Kim");
                app.Do("tap PROCEED");
                // Going back while the keys are refused makes the slot reload fail with an alert;
                // after answering it the flow continues and saves the provider's ResourceId "5"
                // with the 02:30 PM slot.
                Assert.Contains("Unable to load slots.", app.Refused("back"));
                app.Do("answer OK", "tap PROCEED", "tap PROCEED", "tap PROCEED");
                Assert.Contains("has been added to cart", app.Screen);
                var line = Lines(app, "appointments").Single();
                Assert.Equal((301, "5", day.ToString("MMM dd yyyy", CultureInfo.InvariantCulture) + " 02:30 PM"), ((int)line["ItemId"], (string)line["ResourceId"], (string)line["Slot"]));
            }
        }

        [Fact]
        public void SingleProvider_IsPickedForTheUser_AndHandedToTheReviewAndTheCart()
        {
            using (var app = new AppSession())
            {
                // With only staff id 3 allowed for service 202, the provider list is skipped and
                // the app goes straight to the quantity page. The provider must still reach the
                // review and the saved line's ResourceId and ResourceName.
                app.Portal.Service(202).StaffIds = new System.Collections.Generic.List<int> { 3 };
                app.SignIn();
                app.Do("tap GO TO BOOKING", "tap Appointments", "tap Facials", "tap Express Facial", "select Downtown Studio");
                Assert.Contains("== Appointmentpurchasenumber", app.Screen);
                app.Do("type txtpurchasenumber 2", "tap PROCEED");
                Assert.Contains("Priya Nair", app.Screen);
                Assert.Contains("Qty", app.Screen);
                app.Do("tap PROCEED", "tap PROCEED");
                Assert.Contains("has been added to cart", app.Screen);
                var line = Lines(app, "appointments").Single();
                Assert.Equal((202, 2, "3", "Priya Nair"), ((int)line["ItemId"], (int)line["Quantity"], (string)line["ResourceId"], (string)line["ResourceName"]));
            }
        }

        [Fact]
        public void AddOnsOfAnEarlierBooking_AreNotSavedWithTheNext()
        {
            using (var app = new AppSession())
            {
                OpenSwedish(app);
                app.Do("select Lavender Massage Oil", "tap Select", "tap GO TO NEXT");
                SlotAndSelf(app, Day(Weekdays));
                app.Do("tap Don't Redeem");
                Assert.Single(Lines(app, "product"));
                // Clearing the portal's carts isolates the second booking, so any product line
                // found afterwards could only have come from add-ons carried over from the first.
                app.Portal.Data.Carts.Clear();
                app.Do("tap CONTINUE SHOPPING", "tap Appointments", "tap Facials", "tap Express Facial", "select Downtown Studio", "select Priya Nair",
                    "tap PROCEED", "tap PROCEED", "tap PROCEED");
                Assert.Contains("has been added to cart", app.Screen);
                Assert.Equal(new[] { 202 }, Lines(app, "appointments").Select(m => (int)m["ItemId"]));
                Assert.Empty(Lines(app, "product"));
            }
        }

        [Fact]
        public void AddOns_StaySelectedWhenAnotherIsTakenOff()
        {
            using (var app = new AppSession())
            {
                OpenSwedish(app);
                // Selecting the oil a second time takes it off again, while the upgrade must stay
                // selected and be saved with the service.
                app.Do("select Hot Stone Upgrade", "select Lavender Massage Oil", "tap Select", "select Lavender Massage Oil", "tap GO TO NEXT");
                SlotAndSelf(app, Day(Weekdays));
                Assert.Contains("has been added to cart", app.Screen);
                Assert.Equal(new[] { 101, 104 }, Lines(app, "appointments").Select(m => (int)m["ItemId"]).OrderBy(id => id));
                Assert.Empty(Lines(app, "product"));
            }
        }

        [Fact]
        public void SlotPage_NeedsASlot_AndRefusesOneTakenMeanwhile()
        {
            using (var app = new AppSession())
            {
                var day = Day(Weekdays);
                OpenSwedish(app);
                // Proceeding without a slot gives the warning alert and nothing is saved.
                app.Do("tap GO TO NEXT", "pick calendar " + Iso(day), "tap PROCEED");
                Assert.Contains("!! alert: Warning: Select Slot..", app.Screen);
                // Books 11:00 for the same service, location and staff after the page has loaded,
                // so the slot shown as free is taken meanwhile. Tapping it must be refused, the
                // refreshed list must drop 11 AM but keep 09:00 AM, and the cart must stay empty.
                app.Portal.Data.Appointments.Add(new StandInPortal.Data.Appointment { Id = 9901, ServiceId = 101, LocationId = 1, StaffId = 1, Date = Iso(day), Time = "11:00", Duration = 60 });
                app.Do("answer OK", "tap 11:00 AM");
                Assert.Contains("is no longer available", app.Screen);
                app.Do("answer OK");
                Assert.DoesNotContain("[11:00 AM]", app.Screen);
                Assert.Contains("[09:00 AM]", app.Screen);
                Assert.Empty(app.Portal.Cart(Jane));
            }
        }

        [Fact]
        public void MultipleBooking_ASlotTakenMeanwhile_IsNotReportedAsAdded()
        {
            using (var app = new AppSession())
            {
                var day = Day(Weekdays);
                // MultipleBooking lets one booking take several slots, so both 09:00 AM and 11:00
                // AM are tapped before 11:00 is taken by the added appointment.
                app.Portal.Service(302).MultipleBooking = true;
                app.SignIn();
                app.Do("tap GO TO BOOKING", "tap Appointments", "tap Hair", "tap Blowout", "tap PROCEED", "select Sofia Rossi",
                    "pick calendar " + Iso(day), "tap 09:00 AM", "tap 11:00 AM");
                app.Portal.Data.Appointments.Add(new StandInPortal.Data.Appointment { Id = 9901, ServiceId = 302, LocationId = 1, StaffId = 4, Date = Iso(day), Time = "11:00", Duration = 60 });
                app.Do("tap PROCEED", "tap PROCEED", "tap PROCEED");
                // With one of the two slots gone, success must not be reported, and only one
                // appointment line is expected in the cart.
                Assert.DoesNotContain("has been added to cart", app.Screen);
                Assert.Single(Lines(app, "appointments"));
            }
        }

        [Fact]
        public void AdditionalPersons_MustBeNamed_AndGuestsMustBeAdults()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap GO TO BOOKING", "tap Appointments", "tap Massage", "tap Couples Massage", "tap PROCEED", "select Maria Lopez",
                    "pick maxallowedList 1", "tap NEXT");
                SlotAndSelf(app, Day(Weekdays));
                Assert.Contains("Please Provide Additional Person(s) Details.", app.Screen);
                // "back" dismisses the details alert. A birth date eight years ago makes the guest
                // a minor, so saving is refused, no guest is stored and nothing reaches the cart.
                app.Do("back", "type guestfirstname Sam", "type guestlastname Doe", "type guestemail sam@example.com",
                    "type guestdob 01/01/" + (DateTime.Today.Year - 8), "tap SAVE GUEST");
                Assert.Contains("Cannot add minor person as guest.", app.Screen);
                Assert.Empty(app.Portal.Customer(Jane).Guests);
                Assert.Empty(app.Portal.Cart(Jane));
            }
        }

        [Fact]
        public void ServiceGates_MembersOnlyAndAccessCode()
        {
            using (var app = new AppSession())
            {
                // With the memberships removed, the members-only service shows its restriction.
                // The access-code service rejects a wrong code and opens its item page only after
                // the right one.
                app.Portal.Customer(Jane).Memberships.Clear();
                app.SignIn();
                app.Do("tap GO TO BOOKING", "tap Appointments", "tap Facials", "tap Signature Facial");
                Assert.Contains("This Service is restricted only for the members having memberships.", app.Screen);
                app.Do("back", "tap VIP Facial", "tap Next");
                Assert.Contains("Please enter access code", app.Screen);
                app.Do("type entryAccessCode VIP00", "tap Next");
                Assert.Contains("Incorrect access code", app.Screen);
                app.Do("type entryAccessCode VIP24", "tap Next");
                Assert.Contains("== AppointmentListItemPage", app.Screen);
                Assert.Contains("VIP Facial", app.Screen);
            }
        }

        [Fact]
        public void FormsPage_OffersSkipOnlyForASkippableForm()
        {
            using (var app = new AppSession())
            {
                // Service 104 now asks for forms 1 and 4, and the customer's records for form 1
                // are deleted so it must be filled. Form 1 must show no SKIP button, while the
                // following form does.
                app.Portal.Service(104).FormIds = new System.Collections.Generic.List<int> { 1, 4 };
                app.Portal.Customer(Jane).Forms.RemoveAll(f => f.FormId == 1);
                app.SignIn();
                app.Do("tap GO TO BOOKING", "tap Appointments", "tap Massage", "tap Hot Stone Therapy", "select Downtown Studio", "select Priya Nair");
                SlotAndSelf(app, Day(DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday));
                Assert.Contains("Health Intake Form", app.Screen);
                Assert.DoesNotContain("[SKIP]", app.Screen);
                app.Do("type answer None", "type signature Jane Doe", "tap Submit");
                Assert.Contains("Wellness Screening", app.Screen);
                Assert.Contains("[SKIP]", app.Screen);
            }
        }
    }
}
