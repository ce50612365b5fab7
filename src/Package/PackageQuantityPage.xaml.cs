/*
 * Shows the quantities picked for one package, lets the user remove one by tapping its label, and
 * moves on to a person-list page for the same package. The constructor keeps the package model,
 * publishes the page through a static field and creates the quantity list that feeds the picker.
 * Removal detaches the picker handler, refreshes the list view and the picker selection, then
 * re-attaches it.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Package
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PackageQuantityPage : ContentPage
    {
        /// <summary>
        /// Holds the most recently constructed page.
        /// </summary>
        internal static PackageQuantityPage objPackageQuantityPage;
        private List<int> qtyList;
        public List<packageQty> _userSelectedPackages;
        public PackageItemModel _packageItemModel;

        public PackageQuantityPage(PackageItemModel packageItemModel)
        {
            InitializeComponent();
            objPackageQuantityPage = this;
            _packageItemModel = packageItemModel;
            addPackageQty();
        }
        private void addPackageQty()
        {
            try
            {
                qtyList = new List<int>();
             
            }
            catch (Exception ex)
            {
                var errMsg = ex.Message;
               
            }
        }
        private void PackageQty_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        private void RemoveItem_Clicked(object sender, EventArgs e)
        {
            txtPackageQty.SelectedIndexChanged -= PackageQty_SelectedIndexChanged;
            txtPackageQty.SelectedIndexChanged -= PackageQty_SelectedIndexChanged;
            try
            {

                // The tapped label's binding context is its row's packageQty, matched by
                // packageQtyId.
                packageQty checkQty = (packageQty)((Label)sender).BindingContext;
                packageQty result = _userSelectedPackages.Where(i => i.packageQtyId == checkQty.packageQtyId).FirstOrDefault();
                if (result.packageQtyId != 0)
                {
                    _userSelectedPackages.Remove(result);
                    // A new list instance makes the list view re-render after removal.
                    lvPackageQty.ItemsSource = _userSelectedPackages.ToList();

                    // The selection follows the last remaining entry's id as one-based: id 3
                    // selects index 2, while id 0 selects index 0.
                    int index = _userSelectedPackages[_userSelectedPackages.Count - 1].packageQtyId;
                    txtPackageQty.ItemsSource = qtyList.ToList();
                    if (index == 0)
                        txtPackageQty.SelectedIndex = index;
                    else
                        txtPackageQty.SelectedIndex = index - 1;
                }

            }
            catch (Exception ex)
            {
                var errMsg = ex.Message;
            }
            txtPackageQty.SelectedIndexChanged += PackageQty_SelectedIndexChanged;
        }
        private async void TapGestureRecognizernext_TappedNext(object sender, EventArgs e)
        {
            try
            {
                // The next page gets the family-members service from App.Resolve and the same
                // package model.
                await Navigation.PushAsync(new PackagePersonListPage(App.Resolve<IFamilyMembersBusiness>(), _packageItemModel));
            }
            catch(Exception ex)
            {
                var errMsg = ex.Message;
            }

        }
    }
}
