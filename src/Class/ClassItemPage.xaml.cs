/*
 * Shows the details of one class and sends the user on to the next signup step. The constructor
 * reads the user's name, key and ids from the app's stored properties. OnAppearing loads the class
 * by id if none was passed in, then fetches its forms and agreements, fills the labels, and sets
 * the action button's text. Button_Clicked reads that same button text to choose the next page,
 * passing the shared _classItemModel along so each later page works on the same object.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Class
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClassItemPage : ContentPage
    {
        /// <summary>
        /// Only used when no model is passed to the constructor, to look the class up in
        /// OnAppearing.
        /// </summary>
        public string _classId;
        public ClassItemModel _classItemModel;
        private readonly IClassBusiness _classBusiness;
        public string _username;
        public string _apiKey;
        public string _customerId;
        public string _providerId;
        /// <summary>
        /// Blocks repeated taps while a navigation push is still being awaited.
        /// </summary>
        private bool _userTapped;
        /// <summary>
        /// The four property lookups use the dictionary indexer, so each key must already be
        /// stored; only the background image key is optional and checked first.
        /// </summary>
        public ClassItemPage(IClassBusiness classBusiness, ClassItemModel classItem = null, string itemid = "")
        {
            _classBusiness = classBusiness;
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            InitializeComponent();
            _classId = itemid;
            if (classItem != null)
            {
                _classItemModel = classItem;
            }
            // Runs after InitializeComponent, which creates the bgImage control.
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }

        /// <summary>
        /// Runs each time the page is shown: the class is fetched only once, but forms and
        /// agreements are fetched again on every appearance.
        /// </summary>
        protected async override void OnAppearing()
        {
            ClassItemLoader.IsVisible = true;
            ClassItemLoader.IsRunning = true;
            if (_classItemModel == null)
            {
                // For example, an id of "42" gives the fragment "&classId=42".
                var url = $"&classId={_classId}";
                // The first class returned for the id becomes the page's class model.
                _classItemModel = (await _classBusiness.GetClassList(_username, _apiKey, url))?.SelectMany(g => g).FirstOrDefault();
            }
            // This call reads _classItemModel.Id, so it runs after the class model is loaded.
            var classFormsAgreementsModel = await _classBusiness.GetFromsAgreementsByItemId(_username, _apiKey,
                $"&customerId={_customerId}&itemId={_classItemModel.Id}&itemType=class");
            try
            {
                _classItemModel.FormsAgreements = classFormsAgreementsModel;
                Title = _classItemModel.CategoryName;
                image.Source = _classItemModel.ImageSourceForViewPage;
                ClassName.Text = _classItemModel.Name;
                details.Text = _classItemModel.Description;
                details.IsVisible = !string.IsNullOrEmpty(_classItemModel.Description);
                details.LineBreakMode = LineBreakMode.TailTruncation;
                // A description of 120 characters is limited to three lines with the more label
                // shown; 95 characters or fewer hides the label and leaves MaxLines unchanged.
                if (_classItemModel.Description?.Length > 95)
                {
                    details.MaxLines = 3;
                    lblmore.IsVisible = true;
                }
                else
                {
                    lblmore.IsVisible = false;
                }
                // C2 formats with the current culture and two decimals, for example 25.5 shows as
                // "$25.50" under en-US.
                price.Text = $"{_classItemModel.Price:C2}";
                price.TextDecorations = _classItemModel.RegularPriceStrike;
                discountPrice.IsVisible = _classItemModel.IsDiscountAmount;
                discountPrice.Text = $"{_classItemModel.DiscountedPrice:C2}" + "  (Full Payment)";
                var lengthofclassdetails = _classItemModel.SessionDates.ToString();
                // Turns markup line breaks into visible ones, for example "Mon<br/>Tue" becomes
                // "Mon;" and "Tue" on separate lines.
                sessionDates.Text = _classItemModel.SessionDates.ToString().Replace("<br/>", ";\r\n");
                // Full-day classes hide the resource row; every other requirement shows the
                // resource name.
                if (_classItemModel.SignupRequirementId == (int)SignupRequirementEnum.FullDayClass)
                {
                    resourceStk.IsVisible = false;
                }
                else
                {
                    resourceStk.IsVisible = true;
                    resourceName.Text = _classItemModel.ResourceName;
                }
                location.Text = _classItemModel.LocationName;
                // The waitlist notice appears only when the class is full and a waitlist is
                // required.
                if (_classItemModel.IsClassFull && _classItemModel.WaitListRequirement)
                {
                    classIsFullmsg.IsVisible = true;
                    classIsFullmsg.Text = "This class is full. You will be added" +
                        " to the waitlist. (available :" + _classItemModel.AvailableWaitListSeats + "/" + _classItemModel.WaitListLimit + ")";
                }
                else
                {
                    classIsFullmsg.IsVisible = false;
                }
            }
            catch (Exception)
            {

            }
            // The loader is hidden after the try block, whether or not filling the labels
            // succeeded.
            ClassItemLoader.IsVisible = false;
            ClassItemLoader.IsRunning = false;
            // Button_Clicked compares against these exact strings, so a change here must be
            // matched there. Requirement 3 or full-day goes to sessions first, then a positive
            // payment option type, otherwise family members.
            if (_classItemModel.SignupRequirementId == 3 || _classItemModel.SignupRequirementId == (int)SignupRequirementEnum.FullDayClass)
            {
                buttonSession.Text = "GO TO PICK SESSION";
            }

            else if (_classItemModel.PaymentOptionType > 0)
            { buttonSession.Text = "GO TO PAYMENT OPTION"; }
            else
            {
                buttonSession.Text = "GO TO PICK FAMILY MEMBER";
            }
        }

        /// <summary>
        /// Routing follows the button text set in OnAppearing; the family-member text falls through
        /// to the last two branches.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            if (_userTapped)
                return;
            _userTapped = true;
            if (buttonSession.Text.ToUpper() == "GO TO PICK SESSION")
            {
                await Navigation.PushAsync(new ClassSessionListPage(App.Resolve<IClassBusiness>(), App.Resolve<ICartBusiness>(), _classItemModel));
            }
            else if (buttonSession.Text.ToUpper() == "GO TO PAYMENT OPTION")
            {
                await Navigation.PushAsync(new ClassPaymentOptionsPage(App.Resolve<IClassBusiness>(), App.Resolve<ICartBusiness>(), _classItemModel));
            }
            else if (_classItemModel.AllowMemberRegistration)
            {
                // Classes that allow member registration let the user choose people.
                await Navigation.PushAsync(new ClassPersonListPage(App.Resolve<ICartBusiness>(), App.Resolve<IFamilyMembersBusiness>(), _classItemModel));
            }
            else
            {
                // Otherwise a single "Self" entry stands in for the person list and the review
                // page opens directly.
                var member = new List<FamilyMembersModel>();
                member.Add(new FamilyMembersModel()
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
                // Keeps only entries flagged IsSelected, here the one "Self" entry.
                _classItemModel.SelectedPersonModel = member.Where(w => w.IsSelected).ToList();
                await Navigation.PushAsync(new ClassItemReviewPage(App.Resolve<ICartBusiness>(), App.Resolve<IClassBusiness>(), _classItemModel));
            }
            // Reset only after the push completes, so taps during the transition are ignored.
            _userTapped = false;
        }
        private void SwitchIwillPickitfromStore_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        private void MoreLabel_Tapped(object sender, EventArgs e)
        {
            // Opens the full description, since the page's label may be cut to three lines; the
            // push is not awaited.
            PopupNavigation.Instance.PushAsync(new DescriptionPopup(_classItemModel.Description, "Description"));
        }
    }
}
