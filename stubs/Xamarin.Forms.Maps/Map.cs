// Stand-in for the Xamarin.Forms.Maps package, which NuGet does not serve here: a map view that
// keeps its pins and the region moved to. Nothing is drawn; a host can read Pins and VisibleRegion.
using System.Collections.Generic;

namespace Xamarin.Forms.Maps
{
    public class Map : View
    {
        public bool IsShowingUser { get; set; }

        public MapType MapType { get; set; }

        public IList<Pin> Pins { get; } = new List<Pin>();

        /// <summary>The region last moved to; null until MoveToRegion is called.</summary>
        public MapSpan VisibleRegion { get; private set; }

        public void MoveToRegion(MapSpan mapSpan)
        {
            VisibleRegion = mapSpan;
        }
    }
}
