/*
 * Builds the page in code: a full-size background image sits behind a column holding a header
 * title, a hidden no-records label, the member list, a hidden loader and an add button.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using BaseXamarinApp.Model;


using Rg.Plugins.Popup.Extensions;

using Xamarin.Forms;

namespace BaseXamarinApp.Views.MyAccount
{
    public partial class FamilyDetailsPage : ContentPage
    {
        private Image bgImage;
        private Label pageTitle;
        private Label noRecordsMessage;
        private ListView FamilyMemberslist;
        private ActivityIndicator MyFamilyListLoader;
        private Button add;

        #region Layout

        /// <summary>
        /// The add button shows or hides according to a ShowPayButton property on the
        /// BindingContext, and each list row is built by CreateFamilyMemberCell.
        /// </summary>
        private void InitializeComponent()
        {
            SetDynamicResource(BackgroundColorProperty, "pagebackgroundColor");
            NavigationPage.SetTitleView(this, new NavigationContentView());
            Padding = new Thickness(0);

            var rootLayout = new RelativeLayout
            {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0)
            };

            bgImage = new Image
            {
                StyleId = "bgImage",
                Aspect = Aspect.AspectFill
            };
            rootLayout.Children.Add(bgImage,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            var contentGrid = new Grid();

            var contentStack = new StackLayout
            {
                Padding = new Thickness(4),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var headerStack = new StackLayout
            {
                Padding = new Thickness(6, 6, 5, 5),
                HeightRequest = 34
            };
            headerStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageHeaderSectionColor");

            pageTitle = new Label
            {
                StyleId = "pageTitle",
                Text = "MEMBER DETAILS",
                FontSize = 15,
                Padding = new Thickness(4.5, 0, 0, 0),
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                HeightRequest = 30
            };
            pageTitle.SetDynamicResource(Label.TextColorProperty, "PageHeaderSectionTextColor");
            headerStack.Children.Add(pageTitle);
            contentStack.Children.Add(headerStack);

            noRecordsMessage = new Label
            {
                StyleId = "noRecordsMessage",
                Text = "No Records Found.",
                IsVisible = false
            };
            noRecordsMessage.SetDynamicResource(VisualElement.StyleProperty, "NoRecordsFound");
            contentStack.Children.Add(noRecordsMessage);

            FamilyMemberslist = new ListView
            {
                StyleId = "FamilyMemberslist",
                BackgroundColor = Color.Transparent,
                HasUnevenRows = true,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                SeparatorVisibility = SeparatorVisibility.None
            };
            FamilyMemberslist.ItemSelected += FamilyMemberslist_ItemSelected;
            FamilyMemberslist.ItemTemplate = new DataTemplate(CreateFamilyMemberCell);
            contentStack.Children.Add(FamilyMemberslist);

            MyFamilyListLoader = new ActivityIndicator
            {
                StyleId = "MyFamilyListLoader",
                IsVisible = false,
                IsRunning = false
            };
            MyFamilyListLoader.SetDynamicResource(VisualElement.StyleProperty, "ActivityIndicatorStyle");
            contentStack.Children.Add(MyFamilyListLoader);

            add = new Button
            {
                StyleId = "add",
                Padding = new Thickness(0),
                Text = "ADD MEMBER",
                HorizontalOptions = LayoutOptions.Fill,
                HeightRequest = 45,
                WidthRequest = 400
            };
            add.Clicked += add_Clicked;
            add.SetBinding(VisualElement.IsVisibleProperty, "ShowPayButton");
            add.SetDynamicResource(VisualElement.StyleProperty, "ThemeButtonStyle");
            contentStack.Children.Add(add);

            contentGrid.Children.Add(contentStack);
            rootLayout.Children.Add(contentGrid,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            Content = rootLayout;
        }

        #endregion

        #region Protected Methods

        #endregion
    }
}
