/*
 * Shows one package's details: its name, category, image, description, price, expiration, the
 * locations it can be bought at and the items it includes. The constructor reads session values
 * from Application.Current.Properties and keeps the model. OnAppearing fills the controls from
 * that model each time the page shows. Picking a location, or tapping the next control, records
 * the selection on the same model and passes it on to PackagePaymentOptionListPage. The
 * _userTapped flag allows one such push per showing, and _isRowEvenItemPage alternates row colours
 * as list cells appear.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Package
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PackageItemPage : ContentPage
    {
        private readonly IPackageBusiness _packageBusiness;
        public PackageItemModel _packageItemModel;
        public string _username;
        public string _apiKey;
        public string _customerId;
        public string _providerId;
        private bool _isRowEvenItemPage;

        private bool _userTapped;

        public PackageItemPage(IPackageBusiness packageBusiness, PackageItemModel packageItemModel)
        {
            InitializeComponent();
            _isRowEvenItemPage = false;
            // Each of these keys must already exist in Properties with a non-null value, or the
            // indexer or ToString throws and the page cannot be built.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            _packageBusiness = packageBusiness;
            _packageItemModel = packageItemModel;

            packageName.Text = packageItemModel.Name;
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }

        protected override void OnAppearing()
        {
            // Starting at true means the first cell gets GridRowAlternateColor and the second
            // GridRowFirstColor. One flag is shared by both lists, so the pattern continues from
            // the location rows into the included-item rows.
            _isRowEvenItemPage = true;
            // Clearing the guard here lets a location be picked again after returning from the
            // payment page.
            _userTapped = false;

            PackageItemLoader.IsVisible = true;
            PackageItemLoader.IsRunning = true;
            // Any exception stops filling the remaining controls, but it is swallowed so the
            // loader below is still hidden.
            try
            {
                packageItemContentPage.Title = _packageItemModel.Category;
                image.Source = _packageItemModel.ImageSource;
                packageName.Text = _packageItemModel.Name;
                details.Text = _packageItemModel.Details;
                details.IsVisible = !string.IsNullOrEmpty(_packageItemModel.Details);

                // Text over 140 characters is cut to three lines and the "more" label is shown;
                // tapping it opens the full text in a popup.
                if (!string.IsNullOrEmpty(_packageItemModel.Details) && _packageItemModel.Details.Length > 140)
                {
                    details.MaxLines = 3;
                    lblmore.IsVisible = true;
                }
                else
                {
                    lblmore.IsVisible = false;
                }
                // The price is formatted as currency with two decimals in the current culture, so
                // 12.5 becomes "$12.50" under en-US.
                price.Text = string.Format("{0:C2}", _packageItemModel.Price);
                expiration.Text = _packageItemModel.Expiration;

                if (_packageItemModel.PackageLocationModelList != null)
                {
                    // With no locations, neither the next control nor the selection message is
                    // shown and the empty message appears. With exactly one, the next control is
                    // offered. With several, the user must pick a row from the list.
                    if (_packageItemModel.PackageLocationModelList.Count() == 0)
                    {
                        slNext.IsVisible = false;
                        locationSelectionMsg.IsVisible = false;
                        noRecordsMessage.IsVisible = true;
                    }
                    else if (_packageItemModel.PackageLocationModelList.Count > 0)
                    {
                        noRecordsMessage.IsVisible = false;
                        if (_packageItemModel.PackageLocationModelList.Count() == 1)
                        {
                            locationSelectionMsg.IsVisible = false;
                            slNext.IsVisible = true;
                        }
                        else
                        {
                            slNext.IsVisible = false;
                        }
                        PackageLocationList.ItemsSource = _packageItemModel.PackageLocationModelList.ToList();
                        // The height is sized to fit every row without scrolling; for 3 locations
                        // it is 55 * 3 + 30 = 195.
                        PackageLocationList.HeightRequest = 55 * _packageItemModel.PackageLocationModelList.Count() + 30;
                        listLocationLayout.IsVisible = true;
                    }

                }
                else
                {
                    slNext.IsVisible = false;
                    noRecordsMessage.IsVisible = true;
                }

                // A null AssociatedItemList throws here and lands in the catch, leaving this
                // section in its default state.
                if (_packageItemModel.AssociatedItemList.Count > 0)
                {
                    PackageIncludedItemList.ItemsSource = _packageItemModel.AssociatedItemList.ToList();
                    // For 2 items the height is 40 * 2 + 25 = 105.
                    PackageIncludedItemList.HeightRequest = 40 * _packageItemModel.AssociatedItemList.Count() + 25;
                    itemListLayout.IsVisible = true;
                }
                else
                {
                    itemListLayout.IsVisible = false;
                }
            }
            catch (Exception)
            {

            }
            PackageItemLoader.IsVisible = false;
            PackageItemLoader.IsRunning = false;

        }

        private async void PackageLocationList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // This blocks double taps from pushing the payment page twice.
            if (_userTapped == true)
            {
                return;
            }

            //Navigate to next page
            try
            {
                if (e.SelectedItem != null)
                {
                    _userTapped=true;
                    var selectedLocation = e.SelectedItem as PackageLocationModel;
                    // Clearing the selection raises ItemSelected again with a null item, which the
                    // null check ignores. It also lets the same row be chosen again later.
                    PackageLocationList.SelectedItem = null;

                    // This keeps at most one location marked IsSelected before the chosen one is
                    // flagged.
                    _packageItemModel.PackageLocationModelList.Where(w => w.IsSelected == true).ToList().ForEach(w => { w.IsSelected = false; });

                    selectedLocation.IsSelected = true;
                    _packageItemModel.SelectedLocationModel = selectedLocation;
                    await Navigation.PushAsync(new PackagePaymentOptionListPage(App.Resolve<IPackageBusiness>(), _packageItemModel));

                    _userTapped = true;
                }

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Only cells whose view still has the default background are coloured, but the flag flips
        /// for every cell, so each row keeps its place in the alternation.
        /// </summary>
        private void Cell_OnAppearing(object sender, EventArgs e)
        {
            var viewCell = (ViewCell)sender;

            if (viewCell.View != null)
            {
                if (viewCell.View.BackgroundColor == default(Color))
                {
                    if (!_isRowEvenItemPage)
                    {
                        // If the resource is missing, the value is null and the cast to Color
                        // throws.
                        Application.Current.Resources.TryGetValue("GridRowFirstColor", out object dynamicResourceValue1);

                        viewCell.View.BackgroundColor = (Color)dynamicResourceValue1;
                    }
                    else
                    {
                        Application.Current.Resources.TryGetValue("GridRowAlternateColor", out object dynamicResourceValue2);
                        viewCell.View.BackgroundColor = (Color)dynamicResourceValue2;
                    }
                }
            }
            _isRowEvenItemPage = !_isRowEvenItemPage;
        }

        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // The cart page is opened with null as its second argument.
            await Navigation.PushAsync(new CartPage(App.Resolve<ICartBusiness>(), null));
        }

        private async void MoreLabel_Tapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new DescriptionPopup(_packageItemModel.Details, "Description"), true);
        }

        private async void TapGestureRecognizernext_TappedNext(object sender, EventArgs e)
        {
            //Navigate to next page
            try
            {
                // Every location is marked selected and the first one becomes
                // SelectedLocationModel; with the single location this control is shown for, both
                // refer to the same entry.
                _packageItemModel.PackageLocationModelList.Where(w => w.IsSelected == false).ToList().ForEach(w => w.IsSelected = true);
                _packageItemModel.SelectedLocationModel = _packageItemModel.PackageLocationModelList.FirstOrDefault();
                await Navigation.PushAsync(new PackagePaymentOptionListPage(App.Resolve<IPackageBusiness>(), _packageItemModel));
            }
            catch (Exception ex)
            {
            }
        }
    }
}
