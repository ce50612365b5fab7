using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BaseXamarinApp.Views {

    public partial class PaymentPage : ContentPage {

        private sealed partial class CardCellTemplate {

            internal PaymentPage root;

            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();

                var holderNameLabel = new Label();
                holderNameLabel.SetBinding(Label.TextProperty, new Binding("HolderName"));
                holderNameLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormal");
                holderNameLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");

                var cardNumberLabel = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                cardNumberLabel.SetBinding(Label.TextProperty, new Binding("CardNumberDisplay"));
                cardNumberLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormal");
                cardNumberLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");

                var expiresLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                expiresLabel.SetBinding(Label.TextProperty, new Binding("CardExpiresDisplayName", stringFormat: "Exp: {0}"));
                expiresLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormal");
                expiresLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");

                var cardDetailsLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                cardDetailsLayout.Children.Add(cardNumberLabel);
                cardDetailsLayout.Children.Add(expiresLabel);

                var cardInfoLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0d, 2d, 0d, 3d)
                };
                cardInfoLayout.Children.Add(holderNameLabel);
                cardInfoLayout.Children.Add(cardDetailsLayout);

                var checkBtn = new Image
                {
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Source = "checkIcon.png",
                    WidthRequest = 20d,
                    HeightRequest = 20d,
                    BackgroundColor = Color.Transparent,
                    StyleId = "checkBtn"
                };
                checkBtn.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCheckIconVisible"));
                var checkTap = new TapGestureRecognizer();
                checkTap.Tapped += root.checkBtn_Clicked;
                checkBtn.GestureRecognizers.Add(checkTap);

                var addBtn = new Image
                {
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Source = "addIcon.png",
                    WidthRequest = 20d,
                    HeightRequest = 20d,
                    BackgroundColor = Color.Transparent,
                    StyleId = "addBtn"
                };
                addBtn.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAddIconVisible"));
                var addTap = new TapGestureRecognizer();
                addTap.Tapped += root.addBtn_Clicked;
                addBtn.GestureRecognizers.Add(addTap);

                var iconsLayout = new StackLayout
                {
                    Padding = new Thickness(5d, 5d, 5d, 7d),
                    Spacing = 0d,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                iconsLayout.Children.Add(checkBtn);
                iconsLayout.Children.Add(addBtn);

                var rowLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0d, 3d, 0d, 7d)
                };
                rowLayout.Children.Add(cardInfoLayout);
                rowLayout.Children.Add(iconsLayout);

                var frame = new Frame
                {
                    HasShadow = false,
                    Padding = new Thickness(9d, 2d, 5d, 0d),
                    Margin = new Thickness(0d, 0d, 0d, 0d),
                    HeightRequest = 60d,
                    Content = rowLayout
                };
                frame.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");
                frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageItemSectionColor");

                var spacer = new BoxView
                {
                    HeightRequest = 4d,
                    Color = Color.Transparent
                };

                var cellLayout = new StackLayout
                {
                    Padding = new Thickness(0d),
                    Spacing = 0d,
                    BackgroundColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };
                cellLayout.Children.Add(frame);
                cellLayout.Children.Add(spacer);

                var nameScope = new NameScope();
                NameScope.SetNameScope(cell, nameScope);
                ((INameScope)nameScope).RegisterName("checkBtn", checkBtn);
                ((INameScope)nameScope).RegisterName("addBtn", addBtn);

                cell.View = cellLayout;
                return cell;
            }
        }
    }
}
