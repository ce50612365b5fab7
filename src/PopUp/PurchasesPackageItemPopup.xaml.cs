/*
 * Shows a list of purchased package items in a popup. The caller builds it with the items,
 * subscribes to CallbackEvent, then calls Show. When the popup disappears, CallbackEvent reports
 * _isPopupDone.
 */
using BaseXamarinApp.Model;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchasesPackageItemPopup : PopupPage
    {
        /// <summary>
        /// Nothing in this class sets it, so it reaches CallbackEvent as false unless outside code
        /// changes it.
        /// </summary>
        public bool _isPopupDone = false;
        public event EventHandler<bool> CallbackEvent;

        List<MyPurchasesPackageItemsModel> _packageItemsList;


        public PurchasesPackageItemPopup(List<MyPurchasesPackageItemsModel> packageItemsList)
        {
            this._packageItemsList = packageItemsList;
            InitializeComponent();
            // ToList hands the list view its own copy, so later changes to the caller's list don't
            // appear.
            packageList.ItemsSource = this._packageItemsList.ToList(); 
        }

        protected override void OnDisappearing()
        {
            CallbackEvent?.Invoke(this, _isPopupDone);
        }

        void CloseButton_Clicked(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync(true);

        }

        public async void Show()
        {
            await Navigation.PushPopupAsync(this);
        }

        void packageList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null; // de-select the row
        }
    }
}
