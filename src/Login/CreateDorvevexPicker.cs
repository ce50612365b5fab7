/*
 * Defines two plain data classes that pair a Name with either a URL string or an integer Id.
 */
using Xamarin.Forms;

namespace BaseXamarinApp.Views.Login
{
    public class DorvevexURLModel
    {
        public string Name { get; set; }
        public string URL { get; set;}
    }

    public class DorvevexProviderModel
    {
        public string Name { get; set; }
        public int Id { get; set; }
    }
}
