/*
 * Builds the package item page at runtime by loading its XAML, assigning each named element to the
 * member of the same name, and then giving the included-items list a row template built in code.
 * The steps depend on their order: names resolve only after the XAML is loaded, and the template
 * can only be assigned once the list member has been found.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Package
{
    public partial class PackageItemPage : ContentPage
    {
        /// <summary>
        /// Loads the markup, binds the named elements to members and sets the included-items row
        /// template, in that order.
        /// </summary>
        private void __InitComponentRuntime()
        {
            #region Resource dictionary initializing
            // Every FindByName call below depends on this load, because the names in the markup
            // are not registered until it runs.
            Extensions.LoadFromXaml(this, typeof(PackageItemPage));
            #endregion

            #region Element initializing
            // Each type argument must match the element's real type in the markup, since the
            // lookup casts the found object to that type.
            packageItemContentPage = this.FindByName<ContentPage>("packageItemContentPage");
            bgImage = this.FindByName<Image>("bgImage");
            image = this.FindByName<Image>("image");
            packageName = this.FindByName<Label>("packageName");
            details = this.FindByName<Label>("details");
            lblmore = this.FindByName<Label>("lblmore");
            itemListLayout = this.FindByName<StackLayout>("itemListLayout");
            Benifits = this.FindByName<Label>("Benifits");
            PackageIncludedItemList = this.FindByName<ListView>("PackageIncludedItemList");
            price = this.FindByName<Label>("price");
            expiration = this.FindByName<Label>("expiration");
            listLocationLayout = this.FindByName<StackLayout>("listLocationLayout");
            noRecordsMessage = this.FindByName<Label>("noRecordsMessage");
            PackageLocationList = this.FindByName<ListView>("PackageLocationList");
            locationSelectionMsg = this.FindByName<Label>("locationSelectionMsg");
            PackageItemLoader = this.FindByName<ActivityIndicator>("PackageItemLoader");
            slNext = this.FindByName<StackLayout>("slNext");
            Buttonframe = this.FindByName<Frame>("Buttonframe");
            #endregion

            #region PackageIncludedItemList.ItemTemplate
            // Assigning the template requires the list member to be set already, so this has to
            // follow the lookups above. The factory runs once for each cell the list creates.
            PackageIncludedItemList.ItemTemplate = new DataTemplate(() =>
            {
                // The three star columns split the width left after padding and column spacing
                // into equal thirds, and the single 40-unit row gives every cell the same height.
                var grid = new Grid
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(11, 5, 10, 5),
                    RowSpacing = 0,
                    ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                        },
                    RowDefinitions =
                        {
                            new RowDefinition { Height = new GridLength(40) }
                        }
                };
                // A dynamic resource follows later changes to the "PageItemSectionColor" entry, so
                // rows pick up a color swapped at runtime.
                grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageItemSectionColor");

                // Tail truncation cuts long names with an ellipsis instead of wrapping them, which
                // keeps the text inside the fixed 40-unit row.
                var nameLabel = new Label
                {
                    Margin = new Thickness(0),
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    WidthRequest = 60
                };
                Grid.SetColumn(nameLabel, 0);
                // Binding paths resolve against each row's item from the list's items source, so
                // the items need Name, ItemType and Quantity properties.
                nameLabel.SetBinding(Label.TextProperty, "Name");
                nameLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");
                grid.Children.Add(nameLabel);

                var itemTypeLabel = new Label
                {
                    Margin = new Thickness(0),
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetColumn(itemTypeLabel, 1);
                itemTypeLabel.SetBinding(Label.TextProperty, "ItemType");
                itemTypeLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");
                grid.Children.Add(itemTypeLabel);

                var quantityLabel = new Label
                {
                    Margin = new Thickness(0),
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetColumn(quantityLabel, 2);
                quantityLabel.SetBinding(Label.TextProperty, "Quantity");
                quantityLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");
                grid.Children.Add(quantityLabel);

                // Disabling the cell stops rows from reacting to taps, so the list only displays
                // the included items.
                return new ViewCell
                {
                    IsEnabled = false,
                    View = grid
                };
            });
            #endregion
        }

    }
}
