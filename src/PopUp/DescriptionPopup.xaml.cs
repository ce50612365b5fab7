/*
 * Shows a title and description in a popup page, which closes by popping the topmost popup.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DescriptionPopup : PopupPage
    {

        public bool _isPopupDone;

        public DescriptionPopup(string desc, string title = "Description")
        {
            // Runs first because it creates the titleMsg and lbldetails labels that are set below.
            InitializeComponent();
            titleMsg.Text = title;
            lbldetails.Text = desc;
        }

        private async void ClosesButton_Clicked(object sender, EventArgs e)
        {
            // Passing true animates the removal.
            await PopupNavigation.Instance.PopAsync(true);
        }

    }
}
