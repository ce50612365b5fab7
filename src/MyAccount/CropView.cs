using System;
using Xamarin.Forms;

namespace BaseXamarinApp.Views.MyAccount
{
    /// <summary>
    /// Modal page where a picked photo is cropped: it holds the photo's bytes and the caller's
    /// refresh, which shows and saves App.CroppedImage once the crop is done.
    /// </summary>
    public class CropView : ContentPage
    {
        public byte[] Image { get; }
        public Action RefreshAction { get; }

        public CropView(byte[] image, Action refreshAction)
        {
            Image = image;
            RefreshAction = refreshAction;
        }
    }
}
