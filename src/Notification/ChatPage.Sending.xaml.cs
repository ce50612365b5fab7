/*
 * Sends chat messages and handles the other input on the chat page: the send button, photo
 * picking, list scrolling and image taps. A send first builds today's office window from the
 * configured per-day check-in and check-out times. It then checks the allow field against that
 * window and posts the text and any picked image through the chat business layer. The returned
 * messages are merged into the list grouped by date. Picking a photo fills the _imageStream buffer
 * that the next send reads and then clears. A one-second timer started by sends drives the waiting
 * and not-responding notices.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using Newtonsoft.Json;
using Plugin.LatestVersion;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace BaseXamarinApp.Views.Notification
{
    public partial class ChatPage : ContentPage
    {
        #region Event Handlers
        /// <summary>
        /// Send handler. The flow is: work out today's office window, gate the send on office
        /// hours, update the waiting notice, post the message, then merge the reply into the
        /// grouped list. Any exception is caught and reported, and the send frame is enabled again
        /// for another try.
        /// </summary>
        private async void TapGestureRecognizer_SendTapped(object sender, EventArgs e)
        {
            try
            {
                // DayOfWeek.ToString gives the enum name, which does not depend on culture, so
                // every day matches one of the cases below and the default branch is never taken.
                var currentday = DateTime.Now.DayOfWeek.ToString().ToUpper();
                // Both bounds start at midnight of the device's local date. Only the time of day
                // from the configured strings is added, so the window is always on the device's
                // date.
                var OfficeStart = DateTime.Now.Date;
                var OfficeEnd = DateTime.Now.Date;
                // ChatTimeZone is trimmed before matching against TimeZoneCode. If no entry
                // matches, the id "Asia/Kolkata" is used. FindSystemTimeZoneById throws if the
                // platform does not know the id, and the catch below reports that, so nothing is
                // sent.
                var tcode = _timezoneModel.Find(x => x.TimeZoneCode == _stylesModel.ChatTimeZone.Trim());
                var timeZone = TimeZoneInfo.FindSystemTimeZoneById(tcode != null ? tcode.TimeZoneName : "Asia/Kolkata");
                // The current time is converted into the chat time zone, while the window stays on
                // the device's date. With the device on UTC+0 at 04:00 and the zone Asia/Kolkata,
                // this gives 09:30, which is then compared against today's configured hours.
                DateTime systemDateTime = TimeZoneInfo.ConvertTime(DateTime.Now, timeZone);
                switch (currentday)
                {
                    case "MONDAY":
                        // DateTime.Parse throws on an empty or unparsable check-in/out string,
                        // which aborts the send with an alert. Only TimeOfDay is kept, e.g.
                        // "09:30 AM" gives 09:30 added to today's date.
                        OfficeStart = OfficeStart.Add(DateTime.Parse(_stylesModel.CheckInMon).TimeOfDay); OfficeEnd = OfficeEnd.Add(DateTime.Parse(_stylesModel.CheckOutMon).TimeOfDay); break;
                    case "TUESDAY":
                        OfficeStart = OfficeStart.Add(DateTime.Parse(_stylesModel.CheckInTue).TimeOfDay); OfficeEnd = OfficeEnd.Add(DateTime.Parse(_stylesModel.CheckOutTue).TimeOfDay); break;
                    case "WEDNESDAY":
                        OfficeStart = OfficeStart.Add(DateTime.Parse(_stylesModel.CheckInWed).TimeOfDay); OfficeEnd = OfficeEnd.Add(DateTime.Parse(_stylesModel.CheckOutWed).TimeOfDay); break;
                    case "THURSDAY":
                        OfficeStart = OfficeStart.Add(DateTime.Parse(_stylesModel.CheckInThu).TimeOfDay); OfficeEnd = OfficeEnd.Add(DateTime.Parse(_stylesModel.CheckOutThu).TimeOfDay); break;
                    case "FRIDAY":
                        OfficeStart = OfficeStart.Add(DateTime.Parse(_stylesModel.CheckInFri).TimeOfDay); OfficeEnd = OfficeEnd.Add(DateTime.Parse(_stylesModel.CheckOutFri).TimeOfDay); break;
                    case "SATURDAY":
                        OfficeStart = OfficeStart.Add(DateTime.Parse(_stylesModel.CheckInSat).TimeOfDay); OfficeEnd = OfficeEnd.Add(DateTime.Parse(_stylesModel.CheckOutSat).TimeOfDay); break;
                    case "SUNDAY":
                        OfficeStart = OfficeStart.Add(DateTime.Parse(_stylesModel.CheckInSun).TimeOfDay); OfficeEnd = OfficeEnd.Add(DateTime.Parse(_stylesModel.CheckOutSun).TimeOfDay); break;
                    default: break;
                }

                // This method only ever clears allow and never sets it. A send goes ahead only
                // when allow was already true on entry and neither branch below cleared it.
                if (!_stylesModel.allowChatoutOfWorkingHours)
                {
                    // The bounds are inclusive: a time exactly equal to OfficeStart or OfficeEnd
                    // counts as inside office hours.
                    if (systemDateTime < OfficeStart || systemDateTime > OfficeEnd)
                    {
                        allow = false;
                        string errormessage = "Chat messages are delivered only during office hours. " + DateTime.Now.DayOfWeek.ToString().ToUpper();
                        await DisplayAlert("Error", errormessage, "OK");
                    }
                    
                }

                if (_stylesModel.allowChatoutOfWorkingHours)
                {
                    if (!allow)
                    {
                        if (systemDateTime < OfficeStart || systemDateTime > OfficeEnd)
                        {
                            // The stored "messageSet" value is a day name such as "Monday",
                            // written after each successful send. Here it only sets allow to
                            // false, which it already is on this path.
                            if (Xamarin.Forms.Application.Current.Properties.ContainsKey("messageSet"))
                            {
                                if (Xamarin.Forms.Application.Current.Properties["messageSet"].ToString() == DateTime.Now.DayOfWeek.ToString())
                                {
                                    allow = false;
                                }
                            }
                            string errormessage = "Only one chat message is delivered outside of office hours: "+ OfficeStart.ToString("hh:mm tt")+" to "+ OfficeEnd.ToString("hh:mm tt");
                            await DisplayAlert("Error", errormessage, "OK");
                        }
                    }

                }

                if (allow)
                {

                    // The waiting notice and timer only run when the contact is online. An offline
                    // contact gets no countdown.
                    if (onlinestatus.ToUpper() == "ONLINE")
                    {
                        // The timer is created once and reused. Its Elapsed handler runs on a
                        // thread-pool thread, so TimerElapsed marshals its UI work to the main
                        // thread.
                        if (timer == null)
                        {
                            timer = new System.Timers.Timer(1000);
                            timer.AutoReset = true;
                            timer.Elapsed += TimerElapsed;
                            timer.Start();
                        }
                        notResponse.IsVisible = false;
                        waiting.IsVisible = true;
                        // waitingbar makes the resource name and waiting image appear only on the
                        // first online send. Later sends only reset the countdown.
                        if (waitingbar == true)
                        {
                            resourceName.IsVisible = true;
                            imagewaiting.IsVisible = true;
                            waitingbar = false;
                        }
                        // Resetting interval and restarting the timer restarts the roughly
                        // 59-second countdown in TimerElapsed from zero on every send.
                        interval = 0;
                        timer.Stop();
                        timer.Start();


                    }

                    // In out-of-hours mode, a message sent outside office hours clears allow, so the
                    // next tap outside office hours must pass the checks above once more.
                    if (_stylesModel.allowChatoutOfWorkingHours && (systemDateTime < OfficeStart || systemDateTime > OfficeEnd))
                    {
                        allow = false;
                    }

                    // This builds the device offset as "+H:M" or "-H:M" from the base offset,
                    // ignoring DST; dst below carries that separately. For UTC+5:30 it gives
                    // "+5:30". For UTC-4 it gives "-4:0", because the minutes are not padded.
                    var obj = (TimeZoneInfo.Local.BaseUtcOffset < TimeSpan.Zero ? "-" : "+") + Math.Abs(TimeZoneInfo.Local.BaseUtcOffset.Hours).ToString() + ":" + Math.Abs(TimeZoneInfo.Local.BaseUtcOffset.Minutes).ToString();
                    var image = (Frame)sender;
                    // The frame is disabled during the await to stop double sends. It is
                    // re-enabled at the end, or in the catch if an exception is thrown.
                    if (image.IsEnabled)
                    {
                        if (!string.IsNullOrEmpty(editorText.Text) || _imageStream != null)
                        {
                            image.IsEnabled = false;
                            // The request carries the API credentials and both participant ids in
                            // its JSON body. The receiver id is also passed to SaveChatMessage
                            // separately.
                            var chatSendModel = new ChatSendModel
                            {
                                customerId = _customerId,
                                providerId = _providerId,
                                requestType = "saveChatMessage",
                                apiUsername = _username,
                                apiKey = _apiKey,
                                receiverId = _receiverId
                            };
                            // An image-only send posts an empty message string. Text is trimmed,
                            // so "  hi " is sent as "hi".
                            chatSendModel.message = string.IsNullOrEmpty(editorText.Text) ? "" : editorText.Text.Trim();
                            chatSendModel.imagefile = _imageStream;
                            chatSendModel.dst = (DateTime.Now.IsDaylightSavingTime()) ? 1 : 0;
                            chatSendModel.customerDeviceTimeZone = obj;
                            // maxId tells the server the newest message id the page already holds.
                            // It is updated from the reply below.
                            chatSendModel.maxId = _lastMsgId;
                            var requestData = Newtonsoft.Json.JsonConvert.SerializeObject(chatSendModel);
                            var result = await _chatBusiness.SaveChatMessage(_receiverId, requestData);
                            // A null result leaves the editor text and image in place, so the user
                            // can tap send again once the frame is re-enabled.
                            if (result != null)
                            {
                                messageSet = true;
                                Xamarin.Forms.Application.Current.Properties["messageSet"] = DateTime.Now.DayOfWeek.ToString();
                                await Xamarin.Forms.Application.Current.SavePropertiesAsync();
                                // This only clears the preview. The picked bytes in _imageStream
                                // stay until they are cleared further down.
                                dispImage.Source = "";
                                // DefaultIfEmpty makes an empty reply yield 0 instead of throwing.
                                // A reply with ids 12 and 15 gives "15".
                                _lastMsgId = result.DefaultIfEmpty().Max(r => r == null ? 0 : r.Id).ToString();
                                // editorText and _imageStream have not been cleared yet, so this
                                // repeats the earlier check and holds.
                                if (!string.IsNullOrEmpty(editorText.Text) || _imageStream != null)
                                {
                                    foreach (var model in result.ToList())
                                    {
                                        // Messages whose Id is already in the list are skipped, so
                                        // rows the server returns again are not duplicated.
                                        if (_chatDataModelList.Where(c => c.Id == model.Id).Count() == 0)
                                        {
                                            _chatDataModelList.Add(model);
                                        }
                                    }
                                    // LINQ GroupBy keeps the order in which keys first appear, so
                                    // groups follow the order of _chatDataModelList. They are not
                                    // sorted by date.
                                    var sorted = from item in _chatDataModelList
                                                 group item by (item.FullDate)
                                                     into chatGroup
                                                 select new ChatGrouping<string, ChatDataModel>(chatGroup.Key, chatGroup);
                                    // The whole grouped collection is rebuilt and reassigned on
                                    // every send rather than updated in place.
                                    ChatsGrouped = new ObservableCollection<ChatGrouping<string, ChatDataModel>>(sorted);
                                    CustomerChatHistoryList.ItemsSource = ChatsGrouped;
                                    // The scroll is queued on the main thread after the new
                                    // ItemsSource is set. It only happens once more than six
                                    // messages exist, and it targets the last item of the last
                                    // group.
                                    Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        var lastGroup = CustomerChatHistoryList.ItemsSource.Cast<object>().LastOrDefault();
                                        if (lastGroup != null && _chatDataModelList.Count() > 6)
                                        {
                                            if (ChatsGrouped.Count > 0)
                                            {
                                                if (ChatsGrouped[ChatsGrouped.Count - 1].Count > 0)
                                                {
                                                    CustomerChatHistoryList.ScrollTo(ChatsGrouped[ChatsGrouped.Count - 1][ChatsGrouped[ChatsGrouped.Count - 1].Count - 1], position: ScrollToPosition.End, animated: false);
                                                }
                                            }
                                        }
                                    });

                                    if (isOpenforChat)
                                    {
                                        if (onlinestatus.ToUpper() == "OFFLINE")
                                        {
                                            status.Text = "offline";
                                        }
                                        else
                                        {
                                            status.Text = "online";
                                            notResponse.IsVisible = false;
                                            // "[ResourceFirstName]" in the configured initial
                                            // response text is replaced with the contact's
                                            // FullName.
                                            resourceName.Text = _stylesModel.initialChatResponseText.ToString().Replace("[ResourceFirstName]", _chatContactListModel.FullName);
                                        }
                                    }

                                }
                                // The editor and image buffer are cleared only after the reply has
                                // been merged, which is why the repeated check above still sees
                                // them.
                                editorText.Text = "";
                                _imageStream = null;
                            }

                        }
                    }
                    // This also runs when the frame was already disabled or there was nothing to
                    // send. The frame is then simply left enabled.
                    image.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                string s = ex.Message;
                // The frame is re-enabled so the user can retry after any failure, including a bad
                // time zone or an unparsable office time.
                if (sender is Frame frame)
                {
                    frame.IsEnabled = true;
                }
                await DisplayAlert("Error", "The message could not be sent.", "OK");
            }
        }
        /// <summary>
        /// The handler counts one tick per timer second. Once about 59 seconds pass with no reset
        /// from a new send, it swaps the waiting notice for the configured not-responding text.
        /// </summary>
        private void TimerElapsed(object source, System.Timers.ElapsedEventArgs e)
        {
            interval = interval + 1;
            try
            {
                // The lambda runs on the UI thread and reads interval at that time. It also
                // refreshes the waiting-time label on every tick.
                Device.BeginInvokeOnMainThread(() =>
                {
                    waitingTime.Text = DateTime.Now.ToString("hh:mm tt");
                    // From the 59th tick on, this block runs again on every tick until a send
                    // resets interval to 0.
                    if (interval >= 59)
                    {
                        if(!waiting.IsVisible)
                        {
                            waiting.IsVisible = true;
                        }
                        resourceName.IsVisible = false;
                        imagewaiting.IsVisible = false;
                        notResponse.IsVisible = true;
                        notResponse.Text = _stylesModel.resourceNotRespondText.ToString().Replace("[ResourceFirstName]", _chatContactListModel.FullName);

                    }
                });
            }
            catch (Exception exe)
            {
                string exs = exe.Message;
            }
        }
        #endregion

        /// <summary>
        /// Setting SelectedItem back to null stops a tapped row from staying highlighted. It also
        /// lets the same row raise ItemSelected again.
        /// </summary>
        private void CustomerChatHistoryList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Hides the go-to-bottom button and jumps to the last message of the last date group. The
        /// group is passed too, as a grouped ListView needs it.
        /// </summary>
        private void TapGestureRecognizerGotoBottom_Tapped(object sender, EventArgs e)
        {
            if (CustomerChatHistoryList.ItemsSource.Cast<object>().LastOrDefault() != null)
            {
                stackGotoBottom.IsVisible = false;
                CustomerChatHistoryList.ScrollTo(ChatsGrouped.Last()[ChatsGrouped.Last().Count - 1], ChatsGrouped.Last(), position: ScrollToPosition.End, animated: false);
            }
        }

        /// <summary>
        /// The parameter is a System.Drawing image that hides the dispImage control field. It is
        /// encoded as PNG into memory and returned as bytes.
        /// </summary>
        public byte[] ImageToByteArray(System.Drawing.Image dispImage)
        {
            byte[] byteArray = null;
            using (MemoryStream ms = new MemoryStream())
            {
                dispImage.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                byteArray = ms.ToArray();
            }
            return byteArray;
        }

        /// <summary>
        /// Lets the user pick a photo from the gallery, shrunk to the library's medium size.
        /// Returns quietly if picking is not supported or the user cancels.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await DisplayAlert("Photos Not Supported", ":( Permission not granted to photos.", "OK");
                return;
            }
            var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
            {
                PhotoSize = PhotoSize.Medium
            });

            if (file == null)
                return;

            // ImageSource.FromStream calls its factory when the image control loads the source, so
            // _imageStream is filled at that point, not when the picker returns.
            dispImage.Source = ImageSource.FromStream(() =>
            {
                // Two separate streams are opened. One is returned for display and the other is
                // copied into the byte buffer that the next send posts.
                var memoryStreamInput = file.GetStream();
                var oStreamReader = file.GetStream();
                file.Dispose();
                using (var ms = new MemoryStream())
                {
                    oStreamReader.CopyTo(ms);
                    _imageStream = ms.ToArray();
                }
                return memoryStreamInput;
            });




        }

        /// <summary>
        /// The tapped StackLayout's BindingContext is the ChatDataModel of that row. Its image
        /// source is shown full size in a popup.
        /// </summary>
        private async void TapGestureRecognizerImage_Tapped(object sender, EventArgs e)
        {
            ChatDataModel model = (ChatDataModel)((StackLayout)sender).BindingContext;
            await PopupNavigation.Instance.PushAsync(new Views.PopUp.ChatImagePopup(model.ImageMessageSource));
        }
    }
}
