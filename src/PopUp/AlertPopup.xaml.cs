/*
 * Shows a message in a popup page whose background color is picked from a one-letter code, with
 * either an OK button or a timed auto-dismiss. The constructor sizes the layout, hides the OK area
 * when asked, and sets color and text. Show pushes the page onto the popup stack; when it appears
 * with hideOK set, it removes itself after four seconds if still there.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
		TaskCompletionSource<bool> _tcs;
		bool _hideOK;
        /// <summary>
        /// Setting hideOK both hides the OK area here and starts the auto-dismiss in OnAppearing.
        /// </summary>
        public AlertPopup(string mtitle, string msg, bool hideOK = false, int mainstkHeight = 140, int lblHeight = 100)
        {
            _hideOK = hideOK;
            InitializeComponent();
            mainStk.HeightRequest = mainstkHeight;
            stcLbl.HeightRequest = lblHeight;
            if (hideOK)
			{
				stcOK.IsVisible = false;
			}
			// The async call runs synchronously up to its delay, so color and text are set before
			// the constructor returns.
			ChangecolorMsg(mtitle, msg);           
        }

        private async void ChangecolorMsg(string mtitle, string msg)
        {
            // Codes are compared exactly and case-sensitively; any other value, including null,
            // gets the last color.
            if(mtitle == "W")
			{
                mainStk.BackgroundColor = Color.FromHex("#FCF8E3");
            }
            else if (mtitle == "S")
            {
                mainStk.BackgroundColor = Color.FromHex("#43A047");
            }
            else if (mtitle == "E")
            {
                mainStk.BackgroundColor = Color.FromHex("#F2DEDE");
            }
            else if (mtitle == "A")
            {
                mainStk.BackgroundColor = Color.FromHex("#FFFFFF");
            }
            else
            {
                mainStk.BackgroundColor = Color.FromHex("#D9EDF7");
            }
            lblMsg.Text = msg;            
            await Task.Delay(500);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (_hideOK)
            {
                HidePopup();
            }
        }

        async void HidePopup()
        {
            await Task.Delay(4000);

            // Only this popup is removed, and only if it is still on the popup stack after the four seconds.
            if (PopupNavigation.Instance.PopupStack.Contains(this))
            {
                await PopupNavigation.Instance.RemovePageAsync(this, true);
            }
        }

        async void OK_Clicked(object sender, System.EventArgs e)
        {
            // This pops whichever popup is on top, not necessarily this page.
            await PopupNavigation.Instance.PopAsync(true);
        }

        public async void Show()
        {
            await this.Navigation.PushPopupAsync(this);
        }
    }
}
