// Stand-in for the Rg.Plugins.Popup package, which NuGet does not serve here: a page shown over
// the current screen through PopupNavigation.
using Rg.Plugins.Popup.Animations;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public ScaleAnimation Animation { get; set; }

        public bool CloseWhenBackgroundIsClicked { get; set; } = true;

        // As the package's popup page: the back button closes it unless the page says otherwise
        // (the base page, parented to the application, would pop a modal page instead).
        protected override bool OnBackButtonPressed()
        {
            return false;
        }
    }
}
