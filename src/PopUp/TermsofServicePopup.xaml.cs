using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsofServicePopup : PopupPage
    {
        /// <summary>
        /// Shows a stored policy text (terms of service or privacy policy, as HTML) under the given
        /// title.
        /// </summary>
        public TermsofServicePopup(string text, string title)
        {
            InitializeComponent();
            titleMsg.Text = title;
            lbldetails.Text = text;
        }

        public async Task Show()
        {
            await Navigation.PushPopupAsync(this, true);
        }

        private async void CloseButton_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }
    }
}
