/*
 * Walks a user through the forms and then the agreements attached to a class item, one web page
 * per item, before moving on to a review page. Each page instance shows the item whose Sequence
 * matches the counter it was built with, loads that item's URL into the web view and advances that
 * counter, so the next instance is created with the following sequence numbers. A bridge action
 * registered on the web view and the skip button mark the shown item as submitted on the shared
 * ClassItemModel, then push either another instance of this page or the review page. At each step
 * a form is chosen before an agreement.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BaseXamarinApp.Model;
using BaseXamarinApp.Business;
using BaseXamarinApp.Custom;

namespace BaseXamarinApp.Views.Class
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClassItemShowFormPage : ContentPage
    {
        /// <summary>
        /// Shared by every page in the chain and by the review page, and the IsSubmitted flags are
        /// set on its lists.
        /// </summary>
        public ClassItemModel _classItemModel;
        /// <summary>
        /// The item currently displayed; it stays null when neither list has an entry at the given
        /// sequences.
        /// </summary>
        private FormsAgreementModel _formsModel;
        private Uri _uri;
        /// <summary>
        /// Sequence of the next form to look for; after the constructor shows a form it is one past
        /// that form's Sequence.
        /// </summary>
        private int _fromSequenceNext = 1;
        /// <summary>
        /// Sequence of the next agreement to look for; it advances only when the constructor shows
        /// an agreement.
        /// </summary>
        private int _agreementSequenceNext = 1;
        /// <summary>
        /// Read only after the web view finishes navigating, to toggle slSkip.
        /// </summary>
        private bool isSkipvisible;
        public ClassItemShowFormPage(ClassItemModel classItemModel, int formSequence = 1, int agreementsequence = 1)
        {
            _classItemModel = classItemModel;
            _fromSequenceNext = formSequence;
            _agreementSequenceNext = agreementsequence;
            InitializeComponent();

            classFromsLoader.IsRunning = true;
            classFromsLoader.IsVisible = true;
            // Example: built with (model, 1, 1) and a form with Sequence 1 exists, so that form is
            // shown, the form counter becomes 2 and the agreement counter stays 1.
            if (_classItemModel.FormsAgreements.FormsList != null && _classItemModel.FormsAgreements.FormsList.Where(c => c.Sequence == _fromSequenceNext).Any())
            {
                title.Text = title.Text + "form";
                _formsModel = _classItemModel.FormsAgreements.FormsList.Where(c => c.Sequence == _fromSequenceNext).FirstOrDefault();
                // The URL string is parsed into a Uri first, so a malformed WebVwURLSource throws
                // here rather than reaching the web view.
                _uri = new Uri(_classItemModel.FormsAgreements.FormsList.Where(c => c.Sequence == _fromSequenceNext).FirstOrDefault().WebVwURLSource);
                wvUrl.Source = _uri.ToString();
                _fromSequenceNext = _fromSequenceNext + 1;
                // The skip button is offered only when the current item can be skipped.
                isSkipvisible = _formsModel.CanSkip == "YES";
            }
            else if (_classItemModel.FormsAgreements.AgreementsList != null && _classItemModel.FormsAgreements.AgreementsList.Where(c => c.Sequence == _agreementSequenceNext).Any())
            {
                // Reached only when no form has the current form sequence, so agreements come
                // after the forms.
                title.Text = title.Text + "agreement";
                _formsModel = _classItemModel.FormsAgreements.AgreementsList.Where(c => c.Sequence == _agreementSequenceNext).FirstOrDefault();
                _uri = new Uri(_classItemModel.FormsAgreements.AgreementsList.Where(c => c.Sequence == _agreementSequenceNext).FirstOrDefault().WebVwURLSource);
                wvUrl.Source = _uri.ToString();
                _agreementSequenceNext = _agreementSequenceNext + 1;
                isSkipvisible = _formsModel.CanSkip == "YES";
            }

        }
        // WebView Bridge Attempt
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Animates the progress bar to 90 percent over 900 ms before the bridge is set up.
            await progress.ProgressTo(0.9, 900, Easing.SpringIn);

            // set the calls for the bridge
            wvUrl.RegisterAction(data =>
            {

                // Marking and navigation are marshalled onto the main thread, since the page's
                // script can invoke the bridge from another thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // first set submitted models to true
                    if (_formsModel.Type == "form")
                    {
                        // Select is lazy, and ToList forces it so the IsSubmitted assignment
                        // actually runs on each entry with the same Id.
                        _classItemModel.FormsAgreements.FormsList.Where(c => c.Id == _formsModel.Id).Select(s => s.IsSubmitted = true).ToList();
                    }
                    if (_formsModel.Type == "agreement")
                    {
                        _classItemModel.FormsAgreements.AgreementsList.Where(c => c.Id == _formsModel.Id).Select(s => s.IsSubmitted = true).ToList();
                    }
                    // Uses the counters already advanced by the constructor. Example: after
                    // showing form 1 the counters are 2 and 1, so a form at Sequence 2 or an
                    // agreement at Sequence 1 leads to a new page built with (2, 1).
                    if ((_classItemModel.FormsAgreements.FormsList != null && _classItemModel.FormsAgreements.FormsList.Where(c => c.Sequence == _fromSequenceNext).Any()) ||
                             (_classItemModel.FormsAgreements.AgreementsList != null && _classItemModel.FormsAgreements.AgreementsList.Where(c => c.Sequence == _agreementSequenceNext).Any())  // awaiting another form
                        )
                    {
                        // go agin
                        await Navigation.PushAsync(new ClassItemShowFormPage(_classItemModel, _fromSequenceNext, _agreementSequenceNext));

                    }
                    else
                    {
                        // id no more form bacl! 
                        await Navigation.PushAsync(new ClassItemReviewPage(App.Resolve<ICartBusiness>(),App.Resolve<IClassBusiness>(),_classItemModel));
                    }




                });
            });
        }
        void OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            progress.IsVisible = true;
        }
        /// <summary>
        /// Runs after each load, including links followed inside the page; it hides both indicators
        /// and shows the skip panel only for skippable items.
        /// </summary>
        void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            progress.IsVisible = false;
            classFromsLoader.IsRunning = false;
            classFromsLoader.IsVisible = false;
            if (isSkipvisible)
                slSkip.IsVisible = true;
            else
                slSkip.IsVisible = false;
        }
        /// <summary>
        /// Steps back through web history first and leaves this page only when there is none.
        /// </summary>
        async void OnBackButtonClicked(object sender, EventArgs e)
        {
            if (wvUrl.CanGoBack)
                wvUrl.GoBack();
            else
                await Navigation.PopAsync();
        }
        void OnForwardButtonClicked(object sender, EventArgs e)
        {
            if (wvUrl.CanGoForward)
                wvUrl.GoForward();
        }

        /// <summary>
        /// Marks the shown item submitted without waiting for the bridge, then advances the same
        /// way the bridge callback does.
        /// </summary>
        private async void skip_Clicked(object sender, EventArgs e)
        {
            try
            {
                // _formsModel is still the item shown, so its Type decides which list and counter
                // are used.
                if (_formsModel != null && _formsModel.Type == "form")
                {
                    // The item is looked up with the sequence it was shown with, one before the
                    // counter as it stands after the constructor.
                    title.Text = title.Text + "form";
                    _formsModel = _classItemModel.FormsAgreements.FormsList.Where(c => c.Sequence == _fromSequenceNext - 1).FirstOrDefault();
                    _uri = new Uri(_classItemModel.FormsAgreements.FormsList.Where(c => c.Sequence == _fromSequenceNext - 1).FirstOrDefault().WebVwURLSource);
                    _formsModel.IsSubmitted = true;
                }
                else if (_formsModel != null && _formsModel.Type == "agreement")
                {
                    title.Text = title.Text + "agreement";
                    _formsModel = _classItemModel.FormsAgreements.AgreementsList.Where(c => c.Sequence == _agreementSequenceNext - 1).FirstOrDefault();
                    _uri = new Uri(_classItemModel.FormsAgreements.AgreementsList.Where(c => c.Sequence == _agreementSequenceNext - 1).FirstOrDefault().WebVwURLSource);
                    _formsModel.IsSubmitted = true;
                }
                // first set submitted models to true
                if (_formsModel.Type == "form")
                {
                    _classItemModel.FormsAgreements.FormsList.Where(c => c.Id == _formsModel.Id).Select(s => s.IsSubmitted = true).ToList();
                }
                if (_formsModel.Type == "agreement")
                {
                    _classItemModel.FormsAgreements.AgreementsList.Where(c => c.Id == _formsModel.Id).Select(s => s.IsSubmitted = true).ToList();
                }
                // The same next-page test as in the bridge callback, with counters unchanged since
                // the constructor, so each step pushes a new page on top and the earlier item
                // pages stay on the stack beneath.
                if ((_classItemModel.FormsAgreements.FormsList != null && _classItemModel.FormsAgreements.FormsList.Where(c => c.Sequence == _fromSequenceNext).Any()) ||
                         (_classItemModel.FormsAgreements.AgreementsList != null && _classItemModel.FormsAgreements.AgreementsList.Where(c => c.Sequence == _agreementSequenceNext).Any())  // awaiting another form
                    )
                {
                    // go agin
                    await Navigation.PushAsync(new ClassItemShowFormPage(_classItemModel, _fromSequenceNext, _agreementSequenceNext));

                }
                else
                {
                    // id no more form bacl! 
                    await Navigation.PushAsync(new ClassItemReviewPage(App.Resolve<ICartBusiness>(), App.Resolve<IClassBusiness>(),_classItemModel));
                }

            }
            catch (Exception ex)
            {
                // Exceptions are caught so that none escapes this async void handler, and the
                // message is kept only in a local.
                var msg = ex.Message;
            }


        }

        private async void Next_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Goes to the review page directly, whatever forms or agreements remain unshown.
                await Navigation.PushAsync(new ClassItemReviewPage(App.Resolve<ICartBusiness>(), App.Resolve<IClassBusiness>(),_classItemModel));
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
            }


        }

        /// <summary>
        /// Marks only the shown item and returns to the previous page instead of advancing. The
        /// alert is awaited first, so the flag and the pop happen after it is dismissed.
        /// </summary>
        private async void Submit_Clicked(object sender, EventArgs e)
        {
            await DisplayAlert("Alert", "Form submitted ", "OK");
            _formsModel.IsSubmitted = true;
            await Navigation.PopAsync();
        }



    }
}
