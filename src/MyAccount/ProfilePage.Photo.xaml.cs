/*
 * Gets a profile photo from the gallery or the camera, reads it into a byte array and opens a
 * modal CropView with those bytes and the Refresh method. Both handlers follow the same steps:
 * call Setup, clear _imageSource, get the photo, set _imageSource from it, then copy and navigate.
 * Any exception ends the handler, and only its message is read.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using Plugin.Fingerprint.Abstractions;
using Plugin.Media;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Unity;
using Xamarin.Forms;

namespace BaseXamarinApp.Views.MyAccount
{
    public partial class ProfilePage : ContentPage
    {
        public async Task TakePicture(object sender, EventArgs args)
        {
            Setup();
            _imageSource = null;
            try
            {
                var res = await _mediaPicker.PickPhotoAsync();
                // The lambda opens a new stream from the file each time the image source is read,
                // separate from the stream copied below.
                _imageSource = ImageSource.FromStream(() => res.GetStream());

                MemoryStream memory = new MemoryStream();
                await res.GetStream().CopyToAsync(memory);

                byte[] bytes = memory.ToArray();
                await Navigation.PushModalAsync(new CropView(bytes, Refresh));
                memory = null;
            }
            catch (Exception ex)
            {
                 var msg = ex.Message;
            }
        }
        public async Task TakeFromCamera(object sender, EventArgs args)
        {
            Setup();
            _imageSource = null;
            try
            {
                // Asks for the rear camera as the default device.
                var res = await _mediaPicker.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                {
                    DefaultCamera = Plugin.Media.Abstractions.CameraDevice.Rear
                });
                _imageSource = ImageSource.FromStream(() => res.GetStream());

                MemoryStream memory = new MemoryStream();
                await res.GetStream().CopyToAsync(memory);

                byte[] bytes = memory.ToArray();
                // As in TakePicture, the cropper gets a byte copy rather than the file stream.
                await Navigation.PushModalAsync(new CropView(bytes, Refresh));
                memory = null;
            }
            catch (Exception ex)
            {
                 var msg = ex.Message;
            }
        }
    }
}
