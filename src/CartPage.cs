/*
 * Builds a data template for header rows. Each row holds a tappable icon-font label bound to
 * GroupImage and a label bound to GroupDisplayName through a case converter. The factory runs once
 * for every cell it creates, so each cell gets its own views and recognizer, all wired to the
 * page's GroupImage_Tapped handler. Colors, opacity and font settings come from dynamic resources,
 * so replacing those resources restyles existing cells.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Common;
using BaseXamarinApp.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views
{
    public partial class CartPage : ContentPage
    {
        /// <summary>
        /// The lambda is the template's factory. Binding paths resolve against whatever object
        /// becomes the cell's binding context.
        /// </summary>
        DataTemplate LoadGroupHeaderTemplate() => new DataTemplate(() =>
        {
            Frame cellFrame = new Frame();
            StackLayout mainCategories = new StackLayout();
            mainCategories.Spacing = 0;
            mainCategories.Padding = new Thickness(0);
            // A headless layout may be omitted from the native view hierarchy, so visual settings
            // on it, such as its background, may have no effect.
            CompressedLayout.SetIsHeadless(mainCategories, true);
            mainCategories.BackgroundColor = Color.Transparent;
            // Dynamic resources are resolved by key at runtime and re-applied whenever that key's
            // value is replaced.
            cellFrame.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");
            cellFrame.HasShadow = false;
            cellFrame.Padding = new Thickness(0);
            cellFrame.Margin = new Thickness(0);
            cellFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageItemSectionHeadingColor");
            cellFrame.CornerRadius = 0;
            cellFrame.HorizontalOptions = LayoutOptions.FillAndExpand;
            cellFrame.VerticalOptions = LayoutOptions.FillAndExpand;
            StackLayout imageStack = new StackLayout();
            imageStack.Orientation = StackOrientation.Horizontal;
            imageStack.Spacing = 0;
            imageStack.Padding = new Thickness(10, 6, 5, 6);
            imageStack.HorizontalOptions = LayoutOptions.FillAndExpand;
            imageStack.VerticalOptions = LayoutOptions.FillAndExpand;
            Label gestureLbl = new Label();
            gestureLbl.Margin = new Thickness(0);
            gestureLbl.SetBinding(Label.TextProperty, new Binding("GroupImage"));
            gestureLbl.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
            gestureLbl.FontSize = 26;
            gestureLbl.HorizontalOptions = LayoutOptions.Start;
            gestureLbl.SetDynamicResource(Label.TextColorProperty, "PageItemSectionHeadingTextColor");
            gestureLbl.VerticalOptions = LayoutOptions.CenterAndExpand;
            // The handler's sender is the tapped label, and its binding context is the row's item.
            TapGestureRecognizer tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += GroupImage_Tapped;
            gestureLbl.GestureRecognizers.Add(tapGesture);
            imageStack.Children.Add(gestureLbl);
            Label lblName = new Label();
            lblName.Padding = new Thickness(10,0,0,0);
            object stringCaseConverter;
            // Page resources are checked first, then application resources. If neither defines the
            // key, the indexer throws when a cell is built, and a non-converter value makes the
            // cast below throw.
            if (!Resources.TryGetValue("stringCaseConverter", out stringCaseConverter))
                stringCaseConverter = Application.Current.Resources["stringCaseConverter"];
            lblName.SetBinding(Label.TextProperty, new Binding("GroupDisplayName", converter: (IValueConverter)stringCaseConverter, converterParameter: "TC"));
            lblName.SetDynamicResource(Label.TextColorProperty, "PageItemSectionHeadingTextColor");
            lblName.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
            lblName.HorizontalTextAlignment = TextAlignment.Start;
            lblName.HorizontalOptions = LayoutOptions.Start;
            lblName.VerticalOptions = LayoutOptions.CenterAndExpand;
            imageStack.Children.Add(lblName);
            cellFrame.Content = imageStack;
            mainCategories.Children.Add(cellFrame);
            // The cell wraps the layout so list-style views can host it.
            ViewCell viewCell = new ViewCell();
            viewCell.View = mainCategories;
            return viewCell;
        });
    }
}
