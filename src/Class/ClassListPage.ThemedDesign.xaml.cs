/*
 * Code-behind for a Xamarin.Forms page whose constructor only loads its build-time compiled XAML
 * layout.
 */
using BaseXamarinApp.Common;
using BaseXamarinApp.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Class
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class ClassListPage : ContentPage
    {

        #region Constructor
        public ClassListPage()
        {
            // Creates the XAML-declared controls, so any code added later must follow this call.
            InitializeComponent();
        }
        #endregion
    }
}
