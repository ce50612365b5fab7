/*
 * Builds the payment options page entirely in code: a themed header, then a scrolling column
 * holding a hidden loader, a hidden saved-card list, an add-card button and a hidden new-card
 * form. The card number and expiry entries use masks to format what the user types. The
 * constructor builds the layout first and then fills the card list.
 */
using System;
using System.Collections.Generic;
using BaseXamarinApp.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.MyAccount
{
    /// <summary>
    /// Manage credit card page.
    /// </summary>
    public partial class ManageCreditCardPage : ContentPage
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="T:BaseXamarinApp.Views.MyAccount.ManageCreditCardPage"/> class.
        /// </summary>
        public ManageCreditCardPage()
        {
            // This creates every field used below, so it must run first; otherwise stackAddCard
            // and Cardslist would still be null.
            InitializeComponent();

            Padding = new Thickness
            {
                Left = 0,
                Right = 0,
                Top = 0,
                Bottom = 0
            };
            stackAddCard.IsVisible = false;
            // GetSavedCards returns an empty list, so the list starts with no rows.
            Cardslist.ItemsSource = GetSavedCards();
        }
        #endregion

        #region Private Variable decalartion
        private Image bgImage;
        private ActivityIndicator CrCardListLoader;
        private StackLayout stkSavedCards;
        private Label savedCardLabel;
        private ListView Cardslist;
        private StackLayout addButton;
        private StackLayout stackAddCard;
        private Entry txtCardName;
        private Entry txtCardNo;
        private Entry txtExpiration;
        private Entry txtCvv;
        #endregion

        #region Layout
        /// <summary>
        /// Android entries get a 5-unit left margin and other platforms get none.
        /// </summary>
        private void InitializeComponent()
        {
            Thickness entryMargin = Device.RuntimePlatform == Device.Android
                ? new Thickness(5, 0, 0, 0)
                : new Thickness(0);

            SetDynamicResource(VisualElement.BackgroundColorProperty, "pagebackgroundColor");
            NavigationPage.SetTitleView(this, new NavigationContentView());
            Padding = new Thickness(0);

            var pageLayout = new RelativeLayout
            {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0)
            };

            bgImage = new Image { Aspect = Aspect.AspectFill };
            pageLayout.Children.Add(bgImage,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            var pageGrid = new Grid();

            var mainStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness(4, 4, 4.5, 4),
                Orientation = StackOrientation.Vertical
            };

            // Header
            var header = new StackLayout
            {
                Padding = new Thickness(6, 6, 5, 5),
                HeightRequest = 34
            };
            header.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHeaderSectionColor");

            var headerLabel = new Label
            {
                Text = "PAYMENT OPTIONS",
                FontSize = 15,
                Padding = new Thickness(4.5, 0, 0, 0),
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                HeightRequest = 30
            };
            headerLabel.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");
            header.Children.Add(headerLabel);
            mainStack.Children.Add(header);

            mainStack.Children.Add(new BoxView { HeightRequest = 4, Color = Color.Transparent });

            var scrollView = new ScrollView
            {
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var scrollContent = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            CrCardListLoader = new ActivityIndicator
            {
                IsVisible = false,
                IsRunning = false
            };
            CrCardListLoader.SetDynamicResource(VisualElement.StyleProperty, "ActivityIndicatorStyle");
            scrollContent.Children.Add(CrCardListLoader);

            // Saved cards
            stkSavedCards = new StackLayout
            {
                IsVisible = false,
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0
            };

            savedCardLabel = new Label
            {
                Padding = new Thickness(12, 5, 5, 5),
                Text = "Saved Cards",
                HeightRequest = 40,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center
            };
            savedCardLabel.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageItemSectionHeadingColor");
            savedCardLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionHeadingTextColor");
            stkSavedCards.Children.Add(savedCardLabel);

            stkSavedCards.Children.Add(new BoxView { HeightRequest = 0, Color = Color.Transparent });

            Cardslist = new ListView
            {
                BackgroundColor = Color.Transparent,
                HasUnevenRows = true,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                SeparatorVisibility = SeparatorVisibility.None,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Cardslist.ItemSelected += Cardslist_ItemSelected;
            Cardslist.ItemTemplate = new DataTemplate(new SavedCardCellTemplate { root = this }.LoadDataTemplate);
            stkSavedCards.Children.Add(Cardslist);
            scrollContent.Children.Add(stkSavedCards);

            var separator = new BoxView { HeightRequest = 5 };
            separator.SetDynamicResource(VisualElement.StyleProperty, "ListItemSeprator");
            scrollContent.Children.Add(separator);

            // Add new card button
            addButton = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var addCardFrame = new Frame
            {
                HasShadow = false,
                Margin = new Thickness(0),
                HeightRequest = 45,
                MinimumHeightRequest = 40,
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            addCardFrame.SetDynamicResource(VisualElement.StyleProperty, "ThemeButtonFrameStyle");

            var addCardContent = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var addCardTap = new TapGestureRecognizer();
            addCardTap.Tapped += AddCard_Clicked;
            addCardContent.GestureRecognizers.Add(addCardTap);

            var addCardLabel = new Label
            {
                Padding = new Thickness(10, 5, 0, 5),
                Text = "ADD NEW CARD",
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                BackgroundColor = Color.Transparent
            };
            addCardLabel.SetDynamicResource(VisualElement.StyleProperty, "ThemeFrameLabel");
            addCardContent.Children.Add(addCardLabel);

            var cardIcon = new Label
            {
                Text = "\uE92F",
                Padding = new Thickness(0, 2, 0, 4),
                FontSize = 33,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            cardIcon.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
            cardIcon.SetDynamicResource(Label.TextColorProperty, "PageThemePrimaryButonTextColor");
            addCardContent.Children.Add(cardIcon);

            var addIcon = new Label
            {
                Text = "\uEA0A",
                Padding = new Thickness(5, 5, 10, 5),
                FontSize = 19,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            addIcon.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
            addIcon.SetDynamicResource(Label.TextColorProperty, "PageThemePrimaryButonTextColor");
            addCardContent.Children.Add(addIcon);

            addCardFrame.Content = addCardContent;
            addButton.Children.Add(addCardFrame);
            scrollContent.Children.Add(addButton);

            // New card form
            stackAddCard = new StackLayout
            {
                Padding = new Thickness(0),
                IsVisible = false,
                Spacing = 0,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            stackAddCard.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");

            var cardDetailsLabel = new Label
            {
                Padding = new Thickness(10, 5, 5, 5),
                Text = "Card Details",
                HeightRequest = 40,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            cardDetailsLabel.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageItemSectionHeadingColor");
            cardDetailsLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionHeadingTextColor");
            stackAddCard.Children.Add(cardDetailsLabel);

            var cardForm = new StackLayout
            {
                Padding = new Thickness(9, 15, 10, 15)
            };
            cardForm.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageItemSectionColor");

            var cardNameLabel = new Label { Text = "Name on Card" };
            cardNameLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormal");
            cardNameLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");
            cardForm.Children.Add(cardNameLabel);

            var cardNameFrame = new Frame
            {
                HasShadow = false,
                BorderColor = Color.DarkGray,
                BackgroundColor = Color.White,
                CornerRadius = 0,
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                Margin = new Thickness(0)
            };
            txtCardName = new Entry
            {
                HeightRequest = 40,
                BackgroundColor = Color.Transparent,
                Keyboard = Keyboard.Chat,
                PlaceholderColor = Color.Gray,
                ReturnType = ReturnType.Next,
                Margin = entryMargin
            };
            txtCardName.SetDynamicResource(Entry.FontSizeProperty, "TextSizeNormal");
            cardNameFrame.Content = txtCardName;
            cardForm.Children.Add(cardNameFrame);

            var cardNumberLabel = new Label
            {
                Text = "Card Number",
                Padding = new Thickness(0, 10, 0, 0)
            };
            cardNumberLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormal");
            cardNumberLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");
            cardForm.Children.Add(cardNumberLabel);

            var cardNumberFrame = new Frame
            {
                HasShadow = false,
                BorderColor = Color.DarkGray,
                BackgroundColor = Color.White,
                CornerRadius = 0,
                Padding = new Thickness(0, 0, 0, 0),
                IsClippedToBounds = true,
                Margin = new Thickness(0)
            };
            txtCardNo = new Entry
            {
                HeightRequest = 40,
                Placeholder = "####-####-####-####",
                Keyboard = Keyboard.Numeric,
                PlaceholderColor = Color.Gray,
                MaxLength = 19,
                ReturnType = ReturnType.Next,
                Margin = entryMargin
            };
            txtCardNo.Unfocused += txtCardNo_Unfocused;
            txtCardNo.TextChanged += TxtCardNo_TextChanged;
            txtCardNo.SetDynamicResource(Entry.FontSizeProperty, "TextSizeNormal");
            txtCardNo.Behaviors.Add(new MaskedBehavior { Mask = "####-####-####-####", MaxLength = 19 });
            cardNumberFrame.Content = txtCardNo;
            cardForm.Children.Add(cardNumberFrame);

            var expiryCvvLabels = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 10, 0, 0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var expirationLabel = new Label
            {
                Text = "Expiration",
                WidthRequest = 130
            };
            expirationLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormal");
            expirationLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");
            expiryCvvLabels.Children.Add(expirationLabel);

            var cvvLabel = new Label
            {
                Text = "CVV",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = 125
            };
            cvvLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormal");
            cvvLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");
            expiryCvvLabels.Children.Add(cvvLabel);
            cardForm.Children.Add(expiryCvvLabels);

            var expiryCvvInputs = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 0, 0, 7),
                Spacing = 15,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 40
            };

            var expirationFrame = new Frame
            {
                HasShadow = false,
                BorderColor = Color.DarkGray,
                BackgroundColor = Color.White,
                CornerRadius = 0,
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Fill
            };
            txtExpiration = new Entry
            {
                HeightRequest = 40,
                WidthRequest = 110,
                Placeholder = "##/##",
                Keyboard = Keyboard.Numeric,
                HorizontalOptions = LayoutOptions.Center,
                PlaceholderColor = Color.Gray,
                MaxLength = 5,
                ReturnType = ReturnType.Next,
                Margin = entryMargin
            };
            txtExpiration.Unfocused += txtExpiration_Unfocused;
            txtExpiration.TextChanged += TxtExpiration_TextChanged;
            txtExpiration.SetDynamicResource(Entry.FontSizeProperty, "TextSizeNormal");
            txtExpiration.Behaviors.Add(new MaskedBehavior { Mask = "##/##", MaxLength = 5 });
            expirationFrame.Content = txtExpiration;
            expiryCvvInputs.Children.Add(expirationFrame);

            var cvvFrame = new Frame
            {
                HasShadow = false,
                BorderColor = Color.DarkGray,
                BackgroundColor = Color.White,
                CornerRadius = 0,
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = 100
            };
            txtCvv = new Entry
            {
                HeightRequest = 40,
                WidthRequest = 100,
                Keyboard = Keyboard.Numeric,
                PlaceholderColor = Color.Gray,
                MaxLength = 3,
                ReturnType = ReturnType.Next,
                Margin = entryMargin
            };
            txtCvv.SetDynamicResource(Entry.FontSizeProperty, "TextSizeNormal");
            cvvFrame.Content = txtCvv;
            expiryCvvInputs.Children.Add(cvvFrame);

            var saveFrame = new Frame
            {
                HasShadow = false,
                Margin = new Thickness(0),
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Padding = new Thickness(5)
            };
            saveFrame.SetDynamicResource(VisualElement.StyleProperty, "ThemeButtonFrameStyle");

            var saveContent = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            var saveTap = new TapGestureRecognizer();
            saveTap.Tapped += SaveNewCard_Tapped;
            saveContent.GestureRecognizers.Add(saveTap);

            var saveLabel = new Label
            {
                Padding = new Thickness(0, 1, 0, 2),
                Text = "SAVE",
                HorizontalTextAlignment = TextAlignment.Center,
                WidthRequest = 120,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            saveLabel.SetDynamicResource(VisualElement.StyleProperty, "ThemeFrameLabel");
            saveContent.Children.Add(saveLabel);

            saveFrame.Content = saveContent;
            expiryCvvInputs.Children.Add(saveFrame);
            cardForm.Children.Add(expiryCvvInputs);

            stackAddCard.Children.Add(cardForm);
            scrollContent.Children.Add(stackAddCard);

            scrollView.Content = scrollContent;
            mainStack.Children.Add(scrollView);
            pageGrid.Children.Add(mainStack);

            pageLayout.Children.Add(pageGrid,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            Content = pageLayout;
        }
        #endregion

        #region Events
        protected async void Cardslist_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem raises ItemSelected again with a null item, and this return
            // ends that second call instead of looping.
            if (e.SelectedItem == null) return;
            ((ListView)sender).SelectedItem = null;
        }
        #endregion

        #region for show saved cards of person start   
        /// <summary>
        /// Gets the saved cards.
        /// </summary>
        /// <returns>The saved cards.</returns>
        private List<string> GetSavedCards()
        {
            return new List<string>();
        }
        #endregion Saved Card code end

        #region addCard_SaveCard_Event Start
        protected void txtCardNo_Unfocused(object sender, EventArgs e)
        {
        }

        protected void txtExpiration_Unfocused(object sender, EventArgs e)
        {
        }
        #endregion addCard_SaveCard_Event end
    }
}
