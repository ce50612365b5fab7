/*
 * Builds the chat page's view tree in code: a title bar with avatar and name, a background image
 * under a scrolling stack with the grouped message list, a waiting panel, a go-to-bottom button
 * and the message input bar.
 */
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.Media;
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Notification
{
    public partial class ChatPage : ContentPage
    {
        /// <summary>
        /// Built in code by InitializeComponent; the other parts of ChatPage fill and toggle them.
        /// </summary>
        private CircleImage userImage;
        private Label userName;
        private Label status;
        private Image bgImage;
        private ActivityIndicator chatPageLoader;
        private ListView CustomerChatHistoryList;
        private StackLayout waiting;
        private Label resourceName;
        private StackLayout imagewaiting;
        private Label waitingTime;
        private Label notResponse;
        private StackLayout stackGotoBottom;
        /// <summary>
        /// Stacked above editorText, sharing its widths: 260 on iOS, 280 on Android.
        /// </summary>
        private Image dispImage;
        private Editor editorText;

        /// <summary>
        /// Assigns every field above, so they are null until this runs; the content grid is added
        /// after bgImage, so it draws over it.
        /// </summary>
        private void InitializeComponent()
        {
            this.SetDynamicResource(BackgroundColorProperty, "pagebackgroundColor");
            Title = "Chat";

            var titleLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            userImage = new CircleImage
            {
                Source = "",
                Aspect = Aspect.AspectFit,
                HeightRequest = 40,
                WidthRequest = 40,
                BorderThickness = 1f,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            titleLayout.Children.Add(userImage);

            var titleTextLayout = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0)
            };

            userName = new Label
            {
                Text = "",
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.TailTruncation,
                WidthRequest = 200,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Center
            };
            userName.SetDynamicResource(Label.TextColorProperty, "NavBarLabelTextColor");
            titleTextLayout.Children.Add(userName);

            status = new Label
            {
                IsVisible = false,
                Text = "",
                FontSize = 12,
                LineBreakMode = LineBreakMode.TailTruncation,
                WidthRequest = 200,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Center
            };
            status.SetDynamicResource(Label.TextColorProperty, "NavBarLabelTextColor");
            titleTextLayout.Children.Add(status);

            titleLayout.Children.Add(titleTextLayout);
            NavigationPage.SetTitleView(this, titleLayout);

            var rootLayout = new RelativeLayout
            {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0)
            };

            bgImage = new Image
            {
                Aspect = Aspect.AspectFill
            };
            rootLayout.Children.Add(bgImage,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            var contentGrid = new Grid();

            var chatScroll = new CustomScroll();

            var chatStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            chatPageLoader = new ActivityIndicator
            {
                IsRunning = false,
                IsVisible = false
            };
            chatPageLoader.SetDynamicResource(VisualElement.StyleProperty, "ActivityIndicatorStyle");
            chatStack.Children.Add(chatPageLoader);

            var messagesLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 4,
                Padding = new Thickness(5, 0, 5, 0),
                BackgroundColor = Color.Transparent
            };

            CustomerChatHistoryList = new ListView
            {
                HasUnevenRows = true,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalScrollBarVisibility = ScrollBarVisibility.Always,
                VerticalOptions = LayoutOptions.FillAndExpand,
                SeparatorVisibility = SeparatorVisibility.None,
                IsGroupingEnabled = true
            };
            CustomerChatHistoryList.ItemSelected += CustomerChatHistoryList_ItemSelected;
            CustomerChatHistoryList.GroupHeaderTemplate = GroupHeaderTemplate;
            CustomerChatHistoryList.ItemTemplate = new DataTemplate(LoadItemTemplate);
            messagesLayout.Children.Add(CustomerChatHistoryList);

            waiting = new StackLayout
            {
                IsVisible = false,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            resourceName = new Label
            {
                TextColor = Color.Black,
                FontSize = 15,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 300,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            waiting.Children.Add(resourceName);

            imagewaiting = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };

            var waitingImage = new Image
            {
                Source = "waiting.gif",
                IsAnimationPlaying = true,
                HeightRequest = 50,
                WidthRequest = 80,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            imagewaiting.Children.Add(waitingImage);

            waitingTime = new Label
            {
                FontSize = 15,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black
            };
            imagewaiting.Children.Add(waitingTime);
            waiting.Children.Add(imagewaiting);

            notResponse = new Label
            {
                FontSize = 15,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = false,
                WidthRequest = 300,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black
            };
            waiting.Children.Add(notResponse);

            messagesLayout.Children.Add(waiting);
            chatStack.Children.Add(messagesLayout);

            stackGotoBottom = new StackLayout
            {
                Padding = new Thickness(0, 0, 10, 0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.EndAndExpand,
                IsVisible = false,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.End
            };

            var gotoBottomFrame = new Frame
            {
                CornerRadius = 200f,
                BackgroundColor = Color.FromHex("#D8E0E2"),
                HeightRequest = 35,
                WidthRequest = 26,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0),
                IsClippedToBounds = true
            };
            var gotoBottomTap = new TapGestureRecognizer();
            gotoBottomTap.Tapped += TapGestureRecognizerGotoBottom_Tapped;
            gotoBottomFrame.GestureRecognizers.Add(gotoBottomTap);

            var gotoBottomLabel = new Label
            {
                Text = "\uE90C",
                Padding = new Thickness(0.5, 1, 0, 0),
                BackgroundColor = Color.Transparent,
                FontSize = 25,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            gotoBottomLabel.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
            gotoBottomFrame.Content = gotoBottomLabel;
            stackGotoBottom.Children.Add(gotoBottomFrame);
            chatStack.Children.Add(stackGotoBottom);

            var inputBar = new StackLayout
            {
                Padding = new Thickness(7, 10, 7, 10),
                HeightRequest = 40,
                Spacing = 5,
                BackgroundColor = Color.Transparent,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            var messageLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0)
            };

            var messageFrame = new Frame
            {
                HasShadow = false,
                BorderColor = Color.DarkGray,
                BackgroundColor = Color.White,
                CornerRadius = 12f,
                Padding = new Thickness(5),
                IsClippedToBounds = true,
                Margin = new Thickness(0),
                HeightRequest = 50,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var messageRow = new StackLayout
            {
                Spacing = 2,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var messageInputLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Fill
            };

            dispImage = new Image
            {
                WidthRequest = 280
            };
            dispImage.WidthRequest = new OnPlatform<double>
            {
                Platforms =
                {
                    new On { Platform = new[] { Device.iOS }, Value = 260d },
                    new On { Platform = new[] { Device.Android }, Value = 280d }
                }
            };
            messageInputLayout.Children.Add(dispImage);

            editorText = new Editor
            {
                Placeholder = "Type a message",
                HeightRequest = 45,
                WidthRequest = 260,
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = Color.White,
                PlaceholderColor = Color.LightGray,
                TextColor = Color.Black
            };
            editorText.WidthRequest = new OnPlatform<double>
            {
                Platforms =
                {
                    new On { Platform = new[] { Device.iOS }, Value = 260d },
                    new On { Platform = new[] { Device.Android }, Value = 280d }
                }
            };
            messageInputLayout.Children.Add(editorText);
            messageRow.Children.Add(messageInputLayout);

            var attachLabel = new Label
            {
                Text = "\uE912",
                TextColor = Color.Black,
                FontSize = 22
            };
            attachLabel.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
            attachLabel.Style = (Style)Application.Current.Resources["CommonProfileIconLabelStyle"];
            var attachTap = new TapGestureRecognizer();
            attachTap.Tapped += Button_Clicked;
            attachLabel.GestureRecognizers.Add(attachTap);
            messageRow.Children.Add(attachLabel);

            messageFrame.Content = messageRow;
            messageLayout.Children.Add(messageFrame);
            inputBar.Children.Add(messageLayout);

            var sendLayout = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var sendFrame = new Frame
            {
                CornerRadius = 25f,
                BackgroundColor = Color.White,
                HeightRequest = 50,
                WidthRequest = 50,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0, 0, 4, 0),
                HasShadow = false,
                BorderColor = Color.DarkGray,
                IsClippedToBounds = true
            };
            var sendTap = new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1
            };
            sendTap.Tapped += TapGestureRecognizer_SendTapped;
            sendFrame.GestureRecognizers.Add(sendTap);
            sendFrame.CornerRadius = new OnPlatform<float>
            {
                Platforms =
                {
                    new On { Platform = new[] { Device.iOS }, Value = 22f },
                    new On { Platform = new[] { Device.Android }, Value = 30f }
                }
            };

            var sendLabel = new Label
            {
                Text = " \uE936",
                BackgroundColor = Color.Transparent,
                FontSize = 23,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            sendLabel.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
            sendFrame.Content = sendLabel;
            sendLayout.Children.Add(sendFrame);
            inputBar.Children.Add(sendLayout);
            chatStack.Children.Add(inputBar);

            var bottomSpacer = new BoxView
            {
                HeightRequest = 14,
                BackgroundColor = Color.Transparent
            };
            chatStack.Children.Add(bottomSpacer);

            chatScroll.Children.Add(chatStack);
            contentGrid.Children.Add(chatScroll);
            rootLayout.Children.Add(contentGrid,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));
            Content = rootLayout;
        }
    }
}
