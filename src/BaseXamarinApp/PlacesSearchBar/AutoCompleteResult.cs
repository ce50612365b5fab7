/*
 * Carries the place suggestions that Places.GetPlaces builds for PlacesBar.
 */
using System.Collections.Generic;

namespace BaseXamarinApp.PlacesSearchBar
{
    public class AutoCompleteResult
    {
        public List<AutoCompletePrediction> AutoCompletePlaces { get; set; }
    }
}
