/*
 * Builds the page's whole view tree in code: a full-size background image and a content grid sit
 * on a relative layout, and the grid holds a vertical stack of header, type picker,
 * Forms/Agreements tabs, search bar, loader, empty-list message, list and paging bar, with each
 * control's events wired to this page's handlers.
 */
using BaseXamarinApp.Common;
using BaseXamarinApp.Model;
using BaseXamarinApp.Repository;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.MyAccount
{
    public partial class CustomerFromsNotesPage : ContentPage
    {
        private Image bgImage;
        private Label pageTitle;
        private StackLayout stkAll;
        private Frame formsagreementsTypeFrame;
        private CustomPicker formsAgreements;
        private Frame frmForms;
        private Label lblForms;
        private Frame frmAgreements;
        private Label lblAgreements;
        private SearchBar searchBar;
        private ActivityIndicator MyFormsNotesListLoader;
        private Label noRecordsMessage;
        private ListView FormsNotesList;
        private StackLayout stackPrevNext;
        private StackLayout loadPrev;
        private Label totalrecordsset;
        private StackLayout loadNext;

        /// <summary>
        /// Builds the view tree first so the fields are set before GetFormsNotesList fills the
        /// list, picker and paging controls.
        /// </summary>
        public CustomerFromsNotesPage()
        {
            InitializeComponent();
            GetFormsNotesList();
        }

        /// <summary>
        /// The type picker, loader, empty-list message, paging bar and both paging links all start
        /// hidden, and the list's cell template also gets this page and its enclosing layouts.
        /// </summary>
        private void InitializeComponent()
        {
            Color borderColor = Color.FromHex("#D5D5D5");

            SetDynamicResource(BackgroundColorProperty, "pagebackgroundColor");
            NavigationPage.SetTitleView(this, new NavigationContentView());
            Padding = new Thickness(0, 0, 0, 0);

            var rootLayout = new RelativeLayout
            {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0)
            };

            bgImage = new Image { Aspect = Aspect.AspectFill };
            rootLayout.Children.Add(bgImage, null, null,
                Constraint.RelativeToParent(parent => parent.Width),
                Constraint.RelativeToParent(parent => parent.Height));

            var contentGrid = new Grid();

            var mainStack = new StackLayout
            {
                Padding = new Thickness(5, 5, 6, 5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };

            // Header
            var headerStack = new StackLayout { HeightRequest = 40 };
            headerStack.SetDynamicResource(OpacityProperty, "OpacityForFirstCell");
            headerStack.SetDynamicResource(BackgroundColorProperty, "PageHeaderSectionColor");

            pageTitle = new Label
            {
                Text = "Forms/Notes & Agreements",
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(10, 5, 5, 5),
                FontSize = 15
            };
            pageTitle.SetDynamicResource(StyleProperty, "SelectLabelMsg");
            pageTitle.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");
            headerStack.Children.Add(pageTitle);
            mainStack.Children.Add(headerStack);

            mainStack.Children.Add(new Label { Text = "", HeightRequest = 5 });

            // Type picker
            stkAll = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0,
                BackgroundColor = Color.Transparent,
                IsVisible = false
            };

            formsagreementsTypeFrame = new Frame
            {
                Padding = new Thickness(0, 0, 0, 0),
                HasShadow = false
            };
            formsagreementsTypeFrame.SetDynamicResource(BackgroundColorProperty, "SearchBarColor");

            formsAgreements = new CustomPicker
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                SelectedIndex = 0,
                HeightRequest = 45
            };
            formsAgreements.SelectedIndexChanged += formsAgreements_SelectedIndexChanged;
            formsAgreements.SetValue(CustomPicker.ImageProperty, "ic_arrow_drop_down");
            formsAgreements.SetDynamicResource(Picker.TextColorProperty, "SearchBarTextColor");
            formsAgreements.FontSize = 16;
            formsAgreements.Title = "Select Type";
            formsAgreements.Margin = Device.RuntimePlatform == Device.Android
                ? new Thickness(8, 0, 0, 0)
                : new Thickness(0);
            formsagreementsTypeFrame.Content = formsAgreements;
            stkAll.Children.Add(formsagreementsTypeFrame);
            mainStack.Children.Add(stkAll);

            // Forms / Agreements tabs
            var tabStack = new StackLayout
            {
                Padding = new Thickness(0),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            frmForms = new Frame
            {
                BorderColor = borderColor,
                HeightRequest = 45,
                HasShadow = false,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                WidthRequest = 100,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            lblForms = new Label
            {
                Text = "Forms",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                BackgroundColor = Color.Transparent,
                WidthRequest = 100
            };
            lblForms.SetDynamicResource(StyleProperty, "ThemeFrameLabel");
            lblForms.SetDynamicResource(BackgroundProperty, "ThemeButtonFrameStyle");
            var formsTap = new TapGestureRecognizer();
            formsTap.Tapped += btnForms_Clicked;
            lblForms.GestureRecognizers.Add(formsTap);
            frmForms.Content = lblForms;
            tabStack.Children.Add(frmForms);

            frmAgreements = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(11, 10, 11, 11),
                WidthRequest = 100,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BorderColor = borderColor,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            lblAgreements = new Label
            {
                Text = "Agreements",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                BackgroundColor = Color.Transparent,
                WidthRequest = 100,
                TextColor = Color.Black
            };
            lblAgreements.SetDynamicResource(StyleProperty, "ThemeFrameLabel");
            var agreementsTap = new TapGestureRecognizer();
            agreementsTap.Tapped += btnAgreements_Clicked;
            lblAgreements.GestureRecognizers.Add(agreementsTap);
            frmAgreements.Content = lblAgreements;
            tabStack.Children.Add(frmAgreements);
            mainStack.Children.Add(tabStack);

            mainStack.Children.Add(new Label { Text = "", HeightRequest = 4 });

            // Search
            var searchFrame = new Frame
            {
                HasShadow = false,
                Margin = new Thickness(0),
                OutlineColor = Color.LightGray,
                BorderColor = borderColor,
                Padding = new Thickness(1)
            };
            searchBar = new SearchBar
            {
                Placeholder = "Search Forms/Agreements...",
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            searchBar.SetDynamicResource(StyleProperty, "SearchBarStyle");
            searchBar.SearchButtonPressed += SearchBar_SearchButtonPressed;
            searchBar.TextChanged += SearchBar_TextChanged;
            searchFrame.Content = searchBar;
            mainStack.Children.Add(searchFrame);

            mainStack.Children.Add(new Label { Text = "", HeightRequest = 3 });

            MyFormsNotesListLoader = new ActivityIndicator
            {
                IsVisible = false,
                IsRunning = false
            };
            MyFormsNotesListLoader.SetDynamicResource(StyleProperty, "ActivityIndicatorStyle");
            mainStack.Children.Add(MyFormsNotesListLoader);

            noRecordsMessage = new Label
            {
                Text = "No Records Found.",
                IsVisible = false
            };
            noRecordsMessage.SetDynamicResource(StyleProperty, "NoRecordsFound");
            mainStack.Children.Add(noRecordsMessage);

            // List
            FormsNotesList = new ListView
            {
                HasUnevenRows = true,
                BackgroundColor = Color.Transparent,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never
            };
            FormsNotesList.ItemSelected += FormsNotesList_ItemSelected;
            FormsNotesList.SeparatorVisibility = SeparatorVisibility.None;
            FormsNotesList.IsPullToRefreshEnabled = true;
            FormsNotesList.Refreshing += Handle_Refreshing;
            var itemTemplateLoader = new FormNoteCellTemplate();
            var itemTemplate = new DataTemplate(itemTemplateLoader.LoadDataTemplate);
            itemTemplateLoader.parentValues = new object[] { itemTemplate, FormsNotesList, mainStack, contentGrid, rootLayout, this };
            itemTemplateLoader.root = this;
            FormsNotesList.ItemTemplate = itemTemplate;
            mainStack.Children.Add(FormsNotesList);

            // Paging
            stackPrevNext = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                IsVisible = false,
                Padding = new Thickness(7, 8, 7, 8)
            };
            stackPrevNext.SetDynamicResource(BackgroundColorProperty, "PageThemePrimaryButonColor");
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

            var countContainer = new StackLayout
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
            countContainer.Children.Add(totalrecordsset);
            stackPrevNext.Children.Add(countContainer);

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
            mainStack.Children.Add(stackPrevNext);

            contentGrid.Children.Add(mainStack);
            rootLayout.Children.Add(contentGrid, null, null,
                Constraint.RelativeToParent(parent => parent.Width),
                Constraint.RelativeToParent(parent => parent.Height));

            Content = rootLayout;
        }
    }
}
