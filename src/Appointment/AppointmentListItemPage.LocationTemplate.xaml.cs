/*
 * Builds, in code, the row template for a list of appointments and exposes it through
 * AppointmentItemTemplate. Each row is a ViewCell of height 50 that wraps a frame holding a
 * horizontal stack: a fixed-width icon column, a title bound to the item's Name, and a trailing
 * icon. Colours, fonts, font size and corner radius come from dynamic resource keys, so rows
 * follow later changes to those resources. The constructor assigns the template before making the
 * page its own binding context.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.Appointment
{
    public partial class AppointmentListItemPage : ContentPage
    {
        public DataTemplate AppointmentItemTemplate { get; set; }

        public AppointmentListItemPage()
        {
            InitializeComponent();
            // The factory runs once for each cell the list creates, so every row gets its own view
            // tree, and the Name binding resolves against that row's item.
            AppointmentItemTemplate = new DataTemplate(() =>
            {
                Frame rowFrame = new Frame
                {
                    Padding = new Thickness(0)
                };
                // Outline and border colour take the same key, so both follow one theme colour.
                rowFrame.SetDynamicResource(Frame.OutlineColorProperty, "PageThemePrimaryButtonFrameColor");
                rowFrame.SetDynamicResource(Frame.BorderColorProperty, "PageThemePrimaryButtonFrameColor");
                rowFrame.SetDynamicResource(Frame.BackgroundColorProperty, "PageThemePrimaryButonColor");
                rowFrame.Padding = new Thickness(0);
                // The 4-unit bottom margin separates rows and comes out of the cell's 50-unit
                // height.
                rowFrame.Margin = new Thickness(0, 0, 0, 4);
                rowFrame.SetDynamicResource(Frame.CornerRadiusProperty, "ListItemFrameCornorRadious");
                rowFrame.HorizontalOptions = LayoutOptions.FillAndExpand;
                rowFrame.VerticalOptions = LayoutOptions.FillAndExpand;
                rowFrame.HasShadow = false;

                StackLayout verticalstack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(0),
                    Spacing = 0,
                };
                // This takes the frame's background key so the inner stack does not show a
                // different colour inside the frame edge.
                verticalstack.SetDynamicResource(StackLayout.BackgroundColorProperty, "PageThemePrimaryButonColor");
                verticalstack.Margin = new Thickness(0);
                verticalstack.HorizontalOptions = LayoutOptions.FillAndExpand;
                verticalstack.VerticalOptions = LayoutOptions.FillAndExpand;


                // Vertical centring keeps the icon in the middle of the row whatever the title's
                // height.
                StackLayout locationIconstack = new StackLayout
                {
                    Padding = new Thickness(0),
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    BackgroundColor = Color.Transparent
                };

                //Location Icon
                Label locationIcon = new Label();
                locationIcon.StyleId = "locationIcon";
                locationIcon.Text = "\xE94B";
                locationIcon.FontSize = 24;
                locationIcon.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
                locationIcon.SetDynamicResource(Label.TextColorProperty, "PageThemePrimaryButonTextColor");
                // A fixed 30-unit width gives every row an icon column of the same size, so titles
                // start at the same x position.
                locationIcon.WidthRequest = 30;
                locationIcon.HorizontalOptions = LayoutOptions.StartAndExpand;
                locationIcon.HorizontalTextAlignment = TextAlignment.Start;
                locationIcon.VerticalTextAlignment = TextAlignment.Center;
                locationIcon.Margin = new Thickness(2, 2, 0, 2);
                locationIcon.Padding = new Thickness(5, 0, 0, 0);


                // StartAndExpand gives this stack the spare horizontal space, which pushes the
                // trailing icon to the row's end.
                StackLayout locationStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    WidthRequest = 300,
                    Padding = new Thickness(10, 0, 0, 0),
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    BackgroundColor = Color.Transparent
                };

                Label appointmentTitle = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontAttributes = FontAttributes.None,
                };
                appointmentTitle.SetDynamicResource(Label.FontSizeProperty, "TextSizeNormal");
                appointmentTitle.SetDynamicResource(Label.TextColorProperty, "PageThemePrimaryButonTextColor");
                // If an item has no Name property, the binding fails and the title stays empty.
                appointmentTitle.SetBinding(Label.TextProperty, new Binding("Name"));

                locationStack.Children.Add(appointmentTitle);

                Label icon = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.End,
                    Text = "\xE90A",
                };
                // Font family and colour are set on the label itself after the style, and locally
                // set values outrank style setters.
                icon.SetDynamicResource(View.StyleProperty, "FaIcons");
                icon.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
                icon.SetDynamicResource(Label.TextColorProperty, "PageThemePrimaryButonTextColor");
                icon.Margin = new Thickness(5);

                // The order in which children are added gives the left-to-right layout: icon
                // column, title, then trailing icon.
                locationIconstack.Children.Add(locationIcon);
                verticalstack.Children.Add(locationIconstack);
                verticalstack.Children.Add(locationStack);
                verticalstack.Children.Add(icon);
                rowFrame.Content = verticalstack;

                StackLayout outerStack = new StackLayout
                {
                    Padding = new Thickness(0),
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                outerStack.Children.Add(rowFrame);


                // The 50-unit height applies where the list uses each cell's own height.
                ViewCell view = new ViewCell()
                {
                    View = outerStack,
                    Height = 50
                };
                return view;
            });
            // The template property raises no change notification, so it has to be assigned before
            // this line for bindings that resolve against the page to see it.
            this.BindingContext = this;
        }
    }
}
