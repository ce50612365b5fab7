/*
 * Gives the page a parameterless constructor that builds its XAML-defined layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views
{
    public partial class ConfirmPage : ContentPage
    {
        public ConfirmPage()
        {
            // Must run before any XAML-named element is used.
            InitializeComponent();
        }
    }
}
