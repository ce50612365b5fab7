/*
 * Builds the cart page's layout in code: a grouped list of cart lines in the upper half and, in a
 * scroll view below, the code buttons, applied-code rows, price rows, checkout buttons and policy
 * links. Each control is wired to the page's handlers, and the fields hold the controls so the
 * rest of the page can reach them.
 */
using Xamarin.Forms;

namespace BaseXamarinApp.Views
{
    public partial class CartPage : ContentPage
    {
        /// <summary>
        /// Built in code by InitializeComponent: src/CartPage.xaml belongs to another page.
        /// </summary>
        private ListView footerListview;
        private Label noRecordsMessage;
        private StackLayout cartButtons;
        private Button promoCodeBtn;
        private Button giftCardBtn;
        private Button groupOnBtn;
        private Button referalCodeBtn;
        private Button instoreamountBtn;
        private Button btnProceedPay;
        private Button btnPayLater;
        private Frame frmPayLater;
        private StackLayout stkcouponapply;
        private Label couponAppliedText;
        private StackLayout couponShow;
        private StackLayout giftCardShow;
        private Label giftCardAppliedText;
        private StackLayout referralCodeShow;
        private Label referralCodeAppliedText;
        private StackLayout slInstoreCredit;
        private Label instoreamount;
        private StackLayout slRemainigIstAmt;
        private Label lblReaminingInsAmt;
        private Label discountAmount;
        private StackLayout SubtotalCartPrice;
        private Label subtotalCartPrice;
        private StackLayout ShippingPrice;
        private Label shippingPrice;
        private StackLayout TaxPrice;
        private Label taxPrice;
        private StackLayout CcChargePrice;
        private Label ccChargePrice;
        private StackLayout OutstandingBalance;
        private Label outstandingBalance;
        private StackLayout TotalCartPrice;
        private Label totalCartPrice;

        /// <summary>
        /// Assigns every field above, so it must run before any of them is read; the list and the
        /// empty message share the first grid cell, and the price rows start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "Cart";
            SetDynamicResource(VisualElement.BackgroundColorProperty, "pagebackgroundColor");
            NavigationPage.SetTitleView(this, new NavigationContentView(true, false, false));
            // The group header looks the converter up in the page's resources first.
            Resources.Add("stringCaseConverter", new Common.StringCaseConverter());

            Button NewButton(string text, string style = "ThemeSmallButtonStyle")
            {
                var button = new Button { Text = text };
                button.SetDynamicResource(VisualElement.StyleProperty, style);
                return button;
            }

            Label NewLink(string text, System.EventHandler tapped)
            {
                var label = new Label { Text = text, TextDecorations = TextDecorations.Underline };
                var tap = new TapGestureRecognizer();
                tap.Tapped += tapped;
                label.GestureRecognizers.Add(tap);
                return label;
            }

            StackLayout NewPriceRow(string caption, Label value)
            {
                var row = new StackLayout { Orientation = StackOrientation.Horizontal, IsVisible = false };
                row.Children.Add(new Label { Text = caption, HorizontalOptions = LayoutOptions.StartAndExpand });
                row.Children.Add(value);
                return row;
            }

            footerListview = new ListView
            {
                HasUnevenRows = true,
                IsGroupingEnabled = true,
                GroupHeaderTemplate = LoadGroupHeaderTemplate(),
                ItemTemplate = new DataTemplate(() =>
                {
                    var itemName = new Label { FontAttributes = FontAttributes.Bold };
                    itemName.SetBinding(Label.TextProperty, "ItemName");
                    var slot = new Label();
                    slot.SetBinding(Label.TextProperty, "Slot");
                    var price = new Label { HorizontalOptions = LayoutOptions.EndAndExpand };
                    price.SetBinding(Label.TextProperty, "ProductTotalPrice", stringFormat: "{0:C2}");
                    var minusBtn = new Button { Text = "-", WidthRequest = 40 };
                    minusBtn.Clicked += minusBtn_Clicked;
                    var quantity = new Label { VerticalOptions = LayoutOptions.Center };
                    quantity.SetBinding(Label.TextProperty, "Quantity");
                    var plusBtn = new Button { Text = "+", WidthRequest = 40 };
                    plusBtn.Clicked += plusBtn_Clicked;
                    var qtyRow = new StackLayout { Orientation = StackOrientation.Horizontal };
                    qtyRow.Children.Add(minusBtn);
                    qtyRow.Children.Add(quantity);
                    qtyRow.Children.Add(plusBtn);
                    qtyRow.Children.Add(price);
                    var cell = new StackLayout { Padding = new Thickness(10, 5) };
                    cell.Children.Add(itemName);
                    cell.Children.Add(slot);
                    cell.Children.Add(qtyRow);
                    cell.Children.Add(NewLink("Remove", RemoveItem_Clicked));
                    return new ViewCell { View = cell };
                })
            };
            footerListview.ItemSelected += CartList_ItemSelected;

            // Codes and in-store credit
            promoCodeBtn = NewButton("PROMO CODE");
            promoCodeBtn.Clicked += (s, e) => ShowPromotionalPopup(1);
            groupOnBtn = NewButton("GROUPON CODE");
            groupOnBtn.Clicked += GroupOnButton_Clicked;
            giftCardBtn = NewButton("GIFT CARD");
            giftCardBtn.Clicked += GiftCardButton_Clicked;
            referalCodeBtn = NewButton("REFERRAL CODE");
            referalCodeBtn.Clicked += ReferalCodeButton_Clicked;
            var codeButtons = new StackLayout();
            codeButtons.Children.Add(promoCodeBtn);
            codeButtons.Children.Add(groupOnBtn);
            codeButtons.Children.Add(giftCardBtn);
            codeButtons.Children.Add(referalCodeBtn);

