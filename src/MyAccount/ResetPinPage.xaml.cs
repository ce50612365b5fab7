/*
 * Change-PIN screen with three rows of four one-character entries: old PIN, new PIN and
 * confirmation. Each entry's TextChanged handler moves focus forward when a character arrives and
 * back when the box is emptied, then rebuilds that row's four-character string into the bindable
 * OldPin, NewPin or CnfPin property. OnBackspace handlers move focus one box back. On submit,
 * OldPin must equal the "Pin" value in Application.Current.Properties and NewPin must equal
 * CnfPin; the new PIN is then saved in place of the old one.
 */
using System;
using BaseXamarinApp.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BaseXamarinApp.Views.PopUp;
using BaseXamarinApp.Views.Dashboard;
using Newtonsoft.Json;
using BaseXamarinApp.Business;

namespace BaseXamarinApp.Views.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class ResetPinPage : ContentPage
    {
        /// <summary>
        /// Stored through OldPinProperty with GetValue/SetValue, so it takes part in Xamarin.Forms
        /// binding. Only the old-PIN TextChanged handlers write it, and btnSubmit_Clicked reads it.
        /// </summary>
        public string OldPin
        {
            get
            {
                return (string)GetValue(OldPinProperty);
            }
            set
            {
                SetValue(OldPinProperty, value);
            }
        }
        /// <summary>
        /// Joined new-PIN digits, stored through PinProperty. btnSubmit_Clicked compares it with
        /// CnfPin and saves it as the new "Pin".
        /// </summary>
        public string NewPin
        {
            get
            {
                return (string)GetValue(PinProperty);
            }
            set
            {
                SetValue(PinProperty, value);
            }
        }
        /// <summary>
        /// Joined confirmation digits, stored through PincnfProperty and compared with NewPin on
        /// submit.
        /// </summary>
        public string CnfPin
        {
            get
            {
                return (string)GetValue(PincnfProperty);
            }
            set
            {
                SetValue(PincnfProperty, value);
            }
        }
        /// <summary>
        /// Submit starts out enabled. After a successful change it is disabled and stays that way
        /// for the life of this page instance.
        /// </summary>
        public ResetPinPage()
        {
            InitializeComponent();
            this.btnSubmit.IsEnabled = true;
        }

        /// <summary>
        /// Wires the focus chain each time the page appears and puts the cursor in the first
        /// old-PIN box. The first box of each row gets no OnBackspace handler because there is no
        /// earlier box to go back to.
        /// </summary>
        protected override void OnAppearing()
        {
            oldpinOne.Focus();
            oldpinOne.TextChanged += OldPinOne_TextChanged;
            oldpinTwo.TextChanged += OldPinTwo_TextChanged;
            oldpinThree.TextChanged += OldPinThree_TextChanged;
            oldpinFour.TextChanged += OldPinFour_TextChanged;
            newpinOne.TextChanged += NewPinOne_TextChanged;
            newpinTwo.TextChanged += NewPinTwo_TextChanged;
            newpinThree.TextChanged += NewPinThree_TextChanged;
            newpinFour.TextChanged += PinFour_TextChanged;
            pinCnfOne.TextChanged += PinCnfOne_TextChanged;
            pinCnfTwo.TextChanged += PinCnfTwo_TextChanged;
            pinCnfThree.TextChanged += PinCnfThree_TextChanged;
            pinCnfFour.TextChanged += PinCnfFour_TextChanged;
            oldpinTwo.OnBackspace += OldPinTwo_OnBackspace;
            oldpinThree.OnBackspace += OldPinThree_OnBackspace;
            oldpinFour.OnBackspace += OldPinFour_OnBackspace;
            newpinTwo.OnBackspace += NewPinTwo_OnBackspace;
            newpinThree.OnBackspace += NewPinThree_OnBackspace;
            newpinFour.OnBackspace += NewPinFour_OnBackspace;
            pinCnfTwo.OnBackspace += PinCnfTwo_OnBackspace;
            pinCnfThree.OnBackspace += PinCnfThree_OnBackspace;
            pinCnfFour.OnBackspace += PinCnfFour_OnBackspace;
        }
        /// <summary>
        /// The first box has only a forward move, since an empty first box has no earlier box to
        /// return to.
        /// </summary>
        private void OldPinOne_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (oldpinOne.Text.Length > 0)
                {

                    oldpinTwo.Focus();
                }

                // Concatenating a null Text adds nothing, so a partly filled row gives a short
                // string. For example, "1" and "2" with two boxes still empty gives "12", and all
                // four filled with 1, 2, 3, 4 gives "1234".
                this.OldPin = oldpinOne.Text + oldpinTwo.Text + oldpinThree.Text + oldpinFour.Text;
            }
            catch (Exception ex)
            {
                var k = ex.Message;
            }
        }

        /// <summary>
        /// The middle boxes work both ways. A character moves focus forward, and clearing the box
        /// sends focus back to the previous one, so deleting steps back through the row.
        /// </summary>
        private void OldPinTwo_TextChanged(object sender, TextChangedEventArgs e)
        { 
            try
            {
                if (oldpinTwo.Text.Length > 0)
                {
                    oldpinThree.Focus();
                }
                else
                {
                    oldpinOne.Focus();
                }

                this.OldPin = oldpinOne.Text + oldpinTwo.Text + oldpinThree.Text + oldpinFour.Text;
            }
            catch (Exception ex)
            {
                var k = ex.Message;
            }
        }

        private void OldPinThree_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (oldpinThree.Text.Length > 0)
                {
                    oldpinFour.Focus();
                }
                else
                {
                    oldpinTwo.Focus();
                }

                this.OldPin = oldpinOne.Text + oldpinTwo.Text + oldpinThree.Text + oldpinFour.Text;
            }
            catch (Exception ex)
            {
                var k = ex.Message;
            }
        }

        /// <summary>
        /// Filling the last old-PIN box jumps to the first new-PIN box. OldPin is only rebuilt in
        /// this branch, so clearing this box leaves OldPin at its last value; OldPinValidate still
        /// catches the empty box on submit.
        /// </summary>
        private void OldPinFour_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (oldpinFour.Text.Length > 0)
                {
                    oldpinFour.Focus();
                    newpinOne.Focus();
                    this.OldPin = oldpinOne.Text + oldpinTwo.Text + oldpinThree.Text + oldpinFour.Text;
                }
                else
                {
                    oldpinThree.Focus();
                }
            }
            catch (Exception ex)
            {
                var k = ex.Message;
            }
        }
        /// <summary>
        /// Backspace in box n moves focus to box n−1, matching what the TextChanged handlers do
        /// when a box is cleared.
        /// </summary>
        private void OldPinTwo_OnBackspace(object sender, EventArgs e)
        {
            oldpinOne.Focus();
        }
        private void OldPinThree_OnBackspace(object sender, EventArgs e)
        {
            oldpinTwo.Focus();
        }
        private void OldPinFour_OnBackspace(object sender, EventArgs e)
        {
            oldpinThree.Focus();
        }

        /// <summary>
        /// Same pattern as the old-PIN row, but it builds NewPin.
        /// </summary>
        private void NewPinOne_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (newpinOne.Text.Length > 0)
                {

                    newpinTwo.Focus();
                }

                this.NewPin = newpinOne.Text + newpinTwo.Text + newpinThree.Text + newpinFour.Text;
            }
            catch (Exception ex)
            {
                var k = ex.Message;
            }
        }

        private void NewPinTwo_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (newpinTwo.Text.Length > 0)
                {
                    newpinThree.Focus();
                }
                else
                {
                    newpinOne.Focus();
                }

                this.NewPin = newpinOne.Text + newpinTwo.Text + newpinThree.Text + newpinFour.Text;
            }
            catch (Exception ex)
            {
                var k = ex.Message;
            }
        }

        private void NewPinThree_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (newpinThree.Text.Length > 0)
                {
                    newpinFour.Focus();
                }
                else
                {
                    newpinTwo.Focus();
                }

                this.NewPin = newpinOne.Text + newpinTwo.Text + newpinThree.Text + newpinFour.Text;
            }
            catch (Exception ex)
            {
                var k = ex.Message;
            }
        }

        /// <summary>
        /// Filling the last new-PIN box rebuilds NewPin and then hands focus to the first
        /// confirmation box. Clearing it steps back to box three.
        /// </summary>
        private void PinFour_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (newpinFour.Text.Length > 0)
                {
                    newpinFour.Focus();
                    this.NewPin = newpinOne.Text + newpinTwo.Text + newpinThree.Text + newpinFour.Text;
                    pinCnfOne.Focus();
                }
                else
                {
                    newpinThree.Focus();
                }
            }
            catch (Exception ex)
            {
                var k = ex.Message;
            }
        }

        /// <summary>
        /// Same pattern for the confirmation row, building CnfPin.
        /// </summary>
        private void PinCnfOne_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (pinCnfOne.Text.Length > 0)
                {

                    pinCnfTwo.Focus();
                }

                this.CnfPin = pinCnfOne.Text + pinCnfTwo.Text + pinCnfThree.Text + pinCnfFour.Text;
            }
            catch (Exception ex)
            {
                var k = ex.Message;
            }
        }

        private void PinCnfTwo_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (pinCnfTwo.Text.Length > 0)
                {
                    pinCnfThree.Focus();
                }
                else
                {
                    pinCnfOne.Focus();
                }

                this.CnfPin = pinCnfOne.Text + pinCnfTwo.Text + pinCnfThree.Text + pinCnfFour.Text;
            }
            catch (Exception ex)
            {
                var k = ex.Message;
            }
        }

        private void PinCnfThree_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (pinCnfThree.Text.Length > 0)
                {
                    pinCnfFour.Focus();
                }
                else
                {
                    pinCnfTwo.Focus();
                }

                this.CnfPin = pinCnfOne.Text + pinCnfTwo.Text + pinCnfThree.Text + pinCnfFour.Text;
            }
            catch (Exception ex)
            {
                var k = ex.Message;
            }
        }

        /// <summary>
        /// Once the last confirmation digit is entered, CnfPin is rebuilt and focus moves to
        /// pinCnfFive, which is not a digit box. Its focus handler below passes focus on to the
        /// submit button.
        /// </summary>
        private void PinCnfFour_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (pinCnfFour.Text.Length > 0)
                {
                    pinCnfFive.Focus();
                    this.CnfPin = pinCnfOne.Text + pinCnfTwo.Text + pinCnfThree.Text + pinCnfFour.Text;
                }
                else
                {
                    pinCnfThree.Focus();
                }
            }
            catch (Exception ex)
            {
                var k = ex.Message;
            }
        }

        /// <summary>
        /// When raised, this moves focus straight to btnSubmit, so the user lands on Submit after
        /// the twelfth digit.
        /// </summary>
        private void pinCnfFive_Focused(object sender, FocusEventArgs e)
        {
            this.btnSubmit.Focus();
        }

        /// <summary>
        /// The new-PIN and confirmation backspace handlers do the same one-box-back move as the
        /// old-PIN ones, wrapped in try/catch.
        /// </summary>
        private void NewPinTwo_OnBackspace(object sender, EventArgs e)
        {
            try
            {
                newpinOne.Focus();
            }
            catch (Exception ex)
            {
                var k = ex.Message;
            }
        }


        private void NewPinThree_OnBackspace(object sender, EventArgs e)
        {
            try
            {
                newpinTwo.Focus();
            }
            catch (Exception ex)
            {
                var k = ex.Message;
            }
        }

        private void NewPinFour_OnBackspace(object sender, EventArgs e)
        {
            try
            {
                newpinThree.Focus();
            }
            catch (Exception ex)
            {
                var k = ex.Message;
            }
        }

        private void PinCnfTwo_OnBackspace(object sender, EventArgs e)
        {
            try
            {
                pinCnfOne.Focus();
            }
            catch (Exception ex)
            {
                var k = ex.Message;
            }
        }

        private void PinCnfThree_OnBackspace(object sender, EventArgs e)
        {
            try
            {
                pinCnfTwo.Focus();
            }
            catch (Exception ex)
            {
                var k = ex.Message;
            }
        }

        private void PinCnfFour_OnBackspace(object sender, EventArgs e)
        {
            try
            {
                pinCnfThree.Focus();
            }
            catch (Exception ex)
            {
                var k = ex.Message;
            }
        }

        /// <summary>
        /// Returns false if any of the four new-PIN boxes is null or empty. Every box is checked;
        /// there is no early exit. Box contents are not checked for being digits.
        /// </summary>
        private bool NewPinValidate()
        {
            bool valid = true;

            if (newpinOne.Text == null || newpinOne.Text == "")
            {
                valid = false;
            }
            if (newpinTwo.Text == null || newpinTwo.Text == "")
            {
                valid = false;
            }
            if (newpinThree.Text == null || newpinThree.Text == "")
            {
                valid = false;
            }
            if (newpinFour.Text == null || newpinFour.Text == "")
            {
                valid = false;
            }

            return valid;
        }
        /// <summary>
        /// Same four-box emptiness check for the old-PIN row. On submit it is evaluated before the
        /// stored-PIN comparison.
        /// </summary>
        private bool OldPinValidate()
        {
            bool valid = true;

            if (oldpinOne.Text == null || oldpinOne.Text == "")
            {
                valid = false;
            }
            if (oldpinTwo.Text == null || oldpinTwo.Text == "")
            {
                valid = false;
            }
            if (oldpinThree.Text == null || oldpinThree.Text == "")
            {
                valid = false;
            }
            if (oldpinFour.Text == null || oldpinFour.Text == "")
            {
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Runs the checks in order: old PIN filled and correct, then new PIN filled, then new
        /// equal to confirmation. Each failure handled here clears only its own rows and refocuses
        /// their first box.
        /// </summary>
        private async void btnSubmit_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Because && short-circuits, the stored "Pin" lookup and the OldPin comparison
                // only run when all old boxes are filled. An incomplete old PIN therefore goes to
                // the "Wrong old pin" branch. A stored "Pin" entry must exist for the comparison
                // to run.
                if (OldPinValidate() && Application.Current.Properties["Pin"].ToString() == this.OldPin.ToString())
                {
                    // If a new-PIN box is empty, the click ends with no message and no field
                    // changes.
                    if (NewPinValidate())
                    {
                        // Compares strings exactly. For example, new "1234" against confirm "1243"
                        // fails, and both rows are cleared.
                        if (this.NewPin.ToString() == this.CnfPin.ToString())
                        {
                            // Both values are written as strings, and SavePropertiesAsync then
                            // persists the properties dictionary so the new PIN survives an app
                            // restart.
                            Application.Current.Properties["Pin"] = this.NewPin.ToString();
                            Application.Current.Properties["UserLoggedIn"] = "True";
                            await Application.Current.SavePropertiesAsync();
                            AlertPopup forgetpin = new AlertPopup("A", "Pin changed successfully.", true, 50, 30);
                            forgetpin.Show();
                            // Disabling the button stops the same form from being submitted again.
                            // This matters because the old-PIN check would now run against the new
                            // stored PIN.
                            this.btnSubmit.IsEnabled = false;

                        }
                        else
                        {
                            // The rows are cleared only after the user dismisses the alert.
                            // Clearing each box also fires its TextChanged handler, which moves
                            // focus and rebuilds NewPin and CnfPin as the boxes empty.
                            await DisplayAlert("Error", "Confirm pin doesn't matches with new pin", "OK");
                            newpinOne.Text = "";
                            newpinTwo.Text = "";
                            newpinThree.Text = "";
                            newpinFour.Text = "";
                            pinCnfOne.Text = "";
                            pinCnfTwo.Text = "";
                            pinCnfThree.Text = "";
                            pinCnfFour.Text = "";
                            newpinOne.Focus();
                            return;
                        }
                    }
                }
                else
                {
                    // The old-PIN row is cleared and refocused. The new-PIN and confirmation rows
                    // keep what the user typed.
                    await DisplayAlert("Error", "Wrong old pin..", "OK");
                    oldpinOne.Text = "";
                    oldpinTwo.Text = "";
                    oldpinThree.Text = "";
                    oldpinFour.Text = "";
                    oldpinOne.Focus();
                }

            }
            catch (Exception ex)
            {
                var k = ex.Message;
            }

        }
        /// <summary>
        /// Pushes a new dashboard page, built with an IDashboardBusiness from App.Resolve, onto the
        /// navigation stack instead of popping this page.
        /// </summary>
        private async void btnCancel_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new DashboardNewPage(App.Resolve<IDashboardBusiness>()));
        }

        /// <summary>
        /// Pushes MyAccountPage and returns true. On Android, returning true marks the hardware
        /// back press as handled, so the default pop of this page does not happen.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PushAsync(new MyAccountPage());
            return true;
        }
    }
}
