/*
 * Builds the chat list page in code. A relative layout stretches a background image and a grid to
 * the page's full size, and the grid holds hidden header sections above the chat list. Search, tap
 * and selection events go to the class's handlers.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

using BaseXamarinApp.Business;
using BaseXamarinApp.Model;

using Xamarin.Essentials;

namespace BaseXamarinApp.Views.Notification
{
    public partial class ChatListPage : ContentPage
    {
        /// <summary>
        /// Built in code by InitializeComponent; ChatListPage.xaml.cs shows, hides and fills them.
        /// </summary>
        private Image bgImage;
        private StackLayout talktous;
        private Frame frmTimings;
        private Label lblChatResourceTimings;
        private Frame frmSearchbar;
        private SearchBar searchBar;
        private ActivityIndicator chatListLoader;
        private StackLayout contactus;
        private Frame contactmessage;
        private Label noRecordsMessage;
        private Label hoursList;
        private Label contactNumber;
        private StackLayout stkExtNumber;
        private Label extNumber;
        private ListView ChatItemList;

        public ChatListPage()
        {
            // The fields are only assigned in InitializeComponent, so it has to run before any
            // other code uses them.
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            bgImage = new Image();
            talktous = new StackLayout();
            frmTimings = new Frame();
            lblChatResourceTimings = new Label();
            frmSearchbar = new Frame();
            searchBar = new SearchBar();
            chatListLoader = new ActivityIndicator();
            contactus = new StackLayout();
            contactmessage = new Frame();
            noRecordsMessage = new Label();
            hoursList = new Label();
            contactNumber = new Label();
            stkExtNumber = new StackLayout();
            extNumber = new Label();
            ChatItemList = new ListView();

            this.SetDynamicResource(BackgroundColorProperty, "pagebackgroundColor");

            this.Title = "Chat List";

            NavigationPage.SetTitleView(this, new NavigationContentView());
            this.Padding = new OnPlatform<Thickness>
            {
                iOS = new Thickness(0, 0, 0, 0)
            };

            this.bgImage.Aspect = Aspect.AspectFill;
            Grid internetreconnectgrid = new Grid();

            RelativeLayout relativeLayout = new RelativeLayout();
            relativeLayout.Padding = new Thickness(0);
            relativeLayout.VerticalOptions = LayoutOptions.Center;
            relativeLayout.HorizontalOptions = LayoutOptions.Center;
            relativeLayout.Margin = new Thickness(0);
            relativeLayout.Children.Add(
                this.bgImage,
                                       Constraint.Constant(0),
                                       Constraint.Constant(0),
                                       Constraint.RelativeToParent((parent) => { return parent.Width; }),
                                       Constraint.RelativeToParent((parent) => { return parent.Height; })
                                       );

            relativeLayout.Children.Add(
                                       internetreconnectgrid,
                                       Constraint.Constant(0),
                                       Constraint.Constant(0),
                                       Constraint.RelativeToParent((parent) => { return parent.Width; }),
                                       Constraint.RelativeToParent((parent) => { return parent.Height; })
                                       );
            var headerGrid = new StackLayout();
            headerGrid.Padding = 5;
            headerGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
            headerGrid.VerticalOptions = LayoutOptions.FillAndExpand;

            talktous.Padding = new Thickness(12, 5, 5, 5);
            talktous.IsVisible = false;
            talktous.HeightRequest = 40;
            talktous.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHeaderSectionColor");

            var chatLabel = new Label { Text = "TALK TO US", FontSize = 15, VerticalOptions = LayoutOptions.CenterAndExpand, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center };
            chatLabel.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");

            talktous.Children.Add(chatLabel);

            headerGrid.Children.Add(talktous);

            frmTimings.IsVisible = false;
            frmTimings.HasShadow = false;
            frmTimings.Margin = new Thickness(0);
            frmTimings.OutlineColor = Color.LightGray;
            frmTimings.BorderColor = Color.LightGray;
            frmTimings.Padding = new Thickness(1);

            var timingsStack = new StackLayout { Padding = new Thickness(12, 5, 5, 5), HeightRequest = 40 };
            timingsStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "SearchBarColor");

            lblChatResourceTimings.Text = "";
            lblChatResourceTimings.SetDynamicResource(Label.TextColorProperty, "SearchBarTextColor");
            lblChatResourceTimings.FontSize = 14;
            lblChatResourceTimings.VerticalOptions = LayoutOptions.CenterAndExpand;
            lblChatResourceTimings.FontAttributes = FontAttributes.None;
            lblChatResourceTimings.HorizontalTextAlignment = TextAlignment.Start;
            lblChatResourceTimings.VerticalTextAlignment = TextAlignment.Center;

            timingsStack.Children.Add(lblChatResourceTimings);
            frmTimings.Content = timingsStack;
            headerGrid.Children.Add(frmTimings);

            frmSearchbar.IsVisible = false;
            frmSearchbar.HasShadow = false;
            frmSearchbar.Margin = new Thickness(0);
            frmSearchbar.OutlineColor = Color.LightGray;
            frmSearchbar.BorderColor = Color.LightGray;
            frmSearchbar.Padding = new Thickness(1);

            searchBar.Placeholder = "Search Staff...";
            searchBar.HorizontalOptions = LayoutOptions.FillAndExpand;
            searchBar.VerticalOptions = LayoutOptions.Center;
            searchBar.SetDynamicResource(VisualElement.StyleProperty, "SearchBarStyle");
            searchBar.SetDynamicResource(VisualElement.BackgroundColorProperty, "SearchBarColor");

            searchBar.SearchButtonPressed += searchBar_SearchButtonPressed;
            searchBar.TextChanged += SearchBar_TextChanged;

            frmSearchbar.Content = searchBar;
            headerGrid.Children.Add(frmSearchbar);

            chatListLoader.SetDynamicResource(VisualElement.StyleProperty, "ActivityIndicatorStyle");
            chatListLoader.IsRunning = false;
            chatListLoader.IsVisible = false;
            headerGrid.Children.Add(chatListLoader);

            contactus.Padding = new Thickness(12, 5, 5, 5);
            contactus.IsVisible = false;
            contactus.HeightRequest = 40;
            contactus.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHeaderSectionColor");

            var contactLabel2 = new Label { Text = "Contact Us", FontSize = 15, VerticalOptions = LayoutOptions.CenterAndExpand, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center };
            contactLabel2.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");
            contactus.Children.Add(contactLabel2);

            headerGrid.Children.Add(contactus);

            contactmessage.BackgroundColor = Color.Transparent;
            contactmessage.IsVisible = false;
            contactmessage.Margin = new Thickness(-20);

            var messageStack = new StackLayout();

            noRecordsMessage.Text = "No Staff Found.";
            noRecordsMessage.IsVisible = false;
            noRecordsMessage.SetDynamicResource(VisualElement.StyleProperty, "NoRecordsFound");
            messageStack.Children.Add(noRecordsMessage);

            var infoStack = new StackLayout { Padding = new Thickness(0), Spacing = 5 };
            infoStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "pagebackgroundColor");

            var serviceHoursLabel = new Label()
            {
                Text = "HOURS",
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                HeightRequest = 30,
                Padding = 3,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
            };
            serviceHoursLabel.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");
            serviceHoursLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionHeadingTextColor");
            serviceHoursLabel.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageItemSectionHeadingColor");

            infoStack.Children.Add(serviceHoursLabel);

            var tStack3 = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(8, 0, 10, 0), Spacing = 0, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.StartAndExpand };

            hoursList.SetDynamicResource(Label.TextColorProperty, "defaultFont");
            hoursList.FontSize = 16;
            hoursList.Text = "";
            hoursList.HorizontalTextAlignment = TextAlignment.Center;
            hoursList.FontAttributes = FontAttributes.Bold;
            hoursList.WidthRequest = 300;
            tStack3.Children.Add(hoursList);

            infoStack.Children.Add(tStack3);

            var bottomLine1 = new Label { Text = "" };
            bottomLine1.HeightRequest = 1;

            infoStack.Children.Add(bottomLine1);
            messageStack.Children.Add(infoStack);

            var contactLb = new StackLayout { Padding = new Thickness(0), Spacing = 5 };
            contactLb.SetDynamicResource(VisualElement.BackgroundColorProperty, "pagebackgroundColor");

            var contactLabel = new Label()
            {
                Text = "CONTACT",
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                HeightRequest = 30,
                Padding = 3,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
            };
            contactLabel.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");
            contactLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionHeadingTextColor");
            contactLabel.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageItemSectionHeadingColor");

            contactLb.Children.Add(contactLabel);
            var tStack1 = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(10, 5, 10, 0), Spacing = 0, HeightRequest = 50 };

            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += TapGestureRecognizer_Tapped;

            tStack1.GestureRecognizers.Add(tapGesture);

            var phoneLabel = new Label() { FontSize = 16, Text = "Phone:  ", FontAttributes = FontAttributes.Bold };
            phoneLabel.SetDynamicResource(Label.TextColorProperty, "defaultFont");

            contactNumber.SetDynamicResource(Label.TextColorProperty, "ViewMoreTextColor");
            contactNumber.FontSize = 16;
            contactNumber.TextDecorations = TextDecorations.Underline;
            contactNumber.Text = "";

            tStack1.Children.Add(phoneLabel);
            tStack1.Children.Add(contactNumber);

            stkExtNumber.Orientation = StackOrientation.Horizontal;
            stkExtNumber.IsVisible = false;

            var extLabel = new Label() { FontSize = 16, Text = "   Ext: ", FontAttributes = FontAttributes.Bold };
            extLabel.SetDynamicResource(Label.TextColorProperty, "defaultFont");

            extNumber.SetDynamicResource(Label.TextColorProperty, "defaultFont");
            extNumber.FontSize = 16;
            extNumber.Text = "";

            stkExtNumber.Children.Add(extLabel);
            stkExtNumber.Children.Add(extNumber);

            tStack1.Children.Add(stkExtNumber);
            contactLb.Children.Add(tStack1);

            var bottomLine2 = new Label { Text = "" };
            bottomLine2.HeightRequest = 1;
            contactLb.Children.Add(bottomLine2);

            messageStack.Children.Add(contactLb);
            contactmessage.Content = messageStack;
            headerGrid.Children.Add(contactmessage);

            ChatItemList.HasUnevenRows = true;
            ChatItemList.ItemSelected += ChatItemList_ItemSelected;
            ChatItemList.HorizontalOptions = LayoutOptions.FillAndExpand;
            ChatItemList.HorizontalScrollBarVisibility = ScrollBarVisibility.Never;
            ChatItemList.VerticalScrollBarVisibility = ScrollBarVisibility.Never;
            ChatItemList.VerticalOptions = LayoutOptions.FillAndExpand;
            ChatItemList.SeparatorVisibility = SeparatorVisibility.None;

            ChatItemList.ItemTemplate = new DataTemplate(LoadDataTemplate);

            headerGrid.Children.Add(ChatItemList);
            internetreconnectgrid.Children.Add(headerGrid);

            this.Content = relativeLayout;
        }
    }
}
