using System;
using Xamarin.Forms;

namespace BaseXamarinApp.PlacesSearchBar
{
    /// <summary>
    /// A SearchBar that suggests addresses: once the text has MinimumSearchText characters, each
    /// change asks Google Places and raises PlacesRetrieved with the suggestions, on the main
    /// thread. When the service can't be reached nothing is raised.
    /// </summary>
    public class PlacesBar : SearchBar
    {
        public string ApiKey { get; set; }

        public PlaceType Type { get; set; }

        public Components Components { get; set; }

        public int MinimumSearchText { get; set; }

        public event EventHandler<AutoCompleteResult> PlacesRetrieved;

        public PlacesBar()
        {
            TextChanged += OnTextChanged;
        }

        private async void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue) || e.NewTextValue.Length < MinimumSearchText)
                return;

            AutoCompleteResult result;
            try
            {
                result = await Places.GetPlaces(e.NewTextValue, ApiKey, Type, Components);
            }
            catch (Exception)
            {
                return;
            }
            Device.BeginInvokeOnMainThread(() => PlacesRetrieved?.Invoke(this, result));
        }
    }
}
