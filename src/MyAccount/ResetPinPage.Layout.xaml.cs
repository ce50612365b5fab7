/*
 * Builds the reset-pin screen in code: old, new and confirm sections of single-digit masked
 * numeric boxes, each above an empty validation label, then RESET and BACK buttons wired to click
 * handlers.
 */
using Xamarin.Forms;

namespace BaseXamarinApp.Views.MyAccount
{
    /// <summary>
    /// Its used to reset pin page
    /// </summary>
    public partial class ResetPinPage : ContentPage
    {
        private Label lblMsg;
        private ExtendedEntry oldpinOne;
        private ExtendedEntry oldpinTwo;
        private ExtendedEntry oldpinThree;
        private ExtendedEntry oldpinFour;
        private Label valdiationOldPwd;
        private ExtendedEntry newpinOne;
        private ExtendedEntry newpinTwo;
        private ExtendedEntry newpinThree;
        private ExtendedEntry newpinFour;
        private Label valdiationMsgPin;
        private ExtendedEntry pinCnfOne;
        private ExtendedEntry pinCnfTwo;
        private ExtendedEntry pinCnfThree;
        private ExtendedEntry pinCnfFour;
        /// <summary>
        /// Hidden fifth confirm box, built without a frame or Next return key; only it has a
        /// Focused handler.
        /// </summary>
        private ExtendedEntry pinCnfFive;
        private Label valdiationMsgConfrimPin;
        private Button btnSubmit;
        private Button btnCancel;

        private void InitializeComponent()
        {
            ExtendedEntry NewPinEntry()
            {
                var entry = new ExtendedEntry
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontAttributes = FontAttributes.Bold,
                    CharacterSpacing = 20,
                    IsPassword = true,
                    PlaceholderColor = Color.White,
                    HeightRequest = 40,
                    WidthRequest = 40
                };
                entry.SetDynamicResource(VisualElement.StyleProperty, "loginPagestyle");
                entry.Keyboard = Keyboard.Numeric;
                entry.MaxLength = 1;
                entry.ReturnType = ReturnType.Next;
                return entry;
            }

            Frame NewPinFrame(View entry)
            {
                var inner = new StackLayout
                {
                    Padding = new Thickness(0),
                    Spacing = 0
                };
                inner.Children.Add(entry);
                return new Frame
                {
                    HasShadow = false,
                    BorderColor = Color.DarkGray,
                    BackgroundColor = Color.FromRgb(232, 232, 232),
                    CornerRadius = 8,
                    Padding = new Thickness(0),
                    IsClippedToBounds = true,
                    Margin = new Thickness(0),
                    Content = inner
                };
            }

            StackLayout NewPinRow()
            {
                return new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Spacing = 10,
                    Padding = new Thickness(0)
                };
            }

            StackLayout NewSection()
            {
                return new StackLayout
                {
                    Spacing = 2,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    BackgroundColor = Color.White,
                    Padding = new Thickness(10, 0, 10, 0)
                };
            }

            Label NewTitleLabel(string text)
            {
                return new Label
                {
                    Text = text,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.Black,
                    FontSize = 16,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Padding = new Thickness(0, 5, 0, 2)
                };
            }

            Label NewRequiredLabel()
            {
                return new Label
                {
                    Text = "*",
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.Red,
                    FontSize = 16
                };
            }

            Label NewValidationLabel()
            {
                var label = new Label
                {
                    Padding = new Thickness(10, 0, 0, 0),
                    Text = ""
                };
                label.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
                label.SetDynamicResource(Label.TextColorProperty, "ValidationTextMsgColor");
                return label;
            }

