// Part of the stand-in portal (stubs/Server): announcements, the e-mail/text log and the chat
// with staff.
using System.Globalization;
using StandInPortal.Data;
using StandInPortal.Portal;

namespace StandInPortal.Handlers;

/// <summary>
/// Notifications and chat. In the chat a customer's login id is their customer id and a staff
/// member's is their LoginId; a contact's Id is its LoginId.
/// </summary>
public static class NotificationHandlers
{
    public static void Register(Dispatcher d)
    {
        d.Add("getNotificationList", r => r.Customer.Notifications.OrderByDescending(n => Dates.Moment(n.Date)).ThenByDescending(n => n.Id).Select(n => new
        {
            URL = r.Abs("/notifications/" + n.Id),
            NotificationPageId = n.Id,
            MessageDateTime = Dates.Moment(n.Date),
            n.IsNew,
        }).ToList());
        d.Add("setNotificationReadStatus", r =>
        {
            var n = r.Customer.Notifications.FirstOrDefault(x => x.Id == r.Int("pageId"));
            if (n == null)
                return "notification not found";
            n.IsNew = false;
            return "success";
        });
        d.Add("getEmailNotificationList", EmailLog);
        d.Add("emailNotificationLogDetailsList", r =>
        {
            var e = r.Customer.EmailLog.FirstOrDefault(x => x.Id == r.Int("logId"));
            if (e == null)
                return new object[0];
            return new[] { new { FromEmail = e.From, ToEmail = e.To, e.Subject, SentDate = Dates.Moment(e.Date).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), e.Content } };
        });
        d.Add("getContactList", Contacts);
        d.Add("getChatData", r =>
        {
            var c = r.Customer;
            var staff = Contact(r);
            return Messages(r, c, staff, MaxId(r));
        });
        d.Add("setChatMessageReadStatus", r =>
        {
            var c = r.Customer;
            var ids = r.Ids("chatIds");
            foreach (var m in r.Data.ChatMessages.Where(m => ids.Contains(m.Id) && m.ReceiverLoginId == c.Id))
                m.Read = true;
            return "success";
        });
        d.Add("saveChatMessage", SaveMessage);
    }

    /// <summary>A page of the e-mail/text log, newest first (EmailNotificationListModel).</summary>
    static object EmailLog(PortalRequest r)
    {
        var c = r.Customer;
        var search = (r.Str("searchName") ?? "").Trim();
        var rows = c.EmailLog.Where(e => search.Length == 0 || (e.Subject ?? "").Contains(search, StringComparison.OrdinalIgnoreCase))
            .OrderByDescending(e => Dates.Moment(e.Date)).ThenByDescending(e => e.Id).ToList();
        var limit = Math.Max(1, r.Int("limit", 10));
        var page = Math.Max(1, r.Int("page", 1));
        return rows.Skip((page - 1) * limit).Take(limit).Select(e => new
        {
            EmailNotificationCount = rows.Count.ToString(CultureInfo.InvariantCulture),
            LogId = e.Id.ToString(CultureInfo.InvariantCulture),
            SendDate = Dates.Display(Dates.Moment(e.Date)),
            e.Type,
            e.Subject,
            e.Status,
        }).ToList();
    }

    static IEnumerable<Staff> ChatStaff(PortalRequest r) => r.Data.Staff.Where(s => s.ChatEnabled);

    /// <summary>The chat contacts (ChatContactListModel); none when chat is off for the customer.</summary>
    static object Contacts(PortalRequest r)
    {
        var c = r.Customer;
        if (c.DisableChat)
            return new object[0];
        return ChatStaff(r).Select(s =>
        {
            var last = r.Data.ChatMessages.Where(m => Between(m, c, s)).OrderByDescending(m => m.Id).FirstOrDefault();
            return new
            {
                Id = s.LoginId,
                LoginId = s.LoginId.ToString(CultureInfo.InvariantCulture),
                FullName = s.Name,
                OnlineStatus = s.Online ? "ONLINE" : "OFFLINE",
                ImageSource = r.Abs(s.Image),
                LastMessage = last == null ? "" : string.IsNullOrEmpty(last.Message) ? "[image]" : last.Message,
                LastMessageDate = last == null ? "" : Dates.Display(Dates.Moment(last.SentAt)),
                IsLastMessageVisible = last != null,
                IsOpenforChat = false,
            };
        }).ToList();
    }

    static bool Between(ChatMessage m, Customer c, Staff s) =>
        (m.SenderLoginId == c.Id && m.ReceiverLoginId == s.LoginId) || (m.SenderLoginId == s.LoginId && m.ReceiverLoginId == c.Id);

    static Staff Contact(PortalRequest r)
    {
        var id = r.Int("receiverId");
        return ChatStaff(r).FirstOrDefault(s => s.LoginId == id) ?? throw new PortalError(404, "No chat contact with login id " + r.Str("receiverId") + ".");
    }

    static int MaxId(PortalRequest r) => Math.Max(0, r.Int("maxId"));

    /// <summary>The messages after maxId between the customer and the staff member (ChatDataModel).</summary>
    static List<object> Messages(PortalRequest r, Customer c, Staff s, int after) => r.Data.ChatMessages
        .Where(m => Between(m, c, s) && m.Id > after).OrderBy(m => m.Id).Select(m =>
        {
            var at = Dates.Moment(m.SentAt);
            var fromStaff = m.SenderLoginId == s.LoginId;
            var hasImage = !string.IsNullOrEmpty(m.Image);
            var hasText = !string.IsNullOrEmpty(m.Message);
            return (object)new
            {
                m.Id,
                FullDate = at.ToString("dddd, MMM dd, yyyy", CultureInfo.InvariantCulture),
                MessageTime = at.ToString("hh:mm tt", CultureInfo.InvariantCulture),
                m.Message,
                ImageMessageSource = hasImage ? r.Abs("/chat-images/" + m.Id) : "",
                MessageRead = m.Read,
                m.SenderLoginId,
                m.ReceiverLoginId,
                SenderImageSource = fromStaff ? r.Abs(s.Image) : "",
                IsSender = fromStaff,
                IsReceiver = !fromStaff,
                HasSenderImage = fromStaff && hasImage,
                HasSenderMessage = fromStaff && hasText,
                HasReceiverImage = !fromStaff && hasImage,
                HasReceiverMessage = !fromStaff && hasText,
            };
        }).ToList();

    /// <summary>Stores the customer's message (text and/or image) and answers the messages after maxId.</summary>
    static object SaveMessage(PortalRequest r)
    {
        var c = r.Customer;
        if (c.DisableChat)
            throw new PortalError(403, "Chat is turned off for this customer.");
        var staff = Contact(r);
        var text = (r.Str("message") ?? "").Trim();
        var image = r.Str("imagefile");
        if (text.Length == 0 && string.IsNullOrEmpty(image))
            throw new PortalError(400, "A message needs a text or an image.");
        if (!string.IsNullOrEmpty(image))
        {
            try
            {
                Convert.FromBase64String(image);
            }
            catch (FormatException)
            {
                throw new PortalError(400, "imagefile is not base64.");
            }
        }
        var after = MaxId(r);
        r.Data.ChatMessages.Add(new ChatMessage
        {
            Id = r.State.NextId(),
            SenderLoginId = c.Id,
            ReceiverLoginId = staff.LoginId,
            Message = text,
            Image = string.IsNullOrEmpty(image) ? null : image,
            SentAt = Dates.IsoMoment(r.State.Now),
        });
        return Messages(r, c, staff, after);
    }
}
