// Stand-in for the Xamarin.Forms.Maps package, which NuGet does not serve here: turns an address
// into positions. No geocoding service exists here, so no address has a position.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Forms.Maps
{
    public class Geocoder
    {
        public Task<IEnumerable<Position>> GetPositionsForAddressAsync(string address)
        {
            return Task.FromResult<IEnumerable<Position>>(new List<Position>());
        }
    }
}
