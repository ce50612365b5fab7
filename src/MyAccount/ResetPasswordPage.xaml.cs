using System;
using System.CodeDom.Compiler;
using System.Text;
using System.Text.RegularExpressions;
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using BaseXamarinApp.Views.PopUp;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.MyAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\MyAccount\\ResetPasswordPage.xaml")]
	public partial class ResetPasswordPage : global::Xamarin.Forms.ContentPage
	{

        private readonly IMyAccountBusiness _myAccountBusiness;
        public string _username;
        public string _apiKey;
        public string _customerId;
        public string _providerId;

        int showvalidationmsg = 0;
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Image bgImage;
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Label lblMsg;
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Entry oldPassword;
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Label valdiationOldPwd;
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Entry password;
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Label valdiationMsgPassword;
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Label valdiationMsgPassword1;
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Label valdiationMsgPassword2;
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Entry confirmpassword;
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Label valdiationMsgConfrimPassword;
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Button btnSubmit;
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Button btnCancel;

        Regex hasNumber = new Regex(@"[0-9]+");
        Regex hasLowerChar = new Regex(@"[a-z]+");

        string encryptOldPassword = string.Empty;
        string encryptNewPassword = string.Empty;
        public ResetPasswordPage(IMyAccountBusiness myAccountBusiness)
        {
            _myAccountBusiness = myAccountBusiness;
            _username = Application.Current.Properties["CustomerName"].ToString();
            _apiKey = Application.Current.Properties["apiKey"].ToString();
            _customerId = Application.Current.Properties["customerId"].ToString();
            _providerId = Application.Current.Properties["ProviderId"].ToString();
            InitializeComponent();
           
            if (Application.Current.Properties.ContainsKey("backgroundImageSource"))
            {
                bgImage.Source = Application.Current.Properties["backgroundImageSource"].ToString();
            }
        }

        private async void btnSubmit_Clicked(object sender, EventArgs e)
        {
            bool _isValid = true;
            string response = "";
            if (string.IsNullOrEmpty(oldPassword.Text))
            {
                oldPassword.Text = !string.IsNullOrEmpty(oldPassword.Text) ? oldPassword.Text.Trim() : "";
                valdiationOldPwd.Text = "Old password is required.";
                valdiationOldPwd.IsVisible = true;
                _isValid = false;
            }


            if (string.IsNullOrEmpty(password.Text))
            {
                password.Text = !string.IsNullOrEmpty(password.Text) ? password.Text.Trim() : "";
                valdiationMsgPassword.Text = "Password is required.";
                valdiationMsgPassword.IsVisible = true;
                _isValid = false;
            }
            else if (password.Text.Length < 6 || !hasLowerChar.IsMatch(password.Text) || !hasNumber.IsMatch(password.Text))
            {
                valdiationMsgPassword.IsVisible = true;
                valdiationMsgPassword1.IsVisible = true;
                valdiationMsgPassword2.IsVisible = true;
                _isValid = false;
            }
    

            if (string.IsNullOrEmpty(confirmpassword.Text))
            {
                confirmpassword.Text = !string.IsNullOrEmpty(confirmpassword.Text) ? confirmpassword.Text.Trim() : "";
                valdiationMsgConfrimPassword.Text = "Your password must have at least 6 chars. \nYour password must have at least 1 letter. \nYour password must have at least 1 number.";
                valdiationMsgConfrimPassword.IsVisible = true;
                _isValid = false;
            }
            else
            {
                if (password.Text != confirmpassword.Text)
                {
                    valdiationMsgConfrimPassword.Text = "Password and confirm password shoud match.";
                    valdiationMsgConfrimPassword.IsVisible = true;
                    _isValid = false;
                }
                    
            }

            if (_isValid)
            {
                try
                {
                    if (Application.Current.Properties["ProviderId"].ToString() == "2669")
                    {
                        encryptOldPassword = System.Convert.ToBase64String(System.Text.ASCIIEncoding.UTF8.GetBytes(oldPassword.Text));
                        encryptNewPassword = System.Convert.ToBase64String(System.Text.ASCIIEncoding.UTF8.GetBytes(password.Text));
                    }
                    else
                    {
                        encryptOldPassword = oldPassword.Text;
                        encryptNewPassword = password.Text;
                    }

                    var resetObj = "&customerId=" + Uri.EscapeDataString(_customerId) +
                                   "&oldPassword=" + Uri.EscapeDataString(encryptOldPassword) +
                                   "&newPassword=" + Uri.EscapeDataString(encryptNewPassword);
                    response = await _myAccountBusiness.UpdatePassword(_username, _apiKey, resetObj);

                    if (response.ToUpper() == "PASSWORD SUCCESSFULLY UPDATED")
                    {
                        btnSubmit.IsEnabled = false;

                       await Navigation.PopAsync();
                    }

                    AlertPopup popup = new AlertPopup("A" , response, true, 50, 30);
                    popup.Show();

                    object DisabledButtonColor;
                    Application.Current.Resources.TryGetValue("DisabledButtonColor", out DisabledButtonColor);

                    if (!btnSubmit.IsEnabled)
                    {
                        btnSubmit.BackgroundColor = (Color)DisabledButtonColor;
                    }
                }
                catch (Exception exp)
                {
                    string msg = exp.Message;


                    AlertPopup popup = new AlertPopup("E", "Error while saving details...", true, 50, 30);
                    popup.Show();
                }
            }
        }

        async void btnCancel_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new MyAccountPage());
        }

        private void oldPassword_Unfocused(object sender, FocusEventArgs e)
        {

            if (!string.IsNullOrEmpty(oldPassword.Text))
            {
                valdiationOldPwd.IsVisible = false;
            }
            else
            {
                valdiationOldPwd.IsVisible = true;
            }

        }

        private void password_Unfocused(object sender, FocusEventArgs e)
        {
            showvalidationmsg = 0;

            if (password.Text != null && password.Text.Length >= 6)
            {

                valdiationMsgPassword.TextColor = Color.Green;
                showvalidationmsg = showvalidationmsg + 1;
            }
            else
            {
                valdiationMsgPassword.TextColor = Color.Red;
            }

            if (password.Text != null && hasLowerChar.IsMatch(password.Text))
            {
                valdiationMsgPassword1.TextColor = Color.Green;
                showvalidationmsg = showvalidationmsg + 1;
            }
            else
            {
                valdiationMsgPassword1.TextColor = Color.Red;
            }

            if (password.Text != null && hasNumber.IsMatch(password.Text))
            {
                valdiationMsgPassword2.TextColor = Color.Green;
                showvalidationmsg = showvalidationmsg + 1;
            }
            else
            {
                valdiationMsgPassword2.TextColor = Color.Red;
            }
            if (showvalidationmsg == 3)
            {
                valdiationMsgPassword.IsVisible = false;
                valdiationMsgPassword1.IsVisible = false;
                valdiationMsgPassword2.IsVisible = false;
            }
        }

        private void password_TextChanged(object sender, TextChangedEventArgs e)
        {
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
            valdiationMsgPassword.IsVisible = true;
            valdiationMsgPassword1.IsVisible = true;
            valdiationMsgPassword2.IsVisible = true;
        }

        private void confirmpassword_Focused(object sender, FocusEventArgs e)
        {
            if (!string.IsNullOrEmpty(password.Text))
            {
                valdiationMsgPassword.Text = "";
                if (password.Text.Length >= 6)
                {
                    if (password.Text.Length <= 5)
                    {
                        if(string.IsNullOrEmpty(valdiationMsgPassword.Text))
                        {
                            valdiationMsgPassword.Text = "Password should contain Minimum 6 Characters";
                            valdiationMsgPassword.TextColor = Color.Red;
                        }
                        else
                        {
                            valdiationMsgPassword.Text = valdiationMsgPassword.Text + "\nPassword should contain Minimum 6 Characters";
                            valdiationMsgPassword.TextColor = Color.Green;
                        }    
                    }
                    else
                    {
                        
                        valdiationMsgPassword.Text = valdiationMsgPassword.Text + "\nPassword should contain Minimum 6 Characters";
                        valdiationMsgPassword.TextColor = Color.Green;
                    }
                
                }

                if (!hasLowerChar.IsMatch(password.Text))
                {
                    if (string.IsNullOrEmpty(valdiationMsgPassword1.Text))
                    {
                        valdiationMsgPassword1.Text = "Your password must have at least 1 letter.";
                        valdiationMsgPassword1.TextColor = Color.Red;
                    }
                    else
                    {
                        valdiationMsgPassword1.Text = valdiationMsgPassword.Text + "\nYour password must have at least 1 letter.";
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
                        valdiationMsgPassword2.Text = valdiationMsgPassword.Text + "\nYour password must have at least 1 number.";
                        valdiationMsgPassword2.TextColor = Color.Red;
                    }
                }
                if (!string.IsNullOrEmpty(valdiationMsgPassword.Text))
                {
                    confirmpassword.Focus();
                }
                else
                {
                    valdiationMsgPassword.IsVisible = false;
                    valdiationMsgPassword1.IsVisible = false;
                    valdiationMsgPassword2.IsVisible = false;
                }
            }
            else
            {
                valdiationMsgPassword.Text = "Password is required.";
                valdiationMsgPassword.IsVisible = true;
            }

        }

        private void confirmpassword_Unfocused(object sender, FocusEventArgs e)
        {
            if (!string.IsNullOrEmpty(confirmpassword.Text))
            {
                if (password.Text != confirmpassword.Text)
                {
                    valdiationMsgConfrimPassword.Text = "Password and confirm password shoud match.";
                    valdiationMsgConfrimPassword.IsVisible = true;
                }
                else
                {
                    valdiationMsgConfrimPassword.IsVisible = false;
                }
            }
            else
            {
                valdiationMsgConfrimPassword.Text = "Confirm password is required.";
                valdiationMsgConfrimPassword.IsVisible = true;

            }
        }

        protected override bool OnBackButtonPressed()
        {
            Navigation.PopAsync();
            return true;
        }
        private void imgPassword_Clicked(object sender, EventArgs e)
        {
            ImageButton imgbtn = sender as ImageButton;
            if (!string.IsNullOrEmpty(password.Text))
            {
                if (password.IsPassword)
                {
                    imgbtn.Source = ImageSource.FromFile("eye.png");
                    password.IsPassword = false;
                }
                else
                {
                    imgbtn.Source = ImageSource.FromFile("closed_eye.png");
                    password.IsPassword = true;
                }
            }
            else
            {
                imgbtn.Source = ImageSource.FromFile("closed_eye.png");
                password.IsPassword = true;
            }
        }

        private void imgConfPassword_Clicked(object sender, EventArgs e)
        {
            ImageButton imgbtn = sender as ImageButton;
            if (!string.IsNullOrEmpty(confirmpassword.Text))
            {
                if (confirmpassword.IsPassword)
                {
                    imgbtn.Source = ImageSource.FromFile("eye.png");
                    confirmpassword.IsPassword = false;
                }
                else
                {
                    imgbtn.Source = ImageSource.FromFile("closed_eye.png");
                    confirmpassword.IsPassword = true;
                }
            }
            else
            {
                imgbtn.Source = ImageSource.FromFile("closed_eye.png");
                confirmpassword.IsPassword = true;
            }
        }
    }
}
