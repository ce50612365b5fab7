/*
 * Drives the signed-in app through text commands on an AppSession, then checks both the rendered
 * screen text and the portal's stored data after each step. Each test opens its own session in a
 * using block, so data changed before SignIn affects only that test. Such changes include a staff
 * member set offline, business styles and extra log entries. Notification tests count list rows by
 * their "  - " prefix and "| New" suffix. Chat tests read app.Portal.Data.ChatMessages and treat
 * its last item as the newest message sent.
 */
using System;
using System.IO;
using System.Linq;
using BaseXamarinApp.Views.Notification;
using StandInPortal.Data;
using Xamarin.Forms;
using Xunit;

namespace BaseXamarinApp.Tests
{
    /// <summary>
    /// J37-J39: notifications, the e-mail/text log and the chat with staff.
    /// </summary>
    public class NotificationTests
    {
        /// <summary>
        /// Fetches customer 1001 from the portal on every call, so assertions see the record as the
        /// app has left it rather than a copy taken earlier.
        /// </summary>
        static Customer Jane(AppSession app) => app.Portal.Customer(1001);

        [Fact]
        public void J37_Notifications()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap bellIcon");
                Assert.Contains("== ReceiveNotificationPage", app.Screen);
                // A notification row is a line starting with two spaces and a dash and ending in
                // "| New"; two rows carry the mark before any has been opened.
                Assert.Equal(2, app.Screen.Split('\n').Count(l => l.StartsWith("  - ") && l.EndsWith("| New")));

                // Rows are tapped by their time text. Opening one clears only its own new flag,
                // which the next two checks confirm on notifications 9501 and 9502.
                app.Do("tap 09:00:00");
                Assert.Contains("== ShowNotificationDetailsPage", app.Screen);
                Assert.Contains("Spa week: book a massage", app.Screen);
                Assert.False(Jane(app).Notifications.Single(n => n.Id == 9501).IsNew);
                Assert.True(Jane(app).Notifications.Single(n => n.Id == 9502).IsNew);

