/*
 * Shows a popup page whose close and OK button handlers both dismiss it the same way, by popping
 * the top page off the shared popup navigation stack with animation.
 */
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertMessagePopup : PopupPage
    {
        public AlertMessagePopup()
        {
            InitializeComponent();
        }

        private async void ClosesButton_Clicked(object sender, EventArgs e)
        {
            // PopAsync acts on the top of the stack, not on this instance.
            await PopupNavigation.Instance.PopAsync(true);
        }

        private async void OK_Clicked(object sender, EventArgs e)
        {
            // OK does exactly what close does.
            await PopupNavigation.Instance.PopAsync(true);
        }
    }
}
