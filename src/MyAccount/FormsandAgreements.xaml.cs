/*
 * Shows a page listing signed consent forms and applies a saved background image if one exists.
 * All work runs in the constructor: the XAML loads first, then the background and the list are
 * set.
 */
using System.Collections.Generic;
using System.Net.Http;
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Page = Xamarin.Forms.Page;

namespace BaseXamarinApp.Views.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormsandAgreements : ContentPage
    {
        public FormsandAgreements()
        {
            // Must run first, because it creates bgImage and the list view that the next lines
            // use.
            InitializeComponent();

            // If no background was saved, the image source set in the XAML stays.
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }

            // The list holds two fixed entries. Dates are plain strings, so they are shown exactly
            // as written and are not parsed or sorted.
            this.formsandagreementslistview.ItemsSource = new List<contact>
            {
                new contact {MemberName = "Alex-test Morgan",FormName = "OUT OF POCKET: EXAMPLE CLINIC COVID-19 RAPID ANTIGEN, RAPID IgM/IgG ANTIBODY AND PCR TEST CONSENT & RELEASE FORM", Dob = "May 27, 1977", Status= "ADULT",Appointment = "06 Nov,2020 08:00 AM",DateofSignature="Mar 16,2021 09:46 AM"},
                new contact {MemberName = "Alex-test Morgan",FormName = "INSURANCE: EXAMPLE CLINIC COVID-19 RAPID ANTIGEN, RAPID IgM/IgG ANTIBODY AND PCR TEST CONSENT & RELEASE FORM", Dob = "May 27, 1977", Status= "ADULT",Appointment = "31 Oct,2020 08:00 AM",DateofSignature="Mar 03,2021 06:52 AM"},
            };
        }
    }
}
