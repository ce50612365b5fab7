/*
 * Gives the appointment list page a parameterless constructor that only builds its XAML-declared
 * layout.
 */
using System.Net.Http;
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Repository;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamForms.Controls;

namespace BaseXamarinApp.Views.Appointment
{
    public partial class AppointmentListPage : ContentPage
    {
        public AppointmentListPage()
        {
            // Creates the XAML elements and sets their named fields, so it must run before any
            // code uses them.
            InitializeComponent();
        }
    }
}
