/*
 * Defines a WebView subclass that adds no members or behavior of its own.
 */
using Xamarin.Forms;

namespace BaseXamarinApp
{
    public class PdfWebView : WebView
    {
        public PdfWebView()
        {
        }
    }
}
