/*
 * Builds the shipping-address page in code: a pickup address section, a shipping heading with a
 * hidden empty-message and loader, a saved-address list, and two tappable frames wired as
 * add-address and proceed buttons.
 */
using Unity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BaseXamarinApp.Model;
using Unity.ServiceLocation;
using BaseXamarinApp.Business;
using Rg.Plugins.Popup.Services;
using BaseXamarinApp.Common;

namespace BaseXamarinApp.Views.Product
{
    public partial class ProductAdressDetailsPage : ContentPage
    {
        /// <summary>
        /// Assigned by InitializeComponent, so these stay null until it runs.
        /// </summary>
        private Image bgImage;
        private StackLayout layoutPickUpAddress;
        private Label pickupAddressLabel;
        private StackLayout stkShippingAddressHeading;
        private Label noRecordsMessage;
        private ActivityIndicator addressShpListLoader;
        private StackLayout layoutShippingAddress;
        private ListView SavedAddressList;

        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();
            Resources.Add("stringCaseConverter", new StringCaseConverter());

            Title = "Shipping Address";
            SetDynamicResource(BackgroundColorProperty, "pagebackgroundColor");
            NavigationPage.SetTitleView(this, new NavigationContentView(true, false, true));
            Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 0, 0, 0) : default(Thickness);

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

