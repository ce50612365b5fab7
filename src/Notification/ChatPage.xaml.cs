/*
 * Shows a chat conversation between the signed-in customer and one receiver, and keeps the read
 * status of its messages in sync. The constructor reads session values from the application
 * properties, builds the page, and queues styles and history loading on the main thread. Loading
 * fills the flat _chatDataModelList, regroups it by FullDate into ChatsGrouped, binds that to the
 * list, and records the highest message Id in _lastMsgId. GetRefreshList later fetches again with
 * that Id as maxId, merges rows not already present and regroups. After each load or refresh,
 * saveChatIdList reports the receiver's unread messages to the customer as read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Repository;
using Newtonsoft.Json;
using Xamarin.Forms;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
using ImageCircle.Forms.Plugin.Abstractions;
using Device = Xamarin.Forms.Device;

using System.Net.Http;
using Rg.Plugins.Popup.Extensions;
using System.Threading;
using System.Timers;


namespace BaseXamarinApp.Views.Notification
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatPage : ContentPage
    {
        /// <summary>
        /// Derived from _chatDataModelList and replaced with a new collection on every load or
        /// refresh, so ItemsSource has to be set again each time.
        /// </summary>
        public ObservableCollection<ChatGrouping<string, ChatDataModel>> ChatsGrouped { get; set; } = new ObservableCollection<ChatGrouping<string, ChatDataModel>>();
        /// <summary>
        /// May be null when the page is opened with only a receiverId; OnAppearing then looks the
        /// contact up.
        /// </summary>
        public ChatContactListModel _chatContactListModel;
        private readonly IChatBusiness _chatBusiness;

        ObservableCollection<ChatDataModel> Items = new ObservableCollection<ChatDataModel>();

        /// <summary>
        /// The flat list of loaded messages; grouping, scroll decisions and read-status updates all
        /// work from this list.
        /// </summary>
        public List<ChatDataModel> _chatDataModelList = new List<ChatDataModel>();
        public string _username;
        public string _apiKey;
        public string _customerId;
        public string _providerId;
        public byte[] _imageStream;
        /// <summary>
        /// The highest message Id seen so far, sent to the server as maxId; it stays empty until
        /// the first successful load.
        /// </summary>
        public string _lastMsgId = "";
        public string dst;
        /// <summary>
        /// Numeric login id in string form; saveChatIdList parses it with int.Parse.
        /// </summary>
        public string _receiverId = "0";
        int lastItemIndex, currentItemIndex;

        System.Timers.Timer timer;
        bool isOpenforChat = false;
        string chatIds = string.Empty;
        bool allow = true;
        bool waitingbar = true;
        private readonly ILoginBusiness _loginBusiness;
        private AppStylesModel _stylesModel;
        bool messageSet = false;
        List<timezoneModel> _timezoneModel;
        int interval;

        public string onlinestatus { get; set; }

        /// <summary>
        /// Builds the chat page for one receiver and queues loading its history on the main thread.
        /// onlineStatus set to "OFFLINE" switches the page into leave-a-message mode.
        /// </summary>
        public ChatPage(IChatBusiness chatBusiness, ChatContactListModel chatContactListModel = null, string receiverId = null, string onlineStatus = null)
        {
            // A null status is turned into an empty string so that the ToUpper check in
            // GetHistoryByCustomerId can't throw.
            onlinestatus = onlineStatus;
            if (onlinestatus == null)
            {
                onlinestatus = string.Empty;
            }
            // Pairs a display label with a tz database zone id.
            _timezoneModel = new List<timezoneModel>
                 {
                     new timezoneModel { TimeZoneCode = "Eniwetok (GMT -12:00)", TimeZoneName = "Pacific/Majuro"},
                     new timezoneModel { TimeZoneCode = "Samoa (GMT -11:00)", TimeZoneName = "Pacific/Pago_Pago"},
                     new timezoneModel { TimeZoneCode = "Hawaii (GMT -10:00)", TimeZoneName = "Pacific/Honolulu"},
                     new timezoneModel { TimeZoneCode = "Alaska (GMT -9:00)", TimeZoneName = "America/Anchorage"},
                     new timezoneModel { TimeZoneCode = "Pacific Time (US + Canada) - (GMT -8:00)", TimeZoneName = "Canada/Pacific"},
                     new timezoneModel { TimeZoneCode = "Mountain Time (US + Canada) - (GMT -7:00)", TimeZoneName = "America/Chihuahua"},
                     new timezoneModel { TimeZoneCode = "Central Time (US + Canada) - (GMT -6:00)", TimeZoneName = "America/Bahia_Banderas"},
                     new timezoneModel { TimeZoneCode = "Eastern Time (US + Canada) - (GMT -5:00)", TimeZoneName = "America/Cancun"},
                     new timezoneModel { TimeZoneCode = "Atlantic Time (Canada) - (GMT -4:00)", TimeZoneName = "America/Halifax"},
                     new timezoneModel { TimeZoneCode = "Newfoundland (GMT -3:30)", TimeZoneName = "America/St_Johns"},
                     new timezoneModel { TimeZoneCode = "Brazil (GMT -3:00)", TimeZoneName = "America/Sao_Paulo"},
                     new timezoneModel { TimeZoneCode = "Mid-Atlantic (GMT -2:00)", TimeZoneName = "America/Noronha"},
                     new timezoneModel { TimeZoneCode = "Azores (GMT -1:00)", TimeZoneName = "Atlantic/Azores"},
                     new timezoneModel { TimeZoneCode = "London (GMT -0:00)", TimeZoneName = "Europe/London"},
                     new timezoneModel { TimeZoneCode = "Paris (GMT +1:00)", TimeZoneName = "Europe/Paris"},
                     new timezoneModel { TimeZoneCode = "South Africa (GMT +2:00)", TimeZoneName = "Africa/Maputo"},
                     new timezoneModel { TimeZoneCode = "Moscow (GMT +3:00)", TimeZoneName = "Europe/Moscow"},
                     new timezoneModel { TimeZoneCode = "Tehran (GMT +3:30)", TimeZoneName = "Asia/Tehran"},
                     new timezoneModel { TimeZoneCode = "Abu Dhabi (GMT +4:00)", TimeZoneName = "Asia/Muscat"},
                     new timezoneModel { TimeZoneCode = "Kabul (GMT +4:30)", TimeZoneName = "Asia/Kabul"},
                     new timezoneModel { TimeZoneCode = "Islamabad (GMT +5:00)", TimeZoneName = "Asia/Karachi"},
                     new timezoneModel { TimeZoneCode = "Islamabad (GMT +5:00)", TimeZoneName = "Asia/Karachi"},
                     new timezoneModel { TimeZoneCode = "New Delhi (GMT +5:30)", TimeZoneName = "Asia/Kolkata"},
                     new timezoneModel { TimeZoneCode = "Kathmandu (GMT +5:45)", TimeZoneName = "Asia/Kathmandu"},
                     new timezoneModel { TimeZoneCode = "Colombo (GMT +6:00)", TimeZoneName = "Asia/Colombo"},
                     new timezoneModel { TimeZoneCode = "Bangkok (GMT +7:00)", TimeZoneName = "Asia/Bangkok"},
                     new timezoneModel { TimeZoneCode = "Beijing (GMT +8:00)", TimeZoneName = "Asia/Shanghai"},
                     new timezoneModel { TimeZoneCode = "Tokyo (GMT +9:00)", TimeZoneName = "Asia/Tokyo"},
                     new timezoneModel { TimeZoneCode = "Adelaide (GMT +9:30)", TimeZoneName = "Australia/Adelaide"},
                     new timezoneModel { TimeZoneCode = "Guam (GMT +10:00)", TimeZoneName = "Pacific/Guam"},
                     new timezoneModel { TimeZoneCode = "Magadan (GMT +11:00)", TimeZoneName = "Asia/Magadan"},
                     new timezoneModel { TimeZoneCode = "Wellington (GMT +12:00)", TimeZoneName = "Pacific/Auckland"},
                     new timezoneModel { TimeZoneCode = "Arizona Mountain Time (US + Canada) - (GMT -7:00)", TimeZoneName = "America/Phoenix"}
           };
            // This LoginBusiness is used here only to fetch the app styles.
            _loginBusiness = new LoginBusiness(App.Resolve<DorvevexRepository>(), App.Resolve<CartBusiness>(), chatBusiness);

            _chatBusiness = chatBusiness;

            _chatContactListModel = chatContactListModel;

            // The contact's IsOpenforChat flag is copied here; GetRefreshList clears it once any
            // data arrives.
            isOpenforChat = chatContactListModel != null && chatContactListModel.IsOpenforChat;

            // The indexer throws KeyNotFoundException if any of these session keys is missing, so
            // they must be set before the page is built.
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            // A receiverId that is null or "0" falls back to the contact's Id, so in that case
            // chatContactListModel must not be null.
            _receiverId = receiverId != null && receiverId != "0" ? receiverId : _chatContactListModel.Id.ToString();

            InitializeComponent();

            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
            // Shows the go-to-bottom button while the appearing row sits more than one place above
            // the last message. With ten messages the last index is 9: an appearing index of 7
            // gives 8 < 9 and shows it, while 8 gives 9 < 9 and hides it.
            CustomerChatHistoryList.ItemAppearing += (sender, e) =>
            {
                // No messages are loaded yet, so there is no last item to compare against.
                if (ChatsGrouped != null && ChatsGrouped.Count == 0)
                {
                    return;
                }
                if (ChatsGrouped != null && ChatsGrouped.Count > 0)
                {
                    var LastGroupItem = ChatsGrouped.Last();
                    var lastItem = LastGroupItem[LastGroupItem.Count - 1];
                    lastItemIndex = _chatDataModelList.IndexOf(lastItem);
                    // Rows that are not in the flat list, such as group headers, give -1, so the
                    // button shows whenever the last index is above 0.
                    currentItemIndex = _chatDataModelList.IndexOf(e.Item as ChatDataModel);

                    if (currentItemIndex + 1 < lastItemIndex)
                    {
                        stackGotoBottom.IsVisible = true;
                    }
                    else
                    {
                        stackGotoBottom.IsVisible = false;
                    }
                }

            };

            // The styles and history calls are queued on the main thread, and the initial scroll
            // is queued there once they finish.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await getAppStyles();
                await GetHistoryByCustomerId();
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (CustomerChatHistoryList.ItemsSource != null)
                    {
                        var item = CustomerChatHistoryList.ItemsSource.Cast<object>().LastOrDefault();
                        var LastGroupItem = ChatsGrouped.LastOrDefault();
                        // The initial scroll to the last message happens only when there are more
                        // than six messages; shorter chats stay where they are.
                        if (item != null && _chatDataModelList.Count > 6)
                        {
                            if (ChatsGrouped.Count > 0 && ChatsGrouped[ChatsGrouped.Count - 1].Count > 0)
                            {
                                CustomerChatHistoryList.ScrollTo(ChatsGrouped[ChatsGrouped.Count - 1][ChatsGrouped[ChatsGrouped.Count - 1].Count - 1], ScrollToPosition.End, false);
                            }
                        }

                    }


                });
            });
        }
        protected override async void OnAppearing()
        {
            // When no contact was passed in, it is found in the contact list by matching LoginId
            // against the receiver id.
            if (_chatContactListModel == null)
            {
                _chatContactListModel = (await this._chatBusiness.GetContactList(this._username, this._apiKey, "&customerId=" + _customerId)).Where(c => c.LoginId == this._receiverId).FirstOrDefault();
            }

            if (_chatContactListModel != null)
            {
                userImage.Source = _chatContactListModel.ImageSource;
                userName.Text = _chatContactListModel.FullName;
                // The label reads "online" whenever a contact is found, whatever onlinestatus
                // says.
                status.Text = "online";
            }
        }
        /// <summary>
        /// Any failure is swallowed and leaves _stylesModel null.
        /// </summary>
        async Task getAppStyles()
        {
            try
            {
                _stylesModel = await _loginBusiness.GetAppStyles();
            }
            catch (Exception e)
            {
                var ee = e.Message;
            }
        }

        /// <summary>
        /// Collects the Ids of messages that are unread, were sent by the receiver and were
        /// received by the customer, then sends them as a comma-separated chatIds parameter. It is
        /// async void, so callers go on without waiting, and every exception (including int.Parse
        /// on non-numeric ids) is swallowed.
        /// </summary>
        async void saveChatIdList()
        {
            try
            {
                if (_chatDataModelList != null && _chatDataModelList.Count > 0)
                {
                    for (var i = 0; i < _chatDataModelList.Count; i++)
                    {
                        if (!_chatDataModelList[i].MessageRead && _chatDataModelList[i].SenderLoginId == int.Parse(this._receiverId) && _chatDataModelList[i].ReceiverLoginId == int.Parse(this._customerId))
                        {
                            // chatIds is never cleared, so each call sends every id gathered so
                            // far, each followed by a trailing comma, for example "12,15,".
                            this.chatIds = this.chatIds + _chatDataModelList[i].Id.ToString() + ",";
                        }
                    }
                    await _chatBusiness.SetChatMessageReadStatus(this._username, this._apiKey, "&chatIds=" + this.chatIds);
                }

            }
            catch (Exception e)
            {
                var ex = e.Message;
            }

        }

        async Task GetHistoryByCustomerId()
        {
            try
            {
                // Offline mode shows the waiting panel and the leave-a-message text and binds the
                // still-empty ChatsGrouped; loading then goes on as usual.
                if (onlinestatus.ToUpper() == "OFFLINE")
                {
                    status.Text = "offline";
                    waiting.IsVisible = true;
                    imagewaiting.IsVisible = false;
                    notResponse.IsVisible = false;
                    CustomerChatHistoryList.ItemsSource = ChatsGrouped;
                    resourceName.Text = _chatContactListModel?.FullName + " temporary unavilable, Please leave your message here..";
                }
                status.Text = "online";
                chatPageLoader.IsVisible = true;
                chatPageLoader.IsRunning = true;

                // The standard offset without daylight saving is sent as sign, hours and minutes,
                // with DST passed separately. For example, -3:30 gives "-3:30", +5:45 gives
                // "+5:45", and +1:00 gives "+1:0", because the minutes are not zero-padded.
                string timeZaone_Hours = (TimeZoneInfo.Local.BaseUtcOffset < TimeSpan.Zero ? "-" : "+") + Math.Abs(TimeZoneInfo.Local.BaseUtcOffset.Hours).ToString() + ":" + Math.Abs(TimeZoneInfo.Local.BaseUtcOffset.Minutes).ToString();
                string timeZone_dst = (DateTime.Now.IsDaylightSavingTime() == true ? 1 : 0).ToString();
                var extraParameters = "&customerId=" + _customerId + "&receiverId=" + _receiverId + "&maxId=" + this._lastMsgId + "&customerDeviceTimeZone=" + timeZaone_Hours + "&dst=" + timeZone_dst;

                var data = await _chatBusiness.GetChatData(this._username, this._apiKey, this._receiverId, extraParameters);
                _chatDataModelList = data.ToList();

                if (data != null)
                {
                    // DefaultIfEmpty makes Max see a single null on an empty result and map it to
                    // 0, so an empty history sets _lastMsgId to "0" rather than throwing.
                    var dataMax = _chatDataModelList.DefaultIfEmpty().Max(r => r == null ? 0 : r.Id);
                    _lastMsgId = dataMax.ToString();
                }


                // GroupBy keeps groups in the order their first message appears, so the date
                // sections follow the server's row order.
                var groupedChat = _chatDataModelList.GroupBy(item => item.FullDate)
                                      .Select(chatGroup => new ChatGrouping<string, ChatDataModel>(chatGroup.Key, chatGroup));
                {
                    ChatsGrouped = new ObservableCollection<ChatGrouping<string, ChatDataModel>>(groupedChat);
                    CustomerChatHistoryList.ItemsSource = ChatsGrouped;
                    // Read status is reported only after the list is bound, and it is not awaited.
                    saveChatIdList();
                    chatPageLoader.IsVisible = false;
                    chatPageLoader.IsRunning = false;
                }
            }
            catch (Exception ex)
            {
                // On failure the loader is hidden and an alert is shown, while the earlier
                // ChatsGrouped and _lastMsgId stay as they were.
                var exx = ex.Message;
                chatPageLoader.IsVisible = false;
                chatPageLoader.IsRunning = false;
                await DisplayAlert("Error", "The chat history could not be loaded.", "OK");
            }
        }
        /// <summary>
        /// Polls for messages after _lastMsgId and merges them into the page. All of its work runs
        /// on the main thread because it touches controls.
        /// </summary>
        public void GetRefreshList()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                string timeZaone_Hours = (TimeZoneInfo.Local.BaseUtcOffset < TimeSpan.Zero ? "-" : "+") + Math.Abs(TimeZoneInfo.Local.BaseUtcOffset.Hours).ToString() + ":" + Math.Abs(TimeZoneInfo.Local.BaseUtcOffset.Minutes).ToString();
                string timeZone_dst = (DateTime.Now.IsDaylightSavingTime() == true ? 1 : 0).ToString();
                var extraParameters = "&customerId=" + _customerId + "&receiverId=" + _receiverId + "&maxId=" + this._lastMsgId + "&customerDeviceTimeZone=" + timeZaone_Hours + "&dst=" + timeZone_dst;

                var data = await _chatBusiness.GetChatData(this._username, this._apiKey, this._receiverId, extraParameters);
                // An empty or null result leaves the list as it is, but the scroll check and the
                // read-status update below still run.
                if (data != null && data.Count() > 0)
                {
                    waiting.IsVisible = false;
                    // The first refresh that returns data stops the timer and resets the chat-open
                    // and interval state.
                    if (timer != null)
                        timer.Stop();
                    isOpenforChat = false;
                    interval = 0;

                    // The new maxId is taken from the list before the rows fetched here are merged
                    // in.
                    var dataMax = _chatDataModelList.DefaultIfEmpty().Max(r => r == null ? 0 : r.Id);
                    _lastMsgId = dataMax.ToString();

                    foreach (var model in data.ToList())
                    {
                        // Rows whose Id is already in the list are skipped, so fetching the same
                        // Id twice never duplicates a message.
                        if (_chatDataModelList.Where(c => c.Id == model.Id).Count() == 0)
                            _chatDataModelList.Add(model);
                    }

                    var groupedChat = _chatDataModelList.GroupBy(item => item.FullDate)
                                      .Select(chatGroup => new ChatGrouping<string, ChatDataModel>(chatGroup.Key, chatGroup));
                    ChatsGrouped = new ObservableCollection<ChatGrouping<string, ChatDataModel>>(groupedChat);
                    CustomerChatHistoryList.ItemsSource = ChatsGrouped;
                }

                // ChatsGrouped starts empty, so this holds even when the initial load failed.
                if (ChatsGrouped.LastOrDefault() != null)
                {

                    // The scroll is queued again so that it runs after the list has taken the new
                    // ItemsSource; as on first load, it only runs with more than six messages.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        if (_chatDataModelList.Count > 6)
                        {
                            if (ChatsGrouped.Count > 0 && ChatsGrouped[ChatsGrouped.Count - 1].Count > 0)
                            {
                                CustomerChatHistoryList.ScrollTo(ChatsGrouped[ChatsGrouped.Count - 1][ChatsGrouped[ChatsGrouped.Count - 1].Count - 1], ScrollToPosition.End, false);
                            }
                        }
                    });
                }

                // Runs after every refresh, even with no new data, so the ids gathered so far are
                // sent again.
                saveChatIdList();
            });
        }
    }
}
