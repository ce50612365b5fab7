

/*
 * Builds the page from its compiled XAML on construction, and adds nothing of its own when the
 * page appears.
 */
using BaseXamarinApp.Model;
using BaseXamarinApp.Common;
using BaseXamarinApp.Views.Appointment;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;

namespace BaseXamarinApp.Views.Appointment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppointmentListPage : ContentPage
    {
        public AppointmentListPage()
        {
            // Must run before any code uses controls declared in the XAML, because it is what
            // creates them.
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
