// Part of the stand-in portal (stubs/Server): the web pages and files the app opens from the
// addresses the portal sends: forms and agreements, announcements, invoice PDFs, policies,
// images, barcodes and chat pictures.
using System.Globalization;
using System.Net;
using System.Text;
using Microsoft.AspNetCore.Http;
using StandInPortal.Data;

namespace StandInPortal.Portal;

/// <summary>
/// Pages that call back into the app do it the way the app's HybridWebView expects: a script
/// calls invokeCSharpAction(data) when the platform provides it; the same data is also in a
/// data-app-action attribute, for a host that reads the page instead of running its script.
/// </summary>
public static class WebPages
{
    public static void Map(WebApplication app)
    {
        var state = app.Services.GetRequiredService<PortalState>();
        var dispatcher = app.Services.GetRequiredService<Dispatcher>();
        app.MapGet("/", () => Html(state.Business.Name + " - stand-in portal",
            "<p>The app's portal is at <code>/api/mobile</code>. It answers these requestTypes:</p><ul>"
            + string.Concat(dispatcher.RequestTypes.Select(t => "<li>" + t + "</li>")) + "</ul>"));
        app.MapGet("/forms/{id:int}", (int id, HttpRequest request) => Locked(state, () => FormPage(state, id, request)));
        app.MapPost("/forms/{id:int}", async (int id, HttpRequest request) =>
        {
            var form = request.HasFormContentType ? await request.ReadFormAsync() : null;
            return Locked(state, () => SubmitForm(state, id, request, form));
        });
        app.MapGet("/forms/{id:int}/view", (int id, HttpRequest request) => Locked(state, () => ViewForm(state, id, request)));
        app.MapGet("/notifications/{id:int}", (int id) => Locked(state, () => NotificationPage(state, id)));
        app.MapGet("/invoices/{file}", (string file) => Locked(state, () => InvoicePdf(state, file)));
        app.MapGet("/policies/{name}", (string name) => name.ToLowerInvariant() switch
        {
            "cancellation" => Html("Cancellation policy", state.Business.CancellationPolicy ?? ""),
            "shipping" => Html("Shipping and returns", state.Business.ShippingPolicy ?? ""),
            _ => Results.NotFound(),
        });
        app.MapGet("/images/{*name}", (string name) => Results.File(PngImage.Tile(name), "image/png"));
        app.MapGet("/barcode/{code}", (string code) => Results.File(PngImage.Barcode(code), "image/png"));
        app.MapGet("/chat-images/{id:int}", (int id) => Locked(state, () =>
        {
            var message = state.Data.ChatMessages.FirstOrDefault(m => m.Id == id && !string.IsNullOrEmpty(m.Image));
            if (message == null)
                return Results.NotFound();
            var bytes = Convert.FromBase64String(message.Image);
            var type = bytes.Length > 3 && bytes[0] == 0xFF && bytes[1] == 0xD8 ? "image/jpeg" : bytes.Length > 3 && bytes[0] == 0x89 && bytes[1] == 0x50 ? "image/png" : "application/octet-stream";
            return Results.File(bytes, type);
        }));
    }

    static IResult Locked(PortalState state, Func<IResult> page)
    {
        lock (state.Sync)
            return page();
    }

    static string E(string text) => WebUtility.HtmlEncode(text ?? "");

    static IResult Html(string title, string body, string action = null) => Results.Content(
        "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><meta name=\"viewport\" content=\"width=device-width\"><title>" + E(title) + "</title></head>"
        + "<body" + (action == null ? "" : " data-app-action=\"" + E(action) + "\"") + "><h1>" + E(title) + "</h1>" + body
        + (action == null ? "" : "<script>if (window.invokeCSharpAction) invokeCSharpAction('" + E(action) + "');</script>")
        + "</body></html>", "text/html; charset=utf-8");

    static int Q(HttpRequest request, string name) => int.TryParse(request.Query[name], out var v) ? v : 0;

    /// <summary>The form to fill in: its text, a field for the answer and one for the signature.</summary>
    static IResult FormPage(PortalState state, int id, HttpRequest request)
    {
        var form = state.Form(id);
        if (form == null)
            return Results.NotFound();
        var customer = state.Customer(Q(request, "customerId"));
        var who = customer == null ? "" : "<p>For: " + E(state.PersonName(customer, Q(request, "memberId"))) + "</p>";
        var field = form.Type == "agreement"
            ? "<p><label><input type=\"checkbox\" name=\"agree\" value=\"1\" required> I agree</label></p>"
            : "<p><label>Answer<br><textarea name=\"answer\" rows=\"3\" cols=\"40\"></textarea></label></p>";
        return Html(form.Name, who + "<p>" + E(form.Text) + "</p>"
            + "<form method=\"post\" action=\"/forms/" + id + request.QueryString + "\">" + field
            + "<p><label>Signature (your full name)<br><input name=\"signature\" required></label></p>"
            + "<p><button type=\"submit\" name=\"submit\" value=\"1\">Submit</button></p></form>");
    }

