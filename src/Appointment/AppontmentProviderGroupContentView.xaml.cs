/*
 * A collapsible group of appointment slot buttons that a provider-slots page fills in and shares
 * its selection state with. Tapping the header toggles the slot area and, on the first tap only,
 * fetches the group's slots through the page and renders one button per slot. Slot buttons toggle
 * entries in the page's shared selected-slot list and may check the slot with the page's business
 * layer, reloading the group if that check fails. A "more" tap fetches the next batch after the
 * last loaded slot and appends it. The page reference must be set before any of these handlers
 * run.
 */
using BaseXamarinApp.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace BaseXamarinApp.Views.Appointment
{


    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppontmentProviderGroupContentView : ContentView
    {
        /// <summary>
        /// Common Slot Model List 
        /// </summary>
        public List<CommonSlotModel> CommonSlotModelList = new List<CommonSlotModel>();


        public AppontmentProviderGroupContentView()
        {
            InitializeComponent();
           
        }
        /// <summary>
        /// Owning page that supplies slot data, the shared selection list and request parameters;
        /// if it is never assigned, every handler throws at its first use, and the exception is
        /// caught and discarded.
        /// </summary>
        public AppointmentProviderSlotsListPage objAppointmentProviderSlotsListPage;

        /// <summary>
        /// Identifier and index passed unchanged to the page's getSlotsList on every fetch for this
        /// group.
        /// </summary>
        public string GroupId { get; set; }
        public int selectedIndex { get; set; }

        /// <summary>
        /// Reads and writes the header label directly, so the name shown and the value returned are
        /// always the same.
        /// </summary>
        public string GroupName
        {
            get { return lblGroupName.Text; }
            set { this.lblGroupName.Text = value; }
        }
        /// <summary>
        /// Guards the one-time fetch in HeaderTapped; later taps only show or hide the existing
        /// buttons.
        /// </summary>
        internal bool isFirstload = true;
        internal async void HeaderTapped(object sender, EventArgs e)
        {
            try
            {
                
                // Clears the shared paging marker that the load-more handler sets to the last
                // loaded slot before it fetches, so the marker from this or another group is not
                // carried into a fetch made here.
                objAppointmentProviderSlotsListPage._lastSlot = "";
                slSlotShow.IsVisible = !slSlotShow.IsVisible;
                if (isFirstload)
                {
                    // The fetched list replaces the field, and load-more later reads its last
                    // element as the paging marker.
                    CommonSlotModelList = await objAppointmentProviderSlotsListPage.getSlotsList(this.GroupId, this.selectedIndex);
                    bindCollection(CommonSlotModelList);
                    isFirstload = false;
                }
                // Re-enables "more" in case an earlier load-more call failed after disabling it.
                lblmore.IsEnabled = true;

            }
            catch (Exception ex)
            {
                string Errormsg = ex.Message;
            }
        }



        /// <summary>
        /// Bind SlotsData
        /// </summary>
        internal void bindCollection(List<CommonSlotModel> CommonSlotModelList)
        {
            // Appends buttons to slotlayout without clearing it, so repeated calls from load-more
            // add to the existing buttons; callers that need a fresh list clear slotlayout first.
            try
            {

                lblmore.IsEnabled = true;
                noRecordsMessage.IsVisible = false;
                Button btn = new Button();
                object slotButtonBackgroundColor;
                // TryGetValue leaves the out value null for a missing key, and the (Color)
                // unboxing casts below then throw, which the catch absorbs after any buttons
                // already added.
                Application.Current.Resources.TryGetValue("SlotButtonBackgroundColor", out slotButtonBackgroundColor);
                object slotButtonTextColor;
                Application.Current.Resources.TryGetValue("SlotButtonTextColor", out slotButtonTextColor);
                object defaultOutlineColor;
                Application.Current.Resources.TryGetValue("DefaultOutlineColor", out defaultOutlineColor);
                object selectedSlotButtonBackgroundColor;
                Application.Current.Resources.TryGetValue("SelectedSlotButtonBackgroundColor", out selectedSlotButtonBackgroundColor);
                object selectedSlotButtonTextColor;
                Application.Current.Resources.TryGetValue("SelectedSlotButtonTextColor", out selectedSlotButtonTextColor);
                if (CommonSlotModelList != null && CommonSlotModelList.Count > 0)
                {
                    foreach (var Slot in CommonSlotModelList)
                    {
                        Color buttonColor = (Color)slotButtonBackgroundColor;
                        Color textColor = (Color)slotButtonTextColor;
                        // A slot is drawn as selected when the page's selection list holds an
                        // entry with the same display text whose date equals the page's current
                        // start date, so selections survive a reload of the buttons.
                        if (objAppointmentProviderSlotsListPage.objuserSelectedSlots != null && objAppointmentProviderSlotsListPage.objuserSelectedSlots.Count > 0 && objAppointmentProviderSlotsListPage._startDate != null && objAppointmentProviderSlotsListPage.objuserSelectedSlots.Where(s => s.SelectedSlot == Slot.DisplaySlotName && (s.SelectedDate == DateTime.Parse(objAppointmentProviderSlotsListPage._startDate))).Any())
                        {
                            buttonColor = (Color)selectedSlotButtonBackgroundColor;
                            textColor = (Color)selectedSlotButtonTextColor;
                        }
                        // AutomationId carries SlotName, which the click handler reads back to
                        // look up the full slot record, while Text holds the display name.
                        Button button = new Button
                        {
                            Style = (Style)App.Current.Resources["Slotbuttonstyle"],
                            Text = Slot.DisplaySlotName,
                            AutomationId = Slot.SlotName,
                            BackgroundColor = buttonColor,
                            TextColor = textColor,
                            BorderWidth = 1,
                            BorderColor = (Color)defaultOutlineColor
                        };
                        button.Clicked += buttonSelectSlots_Clicked;
                        slotlayout.Children.Add(button);

                    }
                    // An empty batch, including one returned by load-more, hides "more" and shows
                    // the no-records message, while any earlier buttons stay in place.
                    lblmore.IsVisible = true;

                }
                else
                {
                    lblmore.IsVisible = false;
                    noRecordsMessage.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                string Errormsg = ex.Message;
            }
        }


        /// <summary>
        /// Button slot handler for selection  
        /// </summary>
        private async void buttonSelectSlots_Clicked(object sender, EventArgs e)
        {
            try
            {
                noRecordsMessage.IsVisible = false;
                string Slots = "";
                var button = sender as Button;
                // The sender is cast with as and dereferenced directly, so a non-Button sender
                // throws and is caught below.
                var selectedSlotName = button.AutomationId.ToString();
                object selectedSlotButtonBackgroundColor;
                Application.Current.Resources.TryGetValue("SelectedSlotButtonBackgroundColor", out selectedSlotButtonBackgroundColor);
                object selectedSlotButtonTextColor;
                Application.Current.Resources.TryGetValue("SelectedSlotButtonTextColor", out selectedSlotButtonTextColor);
                object defaultOutlineColor;
                Application.Current.Resources.TryGetValue("DefaultOutlineColor", out defaultOutlineColor);
                object slotButtonBackgroundColor;
                Application.Current.Resources.TryGetValue("SlotButtonBackgroundColor", out slotButtonBackgroundColor);
                object slotButtonTextColor;
                Application.Current.Resources.TryGetValue("SlotButtonTextColor", out slotButtonTextColor);
                AppointmentSlotListLoader.IsRunning = true;
                AppointmentSlotListLoader.IsVisible = true;
                SelectedSlotsModel selectedSlot = new SelectedSlotsModel();
                // Builds the key used to match selections. For example, a start date D, text "9:00
                // AM" and slot name S1 give "D , 9:00 AM$D , S1".
                Slots = objAppointmentProviderSlotsListPage._startDate + " , " + button.Text.ToString() + "$" + objAppointmentProviderSlotsListPage._startDate + " , " + button.AutomationId.ToString();
                selectedSlot.SelectedDate = DateTime.Parse(objAppointmentProviderSlotsListPage._startDate);
                selectedSlot.SelectedSlot = button.Text.ToString();
                selectedSlot.SelectedDateSlot = Slots;
                if (objAppointmentProviderSlotsListPage.CommonSlotModelAllList != null)
                {
                    // Resource and actual slot values come from the page's full slot list, matched
                    // by SlotName; when there is no match they stay at the model's defaults.
                    CommonSlotModel commSlotModel = objAppointmentProviderSlotsListPage.CommonSlotModelAllList.Where(c => c.SlotName == selectedSlotName).FirstOrDefault();
                    if (commSlotModel != null)
                    {
                        selectedSlot.ResourceId = commSlotModel.ResourceId;
                        selectedSlot.ResourceName = commSlotModel.ResourceName;
                        selectedSlot.ActualSlot = commSlotModel.ActualSlot;
                    }
                }
                // In single-booking mode, any prior selection is dropped before this click is
                // applied. Only this group's buttons are repainted, but the page-wide list is
                // cleared. Because the list is then empty, a click on the already-selected slot
                // selects it again instead of deselecting it.
                if (!objAppointmentProviderSlotsListPage._selectedAppoinmentItemModel.MultipleBooking)
                {
                    if (objAppointmentProviderSlotsListPage.objuserSelectedSlots != null && objAppointmentProviderSlotsListPage.objuserSelectedSlots.Count > 0)
                    {
                        // The foreach casts each child to Button, and the exact-type check then
                        // skips Button subclasses.
                        foreach (Button btn in slotlayout.Children)
                        {
                            if (btn.GetType() == typeof(Button))
                            {
                                btn.BackgroundColor = (Color)slotButtonBackgroundColor;
                                btn.TextColor = (Color)slotButtonTextColor;
                                btn.BorderWidth = 1;
                                btn.BorderColor = (Color)defaultOutlineColor;
                            }
                        }

                        objAppointmentProviderSlotsListPage.objuserSelectedSlots.Clear();
                    }
                }

                // Toggle: an existing entry whose key contains this key is deselected and removed.
                // The removal matches on exact equality, so item can be null if only a containment
                // match existed.
                if (objAppointmentProviderSlotsListPage.objuserSelectedSlots != null && objAppointmentProviderSlotsListPage.objuserSelectedSlots.Count > 0 && (objAppointmentProviderSlotsListPage.objuserSelectedSlots.Where(c => c.SelectedDateSlot.Contains(Slots)).Any()))
                {
                    button.BackgroundColor = (Color)slotButtonBackgroundColor;
                    button.TextColor = (Color)slotButtonTextColor;
                    button.BorderWidth = 1;
                    button.BorderColor = (Color)defaultOutlineColor;
                    SelectedSlotsModel item = objAppointmentProviderSlotsListPage.objuserSelectedSlots.Where(i => i.SelectedDateSlot == Slots).FirstOrDefault();
                    objAppointmentProviderSlotsListPage.objuserSelectedSlots.Remove(item);
                }
                else
                {
                    if (objAppointmentProviderSlotsListPage.objuserSelectedSlots == null)
                    {
                        // The list is created lazily, so the page may hold null until the first
                        // selection.
                        objAppointmentProviderSlotsListPage.objuserSelectedSlots = new List<SelectedSlotsModel>();
                    }

                    button.BackgroundColor = (Color)selectedSlotButtonBackgroundColor;
                    button.TextColor = (Color)selectedSlotButtonTextColor;
                    button.BorderWidth = 1;
                    button.BorderColor = (Color)defaultOutlineColor;
                    objAppointmentProviderSlotsListPage.objuserSelectedSlots.Add(selectedSlot);
                }
                // When multitasking is off, the chosen slot is checked against the service before
                // it is kept. requestedSlot is the start date followed by a space and the slot's
                // ActualSlot value.
                if (!objAppointmentProviderSlotsListPage._selectedAppoinmentItemModel.MultiTasking)
                {
                    string body = "&customerId=" + objAppointmentProviderSlotsListPage._customerId + "&serviceId=" + objAppointmentProviderSlotsListPage._selectedAppoinmentItemModel.Id.ToString() + "&locationId=" + objAppointmentProviderSlotsListPage._locationId.ToString() + "&resourceId=" + selectedSlot.ResourceId + "&customerTimezoneId=" + objAppointmentProviderSlotsListPage._timeZoneId + "&requestedSlot=" + objAppointmentProviderSlotsListPage._startDate + " " + selectedSlot.ActualSlot.ToString();
                    string result = await objAppointmentProviderSlotsListPage._appointmentBusiness.CheckSelectedSlot(objAppointmentProviderSlotsListPage._username, objAppointmentProviderSlotsListPage._apiKey, body);
                    // An empty result, or "success" in any letter case, counts as acceptance and
                    // leaves the selection in place.
                    if (!string.IsNullOrEmpty(result) && result.ToLower() != "success")
                    {

                        await objAppointmentProviderSlotsListPage.DisplayAlert("Warning", result, "OK");
                        // After a rejected slot, the group is rebuilt from the first batch. The
                        // paging marker is reset, all selections are cleared, and the buttons are
                        // removed before the refetch.
                        objAppointmentProviderSlotsListPage._lastSlot = "";

                        if (objAppointmentProviderSlotsListPage.objuserSelectedSlots != null && objAppointmentProviderSlotsListPage.objuserSelectedSlots.Count > 0)
                        {
                            objAppointmentProviderSlotsListPage.objuserSelectedSlots.Clear();
                        }
                        slotlayout.Children.Clear();
                        List<CommonSlotModel> commonSlotModelList = new List<CommonSlotModel>();
                        commonSlotModelList = await objAppointmentProviderSlotsListPage.getSlotsList(this.GroupId, this.selectedIndex);

                        foreach (CommonSlotModel obj_slot in commonSlotModelList)
                        {
                            // The reloaded batch is appended to the field without clearing it, so
                            // load-more afterwards pages from the last element of the combined
                            // list.
                            this.CommonSlotModelList.Add(obj_slot);
                        }
                        bindCollection(commonSlotModelList);
                    }
                }
            }
            catch (Exception ex)
            {
                string Errormsg = ex.Message;
            }

            // Placed after the try/catch so the loader is hidden even when the click handling
            // throws.
            AppointmentSlotListLoader.IsRunning = false;
            AppointmentSlotListLoader.IsVisible = false;

        }

        /// <summary>
        /// Load more record Method
        /// </summary>     
        private async void TapGestureRecognizermore_TappedNext(object sender, EventArgs e)
        {
            try
            {
                // Nothing is fetched until a first batch exists, because the paging marker comes
                // from the last loaded slot.
                if (CommonSlotModelList != null && CommonSlotModelList.Count > 0)
                {
                    // Disabling "more" blocks repeat taps while the fetch runs. bindCollection
                    // re-enables it, but if the fetch throws it stays disabled until the header is
                    // tapped again.
                    lblmore.IsEnabled = false;
                    List<CommonSlotModel> commonSlotModelList = new List<CommonSlotModel>();
                    // The page's getSlotsList reads this shared marker, so it must be set before
                    // the call. It takes the ActualSlot of the last slot loaded so far.
                    objAppointmentProviderSlotsListPage._lastSlot = CommonSlotModelList[CommonSlotModelList.Count - 1].ActualSlot;
                    commonSlotModelList = await objAppointmentProviderSlotsListPage.getSlotsList(this.GroupId, this.selectedIndex);
                    foreach (CommonSlotModel obj_slot in commonSlotModelList)
                    {
                        // Appending keeps the field's last element in step with the newest batch
                        // for the next tap.
                        this.CommonSlotModelList.Add(obj_slot);
                    }
                    bindCollection(commonSlotModelList);
                }
            }
            catch (Exception ex)
            {
                string Errormsg = ex.Message;

            }
        }

    }
}
