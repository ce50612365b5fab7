/*
 * Shows a caller-supplied list of family membership barcode models in a carousel popup; the close
 * button removes the topmost popup from the popup navigation stack.
 */
using BaseXamarinApp.Model;
using CarouselView.FormsPlugin.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BarCodeImagePopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public BarCodeImagePopupPage(List<CustomerFamilyMembershipBarcodeModel> barcodeurlList)
        {
            InitializeComponent();

            // Must follow InitializeComponent, which creates the carousel; ToList binds a copy, so
            // later changes to the caller's list don't reach it.
            this.cvBarCodeImageList.ItemsSource = barcodeurlList.ToList();
        }

        #region ClosesButton_Clicked
        async void ClosesButton_Clicked(object sender, EventArgs e)
        {
            // Passing true animates the dismissal.
            await PopupNavigation.Instance.PopAsync(true);
        }
        #endregion

    }
}
