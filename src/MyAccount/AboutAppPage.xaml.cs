/*
 * Builds the about page by loading its XAML layout, applying a background image source from the
 * shared application properties when one is stored, and then filling three labels with fixed text.
 */
namespace BaseXamarinApp.Views.MyAccount {
    
    
    /// <summary>
    /// AboutAppPage
    /// </summary>
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class AboutAppPage : global::Xamarin.Forms.ContentPage {
        
        public AboutAppPage() {
            this.InitializeComponent();
            // Checking the key first avoids a KeyNotFoundException when no background was saved;
            // the image source is then left unchanged.
            if (global::Xamarin.Forms.Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                this.bgImage.Source = global::Xamarin.Forms.Application.Current.Properties["backgroundImageSource"].ToString();
            }
            // These values are hard-coded, so they must be edited here by hand.
            this.lblAppName.Text = "Brightwave Studio";
            this.lblversionNo.Text = "11.3.2";
            this.lblpublishDate.Text = "AUG/5/2021 3:00 AM";
        }
    }
}
