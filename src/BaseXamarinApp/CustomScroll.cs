/*
 * Defines a Grid subclass that adds no members or behavior of its own.
 */
using Xamarin.Forms;

namespace BaseXamarinApp
{
    public class CustomScroll : Grid
    {
        public CustomScroll()
        {
        }
    }
}
