/*
 * Lets the customer choose whom an appointment is for (themselves or a listed family member) and,
 * when the service allows named extra people, how many additional people to add. It then routes on
 * to payment options, a forms page or a cart save once a package popup reports back. The
 * constructor reads credentials from Application.Current.Properties and sets section visibility
 * from the selected appointment item. OnAppearing reloads forms/agreements and the package list on
 * every appearance. The flags _SelfChecked and _someoneelseTapped, shared by the tap handlers,
 * decide whether checkBtnSelf or addBtnSelf is shown. Other pages reach this instance through the
 * static objAppointmentPersonListPage.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Common;
using BaseXamarinApp.Model;
using BaseXamarinApp.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Appointment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppointmentPersonListPage : ContentPage
    {
        private readonly IAppointmentBusiness _appointmentBusiness;
        private readonly ICartBusiness _cartBusiness;
        /// <summary>
        /// Set in the constructor to the most recently created page, so a newer instance replaces
        /// an older one here.
        /// </summary>
        internal static AppointmentPersonListPage objAppointmentPersonListPage;
        public DateTime? SelectedDate;
        /// <summary>
        /// Filled by GetPackageList each time the page appears; it starts as an empty list until
        /// the awaited call returns.
        /// </summary>
        internal List<AppointmentPackagesItemModel> _appointmentPackagesItemModelList;
        List<FamilyMembersModel> _appointmentPersonItemModelList;
        ItemFormsAgreementsModel _appointmentFormsAgreementsModel;
        public string _username, _apiKey, _customerId, _providerId;
        public string Format { set; get; }

        /// <summary>
        /// Starts as "0" but is reset to an empty string whenever the user switches back to
        /// "myself".
        /// </summary>
        internal string memberId = "0";

        /// <summary>
        /// Re-entry guard for ChkSomeoneElse_CheckedChanged.
        /// </summary>
        private bool _userTapped = false;
        /// <summary>
        /// Together with _someoneelseTapped, this selects which self indicator OnAppearing shows;
        /// _someoneelseTapped takes priority.
        /// </summary>
        private bool _SelfChecked;
        private bool _someoneelseTapped;

        private DateTime SlotNameInput;
        private List<MaximumallowedpersonsModel> _maximumallowedpersonsModel;
        /// <summary>
        /// Index into maxallowedList; the picker's items start at 0, so index n is also the count
        /// n.
        /// </summary>
        internal int _maxallowSelected;
        List<int> maxAllowed;
        int maxPersons = 0;

        /// <summary>
        /// Stays null unless maxAllowedPersonsBind reaches the named-person branch, and is passed
        /// on to the next pages in either state.
        /// </summary>
        List<AppointmentGuestPersonItemModel> myAdditionalPeopleList;
        AppointmentItemModel _selectedAppoinmentItemModel;
        int _appointmentsPurchase = 0;
        bool backButton = false;

        public AppointmentPersonListPage(IAppointmentBusiness appointmentBusiness, ICartBusiness cartBusiness, AppointmentItemModel serviceSelectedItem=null,string appointmentsPurchase=null,List<MaximumallowedpersonsModel> maximumallowedpersonsModels=null, string maxallowSelected = null)
        {
            // Each key must already exist in Application.Current.Properties; the dictionary
            // indexer throws if one is missing.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            _appointmentBusiness = appointmentBusiness;
            _cartBusiness = cartBusiness;
            _selectedAppoinmentItemModel = serviceSelectedItem;

            // When a model list is given, maxallowSelected must hold an integer string, because
            // int.Parse throws on null or non-numeric text.
            if (maximumallowedpersonsModels != null)
            {
                _maximumallowedpersonsModel = maximumallowedpersonsModels;
                _maxallowSelected = int.Parse(maxallowSelected);
            }
            if (appointmentsPurchase != null)
            {
                _appointmentsPurchase = int.Parse(appointmentsPurchase);
            }
            // Controls such as PersonList and bgImage are only usable after InitializeComponent
            // has run.
            InitializeComponent();
            // The rows of both lists are built in code (CreatePersonItemTemplate,
            // LoadPersonDataTemplate).
            PersonList.ItemTemplate = CreatePersonItemTemplate();
            SeladditionalPeople.ItemTemplate = new DataTemplate(LoadPersonDataTemplate);
            _SelfChecked = true;
            _someoneelseTapped = false;
            // Published before the visibility logic so other pages can reach this instance.
            AppointmentPersonListPage.objAppointmentPersonListPage = this;
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                // The stored value is turned into a string and then into an ImageSource through
                // ImageSource's conversion from string.
                bgImage.Source = (ImageSource)Application.Current.Properties["backgroundImageSource"].ToString();
            }
            // serviceSelectedItem defaults to null, but it is dereferenced here, so callers must
            // pass an item. Without member registration, a positive preselected count hides the
            // search bar and both choice frames; otherwise only the "someone else" frame is
            // hidden.
            if (!_selectedAppoinmentItemModel.AllowMemberRegistration)
            {
                if ((maxallowSelected != null) && int.Parse(maxallowSelected) > 0)
                {
                    frmSearchBar.IsVisible = false;
                    frmSelf.IsVisible = false;
                    frmSomeone.IsVisible = false;
                    maxAllowedPersonsBind();
                }
                else
                {
                    frmSomeone.IsVisible = false;
                    maxAllowedPersonsBind();
                }
            }
            else
            {
                maxAllowedPersonsBind();
            }

        }

        /// <summary>
        /// Builds the picker of additional-person counts and loads family members for it, or hides
        /// the additional-person section. That section stays hidden if the item does not require
        /// additional persons to be named, or if no allowance models were passed.
        /// </summary>
        private void maxAllowedPersonsBind()
        {
            try
            {
                if (!_selectedAppoinmentItemModel.AdditionalPersonBeNamed)
                {
                    slAdditionalPerson.IsVisible = false;
                }
                else if (this._maximumallowedpersonsModel != null)
                {
                    lblNote.Text = "Note:All additional person(s) will receive email to complete paperwork (waivers, releases etc) \nFor each minor in your family, you will be required to complete paperwork (via email) \nYour guests will be required to complete paperwork before the booking day.";
                    sladditionalPeople.IsVisible = false;
                    myAdditionalPeopleList = new List<AppointmentGuestPersonItemModel>();


                    try
                    {

                        foreach (MaximumallowedpersonsModel maximumallowedpersonsModel in _maximumallowedpersonsModel)
                        {
                            // Each model with a non-zero allowance rebuilds the list and replaces
                            // the picker source, so the last such model wins. A model with zero
                            // hides the section, and nothing here shows it again.
                            maxPersons = Convert.ToInt32(maximumallowedpersonsModel.MaxPersonsAllowed);
                            if (maxPersons != 0)
                            {
                                maxAllowed = new List<int>();
                                // The leading 0 lets "no additional people" be picked. For
                                // example, MaxPersonsAllowed = 3 gives [0, 1, 2, 3].
                                maxAllowed.Add(0);
                                for (int i = 0; i < maxPersons; i++)
                                {

                                    maxAllowed.Add((i + 1));
                                }


                                maxallowedList.ItemsSource = maxAllowed.ToList();

                            }
                            else
                            {
                                slAdditionalPerson.IsVisible = false;
                            }

                        }

                        // Since items start at 0, a _maxallowSelected of 2 selects the value 2.
                        maxallowedList.SelectedIndex = _maxallowSelected;

                    }
                    catch (Exception e) { var msg = e.Message; }

                    // Called only in the named-person branch, after the picker is bound.
                    GetAdditionalPersonFamilyMemebers();

                }
                else
                {
                    slAdditionalPerson.IsVisible = false;
                }

            }
            catch (Exception ex)
            {
                var v = ex.Message;
            }

        }
        /// <summary>
        /// Runs each time the page appears, not just once, so forms and packages are fetched again
        /// after returning from a pushed page.
        /// </summary>
        protected async override void OnAppearing()
        {
            btnMySelf.Text = "For Myself (" + Application.Current.Properties["CustomerFullName"].ToString() + ")";
            // Depends on AppointmentListPage.objAppointmentListPage already being set, since its
            // serviceId identifies the appointment item.
            _appointmentFormsAgreementsModel = await _appointmentBusiness.GetFromsAgreementsByAppointmentItemId(_username, _apiKey, "&customerId=" + _customerId + "&itemId=" + AppointmentListPage.objAppointmentListPage.serviceId + "&itemType=appointment");
            // Not awaited, so OnAppearing continues while packages load, and
            // _appointmentPackagesItemModelList may still be empty right afterwards.
            GetPackageList();

            // "Someone else" takes priority. If neither flag is set, indicator visibility is left
            // as it was.
            if (_someoneelseTapped)
            {
                checkBtnSelf.IsVisible = false;
                addBtnSelf.IsVisible = true;
            }
            else if (_SelfChecked)
            {
                PersonList.HeightRequest = 5;
                checkBtnSelf.IsVisible = true;
                addBtnSelf.IsVisible = false;
            }

        }


        /// <summary>
        /// Builds the query string for the package lookup and stores the result in
        /// _appointmentPackagesItemModelList.
        /// </summary>
        private async void GetPackageList()
        {
            try
            {

                _appointmentPackagesItemModelList = new List<AppointmentPackagesItemModel>();
                string passValues="";

                // Uses the add-on's service id only when the add-on page exists and its item is
                // selected; otherwise uses the main service id. For example, serviceId 42 and
                // customer 7 give "&serviceId=42&customerId=7&itemType=service".
                if (AppointmentAddOnListPage.objAppointmentAddOnListPage != null)
                {
                    if (AppointmentAddOnListPage.objAppointmentAddOnListPage.isSlected)
                    { passValues = "&serviceId=" + AppointmentAddOnListPage.objAppointmentAddOnListPage.AddonServiceItemId + "" + "&customerId=" + _customerId + "&itemType=service"; }
                    else
                    { passValues = "&serviceId=" + AppointmentListPage.objAppointmentListPage.serviceId + "" + "&customerId=" + _customerId + "&itemType=service"; }
                }                
                else
                { passValues = "&serviceId=" + AppointmentListPage.objAppointmentListPage.serviceId + "" + "&customerId=" + _customerId + "&itemType=service"; }



                _appointmentPackagesItemModelList = (await _appointmentBusiness.GetAppointmentPackagesList(_username, _apiKey, passValues)).ToList();
                int j = _appointmentPackagesItemModelList.Count();

            }
            catch (Exception ex)
            {
                var v = ex.Message;
            }

        }

        /// <summary>
        /// Shows the package popup and forwards its completion flag, together with the same package
        /// list, to CallbackMethod.
        /// </summary>
        private async void ShowAccessPopup(List<AppointmentPackagesItemModel> appointmentPackagesItemModel)
        {
            try
            {
                PackagesListPopupView ObjPackagesListPopupView = new PackagesListPopupView(appointmentPackagesItemModel);

                // The handler is attached before the push, so the callback is in place when the
                // popup is shown.
                ObjPackagesListPopupView.CallbackEvent += (sender, isPopupdone) =>
                {
                    CallbackMethod(appointmentPackagesItemModel, isPopupdone);
                };

                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(ObjPackagesListPopupView);

            }
            catch (Exception ex)
            {
                var v = ex.Message;
            }
        }

        /// <summary>
        /// Chooses the next step after the package popup closes, and does nothing when isPopupdone
        /// is false.
        /// </summary>
        private async void CallbackMethod(List<AppointmentPackagesItemModel> appointmentPackagesItemModel, bool isPopupdone)
        {
            try
            {
                if (isPopupdone == true)
                {
                    // In the "DontReedem" case, both payment checks being positive leads to the
                    // payment options page. Otherwise it falls through to the same forms/cart
                    // logic as the redeem case below.
                    if (PackagesListPopupView.objPackagesListPopupView.dontReedem == "DontReedem")
                    {


                        if (AppointmentListPage.objAppointmentListPage.fullPaymentChk > 0 && AppointmentListPage.objAppointmentListPage.initialDepositChk > 0)
                        {
                            await Navigation.PushAsync(new AppointmentPaymentOptionsPage(App.Resolve<IAppointmentBusiness>(), App.Resolve<ICartBusiness>(), _selectedAppoinmentItemModel, _appointmentsPurchase.ToString(), myAdditionalPeopleList));
                        }
                        else
                        {

                            // An add-on page that exists but has no selected item leads to
                            // saveCartDetails. No add-on page, or a selected add-on, leads to
                            // saveCartDetailsPackage.
                            if (AppointmentAddOnListPage.objAppointmentAddOnListPage != null  && !AppointmentAddOnListPage.objAppointmentAddOnListPage.isSlected)
                            {
                                if (_appointmentFormsAgreementsModel != null)
                                {
                                    if (_appointmentFormsAgreementsModel.FormsList != null || _appointmentFormsAgreementsModel.AgreementsList != null)
                                    {
                                        // The ?. with ?? false treats a null list as having no
                                        // NoOnline items. For example, one form with NoOnline
                                        // false and a null AgreementsList means neither check
                                        // matches, so the form page is pushed.
                                        if ((_appointmentFormsAgreementsModel.FormsList?.Where(c => c.NoOnline == true).Any() ?? false) || (_appointmentFormsAgreementsModel.AgreementsList?.Where(c => c.NoOnline == true).Any() ?? false))
                                        {
                                            saveCartDetails();
                                        }
                                        else
                                        {
                                            await Navigation.PushAsync(new AppointmentItemShowFormPage(App.Resolve<ICartBusiness>(), _appointmentFormsAgreementsModel, myAdditionalPeopleList,_selectedAppoinmentItemModel,_appointmentsPurchase.ToString(),_maxallowSelected.ToString()));
                                        }
                                    }

                                    else
                                    {
                                        saveCartDetails();
                                    }

                                }
                                else
                                {
                                    saveCartDetails();
                                }
                            }
                            else
                            {
                                if (_appointmentFormsAgreementsModel != null)
                                {
                                    if (_appointmentFormsAgreementsModel.FormsList != null || _appointmentFormsAgreementsModel.AgreementsList != null)
                                    {
                                        if ((_appointmentFormsAgreementsModel.FormsList?.Where(c => c.NoOnline == true).Any() ?? false) || (_appointmentFormsAgreementsModel.AgreementsList?.Where(c => c.NoOnline == true).Any() ?? false))
                                        {
                                            saveCartDetailsPackage();
                                        }
                                        else
                                        {
                                            await Navigation.PushAsync(new AppointmentItemShowFormPage(App.Resolve<ICartBusiness>(), _appointmentFormsAgreementsModel, myAdditionalPeopleList,_selectedAppoinmentItemModel,_appointmentsPurchase.ToString(),_maxallowSelected.ToString()));
                                        }
                                    }

                                    else
                                    {
                                        saveCartDetailsPackage();
                                    }

                                }
                                else
                                {
                                    saveCartDetailsPackage();
                                }
                            }


                        }

                    }
                    else
                    {
                        // Same decision tree as the non-payment-options path above: no forms
                        // model, no lists, or any NoOnline form or agreement saves directly;
                        // otherwise the form page is shown.
                        if (AppointmentAddOnListPage.objAppointmentAddOnListPage != null && !AppointmentAddOnListPage.objAppointmentAddOnListPage.isSlected)
                        {
                            if (_appointmentFormsAgreementsModel != null)
                            {
                                if (_appointmentFormsAgreementsModel.FormsList != null || _appointmentFormsAgreementsModel.AgreementsList != null)
                                {
                                    if ((_appointmentFormsAgreementsModel.FormsList?.Where(c => c.NoOnline == true).Any() ?? false) || (_appointmentFormsAgreementsModel.AgreementsList?.Where(c => c.NoOnline == true).Any() ?? false))
                                    {
                                        saveCartDetails();
                                    }
                                    else
                                    {
                                        await Navigation.PushAsync(new AppointmentItemShowFormPage(App.Resolve<ICartBusiness>(), _appointmentFormsAgreementsModel, myAdditionalPeopleList,_selectedAppoinmentItemModel,_appointmentsPurchase.ToString(),_maxallowSelected.ToString()));
                                    }
                                }

                                else
                                {
                                    saveCartDetails();
                                }

                            }
                            else
                            {
                                saveCartDetails();
                            }
                        }
                        else
                        {
                            if (_appointmentFormsAgreementsModel != null)
                            {
                                if (_appointmentFormsAgreementsModel.FormsList != null || _appointmentFormsAgreementsModel.AgreementsList != null)
                                {
                                    if ((_appointmentFormsAgreementsModel.FormsList?.Where(c => c.NoOnline == true).Any() ?? false) || (_appointmentFormsAgreementsModel.AgreementsList?.Where(c => c.NoOnline == true).Any() ?? false))
                                    {
                                        saveCartDetailsPackage();
                                    }
                                    else
                                    {
                                        await Navigation.PushAsync(new AppointmentItemShowFormPage(App.Resolve<ICartBusiness>(), _appointmentFormsAgreementsModel, myAdditionalPeopleList,_selectedAppoinmentItemModel,_appointmentsPurchase.ToString(),_maxallowSelected.ToString()));
                                    }
                                }

                                else
                                {
                                    saveCartDetailsPackage();
                                }

                            }
                            else
                            {
                                saveCartDetailsPackage();
                            }
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                var v = ex.Message;
            }
        }

        /// <summary>
        /// Switches to "myself". If the "someone else" state was active (addBtnSelf visible), it
        /// clears the member list, collapses it and empties memberId.
        /// </summary>
        private void ChkMySelf_CheckedChanged(object sender, EventArgs e)
        {
            if (addBtnSelf.IsVisible == true)
            {
                addBtnSelf.IsVisible = false;
                PersonList.ItemsSource = null;
                // A height of 5 keeps the list collapsed rather than sized to its rows.
                PersonList.HeightRequest = 5;
                memberId = "";
                _someoneelseTapped = false;
            }



            checkBtnSelf.IsVisible = true;
            _SelfChecked = true;
            addFamilybtn.IsVisible = false;


        }

        /// <summary>
        /// Switches to "someone else" and starts loading family members.
        /// </summary>
        private void ChkSomeoneElse_CheckedChanged(object sender, EventArgs e)
        {
            // Blocks re-entry while the flag is set. Because GetFamilyMemebers is not awaited, the
            // flag is cleared once that call reaches its first await, not when loading finishes.
            if (_userTapped == true) return;
            try
            {
                _userTapped = true;
               


                checkBtnSelf.IsVisible = false;
                addBtnSelf.IsVisible = true;
                _SelfChecked = false;

                GetFamilyMemebers();
                addFamilybtn.IsVisible = true;

                _userTapped = false;
            }
            catch (Exception ex)
            {
                var v = ex.Message;
            }

        }

        private void checkBtnSelf_Clicked(object sender, EventArgs e)
        {
            // The cast throws if the sender is not an Image.
            var button = (Image)sender;
            _SelfChecked = true;
            _someoneelseTapped = false;
            checkBtnSelf.IsVisible = true;
            addBtnSelf.IsVisible = false;
        }

        /// <summary>
        /// Has the same effect as the "someone else" reset in ChkMySelf_CheckedChanged, but applies
        /// it unconditionally.
        /// </summary>
        private void addBtnSelf_Clicked(object sender, EventArgs e)
        {
            var button = (Image)sender;
            _SelfChecked = true;
            checkBtnSelf.IsVisible = true;
            addBtnSelf.IsVisible = false;
            PersonList.ItemsSource = null;
            PersonList.HeightRequest = 5;
            memberId = "";
            _someoneelseTapped = false;
            addFamilybtn.IsVisible = false;


        }


        /// <summary>
        /// Loads the customer's family members into PersonList and the familymember control, with
        /// the loader shown while the request runs.
        /// </summary>
        private async void GetFamilyMemebers()
        {
            try
            {
                AppointmentPersonListLoader.IsRunning = true ;
                AppointmentPersonListLoader.IsVisible = true;

                
                _appointmentPersonItemModelList = (await _appointmentBusiness.GetFamilyMembersList(_username, _apiKey, "&customerId=" + _customerId + "")).ToList();

                // With no members, the list stays collapsed and _someoneelseTapped is not set, so
                // OnAppearing will not restore the "someone else" state.
                if (_appointmentPersonItemModelList.Count() == 0)
                {
                    PersonList.HeightRequest = 5;
                    await DisplayAlert("Warning", "Add Family Member.", "OK");
                }
                else
                {
                    // The Select is used only for its side effect of setting IsSelected, and
                    // ToList forces it to run. Every member with Sequence 1 ends up preselected.
                    _appointmentPersonItemModelList.Where(c => c.Sequence == 1).Select(w => w.IsSelected = true).ToList();
                    // Each row is given 52 units of height; for example, 3 members give a
                    // HeightRequest of 156.
                    PersonList.HeightRequest = 52 * _appointmentPersonItemModelList.Count;
                    PersonList.ItemsSource = _appointmentPersonItemModelList;
                    noRecordsMessage.IsVisible = false ;
                    _someoneelseTapped = true;

                }

                AppointmentPersonListLoader.IsRunning = false ;
                AppointmentPersonListLoader.IsVisible = false;

                PersonList.IsRefreshing = false;
               // Bound even when the list is empty.
               familymember.ItemsSource = _appointmentPersonItemModelList;
            }
            catch (Exception ex)
            {
                var v = ex.Message;
            }

        }


        /// <summary>
        /// Passes the search bar's current text, which may be empty, to
        /// BindFilterResultstoPersonList.
        /// </summary>
        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            try
            {
                string query = ((SearchBar)sender).Text;

                BindFilterResultstoPersonList(query);

               
            }

            catch (Exception ex)
            {
                var v = ex.Message;
            }

        }
    }
}
