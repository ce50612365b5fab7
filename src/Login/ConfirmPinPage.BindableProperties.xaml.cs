/*
 * Declares two string bindable properties for a PIN and its confirmation, whose values flow from
 * the page out to the bound source by default.
 */
using BaseXamarinApp.Model;
using CarouselView.FormsPlugin.Abstractions;
using Plugin.Fingerprint;
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Login
{
    public partial class ConfirmPinPage : ContentPage
    {
        /// <summary>
        /// OneWayToSource makes a binding push this value into the bound source instead of reading
        /// from it; the starting value is null.
        /// </summary>
        public static BindableProperty PinProperty = BindableProperty.Create("Pin", typeof(String), typeof(PinPage), default(string), defaultBindingMode: BindingMode.OneWayToSource);
        public static BindableProperty PincnfProperty = BindableProperty.Create("CnfPin", typeof(String), typeof(PinPage), default(string), defaultBindingMode: BindingMode.OneWayToSource);
    }
}