            NavigationPage.SetTitleView(this, new NavigationContentView());
            Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 0, 0, 0) : default(Thickness);

            var rootLayout = new StackLayout
            {
                Padding = new Thickness(5, 10, 5, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            lblMsg = new Label
            {
                Padding = new Thickness(5),
                Text = "Reset Pin",
                FontSize = 16,
                TextColor = Color.FromRgb(74, 73, 73)
            };
            rootLayout.Children.Add(lblMsg);

            var outerFrame = new Frame
            {
                Padding = new Thickness(5),
                Margin = new Thickness(0),
                BackgroundColor = Color.LightGray
            };
            var frameLayout = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0
            };
            var formLayout = new StackLayout
            {
                Padding = new Thickness(0, 20, 0, 10),
                Spacing = 0,
                BackgroundColor = Color.White
            };

            // Old pin
            var oldPinSection = NewSection();
            var oldPinHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0),
                Spacing = 0
            };
            oldPinHeader.Children.Add(NewTitleLabel("🔐 Old Pin"));
            oldPinHeader.Children.Add(NewRequiredLabel());
            oldPinSection.Children.Add(oldPinHeader);

            var oldPinRow = NewPinRow();
            oldpinOne = NewPinEntry();
            oldPinRow.Children.Add(NewPinFrame(oldpinOne));
            oldpinTwo = NewPinEntry();
            oldPinRow.Children.Add(NewPinFrame(oldpinTwo));
            oldpinThree = NewPinEntry();
            oldPinRow.Children.Add(NewPinFrame(oldpinThree));
            oldpinFour = NewPinEntry();
            oldPinRow.Children.Add(NewPinFrame(oldpinFour));
            oldPinSection.Children.Add(oldPinRow);

            valdiationOldPwd = NewValidationLabel();
            oldPinSection.Children.Add(valdiationOldPwd);
            formLayout.Children.Add(oldPinSection);

            // New pin
            var newPinSection = NewSection();
            var newPinHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            newPinHeader.Children.Add(NewTitleLabel("🔐 New Pin"));
            var newPinRequired = NewRequiredLabel();
            newPinRequired.Padding = new Thickness(3, 5, 5, 2);
            newPinHeader.Children.Add(newPinRequired);
            newPinSection.Children.Add(newPinHeader);

            var newPinRow = NewPinRow();
            newpinOne = NewPinEntry();
            newPinRow.Children.Add(NewPinFrame(newpinOne));
            newpinTwo = NewPinEntry();
            newPinRow.Children.Add(NewPinFrame(newpinTwo));
            newpinThree = NewPinEntry();
            newPinRow.Children.Add(NewPinFrame(newpinThree));
            newpinFour = NewPinEntry();
            newPinRow.Children.Add(NewPinFrame(newpinFour));
            newPinSection.Children.Add(newPinRow);

            valdiationMsgPin = NewValidationLabel();
            newPinSection.Children.Add(valdiationMsgPin);
            formLayout.Children.Add(newPinSection);

            // Confirm pin
            var confirmPinSection = NewSection();
            var confirmPinHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            confirmPinHeader.Children.Add(NewTitleLabel("🔐 Confirm Pin"));
            var confirmPinRequired = NewRequiredLabel();
            confirmPinRequired.Padding = new Thickness(3, 5, 5, 2);
            confirmPinHeader.Children.Add(confirmPinRequired);
            confirmPinSection.Children.Add(confirmPinHeader);

            var confirmPinRow = NewPinRow();
            pinCnfOne = NewPinEntry();
            confirmPinRow.Children.Add(NewPinFrame(pinCnfOne));
            pinCnfTwo = NewPinEntry();
            confirmPinRow.Children.Add(NewPinFrame(pinCnfTwo));
            pinCnfThree = NewPinEntry();
            confirmPinRow.Children.Add(NewPinFrame(pinCnfThree));
            pinCnfFour = NewPinEntry();
            confirmPinRow.Children.Add(NewPinFrame(pinCnfFour));

            pinCnfFive = new ExtendedEntry();
            pinCnfFive.Focused += pinCnfFive_Focused;
            pinCnfFive.HorizontalTextAlignment = TextAlignment.Center;
            pinCnfFive.FontAttributes = FontAttributes.Bold;
            pinCnfFive.CharacterSpacing = 20;
            pinCnfFive.IsVisible = false;
            pinCnfFive.PlaceholderColor = Color.White;
            pinCnfFive.HeightRequest = 40;
            pinCnfFive.WidthRequest = 40;
            pinCnfFive.SetDynamicResource(VisualElement.StyleProperty, "loginPagestyle");
            pinCnfFive.Keyboard = Keyboard.Numeric;
            pinCnfFive.MaxLength = 1;
            confirmPinRow.Children.Add(pinCnfFive);
            confirmPinSection.Children.Add(confirmPinRow);

            valdiationMsgConfrimPin = NewValidationLabel();
            confirmPinSection.Children.Add(valdiationMsgConfrimPin);
            formLayout.Children.Add(confirmPinSection);

            frameLayout.Children.Add(formLayout);
            outerFrame.Content = frameLayout;
            rootLayout.Children.Add(outerFrame);

            // Buttons
            var buttonLayout = new StackLayout
            {
                Padding = new Thickness(10),
                Orientation = StackOrientation.Vertical
            };

            btnSubmit = new Button
            {
                Text = "RESET",
                FontSize = 16,
                WidthRequest = 400,
                HeightRequest = 45
            };
            btnSubmit.Clicked += btnSubmit_Clicked;
            btnSubmit.SetDynamicResource(VisualElement.StyleProperty, "ThemeButtonStyle");
            btnSubmit.HorizontalOptions = LayoutOptions.CenterAndExpand;
            btnSubmit.VerticalOptions = LayoutOptions.CenterAndExpand;
            buttonLayout.Children.Add(btnSubmit);

            btnCancel = new Button
            {
                Text = "BACK",
                FontSize = 16,
                WidthRequest = 400,
                HeightRequest = 45
            };
            btnCancel.Clicked += btnCancel_Clicked;
            btnCancel.SetDynamicResource(VisualElement.StyleProperty, "ThemeSmallButtonStyleCancel");
            btnCancel.HorizontalOptions = LayoutOptions.CenterAndExpand;
            btnCancel.VerticalOptions = LayoutOptions.CenterAndExpand;
            buttonLayout.Children.Add(btnCancel);

            rootLayout.Children.Add(buttonLayout);

            Content = rootLayout;
        }
    }
}
