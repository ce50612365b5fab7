/*
 * A Xamarin.Forms page whose layout is declared in compiled XAML; constructing it only loads that
 * layout.
 */
using BaseXamarinApp.Views;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Image = Xamarin.Forms.Image;
using Label = Xamarin.Forms.Label;

namespace BaseXamarinApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class promotionDetailsPage : ContentPage
    {
        public promotionDetailsPage(string imageName)
        {
            // Creates the controls declared in the XAML, so it must run before any of them are
            // accessed.
            InitializeComponent();
        }
    }
}
