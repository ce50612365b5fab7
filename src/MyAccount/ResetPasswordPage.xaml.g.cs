#pragma warning disable 1591

namespace BaseXamarinApp.Views.MyAccount {
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class ResetPasswordPage : global::Xamarin.Forms.ContentPage {
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            Thickness EntryMargin() =>
                Device.RuntimePlatform == Device.Android ? new Thickness(5, 0, 0, 0) : new Thickness(0);

            Label Caption(string text, Color color, Thickness padding) => new Label {
                Text = text,
                FontAttributes = FontAttributes.Bold,
                TextColor = color,
                FontSize = 16,
                Padding = padding
            };

            StackLayout CaptionRow(string text, Thickness textPadding, Thickness starPadding) => new StackLayout {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    Caption(text, Color.Black, textPadding),
                    Caption("*", Color.Red, starPadding)
                }
            };

            Label ValidationLabel(string text, bool isVisible) {
                var label = new Label {
                    Padding = new Thickness(10, 0, 0, 0),
                    Text = text,
                    IsVisible = isVisible
                };
                label.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
                label.SetDynamicResource(Label.TextColorProperty, "ValidationTextMsgColor");
                return label;
            }

            StackLayout InputRow(params View[] children) {
                var row = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0)
                };
                foreach (var child in children) {
                    row.Children.Add(child);
                }
                return row;
            }

            Frame InputFrame(View content) => new Frame {
                HasShadow = false,
                BorderColor = Color.DarkGray,
                BackgroundColor = Color.Transparent,
                CornerRadius = 6,
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                Margin = new Thickness(0),
                Content = content
            };

            StackLayout EyeButton(EventHandler clicked) {
                var button = new ImageButton {
                    BackgroundColor = Color.Transparent,
                    Source = "closed_eye.png",
                    HeightRequest = 30,
                    WidthRequest = 30
                };
                button.Clicked += clicked;
                return new StackLayout {
                    Padding = new Thickness(0),
                    Margin = new Thickness(0),
                    Spacing = 0,
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    MinimumWidthRequest = 60,
                    Children = { button }
                };
            }

            StackLayout Section(params View[] children) {
                var section = new StackLayout {
                    Spacing = 2,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.Transparent,
                    Padding = new Thickness(10, 0, 10, 0)
                };
                foreach (var child in children) {
                    section.Children.Add(child);
                }
                return section;
            }

            NavigationPage.SetTitleView(this, new NavigationContentView());
            Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(0) : default(Thickness);

            bgImage = new Image { Aspect = Aspect.AspectFill };

            lblMsg = new Label {
                Text = "Reset Password",
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(10, 5, 5, 5),
                FontSize = 15
            };
            lblMsg.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");

            var header = new StackLayout {
                HeightRequest = 40,
                Children = { lblMsg }
            };
            header.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");
            header.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHeaderSectionColor");

            oldPassword = new Entry {
                IsPassword = true,
                Placeholder = "Old Password",
                HeightRequest = 40,
                FontSize = 16,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Keyboard = Keyboard.Plain,
                PlaceholderColor = Color.DarkGray,
                TextColor = Color.Black,
                MaxLength = 40,
                Margin = EntryMargin()
            };
            oldPassword.Unfocused += oldPassword_Unfocused;

            var oldPasswordFrame = InputFrame(InputRow(oldPassword));
            oldPasswordFrame.WidthRequest = 230;

            valdiationOldPwd = ValidationLabel("", true);

            var oldPasswordSection = Section(
                CaptionRow("Old Password", new Thickness(3, 5, 0, 2), new Thickness(0)),
                oldPasswordFrame,
                valdiationOldPwd);

            password = new Entry {
                IsPassword = true,
                Placeholder = "Must have at least 6 chars",
                HeightRequest = 40,
                FontSize = 16,
                BackgroundColor = Color.Transparent,
                ReturnType = ReturnType.Next,
                Keyboard = Keyboard.Chat,
                PlaceholderColor = Color.DarkGray,
                TextColor = Color.Black,
                MaxLength = 30,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = EntryMargin()
            };
            password.Focused += password_Focused;
            password.Unfocused += password_Unfocused;
            password.TextChanged += password_TextChanged;

            valdiationMsgPassword = ValidationLabel("Your password must have at least 6 chars.", false);
            valdiationMsgPassword1 = ValidationLabel("Your password must have at least 1 letter.", false);
            valdiationMsgPassword2 = ValidationLabel("Your password must have at least 1 number.", false);

            var passwordRules = new StackLayout {
                Padding = new Thickness(0),
                Spacing = 0,
                Children = { valdiationMsgPassword, valdiationMsgPassword1, valdiationMsgPassword2 }
            };

            var newPasswordSection = Section(
                CaptionRow("New Password", new Thickness(3, 5, 0, 2), new Thickness(3, 5, 5, 2)),
                InputFrame(InputRow(password, EyeButton(imgPassword_Clicked))),
                passwordRules);

            confirmpassword = new Entry {
                IsPassword = true,
                Placeholder = "Should match password",
                HeightRequest = 40,
                FontSize = 16,
                BackgroundColor = Color.Transparent,
                Keyboard = Keyboard.Chat,
                PlaceholderColor = Color.DarkGray,
                TextColor = Color.Black,
                MaxLength = 30,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = EntryMargin()
            };
            confirmpassword.Unfocused += confirmpassword_Unfocused;
            confirmpassword.Focused += confirmpassword_Focused;

            valdiationMsgConfrimPassword = ValidationLabel("", true);

            var confirmPasswordSection = Section(
                CaptionRow("Confirm Password", new Thickness(3, 5, 0, 2), new Thickness(3, 5, 5, 2)),
                InputFrame(InputRow(confirmpassword, EyeButton(imgConfPassword_Clicked))),
                valdiationMsgConfrimPassword);

            var form = new StackLayout {
                Padding = new Thickness(0, 20, 0, 10),
                Spacing = 0,
                BackgroundColor = Color.White,
                Children = { oldPasswordSection, newPasswordSection, confirmPasswordSection }
            };

            var formFrame = new Frame {
                Padding = new Thickness(5),
                Margin = new Thickness(0),
                BackgroundColor = Color.Transparent,
                Content = new StackLayout {
                    Padding = new Thickness(0),
                    Spacing = 0,
                    Children = { form }
                }
            };

            btnSubmit = new Button {
                Text = "RESET",
                FontSize = 16,
                WidthRequest = 400,
                HeightRequest = 45,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            btnSubmit.Clicked += btnSubmit_Clicked;
            btnSubmit.SetDynamicResource(VisualElement.StyleProperty, "ThemeButtonStyle");

            btnCancel = new Button {
                Text = "CANCEL",
                FontSize = 16,
                WidthRequest = 400,
                HeightRequest = 45,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            btnCancel.Clicked += btnCancel_Clicked;
            btnCancel.SetDynamicResource(VisualElement.StyleProperty, "ThemeSmallButtonStyleCancel");

            var buttons = new StackLayout {
                Padding = new Thickness(10),
                Orientation = StackOrientation.Vertical,
                Children = { btnSubmit, btnCancel }
            };

            var content = new StackLayout {
                Padding = new Thickness(5, 10, 5, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { header, formFrame, buttons }
            };

            var grid = new Grid {
                Children = { content }
            };

            var layout = new RelativeLayout();
            layout.Children.Add(bgImage,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));
            layout.Children.Add(grid,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            Content = layout;
        }
    }
}
