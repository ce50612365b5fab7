/*
 * Popup page that shows a photo passed in as raw bytes, loading them into its image once the XAML
 * is built.
 */
namespace BaseXamarinApp.Views.PopUp {
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoViewPopupPage : global::Rg.Plugins.Popup.Pages.PopupPage {
        public string _username;
        public string _apiKey;
        public string _customerId;
        private byte[] _popupimageBytes;
        
        public PhotoViewPopupPage(byte[] image) {
            this._popupimageBytes = image;
            this.InitializeComponent();
            // Must follow InitializeComponent, because GetImagePopUp writes to userpopupImage,
            // which the XAML creates.
            this.GetImagePopUp();
        }
        private void GetImagePopUp() {
            // With null bytes the image source is left unset and the image stays blank.
            if (_popupimageBytes != null) {
                byte[] imageBytes = _popupimageBytes;
                System.IO.Stream ms = new System.IO.MemoryStream(imageBytes);
                // The factory lambda hands back the same stream instance on every call.
                this.userpopupImage.Source = Xamarin.Forms.ImageSource.FromStream(() => ms);
            }
        }
        private void ClosesButton_Clicked(object sender, System.EventArgs e) {
        }
    }
}