    /// <summary>
    /// Records the filled-in form (or signed agreement) on the customer and answers a page that
    /// tells the app it was submitted.
    /// </summary>
    static IResult SubmitForm(PortalState state, int id, HttpRequest request, IFormCollection fields)
    {
        var form = state.Form(id);
        var customer = state.Customer(Q(request, "customerId"));
        if (form == null || customer == null)
            return Results.NotFound();
        var signature = fields?["signature"].ToString() ?? "";
        if (string.IsNullOrWhiteSpace(signature))
            return Html(form.Name, "<p>Please sign with your full name.</p><p><a href=\"/forms/" + id + request.QueryString + "\">Back to the form</a></p>");
        var memberId = Q(request, "memberId");
        var status = form.Type == "agreement" ? "Signed" : "Filled";
        var entry = customer.Forms.FirstOrDefault(f => f.Id == Q(request, "entry") && f.FormId == id)
            ?? customer.Forms.FirstOrDefault(f => f.FormId == id && f.MemberId == memberId && f.Status == "Pending");
        if (entry == null)
        {
            entry = new CustomerForm { Id = state.NextId(), FormId = id, MemberId = memberId, ItemType = request.Query["itemType"].ToString(), ItemId = Q(request, "itemId") };
            customer.Forms.Add(entry);
        }
        entry.Status = status;
        entry.Date = Dates.IsoMoment(state.Now);
        entry.Answer = (fields?["answer"].ToString() ?? "") + " / signed: " + signature.Trim();
        return Html(form.Name, "<p>Thank you, " + E(signature.Trim()) + ". Your " + E(form.Type) + " has been " + status.ToLowerInvariant() + ".</p>", "submitted");
    }

    static IResult ViewForm(PortalState state, int id, HttpRequest request)
    {
        var form = state.Form(id);
        var entryId = Q(request, "entry");
        var owner = state.Data.Customers.FirstOrDefault(c => c.Forms.Any(f => f.Id == entryId));
        var entry = owner?.Forms.First(f => f.Id == entryId);
        if (form == null || entry == null || entry.FormId != id)
            return Results.NotFound();
        return Html(form.Name, "<p>" + E(form.Text) + "</p><p>" + E(entry.Status) + " on " + E(entry.Date) + " for " + E(state.PersonName(owner, entry.MemberId)) + "</p><p>" + E(entry.Answer) + "</p>");
    }

    /// <summary>An announcement; its button opens the module it is about.</summary>
    static IResult NotificationPage(PortalState state, int id)
    {
        var notification = state.Data.Customers.SelectMany(c => c.Notifications).FirstOrDefault(n => n.Id == id);
        if (notification == null)
            return Results.NotFound();
        var button = string.IsNullOrEmpty(notification.Action) ? ""
            : "<p><button data-app-action=\"" + E(notification.Action) + "\" onclick=\"if (window.invokeCSharpAction) invokeCSharpAction('" + E(notification.Action) + "')\">Book now</button></p>";
        return Html(notification.Title, "<p>" + E(Dates.Display(Dates.Moment(notification.Date))) + "</p><p>" + E(notification.Body) + "</p>" + button);
    }

    /// <summary>"/invoices/5001.pdf": the invoice as a one-page PDF.</summary>
    static IResult InvoicePdf(PortalState state, string file)
    {
        var id = int.TryParse(Path.GetFileNameWithoutExtension(file), out var v) ? v : 0;
        var owner = state.Data.Customers.FirstOrDefault(c => c.Invoices.Any(i => i.Id == id));
        var invoice = owner?.Invoices.First(i => i.Id == id);
        if (invoice == null)
            return Results.NotFound();
        var us = CultureInfo.GetCultureInfo("en-US");
        var lines = new List<string>
        {
            state.Business.Name,
            state.Business.PickupAddress,
            "",
            "Invoice " + invoice.Number,
            "Date: " + Dates.DisplayDay(Dates.Moment(invoice.Date)),
            "Customer: " + Views.FullName(owner) + " (" + owner.Email + ")",
            "",
            "Items: " + invoice.Items,
            "Amount: " + invoice.Amount.ToString("C2", us),
            "Paid: " + invoice.PaidAmount.ToString("C2", us),
            "Balance: " + (invoice.Amount - invoice.PaidAmount).ToString("C2", us),
            "Status: " + invoice.Status,
        };
        return Results.File(PdfDocument.FromLines(lines), "application/pdf", invoice.Number + ".pdf");
    }
}
