/*
 * Declares three string bindable properties on ResetPinPage, each defaulting to null and using
 * OneWayToSource, so values set on the page are pushed to a bound source and source changes never
 * flow back.
 */
using Xamarin.Forms;
namespace BaseXamarinApp.Views.MyAccount {
    [Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\MyAccount\\ResetPinPage.xaml")]
    public partial class ResetPinPage : Xamarin.Forms.ContentPage {
        
        /// <summary>
        /// Registered under the name CnfPin rather than the field's name, so property-change
        /// notifications report CnfPin.
        /// </summary>
        public static BindableProperty PincnfProperty = BindableProperty.Create("CnfPin", typeof(string), typeof(ResetPinPage), null, BindingMode.OneWayToSource, null, null, null, null, null);

        /// <summary>
        /// Registered as NewPin, which also differs from its field name.
        /// </summary>
        public static BindableProperty PinProperty = BindableProperty.Create("NewPin", typeof(string), typeof(ResetPinPage), null, BindingMode.OneWayToSource, null, null, null, null, null);

        public static BindableProperty OldPinProperty = BindableProperty.Create("OldPin", typeof(string), typeof(ResetPinPage), null, BindingMode.OneWayToSource, null, null, null, null, null);
    }
}
