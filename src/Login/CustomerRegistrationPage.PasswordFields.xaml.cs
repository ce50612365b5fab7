/*
 * Drives the password hints on the customer registration page from focus and text-change events.
 * Three labels act as hints: valdiationMsgPassword for length, valdiationMsgPassword1 for the
 * hasLowerChar pattern and valdiationMsgPassword2 for the hasNumber pattern. Typing in or focusing
 * the password entry only recolours the hints green or red. Focusing the confirm entry rewrites
 * their text and decides whether they are shown.
 */
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Login
{
    public partial class CustomerRegistrationPage : ContentPage
    {
        /// <summary>
        /// Runs when the confirm entry gets focus and checks the password entry's current text
        /// again, writing hint text rather than just colours.
        /// </summary>
        private void confirmpassword_Focused(object sender, FocusEventArgs e)
        {
            if (!string.IsNullOrEmpty(password.Text))
            {
                // Clearing first lets the length label's emptiness record whether the 6-character
                // rule passed, which the check further down relies on. For example, "abcdefg" (7
                // characters) leaves a newline plus the message in green, while "abc" leaves it
                // empty.
                valdiationMsgPassword.Text = "";

                if (password.Text.Length >= 6)
                {
                    valdiationMsgPassword.Text = valdiationMsgPassword.Text + "\n" + "Password should contain Minimum 6 Characters";
                    valdiationMsgPassword.TextColor = Color.Green;
                }

                if (!hasLowerChar.IsMatch(password.Text))
                {
                    // The letter hint only gets new text when the check fails; a passing password
                    // leaves its earlier text and colour as they were.
                    if (string.IsNullOrEmpty(valdiationMsgPassword1.Text))
                    {
                        valdiationMsgPassword1.Text = "Your password must have at least 1 letter.";
                        valdiationMsgPassword1.TextColor = Color.Red;
                    }
                    else
                    {
                        valdiationMsgPassword1.Text = valdiationMsgPassword.Text + "\n" + "Your password must have at least 1 letter.";
                        valdiationMsgPassword1.TextColor = Color.Red;
                    }
                }

                if (!hasNumber.IsMatch(password.Text))
                {
                    if (string.IsNullOrEmpty(valdiationMsgPassword2.Text))
                    {
                        valdiationMsgPassword2.Text = "Your password must have at least 1 number.";
                        valdiationMsgPassword2.TextColor = Color.Red;
                    }
                    else
                    {
                        valdiationMsgPassword2.Text = valdiationMsgPassword.Text + "\n" + "Your password must have at least 1 number.";
                        valdiationMsgPassword2.TextColor = Color.Red;
                    }
                }

                // This is non-empty only when the length branch ran (6 or more characters), and
                // then focus is requested on the confirm field again. Below 6 characters, the
                // length hint gets its text back and all three hints are shown.
                if (!string.IsNullOrEmpty(valdiationMsgPassword.Text))
                {
                    confirmpassword.Focus();
                }
                else
                {
                    valdiationMsgPassword.Text = "Password should contain Minimum 6 Characters";
                    valdiationMsgPassword.IsVisible = true;
                    valdiationMsgPassword1.IsVisible = true;
                    valdiationMsgPassword2.IsVisible = true;
                }
            }
            else if (string.IsNullOrEmpty(password.Text))
            {
                // For a null or empty password, only the length label carries the required
                // message; the other two hints keep their state.
                valdiationMsgPassword.Text = "Password is required.";
                valdiationMsgPassword.IsVisible = true;
            }
        }

        /// <summary>
        /// Colours each hint by its own rule without touching text; a null password counts as
        /// failing all three, so every hint turns red.
        /// </summary>
        private void password_Focused(object sender, FocusEventArgs e)
        {
            if (password.Text != null && password.Text.Length >= 6)
            {
                valdiationMsgPassword.TextColor = Color.Green;
            }
            else
            {
                valdiationMsgPassword.TextColor = Color.Red;
            }

            if (password.Text != null && hasLowerChar.IsMatch(password.Text))
            {
                valdiationMsgPassword1.TextColor = Color.Green;
            }
            else
            {
                valdiationMsgPassword1.TextColor = Color.Red;
            }

            if (password.Text != null && hasNumber.IsMatch(password.Text))
            {
                valdiationMsgPassword2.TextColor = Color.Green;
            }
            else
            {
                valdiationMsgPassword2.TextColor = Color.Red;
            }

            // All three hints become visible on every focus, whatever their colour.
            valdiationMsgPassword.IsVisible = true;
            valdiationMsgPassword1.IsVisible = true;
            valdiationMsgPassword2.IsVisible = true;
        }

        /// <summary>
        /// Colours update as the user types; length comes from the event's new value, while the two
        /// pattern checks read the entry's Text property.
        /// </summary>
        private void password_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A null new value skips all recolouring, leaving the previous colours.
            if (e.NewTextValue != null)
            {
                if (e.NewTextValue.Length >= 6)
                {
                    valdiationMsgPassword.TextColor = Color.Green;
                }
                else
                {
                    valdiationMsgPassword.TextColor = Color.Red;
                }

                if (hasLowerChar.IsMatch(password.Text))
                {
                    valdiationMsgPassword1.TextColor = Color.Green;
                }
                else
                {
                    valdiationMsgPassword1.TextColor = Color.Red;
                }

                if (hasNumber.IsMatch(password.Text))
                {
                    valdiationMsgPassword2.TextColor = Color.Green;
                }
                else
                {
                    valdiationMsgPassword2.TextColor = Color.Red;
                }
            }
        }
    }
}
