/*
 * Builds, in code, the list item template for the page's address entries, so each row is made
 * without XAML. Each cell binds to its item's IsSelected, Type, CustomerName, Address and
 * AddressId. Two events are wired: a click on the radio button goes to RadioButton_Clicked, and a
 * tap on the edit glyph goes to EditAddress_Clicked. FindStaticResource supplies the name
 * converter, looking in the page's resources before the application's. Colours and sizes use
 * dynamic resources, so changing those resource values restyles cells that already exist.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using InputRadioButton = Plugin.InputKit.Shared.Controls.RadioButton;

namespace BaseXamarinApp.Views.Product
{
    public partial class ProductAdressDetailsPage : ContentPage
    {
	    /// <summary>
	    /// InitializeComponent must run first, because it loads the page's XAML and fills the page
	    /// Resources that FindStaticResource reads.
	    /// </summary>
	    public ProductAdressDetailsPage ()
		{
			InitializeComponent ();
		}

        /// <summary>
        /// Looks up the key in the page's own dictionary first. If the page has no Resources, or
        /// the key is not there, it falls back to indexing Application.Current.Resources.
        /// </summary>
        private object FindStaticResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }

        private DataTemplate CreateAddressItemTemplate()
        {
            // The factory runs once for every cell the list creates. Each cell therefore gets its
            // own controls and its own handler subscriptions, with bindings resolved against that
            // cell's item.
            return new DataTemplate(() =>
            {
                var cell = new ViewCell();

                var container = new StackLayout
                {
                    Padding = new Thickness(0),
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.Transparent
                };
                // Marks the container as headless so it can be collapsed out of the native view
                // tree, since it only stacks the frame and the spacer.
                CompressedLayout.SetIsHeadless(container, true);

                var frame = new Frame
                {
                    HasShadow = false,
                    Padding = new Thickness(10),
                    Margin = new Thickness(0, 0, 0, 0),
                    CornerRadius = 0f,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // Dynamic resources keep these properties linked to their keys. A later change to
                // OpacityForFirstCell or PageItemSectionColor restyles the frame without
                // rebuilding it.
                frame.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");
                frame.SetDynamicResource(Frame.OutlineColorProperty, "PageItemSectionColor");
                // Both the older OutlineColor and BorderColor are set, so the border colour holds
                // whichever one the renderer reads.
                frame.SetDynamicResource(Frame.BorderColorProperty, "PageItemSectionColor");
                frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageItemSectionColor");

                var row = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(0, 0, 5, 0),
                    Spacing = 0,
                    Margin = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                row.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageItemSectionColor");

                var radioContainer = new StackLayout
                {
                    Padding = new Thickness(5, 5, 10, 5),
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };

                var radioButton = new InputRadioButton
                {
                    HorizontalOptions = LayoutOptions.Center
                };
                radioButton.SetBinding(InputRadioButton.IsCheckedProperty, "IsSelected");
                // The check state comes from IsSelected through the binding above. Clicks are also
                // routed to a page handler.
                radioButton.Clicked += RadioButton_Clicked;
                radioButton.SetDynamicResource(InputRadioButton.CircleColorProperty, "PageItemSectionTextColor");
                radioButton.SetDynamicResource(InputRadioButton.ColorProperty, "PageItemSectionTextColor");
                radioContainer.Children.Add(radioButton);
                row.Children.Add(radioContainer);

                var details = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0
                };

                var typeLabel = new Label
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                typeLabel.SetBinding(Label.TextProperty, "Type");
                typeLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");
                details.Children.Add(typeLabel);

                // A fixed width of 280 with tail truncation cuts long customer names with an
                // ellipsis instead of wrapping them.
                var customerNameLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    WidthRequest = 280
                };
                // The converter is cast to IValueConverter each time a cell is built. A resource
                // of another type throws InvalidCastException here. "TC" is passed unchanged as
                // the converter parameter.
                customerNameLabel.SetBinding(Label.TextProperty, new Binding("CustomerName",
                    converter: (IValueConverter)FindStaticResource("stringCaseConverter"),
                    converterParameter: "TC"));
                customerNameLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
                customerNameLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");
                details.Children.Add(customerNameLabel);

                var addressLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                addressLabel.SetBinding(Label.TextProperty, "Address");
                addressLabel.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormalSmall");
                addressLabel.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");
                details.Children.Add(addressLabel);

                row.Children.Add(details);

                var editAddress = new Label
                {
                    StyleId = "EditAddress",
                    Text = "\uE908",
                    FontSize = 20,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    WidthRequest = 30,
                    HeightRequest = 30
                };
                editAddress.SetDynamicResource(Label.TextColorProperty, "PageItemSectionTextColor");
                // The edit glyph shows only on the selected item.
                editAddress.SetBinding(VisualElement.IsVisibleProperty, "IsSelected");
                editAddress.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
                // These three bindings place the item's Type, Address and AddressId on the label's
                // own properties. Code that receives just this label as the event sender can then
                // read them.
                editAddress.SetBinding(Element.AutomationIdProperty, "Type");
                editAddress.SetBinding(Element.ClassIdProperty, "Address");
                editAddress.SetBinding(VisualElement.TabIndexProperty, "AddressId");

                // A Label has no click event, so a tap recognizer provides one.
                var editTap = new TapGestureRecognizer();
                editTap.Tapped += EditAddress_Clicked;
                editAddress.GestureRecognizers.Add(editTap);
                row.Children.Add(editAddress);

                frame.Content = row;
                container.Children.Add(frame);

                // A transparent five-unit box leaves a gap below each frame, separating the cells.
                var separator = new BoxView
                {
                    HeightRequest = 5,
                    Color = Color.Transparent
                };
                container.Children.Add(separator);

                // Each cell gets its own name scope, so the same name "EditAddress" can be
                // registered in every cell without a clash. FindByName on a cell then returns that
                // cell's edit label.
                var nameScope = new NameScope();
                NameScope.SetNameScope(cell, nameScope);
                ((INameScope)nameScope).RegisterName("EditAddress", editAddress);

                cell.View = container;
                return cell;
            });
        }
    }
}
