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

        #region Constructors and Dependencies   
        public FamilyDetailsPage()
        {
            try
            {
                InitializeComponent();
                // Replaces the zero padding that InitializeComponent sets.
                Padding = (OnPlatform<Thickness>)App.Current.Resources["PagePadding"];
                ViewModel = new MyFamilyListViewModel();               
                this.BindingContext = ViewModel;

                // Runs after the binding context is set, so the ShowPayButton binding may show the
                // button again for a regular user.
                if (App.AppUserType == AppUserTypes.RegularUser)
                    add.IsVisible = false;

            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        }


        #endregion      

        #region Layout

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

        protected override void OnAppearing()
        {
            try
            {
                App.CurrentPageName = this.GetType().Name;
                if (App.AppUserType == AppUserTypes.SuperAdmin)
                {
                    ViewModel.GetAdminFamilyMembersCommand.Execute(null);
                }
                else
                {
                    ViewModel.GetFamilyMembersCommand.Execute(null);
                }

            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
            // The fetch commands run before the base call, so every appearance reloads the list,
            // including a return from a popup.
            base.OnAppearing();
        }
        #endregion

        async private void add_Clicked(object sender, EventArgs e)
        {
            FamilyMember familyMember = new FamilyMember()
            {
                UserId = App.userId,
                HouseNumber = 0,
                RelationId = 0,
                IsMain = false,
                IsMemberActive = true,
                Age = 0,
                GenderId = 0,
                IsMobileAppInstalled = false,
                SendWhatsapp = false,
                HouseTax = 0,
                WaterTax = 0,
                ConservancyTax = 0
            };
            familyMember.InstitutionIds = new List<int>();
            // The second argument to MyFamilyInsertPage is 1 for a new member; every field starts
            // at zero or false for the form to fill.
            await Navigation.PushPopupAsync(new MyFamilyInsertPage(familyMember, 1));
        }

        async private void FamilyMemberslist_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                if (!(e.SelectedItem is FamilyMember))
                {
                    // Clearing the selection lets the same row be tapped again; setting it to null
                    // raises ItemSelected once more, which this null check absorbs.
                    FamilyMemberslist.SelectedItem = null;
                    return;
                }
                int memberId = (e.SelectedItem as FamilyMember).FamilyMemberId;
                // Stored on the view model type so the edit popup, which receives only the id, can
                // reach the chosen member.
                MyFamilyListViewModel.LastSelectedItem = e.SelectedItem as FamilyMember;
                await Navigation.PushPopupAsync(new InformationPopups.EditFamilyMemberPopup(memberId));
                // Runs after the popup has been pushed, so the row is deselected and can open the
                // editor again on the next tap.
                FamilyMemberslist.SelectedItem = null;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        }
    }
}