                // The detail's action button carries the user on to the appointment list.
                app.Do("tap Book now");
                Assert.Contains("== AppointmentListPage", app.Screen);
            }
        }

        [Fact]
        public void J38_EmailAndTextLog()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                app.Do("tap bellIcon", "tap Email/Text Notification");
                Assert.Contains("Reminder: Swedish Massage in 3 days", app.Screen);
                // The pager text "1 - 4 of 4" shows that all four logged entries fit on the first
                // page.
                Assert.Contains("1 - 4 of 4", app.Screen);

                app.Do("select Appointment confirmed");
                Assert.Contains("== EmailNotificationPopup", app.Screen);
                Assert.Contains("hello@willowandstone.example", app.Screen);
                Assert.Contains("Your Swedish Massage with Maria Lopez at the Downtown Studio is confirmed.", app.Screen);

                // The close control is tapped by its handler name, and closing returns to the
                // notification list rather than staying in the log.
                app.Do("tap ClosesButton_Clicked");
                Assert.Contains("== ReceiveNotificationPage", app.Screen);
            }
        }

        [Fact]
        public void J39_ChatWithStaff()
        {
            using (var app = new AppSession())
            {
                // The image is written into the phone's data folder before sign-in so the attach
                // step can pick it. The sent message must later carry exactly these bytes as
                // Base64.
                File.WriteAllBytes(Path.Combine(app.Phone.DataFolder, "photo.png"), Png);
                app.SignIn();
                app.Do("tap menu", "select Talk to us");
                Assert.Contains("== ChatListPage", app.Screen);

                app.Do("select Maria Lopez");
                Assert.Contains("== ChatPage", app.Screen);
                Assert.Contains("Reminder: your Swedish Massage is coming up this week.", app.Screen);
                // Opening the conversation marks incoming message 9804 as read in the portal's
                // data.
                Assert.True(app.Portal.Data.ChatMessages.Single(m => m.Id == 9804).Read);

                // The attach tap comes before the text and the send, so this message goes out from
                // login 1001 to 9001 carrying both the text and the photo.
                app.Do("tap Button_Clicked", "type \"Type a message\" Is parking free?", "tap TapGestureRecognizer_SendTapped");
                // Last() is taken as the message just posted, relying on new messages being
                // appended to the list.
                var sent = app.Portal.Data.ChatMessages.Last();
                Assert.Equal(1001, sent.SenderLoginId);
                Assert.Equal(9001, sent.ReceiverLoginId);
                Assert.Equal("Is parking free?", sent.Message);
                Assert.Equal(Png, Convert.FromBase64String(sent.Image));
                Assert.Contains("Is parking free?", app.Screen);

                // The photo goes once; an empty send posts nothing.
                app.Do("type \"Type a message\" Thanks!", "tap TapGestureRecognizer_SendTapped", "tap TapGestureRecognizer_SendTapped");
                // SkipWhile keeps the list from the first sent message onward. Exactly two
                // messages follow, so the second tap, with an empty box, posted nothing.
                Assert.Equal(new[] { "Is parking free?", "Thanks!" }, app.Portal.Data.ChatMessages.SkipWhile(m => m != sent).Select(m => m.Message));
                // The later message carries no image, so the attachment does not stay on after one
                // send.
                Assert.True(string.IsNullOrEmpty(app.Portal.Data.ChatMessages.Last().Image));

                app.Do("tap TapGestureRecognizerImage_Tapped");
                Assert.Contains("-- popup ChatImagePopup", app.Screen);

                // A history that fails to load says so and stops the loader; a message sent after it shows.
                app.Do("back", "back");
                // Reopening the conversation runs through Refused, whose returned text must hold
                // the load-failure alert.
                Assert.Contains("!! alert: Error: The chat history could not be loaded.", app.Refused("select Maria Lopez"));
                app.Do("answer OK", "type \"Type a message\" Still there?", "tap TapGestureRecognizer_SendTapped");
                Assert.Contains("- Still there? |", app.Screen);
                // No "(busy)" marker remains on screen, so the failed load did not leave the
                // loader running.
                Assert.DoesNotContain("(busy)", app.Screen);
            }
        }

        [Fact]
        public void Notifications_ReadOnesLoseTheirMarkAndNoActionNoButton()
        {
            using (var app = new AppSession())
            {
                app.SignIn();
                // The 12:00:00 notification has no action, so its detail shows no Book now button.
                app.Do("tap bellIcon", "tap 12:00:00");
                Assert.Contains("Holiday hours", app.Screen);
                Assert.DoesNotContain("[Book now]", app.Screen);

                // After 09:00:00 has also been opened, the list reached from the drawer still
                // shows the read 12:00:00 entry but marks only one row as new.
                app.Do("back", "tap 09:00:00", "back", "tap menu", "select Notifications");
                Assert.Contains("12:00:00", app.Screen);
                Assert.Equal(1, app.Screen.Split('\n').Count(l => l.StartsWith("  - ") && l.EndsWith("| New")));
                // The drawer's Notifications entry shows the unread count, which has dropped from
                // 2 to 1.
                Assert.Contains("1 | Notifications", app.Do("tap menu"));
            }
        }

        [Fact]
        public void EmailLog_PagesOfTen()
        {
            using (var app = new AppSession())
            {
                // Adds eight older entries to the four already logged, 12 in all. Each date is
                // built by appending the digit, so i = 1 gives "2020-01-01 10:00" and i = 8 gives
                // "2020-01-08 10:00".
                for (int i = 1; i <= 8; i++)
                    Jane(app).EmailLog.Add(new EmailLogEntry { Id = 9700 + i, Type = "Email", Subject = "Old news " + i, From = "a@b.example", To = "jane@example.com", Date = "2020-01-0" + i + " 10:00", Status = "Delivered", Content = "<p>" + i + "</p>" });
                app.SignIn();
                app.Do("tap bellIcon", "tap Email/Text Notification");
                // With ten to a page, the first page shows "1 - 10 of 12", leaves out the oldest
                // entry and offers no Prev.
                Assert.Contains("1 - 10 of 12", app.Screen);
                Assert.DoesNotContain("| Old news 1 |", app.Screen);
                Assert.DoesNotContain("Prev", app.Screen);

                app.Do("tap Next");
                // The second page holds the last two entries, including Old news 1, and offers no
                // Next since nothing follows.
                Assert.Contains("11 - 12 of 12", app.Screen);
                Assert.Contains("| Old news 1 |", app.Screen);
                Assert.DoesNotContain("Welcome to Gold Membership", app.Screen);
                Assert.DoesNotContain("Next", app.Screen);

                app.Do("tap Prev");
                Assert.Contains("1 - 10 of 12", app.Screen);
            }
        }

        [Fact]
        public void Chat_OutsideOfficeHours()
        {
            using (var app = new AppSession())
            {
                Offline(app);
                var styles = app.Portal.Business.Styles;
                // Check-in and check-out set to 12:00 AM on every day give office hours of no
                // length, so any moment of the test falls outside them.
                foreach (var day in new[] { "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" })
                {
                    styles["CheckIn" + day] = "12:00 AM";
                    styles["CheckOut" + day] = "12:00 AM";
                }
                app.SignIn();
                app.Do("tap menu", "select Talk to us", "select Maria Lopez");
                // This count is the baseline that the later checks measure against.
                var count = app.Portal.Data.ChatMessages.Count;

                // Out-of-hours mode: one message goes, the next is held back.
                app.Do("type \"Type a message\" First", "tap TapGestureRecognizer_SendTapped");
                Assert.Equal(count + 1, app.Portal.Data.ChatMessages.Count);
                app.Do("type \"Type a message\" Second", "tap TapGestureRecognizer_SendTapped");
                Assert.Contains("!! alert: Error: Only one chat message is delivered outside of office hours", app.Screen);
                app.Do("answer OK");
                // The held-back second message never reached the portal, so the count is still the
                // baseline plus one.
                Assert.Equal(count + 1, app.Portal.Data.ChatMessages.Count);

                // Without it nothing goes outside office hours.
                styles["allowChatoutOfWorkingHours"] = false;
                // Going back and reselecting the staff member reopens the chat page after the
                // style change. With allowChatoutOfWorkingHours false, even a first message is
                // refused.
                app.Do("back", "select Maria Lopez", "type \"Type a message\" Third", "tap TapGestureRecognizer_SendTapped");
                Assert.Contains("!! alert: Error: Chat messages are delivered only during office hours.", app.Screen);
                app.Do("answer OK");
                Assert.Equal(count + 1, app.Portal.Data.ChatMessages.Count);
            }
        }

        [Fact]
        public void Chat_WithinOfficeHoursEveryMessageGoes()
        {
            using (var app = new AppSession())
            {
                Offline(app);
                // The chat's time zone is one the app knows whose clock is the phone's, so its
                // office hours (all day) hold now.
                var now = DateTime.Now;
                // Picks the first listed zone whose UTC offset at this moment equals the local one
                // and stores its label. First throws if none matches, so the test needs the
                // machine's offset to equal one of these four.
                app.Portal.Business.Styles["ChatTimeZone"] = new[] { ("London (GMT -0:00)", "Europe/London"), ("Azores (GMT -1:00)", "Atlantic/Azores"), ("Central Time (US + Canada) - (GMT -6:00)", "America/Bahia_Banderas"), ("Eastern Time (US + Canada) - (GMT -5:00)", "America/Cancun") }
                    .First(z => TimeZoneInfo.FindSystemTimeZoneById(z.Item2).GetUtcOffset(now) == TimeZoneInfo.Local.GetUtcOffset(now)).Item1;
                app.SignIn();
                app.Do("tap menu", "select Talk to us", "select Maria Lopez");
                var count = app.Portal.Data.ChatMessages.Count;

                app.Do("type \"Type a message\" First", "tap TapGestureRecognizer_SendTapped", "type \"Type a message\" Second", "tap TapGestureRecognizer_SendTapped");
                // Both messages arrive after the baseline, in the order they were typed.
                Assert.Equal(new[] { "First", "Second" }, app.Portal.Data.ChatMessages.Skip(count).Select(m => m.Message));
                Assert.DoesNotContain("!! alert", app.Screen);

                // An empty message is not sent.
                app.Do("tap TapGestureRecognizer_SendTapped");
                // A send with an empty box leaves the count at the baseline plus two.
                Assert.Equal(count + 2, app.Portal.Data.ChatMessages.Count);
            }
        }

        [Fact]
        public void Chat_NoStaffToTalkTo_ShowsHoursAndPhone()
        {
            using (var app = new AppSession())
            {
                // With chat turned off for every staff member, Talk to us shows contact details in
                // place of a staff list.
                foreach (var staff in app.Portal.Data.Staff)
                    staff.ChatEnabled = false;
                app.SignIn();
                app.Do("tap menu", "select Talk to us");
                Assert.Contains("Contact Us", app.Screen);
                Assert.Contains("Our team answers chat every day  around the clock", app.Screen);
                Assert.Contains("217-555-0140", app.Screen);

                app.Do("tap 217-555-0140");
                // Tapping the number opens a tel: link, which the screen reports on a line
                // prefixed with "!! opened".
                Assert.Contains("!! opened tel:217-555-0140", app.Screen);
            }
        }

        /// <summary>
        /// Maria offline: the chat page then starts no "no reply yet" timer.
        /// </summary>
        static void Offline(AppSession app) => app.Portal.Data.Staff.Single(s => s.Name == "Maria Lopez").Online = false;


        /// <summary>
        /// A 1x1 PNG for the phone's gallery.
        /// </summary>
        static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");
    }
}
