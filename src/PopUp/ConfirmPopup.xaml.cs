/*
 * Shows a modal confirmation popup whose answer callers can await. Show creates a
 * TaskCompletionSource, pushes this page as a popup and waits on its task. The OK and Cancel
 * handlers pop the popup, then complete that task with true or false. The constructor fills the
 * labels and uses default texts when an argument is null or empty.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmPopup : PopupPage
    {
        public bool _isPopupDone;
        public bool _isCancel;
        public bool _isOk;

        /// <summary>
        /// Stays null until Show runs, so a click before then completes no task.
        /// </summary>
        private TaskCompletionSource<bool> _tcs;

        public ConfirmPopup(string title, string message, string okText = "", string cancelText = "")
        {
            InitializeComponent();
            lblMsg.Text = message;
            titleMsg.Text = string.IsNullOrEmpty(title) ? "Confirm" : title;
            btnCancel.Text = string.IsNullOrEmpty(cancelText) ? "Cancel" : cancelText;
            btnOK.Text = string.IsNullOrEmpty(okText) ? "OK" : okText;
        }

        private async void Cancel_Clicked(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.Instance.PopAsync(true);
                _tcs?.SetResult(false);
            }
            catch (Exception ex)
            {
                await Navigation.PopAsync();
            }
        }

        private async void OK_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
            _tcs?.SetResult(true);
        }

        public async Task<bool> Show()
        {
            // A new source on each call, so each Show waits for its own button click.
            _tcs = new TaskCompletionSource<bool>();
            await Navigation.PushPopupAsync(this, true);
            // Resumes only when OK (true) or Cancel (false) sets the result.
            return await _tcs.Task;
        }
    }
}
