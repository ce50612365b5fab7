/*
 * Shows the signed-in customer's chat contacts and lets them open a chat with one of them. The
 * constructor reads the user name, key and ids from Application.Current.Properties and sets up the
 * back button, background and timings text. Each time the page appears, GetContactList fetches the
 * contacts through IChatBusiness into _chatContactListModelList. The search handlers filter that
 * cached list by name without fetching again, and selecting a row opens a ChatPage for that
 * contact. When no contacts come back, a contact panel showing the cleaned-up timings and phone
 * number replaces the list.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Notification
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatListPage : ContentPage
    {
        /// <summary>
        /// Copied once from Application.Current.Properties in the constructor and passed to the
        /// contact fetch.
        /// </summary>
        public string _username;
        public string _apiKey;
        public string _customerId;
        public string _providerId;
        readonly IChatBusiness _chatBusiness;
        readonly ILoginBusiness _loginBusiness;
        /// <summary>
        /// Last fetched contacts; the search handlers filter this list instead of calling the chat
        /// service again.
        /// </summary>
        System.Collections.Generic.List<ChatContactListModel> _chatContactListModelList;
        /// <summary>
        /// Decides both whether the navigation bar shows a back button and what the hardware back
        /// button does.
        /// </summary>
        private bool _fromAccountPage;
        private AppStylesModel _stylesModel;
        public ChatListPage(IChatBusiness chatBusiness, bool fromAccountPage = false)
        {
            // Built from the resolved repository and cart business plus the given chat business;
            // only getAppStyles uses it.
            _loginBusiness = new LoginBusiness(App.Resolve<BaseXamarinApp.Repository.DorvevexRepository>(), App.Resolve<CartBusiness>(), chatBusiness);
            _chatBusiness = chatBusiness;
            _fromAccountPage = fromAccountPage;
            // Each key is read with the dictionary indexer, so a missing key throws
            // KeyNotFoundException and the page is never built.
            _username = Xamarin.Forms.Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Xamarin.Forms.Application.Current.Properties["apiKey"].ToString();
            _customerId = Xamarin.Forms.Application.Current.Properties["customerId"].ToString();
            _providerId = Xamarin.Forms.Application.Current.Properties["ProviderId"].ToString();
            InitializeComponent();

            if (_fromAccountPage)
            {
                NavigationPage.SetHasBackButton(this, true);
            }
            else
            {
                NavigationPage.SetHasBackButton(this, false);
            }

            // The background is only replaced when one is stored; otherwise the XAML value stays.
            if (Xamarin.Forms.Application.Current.Properties.ContainsKey("backgroundImageSource"))
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();

            // The stored timings or the default sentence end up in this label, and GetContactList
            // later reads the label to fill hoursList.
            if (Xamarin.Forms.Application.Current.Properties.ContainsKey("ChatTimingsText"))
            {
                lblChatResourceTimings.Text = Xamarin.Forms.Application.Current.Properties["ChatTimingsText"].ToString().Trim();
            }
            else
            {
                lblChatResourceTimings.Text = "We are available mon-fri 9:00am to 5:00pm to respond.";
            }
        }

        /// <summary>
        /// Runs on every appearance, including the return from a ChatPage, so the contacts are
        /// fetched again each time.
        /// </summary>
        protected override void OnAppearing()
        {
            GetContactList();
        }

        public void GetContactList()
        {

            try
            {
                // The whole load runs on the main thread so the awaited result can touch the
                // controls; the outer try only covers scheduling, so the lambda catches its own
                // exceptions.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                    chatListLoader.IsVisible = true;
                    chatListLoader.IsRunning = true;
                    // The customer id goes in as a query fragment, e.g. id 42 gives
                    // "&customerId=42"; ToList fixes the result so counting and later filtering do
                    // not enumerate it again.
                    _chatContactListModelList = (await _chatBusiness.GetContactList(_username, _apiKey, "&customerId=" + _customerId)).ToList();
                    ChatItemList.ItemsSource = _chatContactListModelList;

                    // An empty result swaps the list, search bar and timings frame for the contact
                    // panel.
                    if (_chatContactListModelList.Count() == 0)
                    {
                        contactmessage.IsVisible = true;
                        contactus.IsVisible = true;
                        // The timings come from the label, which holds the default sentence when
                        // none are stored. Punctuation is turned into spaces,
                        // e.g. "Mon-Fri, 9:00am." becomes "Mon-Fri  9:00am" after trimming.
                        string newTextAfterRemovingSpecialChars = Regex.Replace(lblChatResourceTimings.Text ?? string.Empty, @"[!@#$%^&*()}{|""?><\[\]\;'/.,~]", " ");
                        hoursList.Text = newTextAfterRemovingSpecialChars.Trim();
                        // "(555) 123-4567" becomes "555-123-4567"; a number that is not stored or
                        // comes out empty is shown as "NA".
                        contactNumber.Text = !Xamarin.Forms.Application.Current.Properties.ContainsKey("ChatPhoneNumber") || string.IsNullOrEmpty(Xamarin.Forms.Application.Current.Properties["ChatPhoneNumber"].ToString().Replace("(", "").Replace(") ", "-")) ? "NA" : Xamarin.Forms.Application.Current.Properties["ChatPhoneNumber"].ToString().Replace("(", "").Replace(") ", "-");
                        talktous.IsVisible = false;
                        frmTimings.IsVisible = false;
                        frmSearchbar.IsVisible = false;
                    }
                    else
                    {
                        // With contacts present, the contact panel and the no-records message are
                        // hidden and the search bar and timings are shown.
                        contactmessage.IsVisible = false;
                        contactus.IsVisible = false;
                        noRecordsMessage.IsVisible = false;
                        frmSearchbar.IsVisible = true;
                        frmTimings.IsVisible = true;
                        talktous.IsVisible = true;
                        frmTimings.IsVisible = true;
                        frmSearchbar.IsVisible = true;
                    }
                    // Reached after either branch; the catch below also hides the loader, so it
                    // does not keep spinning after a failed fetch.
                    chatListLoader.IsVisible = false;
                    chatListLoader.IsRunning = false;
                    }
                    catch (Exception loadException)
                    {
                        var message = loadException.Message;
                        chatListLoader.IsVisible = false;
                        chatListLoader.IsRunning = false;
                    }
                });

            }
            catch (Exception e) { var ex = e.Message; }
        }



        /// <summary>
        /// Fetches the app styles and stores the timings, phone number and background in
        /// Application.Current.Properties, where GetContactList and the constructor read them. It
        /// then applies them to this page the same way the constructor does.
        /// </summary>
        private async System.Threading.Tasks.Task getAppStyles()
        {
            try
            {
                _stylesModel = await _loginBusiness.GetAppStyles();
                Xamarin.Forms.Application.Current.Properties["ChatTimingsText"] = _stylesModel.chatTimingsText.ToString().Trim();
                Xamarin.Forms.Application.Current.Properties["ChatPhoneNumber"] = _stylesModel.chatPhoneNumber.ToString().Trim();
                Xamarin.Forms.Application.Current.Properties["backgroundImageSource"] = _stylesModel.backgroundImageSource;
                if (Xamarin.Forms.Application.Current.Properties.ContainsKey("backgroundImageSource"))
                    bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();

                if (Xamarin.Forms.Application.Current.Properties.ContainsKey("ChatTimingsText"))
                {
                    lblChatResourceTimings.Text = Xamarin.Forms.Application.Current.Properties["ChatTimingsText"].ToString().Trim();
                }
                else
                {
                    lblChatResourceTimings.Text = "We are available mon-fri 9:00am to 5:00pm to respond.";
                }
            }
            catch (Exception e) { var ex = e.Message; }
        }


        /// <summary>
        /// Fires with a null item when the selection is cleared below, which the null check skips.
        /// </summary>
        private async void ChatItemList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                var selectedContact = e.SelectedItem as ChatContactListModel;
                // Marks the chosen contact as open for chat before the chat page is built from it.
                selectedContact.IsOpenforChat = true;
                ((ListView)sender).SelectedItem = null; // this will deselect the selected item.
                // The online status is handed over both through the constructor and through the
                // onlinestatus member.
                ChatPage chatPage = new ChatPage(App.Resolve<IChatBusiness>(), selectedContact, null, selectedContact.OnlineStatus);
                chatPage.onlinestatus = selectedContact.OnlineStatus;
                await Navigation.PushAsync(chatPage);
            }
        }

        /// <summary>
        /// Returning true consumes the hardware back press, so this page is never popped by it;
        /// from the account page, a new MyAccountPage is pushed instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (_fromAccountPage)
            {
                Navigation.PushAsync(new MyAccountPage());
            }
            return true;
        }

        /// <summary>
        /// Both search handlers send the bar's current text to the same filter.
        /// </summary>
        void searchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            string searchText = ((SearchBar)sender).Text;

            BindFilterResultstoChatList(searchText);
        }

        /// <summary>
        /// Runs on each keystroke, so clearing the bar restores the full cached list.
        /// </summary>
        void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            string searchText = ((SearchBar)sender).Text;

            BindFilterResultstoChatList(searchText);
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // After "ext" is removed, the format pattern has no effect because the argument is a
            // string, so "555-123-4567 ext 12" dials "tel:555-123-4567  12".
            Device.OpenUri(new Uri(String.Format("tel:{0:###-###-####}", contactNumber.Text.ToString().Replace("ext", ""))));
        }

        /// <summary>
        /// Matches case-insensitively on any part of FullName, e.g. "ann" matches "Joanne"; null or
        /// empty text keeps every cached contact.
        /// </summary>
        void BindFilterResultstoChatList(string searchText = "")
        {
            System.Collections.Generic.List<ChatContactListModel> contactList = null;

            if (!string.IsNullOrEmpty(searchText))
            {
                contactList = _chatContactListModelList.Where(i => (i.FullName.ToLower()).Contains(searchText.ToLower())).ToList();
            }
            else
            {
                contactList = _chatContactListModelList;
            }

            // The ListView always gets a new list, and the no-records message shows only when the
            // filter leaves nothing.
            ChatItemList.ItemsSource = contactList.ToList();
            if (contactList.Count() == 0)
            {
                noRecordsMessage.IsVisible = true;
            }
            else
            {
                noRecordsMessage.IsVisible = false;
            }
        }
    }
}
