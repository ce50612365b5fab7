/*
 * Shows the sessions of one class in a list, lets the customer pick sessions, and then opens the
 * next signup step. The constructor takes the class model and the customer name, API key and id
 * stored in the application properties. GetClassSessionList runs each time the page appears or is
 * pulled to refresh. It loads the sessions, carries earlier picks over by session Id, and sets the
 * next button's caption from the class settings. The tap and image handlers change IsSelected
 * flags in the shared _classSessionModelList. Button_Clicked copies the flagged sessions into the
 * class model and chooses the next page by matching that caption.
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
    public partial class ClassSessionListPage : ContentPage
    {
        private readonly IClassBusiness _classBusiness;
        /// <summary>
        /// Stays null until the first load that returns sessions, and then keeps the IsSelected
        /// flags between reloads.
        /// </summary>
        private System.Collections.Generic.IEnumerable<ClassSessionModel> _classSessionModelList;
        private readonly ICartBusiness _cartBusiness;

        public ClassItemModel _classItemModel;
        public string _username, _apiKey;
        public int _classId;
        public string _customerId;
        public ClassSessionListPage(IClassBusiness classBusiness, ICartBusiness cartBusiness, ClassItemModel classItemModel)
        {
            _classBusiness = classBusiness;
            _classItemModel = classItemModel;
            _classId = _classItemModel.Id;
            _cartBusiness = cartBusiness;
            InitializeComponent();


            // These three keys are read without a check, so they must already be stored; the
            // background image below is optional.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }

        protected override void OnAppearing()
        {
            // Runs on every appearance, so coming back from a later page reloads the list and
            // keeps the current picks.
            GetClassSessionList(_classId);
        }
        private async void GetClassSessionList(int classId)
        {
            classSessionListLoader.IsRunning = true;
            classSessionListLoader.IsVisible = true;

            // The class id goes into the request as a query-string fragment; for class 12 this is
            // "&classId=12".
            string paramslist = "&classId=" + classId;
            IEnumerable<ClassSessionModel> sessions;
            try
            {
                sessions = await _classBusiness.GetClassSessionList(_username, _apiKey, paramslist);
            }
            catch (Exception)
            {
                // A failed request ends quietly: the spinners stop and the list and its picks stay
                // as they were.
                classSessionListLoader.IsRunning = false;
                classSessionListLoader.IsVisible = false;
                SessionList.IsRefreshing = false;
                return;
            }
            // An empty result only shows the message, and the list on screen and the stored picks
            // are left unchanged.
            if (sessions.Count() == 0)
            {
                noRecordsMessage.IsVisible = true;
            }
            else
            {
                // A single available session is selected by default.
                if (sessions.Count() == 1)
                {
                    // The list has one element here, so sorting makes no difference and that
                    // element is the one marked selected.
                    sessions.OrderBy(c => c.Name).ToList().FirstOrDefault().IsSelected = true;
                    _classSessionModelList = sessions.ToList();
                }
                // With a single session the list was already set above, so control goes to the
                // carry-over branch, which keeps that one pick.
                if (_classSessionModelList == null)
                {
                    // On the first load, picks saved in the class model on an earlier visit are
                    // applied to the new objects by matching Id.
                    if (_classItemModel.SelectedSessionModel != null)
                    {
                        foreach (ClassSessionModel selectedClassSessionModel in _classItemModel.SelectedSessionModel.Where(w => w.IsSelected).ToList())
                        {
                            // ToList forces the Select to run, and that is when the matching
                            // sessions get their flag.
                            sessions.Where(w => w.Id == selectedClassSessionModel.Id).Select(w => w.IsSelected = true).ToList();
                        }
                        _classSessionModelList = sessions.ToList();
                    }
                    else
                    {
                        _classSessionModelList = sessions.ToList();
                    }
                }
                else
                {
                    // On a later load, such as a pull-to-refresh or coming back to this page,
                    // selections are carried over by Id only when at least one exists. Either way
                    // the freshly loaded list replaces the previous one.
                    if (_classSessionModelList.Where(w => w.IsSelected).ToList().Count() > 0)
                    {
                        foreach (ClassSessionModel selectedClassSessionModel in _classSessionModelList.Where(w => w.IsSelected).ToList())
                        {
                            sessions.Where(w => w.Id == selectedClassSessionModel.Id).Select(w => w.IsSelected = true).ToList();
                        }
                    }
                    _classSessionModelList = sessions.ToList();
                }



                noRecordsMessage.IsVisible = false;
                // Sessions are always shown sorted by Name, and each handler below rebinds the
                // rows in the same order.
                SessionList.ItemsSource = _classSessionModelList.OrderBy(c => c.Name).ToList();



                // A payment option type takes priority: with type 2 the caption is the payment
                // one, whatever AllowMemberRegistration holds.
                if (_classItemModel.PaymentOptionType > 0)
                {
                    btnNext.Text = "GO TO PAYMENT OPTION";
                }
                else if (_classItemModel.AllowMemberRegistration)
                {
                    btnNext.Text = "GO TO FAMILY MEMBER";

                }
                else
                {
                    btnNext.Text = "GO TO REVIEW";
                }
            }


            classSessionListLoader.IsRunning = false;
            classSessionListLoader.IsVisible = false;
            SessionList.IsRefreshing = false;
        }
        private void SessionList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null at the end raises this event again with null, and that
            // call stops here.
            if (e.SelectedItem == null) return;
            var selectedItem = e.SelectedItem as ClassSessionModel;
            // The flag is read before any change, so tapping a row turns its own selection on or
            // off.
            bool wasSelected = selectedItem.IsSelected;
            if (_classItemModel.SignupRequirementId == 3)
            {
                _classSessionModelList.Where(w => w.IsSelected = true).Select(w => w.IsSelected = false).ToList();
            }
            _classSessionModelList.Where(w => w.Id == selectedItem.Id).Select(w => w.IsSelected = !wasSelected).ToList();
            // A new sorted list is assigned so the rows are rebound with the updated flags.
            SessionList.ItemsSource = _classSessionModelList.OrderBy(c => c.Name).ToList();

            ((ListView)sender).SelectedItem = null;


        }
        private async void Button_Clicked(object sender, EventArgs e)
        {
            // The check covers both a list that never loaded and a list with nothing picked.
            if (_classSessionModelList == null || _classSessionModelList.Where(w => w.IsSelected).ToList().Count() == 0)
            {
                await DisplayAlert("Session", "Select at least one session", "OK");
            }
            else
            {
                System.Collections.Generic.List<ClassSessionModel> _selectedItemModel = new System.Collections.Generic.List<ClassSessionModel>();

                _selectedItemModel = _classSessionModelList.Where(w => w.IsSelected).ToList();

                // Only the picked sessions are stored on the class model, which later pages
                // receive and which a later visit reads back.
                _classItemModel.SelectedSessionModel = _selectedItemModel;

                // The page to open is chosen by comparing the caption set during loading, so these
                // strings must match the ones given there.
                if (btnNext.Text.ToUpper() == "GO TO PAYMENT OPTION")
                {
                    await Navigation.PushAsync(new ClassPaymentOptionsPage(App.Resolve<IClassBusiness>(), App.Resolve<ICartBusiness>(), _classItemModel));
                }
                else if (btnNext.Text.ToUpper() == "GO TO FAMILY MEMBER")
                {
                    if (_classItemModel.AllowMemberRegistration)
                    {
                        await Navigation.PushAsync(new ClassPersonListPage(App.Resolve<ICartBusiness>(), App.Resolve<IFamilyMembersBusiness>(), _classItemModel));
                    }
                }
                else if (btnNext.Text.ToUpper() == "GO TO REVIEW")
                {
                    System.Collections.Generic.List<FamilyMembersModel> _selectedPersonItemModel = new System.Collections.Generic.List<FamilyMembersModel>();

                    // On the review path no family member is chosen, so a single "Self" entry,
                    // already marked selected, stands for the customer.
                    _selectedPersonItemModel.Add(new FamilyMembersModel()
                    {
                        Id = 0,
                        CustomerId = 0,
                        Email = "",
                        FirstName = "Self",
                        LastName = "",
                        MiddleName = "",
                        Status = true,
                        Relation = "self",
                        IsPrimary = true,
                        IsSelected = true,
                        DisplayOrder = 0,
                        Type = false
                    });
                    _classItemModel.SelectedPersonModel = _selectedPersonItemModel.Where(w => w.IsSelected).ToList();



                    // Each next page gets the same class model object, which now carries the
                    // selected sessions and people.
                    await Navigation.PushAsync(new ClassItemReviewPage(App.Resolve<ICartBusiness>(), App.Resolve<IClassBusiness>(), _classItemModel));

                }
            }
        }
        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {


        }
        private void checkBtn_Clicked(object sender, EventArgs e)
        {
            var imageSender = (Image)sender;
            var selectedItem = (ClassSessionModel)imageSender.BindingContext;


            // The image's binding context is the row's session, and its Id finds the stored
            // session whose flag is cleared.
            _classSessionModelList.Where(w => w.Id == selectedItem.Id).Select(w => w.IsSelected = false).ToList();

            SessionList.ItemsSource = _classSessionModelList.OrderBy(c => c.Name).ToList();


        }

        private void addBtn_Clicked(object sender, EventArgs e)
        {
            var imageSender = (Image)sender;
            var selectedItem = (ClassSessionModel)imageSender.BindingContext;
            if (_classItemModel.SignupRequirementId == 3)
            {
                _classSessionModelList.Where(w => w.IsSelected = true).Select(w => w.IsSelected = false).ToList();
            }
            // This sets the flag unconditionally, unlike the row tap, which turns it on or off.
            _classSessionModelList.Where(w => w.Id == selectedItem.Id).Select(w => w.IsSelected = true).ToList();

            SessionList.ItemsSource = _classSessionModelList.OrderBy(c => c.Name).ToList();

        }
        private void Handle_Refreshing(object sender, EventArgs e)
        {
            try
            {
                classSessionListLoader.IsRunning = false;
                // GetClassSessionList turns off the pull-to-refresh indicator when the load ends
                // or fails.
                GetClassSessionList(_classId);
            }
            catch (Exception ex)
            {
                var test = ex.Message;
            }
        }
    }
}
