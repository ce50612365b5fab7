/*
 * Shows one email notification log entry in a popup. The constructor stores the log id and chat
 * service, builds the XAML, then starts an async fetch whose first record fills the labels when it
 * arrives. The close button pops the page from navigation.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace BaseXamarinApp.Views.PopUp
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EmailNotificationPopup : PopupPage
	{
        readonly IChatBusiness _chatBusiness;
        List<EmailNotificationLogDetailsModel> _emailNotificationLogDetailsModel;

        private string _logId = string.Empty;
        public EmailNotificationPopup(string logId, IChatBusiness chatBusiness)
        {
            _logId = logId;
            _chatBusiness = chatBusiness;


            // Must run before notificationLogDetails, which writes to the XAML labels.
            InitializeComponent();

            
            // Not awaited, so the popup appears before the data does.
            notificationLogDetails();

        }

        private async void notificationLogDetails()
        {

            // The log id goes in as a query fragment, so id 42 becomes "&logId=42".
            _emailNotificationLogDetailsModel = (await _chatBusiness.EmailNotificationLogDetailsList(App.Current.Properties["CustomerName"].ToString(), App.Current.Properties["apiKey"].ToString(), "&logId=" + _logId)).ToList();

            // Only the first record is displayed; an empty result leaves the labels unchanged.
            if (_emailNotificationLogDetailsModel != null && _emailNotificationLogDetailsModel.Count > 0)
            {
                lblFrom.Text = _emailNotificationLogDetailsModel[0].FromEmail;
                lblToEmail.Text = _emailNotificationLogDetailsModel[0].ToEmail;
                lblSubject.Text = _emailNotificationLogDetailsModel[0].Subject;
                DateTime sentDate = DateTime.Parse(_emailNotificationLogDetailsModel[0].SentDate);
                // Formats as abbreviated month, day, year and 12-hour time with an AM/PM marker.
                lblSentDate.Text = sentDate.ToString("MMM dd, yyyy hh:mm tt");
                lblMailcontent.Text = _emailNotificationLogDetailsModel[0].Content;
            }

        }

        async void ClosesButton_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }
    }
}
