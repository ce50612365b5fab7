// Part of the stand-in portal (stubs/Server): forms and agreements: those an item needs before
// booking, those the customer filled in or signed, and those waiting for a signature.
using StandInPortal.Data;
using StandInPortal.Portal;

namespace StandInPortal.Handlers;

/// <summary>
/// The forms are web pages this server serves (/forms/{id}); submitting one records it on the
/// customer, so the lists here change with it.
/// </summary>
public static class FormsHandlers
{
    public static void Register(Dispatcher d)
    {
        d.Add("getFromsAgreementsByAppointmentItemId", ForItem);
        d.Add("getFromsAgreementsByItemId", ForItem);
        d.Add("getCustomerDynamicFormsList", r => Filled(r, "form"));
        d.Add("getCustomerDynamicAgreementsList", r => Filled(r, "agreement"));
        d.Add("getCustomerPendingForms", Pending);
    }

    /// <summary>
    /// ItemFormsAgreementsModel of a service (itemType "appointment") or a class.
    /// </summary>
    static object ForItem(PortalRequest r)
    {
        var c = r.Customer;
        var itemId = r.Int("itemId");
        var itemType = (r.Str("itemType") ?? "appointment").ToLowerInvariant();
        if (itemType == "class")
        {
            var cls = r.State.Class(itemId) ?? throw new PortalError(404, "Unknown class " + itemId + ".");
            return Views.FormsAgreements(r, c, cls.FormIds, cls.AgreementIds, "class", cls.Id);
        }
        var service = r.State.Service(itemId) ?? throw new PortalError(404, "Unknown service " + itemId + ".");
        return Views.FormsAgreements(r, c, service.FormIds, service.AgreementIds, "appointment", service.Id);
    }

    /// <summary>A page of the forms (or agreements) the customer filled in (CustomerFormsNotesModel).</summary>
    static object Filled(PortalRequest r, string type)
    {
        var c = r.Customer;
        var search = (r.Str("searchName") ?? "").Trim();
        var rows = c.Forms.Where(f => f.Status != "Pending")
            .Select(f => (entry: f, form: r.State.Form(f.FormId)))
            .Where(x => x.form != null && x.form.Type == type && (search.Length == 0 || x.form.Name.Contains(search, StringComparison.OrdinalIgnoreCase)))
            .OrderByDescending(x => Dates.Moment(x.entry.Date)).ToList();
        var limit = Math.Max(1, r.Int("limit", 10));
        var page = Math.Max(1, r.Int("page", 1));
        return rows.Skip((page - 1) * limit).Take(limit).Select(x => new
        {
            FormsCount = rows.Count.ToString(),
            Type = type == "form" ? "dynamicForms" : "dynamicAgreements",
            NoteName = x.form.Name,
            Date = Dates.IsoMoment(Dates.Moment(x.entry.Date)),
            WebVwURLSource = r.Abs("/forms/" + x.form.Id + "/view?entry=" + x.entry.Id),
            Familymember = r.State.PersonName(c, x.entry.MemberId),
            DisplayLabel = (type == "form" ? "Filled in " : "Signed ") + Dates.DisplayDay(Dates.Moment(x.entry.Date)),
        }).ToList();
    }

    /// <summary>Forms waiting for a signature, then the ones signed (PendingAgreementFormsModel).</summary>
    static object Pending(PortalRequest r)
    {
        var c = r.Customer;
        return c.Forms.Where(f => f.Status == "Pending" || f.ItemType == "request")
            .OrderBy(f => f.Status == "Pending" ? 0 : 1).ThenBy(f => f.Id)
            .Select(f =>
            {
                var form = r.State.Form(f.FormId);
                var member = f.MemberId == 0 ? null : c.Family.FirstOrDefault(m => m.Id == f.MemberId);
                var pending = f.Status == "Pending";
                return new
                {
                    WebVwURLSource = r.Abs("/forms/" + f.FormId + "?customerId=" + c.Id + "&memberId=" + f.MemberId + "&entry=" + f.Id),
                    MemberName = r.State.PersonName(c, f.MemberId),
                    FormName = form?.Name ?? "",
                    Dob = member != null ? member.Dob ?? "" : c.Birthday ?? "",
                    Status = pending ? "Pending" : "Signed",
                    DateofSignature = pending ? "" : Dates.DisplayDay(Dates.Moment(f.Date)),
                    ShowSignButton = pending,
                    ShowSignedButton = !pending,
                };
            }).ToList();
    }
}
