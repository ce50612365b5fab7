/*
 * Builds Google Places request URLs, sends them through one shared HttpClient and maps the JSON
 * answers onto the app's own place types. GetPlaces turns typed text into suggestions, and a
 * suggestion's Place_ID is then passed to GetPlace for the address, whose parts FindPart picks out
 * of address_components by type. Network and parse failures are not caught here, so they reach the
 * caller.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace BaseXamarinApp.PlacesSearchBar
{
    /// <summary>
    /// Calls the Google Places web service with the caller's API key.
    /// </summary>
    public static class Places
    {
        private const string ServiceUrl = "https://maps.googleapis.com/maps/api/place/";

        /// <summary>
        /// One client is shared by all calls, so requests reuse it rather than each creating and
        /// disposing its own.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient();

        /// <summary>
        /// The address of a suggested place. A null language leaves the service's default.
        /// </summary>
        public static async Task<Place> GetPlace(string placeId, string apiKey, string language)
        {
            // Each value is escaped so spaces or '&' in the id or key can't break the query; a
            // null key is sent as an empty parameter.
            string url = ServiceUrl + "details/json?placeid=" + Uri.EscapeDataString(placeId)
                + "&key=" + Uri.EscapeDataString(apiKey ?? "");
            if (language != null)
                url += "&language=" + Uri.EscapeDataString(language);

            JObject json = JObject.Parse(await Client.GetStringAsync(url));
            JToken result = json["result"];
            // An answer without a result element yields null rather than an empty Place.
            if (result == null)
                return null;

            // A missing address_components array becomes an empty array, so every part below comes
            // back null.
            JToken[] parts = result["address_components"]?.ToArray() ?? new JToken[0];
            return new Place
            {
                FormattedAddress = (string)result["formatted_address"],
                Vicinity = (string)result["vicinity"],
                StreetName = FindPart(parts, "route"),
                Country = FindPart(parts, "country"),
                AdminArea = FindPart(parts, "administrative_area_level_1"),
                PostalCode = FindPart(parts, "postal_code")
            };
        }

        /// <summary>
        /// The places whose address starts like the typed text.
        /// </summary>
        internal static async Task<AutoCompleteResult> GetPlaces(string input, string apiKey, PlaceType type, Components components)
        {
            // The type is sent in lower case, so PlaceType.Address becomes types=address.
            string url = ServiceUrl + "autocomplete/json?input=" + Uri.EscapeDataString(input)
                + "&key=" + Uri.EscapeDataString(apiKey ?? "")
                + "&types=" + type.ToString().ToLowerInvariant();
            if (components != null)
                url += "&components=" + Uri.EscapeDataString(components.ToString());

            JObject json = JObject.Parse(await Client.GetStringAsync(url));
            // A missing predictions array gives an empty suggestion list, not null.
            JToken[] predictions = json["predictions"]?.ToArray() ?? new JToken[0];
            return new AutoCompleteResult
            {
                AutoCompletePlaces = predictions.Select(p => new AutoCompletePrediction
                {
                    Place_ID = (string)p["place_id"],
                    MainText = (string)p["structured_formatting"]?["main_text"],
                    SecondaryText = (string)p["structured_formatting"]?["secondary_text"]
                }).ToList()
            };
        }

        private static AddressComponent FindPart(JToken[] parts, string partType)
        {
            // Takes the first component whose types array lists partType; e.g. a part typed
            // ["country","political"] matches "country".
            JToken part = parts.FirstOrDefault(p => p["types"] != null && p["types"].Values<string>().Contains(partType));
            if (part == null)
                return null;
            return new AddressComponent { LongName = (string)part["long_name"] };
        }
    }
}