            var contentStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10)
            };

            var scrollView = new ScrollView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never
            };

            var scrollStack = new StackLayout
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                Spacing = 0,
                Orientation = StackOrientation.Vertical
            };

            // Pickup address
            layoutPickUpAddress = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 5),
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var pickupHeadingStack = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 5
            };

            var pickupHeadingFrame = new Frame();
            pickupHeadingFrame.SetDynamicResource(OpacityProperty, "OpacityForFirstCell");
            pickupHeadingFrame.HasShadow = false;
            pickupHeadingFrame.SetDynamicResource(StyleProperty, "ThemeFrameStyle");
            pickupHeadingFrame.Padding = new Thickness(0);
            pickupHeadingFrame.Margin = new Thickness(0);
            pickupHeadingFrame.HorizontalOptions = LayoutOptions.FillAndExpand;
            pickupHeadingFrame.VerticalOptions = LayoutOptions.FillAndExpand;
            pickupHeadingFrame.CornerRadius = 0;

            var pickupHeadingLayout = new StackLayout
            {
                Padding = new Thickness(5),
                Spacing = 0
            };
            pickupHeadingLayout.SetDynamicResource(BackgroundColorProperty, "PageItemSectionHeadingColor");
            pickupHeadingLayout.VerticalOptions = LayoutOptions.FillAndExpand;
            pickupHeadingLayout.HorizontalOptions = LayoutOptions.FillAndExpand;

            var pickupHeadingLabel = new Label
            {
                Padding = new Thickness(8, 5, 5, 5),
                Text = "PICKUP ADDRESS",
                FontAttributes = FontAttributes.Bold
            };
            pickupHeadingLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionHeadingTextColor");
            pickupHeadingLabel.HorizontalTextAlignment = TextAlignment.Start;
            pickupHeadingLabel.FontSize = 14;

            pickupHeadingLayout.Children.Add(pickupHeadingLabel);
            pickupHeadingFrame.Content = pickupHeadingLayout;
            pickupHeadingStack.Children.Add(pickupHeadingFrame);
            layoutPickUpAddress.Children.Add(pickupHeadingStack);

            var pickupAddressStack = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 5
            };

            var pickupAddressFrame = new Frame();
            pickupAddressFrame.SetDynamicResource(OpacityProperty, "OpacityForFirstCell");
            pickupAddressFrame.HasShadow = false;
            pickupAddressFrame.SetDynamicResource(StyleProperty, "ThemeFrameStyle");
            pickupAddressFrame.SetDynamicResource(Frame.OutlineColorProperty, "PageItemSectionColor");
            pickupAddressFrame.SetDynamicResource(Frame.BorderColorProperty, "PageItemSectionColor");
            pickupAddressFrame.SetDynamicResource(BackgroundColorProperty, "PageItemSectionColor");
            pickupAddressFrame.Padding = new Thickness(10);
            pickupAddressFrame.Margin = new Thickness(0);
            pickupAddressFrame.CornerRadius = 0;
            pickupAddressFrame.HorizontalOptions = LayoutOptions.FillAndExpand;
            pickupAddressFrame.VerticalOptions = LayoutOptions.FillAndExpand;

            var pickupAddressLayout = new StackLayout
            {
                Margin = new Thickness(0),
                Padding = new Thickness(5, 5, 5, 5)
            };

            pickupAddressLabel = new Label
            {
                Text = ""
            };
            pickupAddressLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
            pickupAddressLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");
            pickupAddressLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            pickupAddressLabel.HorizontalOptions = LayoutOptions.StartAndExpand;

            pickupAddressLayout.Children.Add(pickupAddressLabel);
            pickupAddressFrame.Content = pickupAddressLayout;
            pickupAddressStack.Children.Add(pickupAddressFrame);
            layoutPickUpAddress.Children.Add(pickupAddressStack);
            scrollStack.Children.Add(layoutPickUpAddress);

            // Shipping addresses
            var shippingStack = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            stkShippingAddressHeading = new StackLayout
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                Spacing = 5,
                Orientation = StackOrientation.Vertical
            };

            var shippingHeadingFrame = new Frame();
            shippingHeadingFrame.SetDynamicResource(OpacityProperty, "OpacityForFirstCell");
            shippingHeadingFrame.HasShadow = false;
            shippingHeadingFrame.SetDynamicResource(StyleProperty, "ThemeFrameStyle");
            shippingHeadingFrame.SetDynamicResource(Frame.OutlineColorProperty, "PageItemSectionHeadingColor");
            shippingHeadingFrame.SetDynamicResource(Frame.BorderColorProperty, "PageItemSectionHeadingColor");
            shippingHeadingFrame.Padding = new Thickness(0);
            shippingHeadingFrame.Margin = new Thickness(0);
            shippingHeadingFrame.HorizontalOptions = LayoutOptions.FillAndExpand;
            shippingHeadingFrame.VerticalOptions = LayoutOptions.FillAndExpand;
            shippingHeadingFrame.CornerRadius = 0;

            var shippingHeadingLayout = new StackLayout
            {
                Padding = new Thickness(5),
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            shippingHeadingLayout.SetDynamicResource(BackgroundColorProperty, "PageItemSectionHeadingColor");
            shippingHeadingLayout.HorizontalOptions = LayoutOptions.FillAndExpand;

            var shippingHeadingLabel = new Label
            {
                Padding = new Thickness(8, 5, 5, 5),
                Text = "SHIPPING ADDRESS"
            };
            shippingHeadingLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionHeadingTextColor");
            shippingHeadingLabel.FontAttributes = FontAttributes.Bold;
            shippingHeadingLabel.FontSize = 14;
            shippingHeadingLabel.HorizontalTextAlignment = TextAlignment.Start;

            shippingHeadingLayout.Children.Add(shippingHeadingLabel);
            shippingHeadingFrame.Content = shippingHeadingLayout;
            stkShippingAddressHeading.Children.Add(shippingHeadingFrame);
            shippingStack.Children.Add(stkShippingAddressHeading);

            noRecordsMessage = new Label
            {
                Text = "No Records Found.",
                IsVisible = false
            };
            noRecordsMessage.SetDynamicResource(StyleProperty, "NoRecordsFound");
            shippingStack.Children.Add(noRecordsMessage);

            addressShpListLoader = new ActivityIndicator
            {
                IsVisible = false,
                IsRunning = false
            };
            addressShpListLoader.SetDynamicResource(StyleProperty, "ActivityIndicatorStyle");
            shippingStack.Children.Add(addressShpListLoader);

            layoutShippingAddress = new StackLayout
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                Spacing = 5,
                Orientation = StackOrientation.Vertical
            };

            SavedAddressList = new ListView
            {
                HasUnevenRows = true
            };
            SavedAddressList.ItemSelected += SavedAddressList_ItemSelected;
            SavedAddressList.BackgroundColor = Color.Transparent;
            SavedAddressList.VerticalScrollBarVisibility = ScrollBarVisibility.Never;
            SavedAddressList.SeparatorVisibility = SeparatorVisibility.None;
            SavedAddressList.ItemTemplate = CreateAddressItemTemplate();

            layoutShippingAddress.Children.Add(SavedAddressList);
            shippingStack.Children.Add(layoutShippingAddress);
            scrollStack.Children.Add(shippingStack);

            scrollView.Content = scrollStack;
            contentStack.Children.Add(scrollView);

            // Buttons
            var buttonStack = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 5,
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            var addAddressFrame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0)
            };
            addAddressFrame.SetDynamicResource(StyleProperty, "ThemeButtonFrameStyleSecondary");
            addAddressFrame.Margin = new Thickness(0);
            addAddressFrame.HeightRequest = 45;
            addAddressFrame.MinimumHeightRequest = 45;

            var addAddressLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            var addAddressTap = new TapGestureRecognizer();
            addAddressTap.Tapped += AddNewAddress_Clicked;
            addAddressLayout.GestureRecognizers.Add(addAddressTap);

            var addAddressLabel = new Label
            {
                Padding = new Thickness(2),
                Text = "ADD ADDRESS",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            addAddressLabel.SetDynamicResource(StyleProperty, "ThemeFrameLabelSecondary");

            addAddressLayout.Children.Add(addAddressLabel);
            addAddressFrame.Content = addAddressLayout;
            buttonStack.Children.Add(addAddressFrame);

            var proceedFrame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0)
            };
            proceedFrame.SetDynamicResource(StyleProperty, "ThemeButtonFrameStyle");
            proceedFrame.Margin = new Thickness(0, 0, 0, 0);
            proceedFrame.HeightRequest = 45;
            proceedFrame.MinimumHeightRequest = 45;

            var proceedLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            var proceedTap = new TapGestureRecognizer();
            proceedTap.Tapped += Proceed_clicked;
            proceedLayout.GestureRecognizers.Add(proceedTap);

            var proceedLabel = new Label
            {
                Padding = new Thickness(2),
                Text = "PROCEED",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            proceedLabel.SetDynamicResource(StyleProperty, "ThemeFrameLabel");

            proceedLayout.Children.Add(proceedLabel);
            proceedFrame.Content = proceedLayout;
            buttonStack.Children.Add(proceedFrame);

            contentStack.Children.Add(buttonStack);
            contentGrid.Children.Add(contentStack);

            rootLayout.Children.Add(contentGrid,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            Content = rootLayout;
        }
    }

}
