/*
 * Shows the form and agreement entries of a model passed in by the caller as a list page. The
 * constructor reads customer details from the app's stored properties and applies an optional
 * background image. Each appearance and each pull-to-refresh rebinds the list from that same
 * in-memory model. Selecting a row reads its web link and then clears the selection.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;
using System.Collections.Generic;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Newtonsoft.Json;
using Plugin.Fingerprint.Abstractions;
using Plugin.Fingerprint;
using Plugin.LatestVersion;
using Image = Xamarin.Forms.Image;
using Task = System.Threading.Tasks.Task;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Views.Appointment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppointmentItemFormsList : ContentPage
    {


        #region Global Variables

        public string _username;
        public string _apiKey;
        /// <summary>
        /// The caller supplies this model, and its FormsList is the only source of list rows.
        /// </summary>
        ItemFormsAgreementsModel _formsModelList;

        public string _customerId;

        /// <summary>
        /// Clearing SelectedItem raises ItemSelected again, and this flag makes that nested call
        /// return early.
        /// </summary>
        bool _userTapped = false;


        #endregion

        #region Consstructor
        public AppointmentItemFormsList(ItemFormsAgreementsModel formsModelList)
        {
            // These three keys must already be in Application.Current.Properties, because a
            // missing key makes the dictionary indexer throw before the page is built.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();

            _formsModelList = formsModelList;
            InitializeComponent();

            // bgImage exists only after InitializeComponent, so the background is set after that
            // call. Without the key, the XAML default is kept.
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }
        protected override void OnAppearing()
        {
            GetAppointmentFormsList();
        }
        #endregion

        #region Fill Content On Page

        /// <summary>
        /// Loads all forms on the Appointment.
        /// </summary>
        private void GetAppointmentFormsList()
        {
            // ToList copies the collection into a new list, so the list shows later changes to
            // FormsList only after the next appearance or refresh.
            AppointmentFormsList.ItemsSource = _formsModelList.FormsList.ToList<FormsAgreementModel>();
        }

        #endregion

        #region Events

        /// <summary>
        /// Reads the web link of the selected form and clears the selection.
        /// </summary>
        private async void AppointmentFormsList_ItemSelected(System.Object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            if (_userTapped)
                return;

            _userTapped = true;

            if (e.SelectedItem == null)
                return;

            var formUrl = (e.SelectedItem as FormsAgreementModel).WebViewUrl.ToString();

            //Deselect Item
            ((ListView)sender).SelectedItem = null;

            // The flag is reset only after deselecting, so the null-selection event raised by that
            // deselection is ignored.
            _userTapped = false;
        }

        #endregion

        #region List View Refreshing
        /// <summary>
        /// Fires when user tried to referesh the list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Handle_Refreshing(object sender, EventArgs e)
        {
            try
            {
                // This rebinds from the same local model rather than fetching anything, then ends
                // the pull-to-refresh spinner.
                appointmentFormsListLoader.IsRunning = false;
                GetAppointmentFormsList();
                AppointmentFormsList.IsRefreshing = false;
            }
            catch (Exception ex)
            {

                var m = ex.Message;
            }
        }

        #endregion

    }
}
