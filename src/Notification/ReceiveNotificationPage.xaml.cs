/*
 * Builds the notification page's layout in code: a background image, a header, two tab frames and
 * the two lists they switch between. The Notification tab's list shows first, while the
 * e-mail/text list and its paging bar start hidden. Tap handlers on the tabs and the Prev/Next
 * links drive the switching and paging.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Unity;
using BaseXamarinApp.Model;
using Rg.Plugins.Popup.Services;
using Plugin.InputKit.Shared.Controls;

namespace BaseXamarinApp.Views.Notification
{
	public partial class ReceiveNotificationPage : ContentPage
	{
        /// <summary>
        /// Built in code by InitializeComponent; the handlers in ReceiveNotificationPage.cs switch
        /// tabs, page the e-mail log and show or hide these.
        /// </summary>
        private Image bgImage;
        private Frame frmNotifications;
        private Label lblNotification;
        private Frame frmEmailNoti;
        private Label lblEmailNoti;
        private ActivityIndicator MyNotificationListLoader;
        private Label noRecordsMessage;
        private StackLayout slMyNotificationList;
        private ListView MyNotificationList;
        private StackLayout slEmailNotification;
        private ListView EmailNotificationList;
        private StackLayout stackPrevNext;
        private StackLayout loadPrev;
        /// <summary>
        /// Sits between the Prev and Next links in the paging bar.
        /// </summary>
        private Label totalrecordsset;
        private StackLayout loadNext;

        /// <summary>
        /// The loader, the no-records label and the Prev/Next links all start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "Notification";
            this.SetDynamicResource(VisualElement.BackgroundColorProperty, "pagebackgroundColor");
            NavigationPage.SetTitleView(this, new NavigationContentView(true));

            var pagePadding = new OnPlatform<Thickness>();
            pagePadding.iOS = new Thickness(0, 0, 0, 0);
            Padding = pagePadding;

            var rootLayout = new RelativeLayout
            {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0)
            };

            bgImage = new Image { Aspect = Aspect.AspectFill };
            rootLayout.Children.Add(bgImage,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            var contentGrid = new Grid();

            var mainStack = new StackLayout
            {
                Padding = new Thickness(5, 5, 6, 5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };

            // Header
            var headerStack = new StackLayout
            {
                Padding = new Thickness(10, 5, 5, 5),
                HeightRequest = 40
            };
            headerStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHeaderSectionColor");
            var headerLabel = new Label
            {
                Text = "NOTIFICATIONS",
                FontSize = 15,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            headerLabel.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");
            headerStack.Children.Add(headerLabel);
            mainStack.Children.Add(headerStack);

            mainStack.Children.Add(new BoxView { HeightRequest = 8, Color = Color.Transparent });

            // Tabs
            var tabStack = new StackLayout
            {
                Padding = new Thickness(0),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            frmNotifications = new Frame
            {
                BorderColor = Color.FromHex("#D5D5D5"),
                HeightRequest = 40,
                HasShadow = false,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                WidthRequest = 100,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            lblNotification = new Label
            {
                Text = "Notification",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                BackgroundColor = Color.Transparent
            };
            lblNotification.SetDynamicResource(VisualElement.StyleProperty, "ThemeFrameLabel");
            lblNotification.WidthRequest = 100;
            lblNotification.SetDynamicResource(VisualElement.BackgroundProperty, "ThemeButtonFrameStyle");
            var notificationTap = new TapGestureRecognizer();
            notificationTap.Tapped += btnNotification_Clicked;
            lblNotification.GestureRecognizers.Add(notificationTap);
            frmNotifications.Content = lblNotification;
            tabStack.Children.Add(frmNotifications);

            frmEmailNoti = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(11, 10, 11, 11),
                WidthRequest = 100,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BorderColor = Color.FromHex("#D5D5D5"),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            lblEmailNoti = new Label
            {
                Text = "Email/Text Notification",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                BackgroundColor = Color.Transparent
            };
            lblEmailNoti.SetDynamicResource(VisualElement.StyleProperty, "ThemeFrameLabel");
            lblEmailNoti.WidthRequest = 100;
            lblEmailNoti.TextColor = Color.Black;
            var emailNotiTap = new TapGestureRecognizer();
            emailNotiTap.Tapped += btnEmailNoti_Clicked;
            lblEmailNoti.GestureRecognizers.Add(emailNotiTap);
            frmEmailNoti.Content = lblEmailNoti;
            tabStack.Children.Add(frmEmailNoti);

            mainStack.Children.Add(tabStack);

            mainStack.Children.Add(new Label { Text = "", HeightRequest = 4 });

            MyNotificationListLoader = new ActivityIndicator
            {
                IsVisible = false,
                IsRunning = false
            };
            MyNotificationListLoader.SetDynamicResource(VisualElement.StyleProperty, "ActivityIndicatorStyle");
            mainStack.Children.Add(MyNotificationListLoader);

            noRecordsMessage = new Label
            {
                Text = "No Records Found.",
                IsVisible = false
            };
            noRecordsMessage.SetDynamicResource(VisualElement.StyleProperty, "NoRecordsFound");
            mainStack.Children.Add(noRecordsMessage);

            // Notification list
            slMyNotificationList = new StackLayout();
            MyNotificationList = new ListView
            {
                HasUnevenRows = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalOptions = LayoutOptions.FillAndExpand,
                SeparatorVisibility = SeparatorVisibility.None
            };
            MyNotificationList.ItemTemplate = new DataTemplate(new MyNotificationTemplateLoader { root = this }.LoadDataTemplate);
            slMyNotificationList.Children.Add(MyNotificationList);
            mainStack.Children.Add(slMyNotificationList);

            // Email/text notification list
            slEmailNotification = new StackLayout { IsVisible = false };
            EmailNotificationList = new ListView
            {
                HasUnevenRows = true,
                BackgroundColor = Color.Transparent,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never
            };
            EmailNotificationList.ItemSelected += EmailNotificationList_ItemSelected;
            EmailNotificationList.SeparatorVisibility = SeparatorVisibility.None;
            EmailNotificationList.ItemTemplate = new DataTemplate(new EmailNotificationCellTemplate().LoadDataTemplate);
            slEmailNotification.Children.Add(EmailNotificationList);

            // Paging bar
            stackPrevNext = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                IsVisible = false,
                Padding = new Thickness(7, 8, 7, 8)
            };
            stackPrevNext.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageThemePrimaryButonColor");
            stackPrevNext.VerticalOptions = LayoutOptions.EndAndExpand;

            var prevContainer = new StackLayout
            {
                WidthRequest = 160,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0)
            };
            loadPrev = new StackLayout
            {
                Padding = new Thickness(0),
                IsVisible = false,
                WidthRequest = 80,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0
            };
            var prevTap = new TapGestureRecognizer();
            prevTap.Tapped += loadPrev_Clicked;
            loadPrev.GestureRecognizers.Add(prevTap);

            var prevIcon = new Label
            {
                Text = "\uE909",
                Margin = new Thickness(0, 0, -3, 0),
                FontAttributes = FontAttributes.Bold,
                Padding = new Thickness(0, 0, 0, 0),
                FontSize = 13,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start
            };
            prevIcon.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
            prevIcon.SetDynamicResource(Label.TextColorProperty, "PageThemePrimaryButonTextColor");
            loadPrev.Children.Add(prevIcon);

            var prevLabel = new Label
            {
                Text = "Prev",
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = 13
            };
            prevLabel.SetDynamicResource(Label.TextColorProperty, "PageThemePrimaryButonTextColor");
            prevLabel.FontAttributes = FontAttributes.Bold;
            loadPrev.Children.Add(prevLabel);

            prevContainer.Children.Add(loadPrev);
            stackPrevNext.Children.Add(prevContainer);

            var totalContainer = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            totalrecordsset = new Label { Text = "1-10 of 40" };
            totalrecordsset.SetDynamicResource(Label.TextColorProperty, "PageThemePrimaryButonTextColor");
            totalrecordsset.HorizontalTextAlignment = TextAlignment.Center;
            totalrecordsset.VerticalTextAlignment = TextAlignment.Center;
            totalrecordsset.MinimumWidthRequest = 120;
            totalrecordsset.FontSize = 13;
            totalrecordsset.FontAttributes = FontAttributes.Bold;
            totalContainer.Children.Add(totalrecordsset);
            stackPrevNext.Children.Add(totalContainer);

            var nextContainer = new StackLayout
            {
                WidthRequest = 140,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            loadNext = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
                IsVisible = false,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            var nextTap = new TapGestureRecognizer();
            nextTap.Tapped += loadNext_Clicked;
            loadNext.GestureRecognizers.Add(nextTap);

            var nextLabel = new Label
            {
                Text = "Next",
                FontSize = 13,
                FontAttributes = FontAttributes.Bold
            };
            nextLabel.SetDynamicResource(Label.TextColorProperty, "PageThemePrimaryButonTextColor");
            nextLabel.VerticalOptions = LayoutOptions.Center;
            nextLabel.VerticalTextAlignment = TextAlignment.Center;
            loadNext.Children.Add(nextLabel);

            var nextIcon = new Label
            {
                Text = "\uE90A",
                FontSize = 13,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(0, 1, 0, 0),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End
            };
            nextIcon.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
            nextIcon.SetDynamicResource(Label.TextColorProperty, "PageThemePrimaryButonTextColor");
            loadNext.Children.Add(nextIcon);

            nextContainer.Children.Add(loadNext);
            stackPrevNext.Children.Add(nextContainer);

            slEmailNotification.Children.Add(stackPrevNext);
            mainStack.Children.Add(slEmailNotification);

            contentGrid.Children.Add(mainStack);
            rootLayout.Children.Add(contentGrid,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            Content = rootLayout;
        }
    }
}