            couponAppliedText = new Label();
            couponShow = new StackLayout { IsVisible = false };
            couponShow.Children.Add(NewLink("Remove", CouponCodeRemove_Tapped));
            stkcouponapply = new StackLayout();
            stkcouponapply.Children.Add(couponAppliedText);
            stkcouponapply.Children.Add(couponShow);

            giftCardAppliedText = new Label();
            giftCardShow = new StackLayout { IsVisible = false };
            giftCardShow.Children.Add(giftCardAppliedText);
            giftCardShow.Children.Add(NewLink("Remove", GiftcardCodeRemove_Tapped));

            referralCodeAppliedText = new Label();
            referralCodeShow = new StackLayout { IsVisible = false };
            referralCodeShow.Children.Add(referralCodeAppliedText);
            referralCodeShow.Children.Add(NewLink("Remove", ReferralCodeRemove_Tapped));

            instoreamount = new Label();
            instoreamountBtn = NewButton("APPLY IN-STORE CREDIT");
            instoreamountBtn.IsVisible = false;
            instoreamountBtn.Clicked += instoreamount_Clicked;
            slInstoreCredit = new StackLayout();
            slInstoreCredit.Children.Add(instoreamount);
            slInstoreCredit.Children.Add(instoreamountBtn);

            lblReaminingInsAmt = new Label();
            slRemainigIstAmt = new StackLayout { IsVisible = false };
            slRemainigIstAmt.Children.Add(lblReaminingInsAmt);
            slRemainigIstAmt.Children.Add(NewLink("Remove", InstoreCodeRemove_Tapped));

            // Totals
            discountAmount = new Label { IsVisible = false };
            subtotalCartPrice = new Label();
            SubtotalCartPrice = NewPriceRow("Subtotal", subtotalCartPrice);
            shippingPrice = new Label();
            ShippingPrice = NewPriceRow("Shipping", shippingPrice);
            taxPrice = new Label();
            TaxPrice = NewPriceRow("Tax", taxPrice);
            ccChargePrice = new Label();
            CcChargePrice = NewPriceRow("CC Charge", ccChargePrice);
            outstandingBalance = new Label();
            OutstandingBalance = NewPriceRow("Outstanding Balance", outstandingBalance);
            totalCartPrice = new Label { FontAttributes = FontAttributes.Bold };
            TotalCartPrice = NewPriceRow("Total", totalCartPrice);

            var policies = new StackLayout();
            policies.Children.Add(NewLink("Cancellation & Returns", CancellationsReturns_Clicked));
            policies.Children.Add(NewLink("Shipping Policy", ShippingPolicy_Clicked));
            policies.Children.Add(NewLink("Privacy Policy", TapGestureRecognizerPrivacy_Tapped));
            policies.Children.Add(NewLink("Terms of Service", TapGestureRecognizerTerms_Tapped));

            noRecordsMessage = new Label { Text = "No Records Found.", IsVisible = false };
            noRecordsMessage.SetDynamicResource(VisualElement.StyleProperty, "NoRecordsFound");

            // Checkout
            btnProceedPay = NewButton("CHECKOUT", "ThemeButtonStyle");
            btnProceedPay.Clicked += CheckoutButton_Clicked;
            btnPayLater = NewButton("PAY LATER", "ThemeButtonStyle");
            btnPayLater.Clicked += payLaterButton_Clicked;
            frmPayLater = new Frame { Padding = new Thickness(0), HasShadow = false, IsVisible = false, Content = btnPayLater };
            var continueBtn = NewButton("CONTINUE SHOPPING");
            continueBtn.Clicked += Back_Clicked;

            // Codes, totals and checkout sit below the list and hide with it when the cart is empty.
            cartButtons = new StackLayout { Padding = new Thickness(10) };
            cartButtons.Children.Add(codeButtons);
            cartButtons.Children.Add(stkcouponapply);
            cartButtons.Children.Add(giftCardShow);
            cartButtons.Children.Add(referralCodeShow);
            cartButtons.Children.Add(slInstoreCredit);
            cartButtons.Children.Add(slRemainigIstAmt);
            cartButtons.Children.Add(SubtotalCartPrice);
            cartButtons.Children.Add(discountAmount);
            cartButtons.Children.Add(ShippingPrice);
            cartButtons.Children.Add(TaxPrice);
            cartButtons.Children.Add(CcChargePrice);
            cartButtons.Children.Add(OutstandingBalance);
            cartButtons.Children.Add(TotalCartPrice);
            cartButtons.Children.Add(btnProceedPay);
            cartButtons.Children.Add(frmPayLater);
            cartButtons.Children.Add(continueBtn);
            cartButtons.Children.Add(policies);

            var home = NewLink("Home", TapGestureRecognizerDashboard_Tapped);
            home.HorizontalOptions = LayoutOptions.Center;
            var lower = new StackLayout();
            lower.Children.Add(cartButtons);
            lower.Children.Add(home);

            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.Children.Add(footerListview, 0, 0);
            grid.Children.Add(noRecordsMessage, 0, 0);
            grid.Children.Add(new ScrollView { Content = lower }, 0, 1);
            Content = grid;
        }
    }
}
