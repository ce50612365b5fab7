/*
 * Adds a Pin bindable property to the partial PinPage class, so the page's Pin value can take part
 * in data binding.
 */
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Login
{
    public partial class PinPage : ContentPage
    {
        /// <summary>
        /// With TwoWay as the default mode, a binding also writes changes made on the page back to
        /// its source; Pin starts as null.
        /// </summary>
        public static BindableProperty PinProperty = BindableProperty.Create("Pin", typeof(string), typeof(PinPage), null, BindingMode.TwoWay);
    }
}
