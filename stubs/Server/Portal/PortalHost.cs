// Part of the stand-in portal (stubs/Server): builds the web host: loads data.json, registers the
// handlers and maps /api/mobile and the web pages.
using System.Text;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StandInPortal.Handlers;

namespace StandInPortal.Portal;

/// <summary>
/// The stand-in portal as a web application. It listens where --urls says (e.g.
/// http://127.0.0.1:5080) and loads its data from --data FILE, else from data.json next to the
/// content root or the program. Tests may build it, start it on a free port and read the state
/// from the services (PortalState).
/// </summary>
public static class PortalHost
{
    public static WebApplication Build(string[] args, Func<DateTime> clock = null)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        var path = DataPath(builder.Configuration["data"], builder.Environment.ContentRootPath);
        var state = PortalState.Load(path, clock);
        builder.Services.AddSingleton(state);
        builder.Services.AddSingleton(Handlers());
        var app = builder.Build();
        app.Map("/api/mobile", (Delegate)Answer);
        WebPages.Map(app);
        return app;
    }

    /// <summary>Every requestType the app's RestCommonService sends, and this server's own two.</summary>
    public static Dispatcher Handlers()
    {
        var d = new Dispatcher();
        LoginHandlers.Register(d);
        AccountHandlers.Register(d);
        AddressHandlers.Register(d);
        FamilyHandlers.Register(d);
        FormsHandlers.Register(d);
        DashboardHandlers.Register(d);
        BillingHandlers.Register(d);
        AppointmentHandlers.Register(d);
        SlotHandlers.Register(d);
        MyBookingsHandlers.Register(d);
        ClassHandlers.Register(d);
        ShopHandlers.Register(d);
        CartHandlers.Register(d);
        NotificationHandlers.Register(d);
        return d;
    }

    static string DataPath(string given, string contentRoot)
    {
        if (!string.IsNullOrEmpty(given))
            return File.Exists(given) ? given : throw new FileNotFoundException("--data file not found", given);
        foreach (var candidate in new[] { Path.Combine(contentRoot, "data.json"), Path.Combine(AppContext.BaseDirectory, "data.json") })
            if (File.Exists(candidate))
                return candidate;
        throw new FileNotFoundException("data.json not found next to the content root or the program; give --data FILE");
    }

    /// <summary>
    /// GET /api/mobile?requestType=..  or  POST /api/mobile {"requestType": ..}: the handler's
    /// answer as JSON; 400 for an unknown requestType or a body that is not a JSON object.
    /// </summary>
    static async Task Answer(HttpContext context, PortalState state, Dispatcher dispatcher)
    {
        JObject body = null;
        if (HttpMethods.IsPost(context.Request.Method))
        {
            using var reader = new StreamReader(context.Request.Body, Encoding.UTF8);
            var text = await reader.ReadToEndAsync();
            if (!string.IsNullOrWhiteSpace(text))
            {
                try
                {
                    body = JToken.Parse(text) as JObject;
                }
                catch (JsonReaderException)
                {
                }
                if (body == null)
                {
                    await Fail(context, 400, "The body is not a JSON object.");
                    return;
                }
            }
        }
        else if (!HttpMethods.IsGet(context.Request.Method))
        {
            await Fail(context, 405, "GET or POST only.");
            return;
        }
        var baseUrl = context.Request.Scheme + "://" + context.Request.Host + context.Request.PathBase;
        var request = new PortalRequest(state, context.Request.QueryString.Value, body, baseUrl);
        var requestType = request.RequestType;
        if (!dispatcher.TryGet(requestType, out var handler))
        {
            await Fail(context, 400, "Unknown requestType \"" + requestType + "\".");
            return;
        }
        string json;
        try
        {
            lock (state.Sync)
                json = JsonConvert.SerializeObject(handler(request), Formatting.None);
        }
        catch (PortalError error)
        {
            await Fail(context, error.Status, error.Message);
            return;
        }
        context.Response.ContentType = "application/json; charset=utf-8";
        await context.Response.WriteAsync(json);
    }

    static async Task Fail(HttpContext context, int status, string message)
    {
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json; charset=utf-8";
        await context.Response.WriteAsync(JsonConvert.SerializeObject(new { error = message }));
    }
}
