/*
 * Builds the outstanding-balance screen in code: a header with select-all and clear-all icons, a
 * hidden loader, a list with a hidden empty message, a hidden totals panel and a pay button, all
 * layered over a full-size background image.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

using CarouselView.FormsPlugin.Abstractions;

namespace BaseXamarinApp.Views.Dashboard
{
    public partial class OutstandingBalancePage : ContentPage
    {
        private Image bgImage;
        /// <summary>
        /// Starts visible, while unCheckAll starts hidden; both icons sit side by side in the same
        /// header stack.
        /// </summary>
        private Label checkAll;
        private Label unCheckAll;
        private ActivityIndicator OutstandingBalanceLoader;
        private Label noRecordsMessage;
        private ListView outstanding;
        private StackLayout stkOutStanding;
        private Label outstandingAmount;
        private Label payAmount;
        private Frame frmPaybtn;

        public OutstandingBalancePage()
        {
            InitializeComponent(); 

            On<iOS>().SetUseSafeArea(true);
        }

        /// <summary>
        /// The element fields are assigned only here, so they stay null until the constructor has
        /// run this method.
        /// </summary>
        private void InitializeComponent()
        {
            NavigationPage.SetTitleView(this, new NavigationContentView());
            if (Device.RuntimePlatform == Device.iOS)
            {
                Padding = new Thickness(0);
            }

            var relativeLayout = new RelativeLayout();
            var grid = new Grid();
            var content = new StackLayout { Padding = new Thickness(10) };

            bgImage = new Image { Aspect = Aspect.AspectFill };

            var header = new StackLayout
            {
                Padding = new Thickness(10, 5, 0, 5),
                HeightRequest = 40,
                Orientation = StackOrientation.Horizontal
            };
            header.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");
            header.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHeaderSectionColor");

            var titleLabel = new Label
            {
                WidthRequest = 280,
                Text = "OUTSTANDING BALANCE",
                FontSize = 15,
                HorizontalOptions = LayoutOptions.Start,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            titleLabel.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");
            header.Children.Add(titleLabel);

            var selectionButtons = new StackLayout
            {
                Padding = new Thickness(0, 0, 10, 0),
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            };

            checkAll = new Label
            {
                Text = "\uEA52",
                FontSize = 21,
                HorizontalTextAlignment = TextAlignment.End,
                IsVisible = true,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.End
            };
            checkAll.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
            checkAll.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");
            var checkAllTap = new TapGestureRecognizer();
            checkAllTap.Tapped += TapGestureRecognizercheckAll_Tapped;
            checkAll.GestureRecognizers.Add(checkAllTap);
            selectionButtons.Children.Add(checkAll);

            unCheckAll = new Label
            {
                Text = "\uEA53",
                FontSize = 21,
                HorizontalTextAlignment = TextAlignment.End,
                IsVisible = false,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.End
            };
            unCheckAll.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
            unCheckAll.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");
            var unCheckAllTap = new TapGestureRecognizer();
            unCheckAllTap.Tapped += TapGestureRecognizerunCheckAll_Tapped;
            unCheckAll.GestureRecognizers.Add(unCheckAllTap);
            selectionButtons.Children.Add(unCheckAll);

            header.Children.Add(selectionButtons);
            content.Children.Add(header);

            OutstandingBalanceLoader = new ActivityIndicator
            {
                IsVisible = false,
                IsRunning = false
            };
            OutstandingBalanceLoader.SetDynamicResource(VisualElement.StyleProperty, "ActivityIndicatorStyle");
            content.Children.Add(OutstandingBalanceLoader);

            var listSection = new StackLayout();

            noRecordsMessage = new Label
            {
                Text = "No outstanding amount.",
                IsVisible = false
            };
            noRecordsMessage.SetDynamicResource(VisualElement.StyleProperty, "NoRecordsFound");
            listSection.Children.Add(noRecordsMessage);

            outstanding = new ListView
            {
                BackgroundColor = Color.Transparent,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never
            };
            outstanding.ItemSelected += outstanding_ItemSelected;

            outstanding.ItemTemplate = new DataTemplate(LoadDataTemplate);
            listSection.Children.Add(outstanding);

            content.Children.Add(listSection);

            stkOutStanding = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                IsVisible = false,
                WidthRequest = 420,
                Padding = new Thickness(5),
                HeightRequest = 60,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            stkOutStanding.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");
            stkOutStanding.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageItemSectionColor");

            var totalRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0),
                Spacing = 10,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            var totalCaption = new Label
            {
                Text = "Total Outstanding: ",
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            totalCaption.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");
            totalRow.Children.Add(totalCaption);

            outstandingAmount = new Label
            {
                Text = "",
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            outstandingAmount.SetDynamicResource(Label.TextColorProperty, "PriceColor");
            totalRow.Children.Add(outstandingAmount);

            stkOutStanding.Children.Add(totalRow);

            var payRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0),
                Spacing = 10,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            var payCaption = new Label
            {
                Text = "Amount to Pay: ",
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            payCaption.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");
            payRow.Children.Add(payCaption);

            payAmount = new Label
            {
                Text = "",
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            payAmount.SetDynamicResource(Label.TextColorProperty, "PriceColor");
            payRow.Children.Add(payAmount);

            stkOutStanding.Children.Add(payRow);
            content.Children.Add(stkOutStanding);

            frmPaybtn = new Frame
            {
                HasShadow = false,
                Margin = new Thickness(0),
                HeightRequest = 45,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Padding = new Thickness(5)
            };
            frmPaybtn.SetDynamicResource(VisualElement.StyleProperty, "ThemeButtonFrameStyle");
            var payTap = new TapGestureRecognizer();
            payTap.Tapped += TapGestureRecognizerPay_Tapped;
            frmPaybtn.GestureRecognizers.Add(payTap);

            var payLabel = new Label
            {
                Text = "PAY AMOUNT",
                HeightRequest = 43,
                WidthRequest = 400,
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            payLabel.SetDynamicResource(VisualElement.StyleProperty, "ThemeFrameLabel");
            frmPaybtn.Content = payLabel;
            content.Children.Add(frmPaybtn);

            grid.Children.Add(content);

            relativeLayout.Children.Add(
                bgImage,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));
            relativeLayout.Children.Add(
                grid,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            Content = relativeLayout;
        }
    }
}
