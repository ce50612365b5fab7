/*
 * Builds the invoice list page's controls in code and fills their captions with localized text.
 * The constructor builds the control tree, clears the search text, applies the captions, then
 * subscribes to a MessagingCenter message that applies them again. InitializeComponent stacks
 * these controls over a full-size background image: a header with select and deselect glyphs, a
 * payment-status picker, a search bar, the invoice list with its empty message, the outstanding
 * and to-pay totals, a loader and a pay button. It also wires each control's events to handlers.
 * SetText also builds, on its first run, a grid offering invoice-date and due-date choices and
 * keeps it in view.
 */
using BaseXamarinApp.Common;
using BaseXamarinApp.Views.Login;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Rg.Plugins.Popup.Extensions;


using Xamarin.Forms;


namespace BaseXamarinApp.Views.MyAccount
{
    public partial class MyInvoicePage : ContentPage
    {
        /// <summary>
        /// Holds the date-filter grid built by SetText; it stays null until SetText gets that far,
        /// and once set, the null check stops the grid from being rebuilt.
        /// </summary>
        private View view = null;

        private Image bgImage;
        /// <summary>
        /// Starts visible while unCheckAll starts hidden, so only one of the two glyphs in
        /// checkStack shows at first.
        /// </summary>
        private Label checkAll;
        private Label unCheckAll;
        private StackLayout stkAll;
        private Frame invoiceTypeFrame;
        /// <summary>
        /// Starts at index 0, and any change raises paidnonpaid_SelectedIndexChanged.
        /// </summary>
        private CustomPicker paidnonpaid;
        private Label valdiationMsggender;
        private SearchBar searchBar;
        private Label noRecordsMessage;
        private ListView Invoicelist;
        private StackLayout stkOutStanding;
        private Label outstandingAmount;
        private Label payAmount;
        private Label outstandingLabel;
        private Label payLabel;
        private ActivityIndicator MyInvoiceListLoader;
        private Frame frmPay;

        public MyInvoicePage()
        {
            // Must come before the next lines, because searchBar and every label SetText writes
            // are created here; before this call they are null.
            InitializeComponent();
            searchBar.Text = "";
            SetText();
            // Any string sent under this message type reruns SetText so captions follow a language
            // change; the payload itself is ignored.
            MessagingCenter.Subscribe<string>(this, BaseXamarinApp.Constants.MessageTypeConstants.MyInvoicePage, (data) =>
            {
                SetText();
            });
            
        }

        /// <summary>
        /// Builds every control in code; the order of mainStack's children sets the top-to-bottom
        /// order on screen.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();
            Resources.Add("stringCaseConverter", new StringCaseConverter());
            this.SetDynamicResource(VisualElement.BackgroundColorProperty, "pagebackgroundColor");
            NavigationPage.SetTitleView(this, new NavigationContentView());
            Padding = new Thickness(0);

            bgImage = new Image { Aspect = Aspect.AspectFill };

            Label headerTitle = new Label
            {
                Text = "INVOICE LIST",
                FontSize = 15,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
            };
            headerTitle.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");

            checkAll = new Label
            {
                Text = "\uEA52",
                FontSize = 21,
                HorizontalTextAlignment = TextAlignment.End,
                IsVisible = true,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.End,
            };
            checkAll.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
            checkAll.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");
            var checkAllTap = new TapGestureRecognizer();
            checkAllTap.Tapped += TapGestureRecognizercheckAll_Tapped;
            checkAll.GestureRecognizers.Add(checkAllTap);

            unCheckAll = new Label
            {
                Text = "\uEA53",
                FontSize = 21,
                HorizontalTextAlignment = TextAlignment.End,
                IsVisible = false,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.End,
            };
            unCheckAll.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
            unCheckAll.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");
            var unCheckAllTap = new TapGestureRecognizer();
            unCheckAllTap.Tapped += TapGestureRecognizerunCheckAll_Tapped;
            unCheckAll.GestureRecognizers.Add(unCheckAllTap);

            StackLayout checkStack = new StackLayout
            {
                Padding = new Thickness(0, 0, 4, 0),
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Children = { checkAll, unCheckAll }
            };

            StackLayout headerStack = new StackLayout
            {
                Padding = new Thickness(10, 5, 5, 5),
                HeightRequest = 40,
                Orientation = StackOrientation.Horizontal,
                Children = { headerTitle, checkStack }
            };
            headerStack.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");
            headerStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHeaderSectionColor");

            paidnonpaid = new CustomPicker
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                SelectedIndex = 0,
                HeightRequest = 45,
                FontSize = 16,
                Title = "Select Payment Status",
                Margin = Device.RuntimePlatform == Device.Android ? new Thickness(8, 0, 0, 0) : new Thickness(0),
            };
            paidnonpaid.SelectedIndexChanged += paidnonpaid_SelectedIndexChanged;
            paidnonpaid.SetValue(CustomPicker.ImageProperty, "ic_arrow_drop_down");
            paidnonpaid.SetDynamicResource(Picker.TextColorProperty, "SearchBarTextColor");

