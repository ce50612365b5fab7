using BaseXamarinApp.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BarcodeImagPage : ContentPage
    {
        private List<CustomerFamilyMembershipBarcodeModel> _barcodeurlList;
        /// <summary>
        /// Keeps the caller's list in a field and shows a separate copy of it in the collection
        /// view.
        /// </summary>
        public BarcodeImagPage(List<CustomerFamilyMembershipBarcodeModel> barcodeurlList)
        {
            _barcodeurlList = barcodeurlList;
            // Must run before the named XAML controls are used, because they are assigned here.
            InitializeComponent();
            cvBarCodeImageList.ItemsSource = barcodeurlList.ToList();
            cvBarCodeImageList.BindingContextChanged += CvBarCodeImageList_BindingContextChanged;

        }

        private void CvBarCodeImageList_BindingContextChanged(object sender, EventArgs e)
        {
        }

        protected override async void OnAppearing()
        {
            // Checked first because reading a missing key throws, so without a saved value the
            // default background stays.
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                // The string is turned into an image source by Xamarin.Forms' implicit conversion.
                bgImage.Source = (Application.Current.Properties["backgroundImageSource"].ToString());
            }

        }

        private void TapGestureRecognizer_TappedName(object sender, EventArgs e)
        {
           
        }
    }
}
