/*
 * Lists the forms and agreements attached to one class item and lets the user continue to a review
 * page. The constructor reads customer details from application properties and keeps the given
 * item. Each time the page appears, and on pull-to-refresh, the list is rebound from that item's
 * forms. Next pushes a review page that gets cart and class services and the same item.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Class
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClassItemFormsList : ContentPage
    {
        public ClassItemModel _classItemModel;
        public string _username;
        public string _apiKey;
        private List<ItemFormsAgreementsModel> _formsModelList;
        public string _customerId;

        #region constructor
        public ClassItemFormsList(ClassItemModel classItemModel)
        {
            // Indexing Properties throws if a key is absent, so these three keys must exist before
            // the page is built.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _classItemModel = classItemModel;
            // bgImage exists only after InitializeComponent, so the background is set after this
            // call.
            InitializeComponent();
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }

        }
        #endregion

        protected override void OnAppearing()
        {
            GetClassFormsList();
        }

        private void GetClassFormsList()
        {
            // ToList copies the forms, so each call binds a new list.
            ClassFormsList.ItemsSource = _classItemModel.FormsAgreements.FormsList.ToList();
        }

        private async void ClassFormsList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

            // Clearing the selection below raises this event again with null, and this check ends
            // that call.
            if (e.SelectedItem == null)
            {
                return;
            }
            string webViewUrl = (e.SelectedItem as FormsAgreementModel).WebViewUrl.ToString();

            ((ListView)sender).SelectedItem = null;

        }

        public void Handle_Refreshing(object sender, System.EventArgs e)
        {
            try
            {
                // Stops both indicators after rebinding so the refresh spinner does not keep
                // running.
                classFormsListLoader.IsRunning = false;
                GetClassFormsList();
                ClassFormsList.IsRefreshing = false;
            }
            catch (Exception ex)
            {
                string exMessage = ex.Message;
            }
        }

        private async void Next_Clicked(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new ClassItemReviewPage(App.Resolve<ICartBusiness>(), App.Resolve<IClassBusiness>(), _classItemModel));
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }

        }
    }
}
