/*
 * Displays a list of membership items in a popup and, whenever the popup disappears, raises
 * CallbackEvent with the _isPopupDone flag.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Views.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchasesMembershipItemPopup : PopupPage
    {
        public bool _isPopupDone;
        List<MyPurchasesMembershipItemsModel> _membershipItemsList;

        public event EventHandler<bool> CallbackEvent;

        public PurchasesMembershipItemPopup(List<MyPurchasesMembershipItemsModel> membershipItemsList)
        {
            InitializeComponent();
            // ToList hands the ListView a separate list, so later changes to the caller's list do
            // not alter the rows; a null argument throws here.
            membershipList.ItemsSource = membershipItemsList.ToList();
        }

        protected override void OnDisappearing()
        {
            CallbackEvent?.Invoke(this, _isPopupDone);
        }

        void CloseButton_Clicked(object sender, System.EventArgs e)
        {
            // The popup is removed with animation, which leads to OnDisappearing raising
            // CallbackEvent.
            PopupNavigation.Instance.PopAsync(true);
        }

        public async void Show()
        {
            // Because the method is async void, callers cannot await the push.
            await Navigation.PushPopupAsync(this);
        }

        void membershipList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null; // de-select the row
        }
    }
}
