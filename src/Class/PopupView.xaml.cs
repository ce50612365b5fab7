/*
 * Shows a popup that asks for a class item's access code and, when the popup disappears, raises
 * CallbackEvent with whether the code matched. Only a matching code sets _isPopupDone before
 * popping, so closing reports false.
 */
using BaseXamarinApp.Model;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Class
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupView : PopupPage
    {
        public ClassItemModel _classSelectedItem;
        public event EventHandler<bool> CallbackEvent;
        /// <summary>
        /// Stays false unless the code matched.
        /// </summary>
        public bool _isPopupDone;
        public PopupView(ClassItemModel classItem)
        {
            _classSelectedItem = classItem;
            InitializeComponent();
        }
        protected override void OnDisappearing()
        {
            // Raised on every disappearance, including the close button, so subscribers must check
            // the flag.
            CallbackEvent?.Invoke(this, _isPopupDone);
        }
        private void CloseButton_Clicked(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync(true);
        }

        private async void Register_Clicked(object sender, EventArgs e)
        {            
            // Null or empty entry shows a prompt without comparing.
            if (String.IsNullOrEmpty(entryAccessCode.Text))
            {
                valdiationMsg.Text = "Please enter access code";
                valdiationMsg.IsVisible = true;
            }
            else if (_classSelectedItem.AccessCode == entryAccessCode.Text)
            {

                valdiationMsg.IsVisible = false;
                // Set before popping so OnDisappearing reports true; the match above is exact and
                // case-sensitive.
                _isPopupDone = true;
                await PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                valdiationMsg.Text = "Incorrect access code";
                valdiationMsg.IsVisible = true;
            }
        }

        private void entryAccessCode_Focused(object sender, FocusEventArgs e)
        {
            // Clears the text but leaves the label visible.
            valdiationMsg.Text = "";
        }
    }
}
