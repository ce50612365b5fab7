using System;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BaseXamarinApp.Business.Common
{
    /// <summary>
    /// The app's one way to the business's portal, {AppConfigs.AppUrl}/api/mobile. A read sends
    /// requestType, apiUsername and apiKey, then the caller's query fragment as the caller built it;
    /// a write posts the caller's JSON, which names its own requestType. Every call is synchronous
    /// and answers the JSON of the model the caller expects. A failed call throws, so the page's own
    /// catch shows its alert.
    /// </summary>
    public class RestCommonService
    {
        static readonly HttpClient client = new HttpClient();

        public static RestCommonService Current { get; } = new RestCommonService();

        static string Address => AppConfigs.AppUrl.TrimEnd('/') + "/api/mobile";

        /// <summary>
        /// GET {address}?requestType=..&amp;apiUsername=..&amp;apiKey=..{query}; the query starts with
        /// "&amp;" or is empty.
        /// </summary>
        T Read<T>(string requestType, string customername, string apikey, string query)
        {
            var url = Address + "?requestType=" + Uri.EscapeDataString(requestType)
                + "&apiUsername=" + Uri.EscapeDataString(customername ?? "")
                + "&apiKey=" + Uri.EscapeDataString(apikey ?? "") + query;
            var response = client.GetAsync(url).GetAwaiter().GetResult();
            return Answer<T>(response);
        }

        /// <summary>
        /// POSTs the caller's JSON as it is.
        /// </summary>
        T Write<T>(string json)
        {
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            var response = client.PostAsync(Address, content).GetAwaiter().GetResult();
            return Answer<T>(response);
        }

        /// <summary>
        /// POSTs values that the caller handed separately, as JSON with a requestType of this
        /// service's own and the caller's credentials.
        /// </summary>
        T Write<T>(string requestType, string customername, string apikey, object values)
        {
            var payload = values == null ? new JObject() : JObject.FromObject(values);
            payload["requestType"] = requestType;
            payload["apiUsername"] = customername;
            payload["apiKey"] = apikey;
            return Write<T>(payload.ToString(Formatting.None));
        }

        static T Answer<T>(HttpResponseMessage response)
        {
            var body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            if (!response.IsSuccessStatusCode)
                throw new HttpRequestException((int)response.StatusCode + " " + body);
            return JsonConvert.DeserializeObject<T>(body);
        }
    }
}