            invoiceTypeFrame = new Frame
            {
                Padding = new Thickness(0),
                HasShadow = false,
                Content = paidnonpaid,
            };
            invoiceTypeFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "SearchBarColor");

            valdiationMsggender = new Label
            {
                Text = "",
                IsVisible = false,
            };
            valdiationMsggender.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
            valdiationMsggender.SetDynamicResource(Label.TextColorProperty, "ValidationTextMsgColor");

            stkAll = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0,
                BackgroundColor = Color.Transparent,
                Children = { invoiceTypeFrame, valdiationMsggender }
            };

            searchBar = new SearchBar
            {
                Placeholder = "SEARCH...",
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
            };
            searchBar.SetDynamicResource(VisualElement.StyleProperty, "SearchBarStyle");
            searchBar.SearchButtonPressed += SearchBar_SearchButtonPressed;
            searchBar.TextChanged += SearchBar_TextChanged;

            Frame searchFrame = new Frame
            {
                HasShadow = false,
                Margin = new Thickness(0),
                BorderColor = Color.FromHex("#D5D5D5"),
                Padding = new Thickness(1),
                Content = searchBar,
            };

            noRecordsMessage = new Label
            {
                Text = "No Records Found.",
                IsVisible = false,
            };
            noRecordsMessage.SetDynamicResource(VisualElement.StyleProperty, "NoRecordsFound");

            Invoicelist = new ListView
            {
                BackgroundColor = Color.Transparent,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
            };
            Invoicelist.ItemSelected += Invoicelist_ItemSelected;
            Invoicelist.ItemTemplate = new DataTemplate(LoadInvoiceItemTemplate);

            StackLayout listStack = new StackLayout
            {
                Children = { noRecordsMessage, Invoicelist }
            };

            outstandingLabel = new Label
            {
                Text = "Total Outstanding: ",
                FontAttributes = FontAttributes.None,
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
            };
            outstandingLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");

            outstandingAmount = new Label
            {
                Text = "",
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
            };
            outstandingAmount.SetDynamicResource(Label.TextColorProperty, "PriceColor");

            StackLayout outstandingStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Children = { outstandingLabel, outstandingAmount }
            };

            Label amountToPayLabel = new Label
            {
                Text = "Amount to Pay: ",
                FontAttributes = FontAttributes.None,
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
            };
            amountToPayLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");

            payAmount = new Label
            {
                Text = "",
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
            };
            payAmount.SetDynamicResource(Label.TextColorProperty, "PriceColor");

            StackLayout payStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Children = { amountToPayLabel, payAmount }
            };

            stkOutStanding = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                WidthRequest = 420,
                Padding = new Thickness(5, 5, 5, 6.5),
                HeightRequest = 60,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Children = { outstandingStack, payStack }
            };
            stkOutStanding.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");
            stkOutStanding.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageItemSectionColor");

            MyInvoiceListLoader = new ActivityIndicator
            {
                IsVisible = false,
                IsRunning = false,
            };
            MyInvoiceListLoader.SetDynamicResource(VisualElement.StyleProperty, "ActivityIndicatorStyle");

            payLabel = new Label
            {
                Text = "PAY AMOUNT",
                HeightRequest = 43,
                WidthRequest = 400,
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
            };
            payLabel.SetDynamicResource(VisualElement.StyleProperty, "ThemeFrameLabel");

            frmPay = new Frame
            {
                HasShadow = false,
                Margin = new Thickness(0),
                HeightRequest = 45,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                IsEnabled = true,
                Padding = new Thickness(5),
                Content = payLabel,
            };
            frmPay.SetDynamicResource(VisualElement.StyleProperty, "ThemeButtonFrameStyle");
            var payTap = new TapGestureRecognizer();
            payTap.Tapped += pay_Clicked;
            frmPay.GestureRecognizers.Add(payTap);

            StackLayout mainStack = new StackLayout
            {
                Padding = new Thickness(4),
                Spacing = 4,
                Children = { headerStack, stkAll, searchFrame, listStack, stkOutStanding, MyInvoiceListLoader, frmPay }
            };

            Grid contentGrid = new Grid
            {
                Children = { mainStack }
            };

            RelativeLayout relativeLayout = new RelativeLayout();
            relativeLayout.Children.Add(bgImage,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));
            relativeLayout.Children.Add(contentGrid,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            Content = relativeLayout;
        }

        /// <summary>
        /// Copies captions from ModuleLanguageConstants into the fields created by
        /// InitializeComponent; an exception at any step is caught and ignored, so the steps after
        /// it are skipped for that call.
        /// </summary>
        private void SetText()
        {
            try
            {
                var definedInvoice = BaseXamarinApp.Constants.ModuleLanguageConstants.MyInvoiceListPage;

                
                paidnonpaid.Title = definedInvoice.SelectPaymentStatus;
               
                noRecordsMessage.Text = definedInvoice.NoRecordsFound;
                // The caption labels get localized text here. The amount labels keep what they show.
                outstandingLabel.Text = definedInvoice.TotalOutstanding;
                payLabel.Text = definedInvoice.PayAmount;

                // Only the first successful pass builds the grid, so later calls from the message
                // handler leave its texts in the language they first had.
                if (view == null)
                {
                    Grid grid = new Grid { Padding = new Thickness(10), };     

                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    // Placed first so it draws behind the rest; it spans columns 0 to 3 and rows 0
                    // to 4 (left 0, right 4, top 0, bottom 5).
                    grid.Children.Add(new BoxView { Color = Color.WhiteSmoke }, 0, 4, 0, 5);

                    Label headerLabel = new Label
                    {
                        Text = definedInvoice.InvoiceFilter.InvoiceDateRange,
                        FontAttributes = FontAttributes.Bold,
                        TextColor = (Color)Application.Current.Resources["PageHeaderSectionTextColor"],
                        BackgroundColor = Color.Transparent,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.Center,
                        FontSize = 20,
                        HeightRequest = 60,
                    };
                    // The title spans all four columns of row 0.
                    grid.Children.Add(headerLabel, 0, 4, 0, 1);

                    Label descriptionLabel = new Label()
                    {
                        VerticalOptions = LayoutOptions.Center,
                        FontSize = 20,
                        Text = definedInvoice.InvoiceFilter.SelectDateRangeFromBelowOptions,
                        TextColor = (Color)Application.Current.Resources["PageHeaderSectionTextColor"],
                    };
                    StackLayout labelStackLayout = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        Children = {  descriptionLabel}
                    };
                    grid.Children.Add(labelStackLayout, 0, 4, 1, 2);
                   

                    // The order here sets the columns: the invoice-date option goes to column 0
                    // and the due-date option to column 1.
                    List<string> checkOptions = new List<string>();
                    
                    checkOptions.Add(definedInvoice.InvoiceFilter.InvoiceDate);
                   
                    checkOptions.Add(definedInvoice.InvoiceFilter.DueDate);
                    

                    var checkBoxes = new List<CheckBox>();
                    // Counts the options and serves as the column index for each one.
                    var position = 0;
                    foreach (var option in checkOptions)
                    {
                        StackLayout stackLayout;
                        Label label;

                        if (position == 1) { label = new Label { Text = option, FontSize = 13, TextColor = Color.Black }; }
                        else { label = new Label { Text = option, FontSize = 13, TextColor = Color.Black }; }

                        stackLayout = new StackLayout
                        {
                            Children = {
                                new CheckBox {
                                    // The checkbox color is read straight from the application
                                    // resources, so a missing key throws and lands in the catch
                                    // below.
                                    Color = (Color)Application.Current.Resources["SoldaVoPrimaryColor"]
                                },
                                new StackLayout {
                                    HorizontalOptions = LayoutOptions.Fill,
                                    VerticalOptions = LayoutOptions.Center,
                                    Children = { label }
                                }
                            },
                            Orientation = StackOrientation.Horizontal,
                        };

                        // Places each option in row 3, spanning one column: position 0 fills
                        // column 0 and position 1 fills column 1.
                        grid.Children.Add(stackLayout, position, position + 1, 3, 4);

                        // The CheckBox is always the first child, because the stack above was
                        // built that way.
                        var checkbox = stackLayout.Children[0] as CheckBox;

                        if (checkbox != null)
                            checkBoxes.Add(checkbox);

                        position++;
                    }
                    // The button row goes in row 5 and spans columns 0 to 4 (left 0, right 5).
                    grid.Children.Add(new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Padding = 10,
                        Children =
                        {
                            new Button
                            {
                                Text = definedInvoice.OkLabel,
                                HeightRequest = 35,
                                TextColor = (Color)Application.Current.Resources["ButtonTextColor"],
                                BackgroundColor = (Color)Application.Current.Resources["DarkPrimaryColor"],
                                Command = new Command(async () =>
                                {
                                    // Closes the top popup with animation; the checkbox states are
                                    // not read here.
                                    await Navigation.PopPopupAsync(true);
                                }, () => true)
                            },
                            new Button
                            {
                                Text = definedInvoice.CancelLabel,
                                HeightRequest = 35,
                                TextColor = (Color)Application.Current.Resources["ButtonTextColor"],
                                BackgroundColor = (Color)Application.Current.Resources["DarkPrimaryColor"],
                                Command = new Command(async () =>
                                {
                                    // Does the same as the OK button: it closes the top popup with
                                    // animation.
                                    await Navigation.PopPopupAsync(true);
                                }, () => true)
                            }
                        }
                    }, 0, 5, 5, 6);

                    // Saving the grid here is what makes later SetText calls skip the block above.
                    view = grid;
                }
            }
            catch (Exception e)
            { }
        }
    }
}
