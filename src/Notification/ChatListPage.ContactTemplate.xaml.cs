/*
 * Builds, in code rather than XAML, the visual tree for one row of the chat list and returns it as
 * a ViewCell. Each row is an 80-unit-high vertical stack that holds a horizontal content row and a
 * thin transparent spacer below it. The content row puts a round avatar beside a details column.
 * That column has two lines: name plus online status, then last message plus its date. Per-row
 * text, images and colours come from bindings against the cell's BindingContext, while shared
 * colours and opacity come from dynamic resources that follow the app's resource dictionaries.
 */
namespace BaseXamarinApp.Views.Notification {
    using Xamarin.Forms;
    
    public partial class ChatListPage : Xamarin.Forms.ContentPage {
        
        /// <summary>
        /// Every call builds a fresh set of controls, so rows never share views. The bindings name
        /// only a path and no source, so they resolve against whatever item the list assigns as the
        /// cell's BindingContext. The cell is returned typed as object, so callers must cast it to
        /// use it as a ViewCell.
        /// </summary>
        private object LoadDataTemplate() {
            Xamarin.Forms.ViewCell cell = new Xamarin.Forms.ViewCell();

            // Zero spacing and padding let the separator sit directly under the row. The fixed 80
            // height covers both, so the row gets roughly the remaining 76 units.
            Xamarin.Forms.StackLayout cellLayout = new Xamarin.Forms.StackLayout();
            cellLayout.Padding = new Xamarin.Forms.Thickness(0.0, 0.0, 0.0, 0.0);
            cellLayout.Spacing = 0.0;
            cellLayout.HeightRequest = 80.0;
            cellLayout.BackgroundColor = Xamarin.Forms.Color.Transparent;

            Xamarin.Forms.StackLayout rowLayout = new Xamarin.Forms.StackLayout();
            rowLayout.Orientation = Xamarin.Forms.StackOrientation.Horizontal;
            rowLayout.Padding = new Xamarin.Forms.Thickness(10.0, 0.0, 5.0, 0.0);
            rowLayout.Margin = new Xamarin.Forms.Thickness(0.0);
            // The background is a binding, so each item can colour its own row. The opacity below
            // is a dynamic resource instead, so one value applies to every row built here and
            // updates live when that resource changes.
            rowLayout.SetBinding(Xamarin.Forms.VisualElement.BackgroundColorProperty, "ItemCellBakgroundColor");
            rowLayout.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
            rowLayout.Spacing = 10.0;
            rowLayout.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
            rowLayout.SetDynamicResource(Xamarin.Forms.VisualElement.OpacityProperty, "OpacityForFirstCell");

            ImageCircle.Forms.Plugin.Abstractions.CircleImage avatarImage = new ImageCircle.Forms.Plugin.Abstractions.CircleImage();
            // Each RGB component is about 222/255, which gives an opaque light grey ring around
            // the avatar.
            avatarImage.BorderColor = new Xamarin.Forms.Color(0.8705882430076599, 0.8705882430076599, 0.8705882430076599, 1.0);
            avatarImage.BorderThickness = 1f;
            avatarImage.SetBinding(Xamarin.Forms.Image.SourceProperty, "ImageSource");
            avatarImage.HorizontalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand;
            avatarImage.VerticalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand;
            // A fixed 55×55 avatar inside a row of roughly 76 units leaves about 10 units above
            // and below once centred.
            avatarImage.HeightRequest = 55.0;
            avatarImage.WidthRequest = 55.0;
            avatarImage.BackgroundColor = Xamarin.Forms.Color.Transparent;
            avatarImage.Aspect = Xamarin.Forms.Aspect.AspectFit;
            rowLayout.Children.Add(avatarImage);

            Xamarin.Forms.StackLayout detailsLayout = new Xamarin.Forms.StackLayout();
            detailsLayout.Orientation = Xamarin.Forms.StackOrientation.Vertical;
            // The 500 width is only a request. StartAndExpand lets the column take whatever width
            // is left after the avatar and the row's 10-unit spacing.
            detailsLayout.WidthRequest = 500.0;
            detailsLayout.Padding = new Xamarin.Forms.Thickness(0.0);
            detailsLayout.Spacing = 0.0;
            detailsLayout.HorizontalOptions = Xamarin.Forms.LayoutOptions.StartAndExpand;
            detailsLayout.VerticalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand;
            detailsLayout.BackgroundColor = Xamarin.Forms.Color.Transparent;

            Xamarin.Forms.StackLayout headerLayout = new Xamarin.Forms.StackLayout();
            headerLayout.Orientation = Xamarin.Forms.StackOrientation.Horizontal;
            headerLayout.Padding = new Xamarin.Forms.Thickness(0.0);
            headerLayout.Spacing = 0.0;
            headerLayout.BackgroundColor = Xamarin.Forms.Color.Transparent;
            headerLayout.WidthRequest = 500.0;
            headerLayout.Margin = new Xamarin.Forms.Thickness(0.0);

            Xamarin.Forms.Label nameLabel = new Xamarin.Forms.Label();
            nameLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "FullName");
            nameLabel.FontSize = 17.0;
            nameLabel.HorizontalOptions = Xamarin.Forms.LayoutOptions.StartAndExpand;
            nameLabel.LineBreakMode = Xamarin.Forms.LineBreakMode.TailTruncation;
            nameLabel.VerticalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand;
            // Within the 500-unit header, the name requests 300 and the status 110. A long name is
            // cut with an ellipsis at the end rather than pushing the status out of view.
            nameLabel.WidthRequest = 300.0;
            nameLabel.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start;
            nameLabel.BackgroundColor = Xamarin.Forms.Color.Transparent;
            nameLabel.FontAttributes = Xamarin.Forms.FontAttributes.Bold;
            nameLabel.SetBinding(Xamarin.Forms.Label.TextColorProperty, "CellItemTextColor");
            headerLayout.Children.Add(nameLabel);

            Xamarin.Forms.Label statusLabel = new Xamarin.Forms.Label();
            statusLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "OnlineStatus");
            statusLabel.FontSize = 12.0;
            statusLabel.FontAttributes = Xamarin.Forms.FontAttributes.Bold;
            statusLabel.WidthRequest = 110.0;
            // The status colour comes from a shared resource, not from the per-item
            // CellItemTextColor binding used by the name. The two can therefore differ on the same
            // row.
            statusLabel.SetDynamicResource(Xamarin.Forms.Label.TextColorProperty, "DataGroupItemTextColor");
            statusLabel.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End;
            statusLabel.VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center;
            statusLabel.BackgroundColor = Xamarin.Forms.Color.Transparent;
            statusLabel.HorizontalOptions = Xamarin.Forms.LayoutOptions.EndAndExpand;
            statusLabel.VerticalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand;
            statusLabel.Margin = new Xamarin.Forms.Thickness(0.0, 0.0, 5.0, 0.0);
            headerLayout.Children.Add(statusLabel);
            detailsLayout.Children.Add(headerLayout);

            Xamarin.Forms.StackLayout messageLayout = new Xamarin.Forms.StackLayout();
            messageLayout.Orientation = Xamarin.Forms.StackOrientation.Horizontal;

            Xamarin.Forms.Label lastMessageLabel = new Xamarin.Forms.Label();
            lastMessageLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "LastMessage");
            // The message and date labels both bind IsVisible to the same property, so they appear
            // or hide together. When hidden, the second line is empty and only the header is
            // centred in the column.
            lastMessageLabel.SetBinding(Xamarin.Forms.VisualElement.IsVisibleProperty, "IsLastMessageVisible");
            lastMessageLabel.FontSize = 14.0;
            lastMessageLabel.LineBreakMode = Xamarin.Forms.LineBreakMode.TailTruncation;
            lastMessageLabel.HorizontalOptions = Xamarin.Forms.LayoutOptions.StartAndExpand;
            lastMessageLabel.WidthRequest = 300.0;
            lastMessageLabel.VerticalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand;
            lastMessageLabel.BackgroundColor = Xamarin.Forms.Color.Transparent;
            lastMessageLabel.FontAttributes = Xamarin.Forms.FontAttributes.None;
            lastMessageLabel.SetDynamicResource(Xamarin.Forms.Label.TextColorProperty, "DataGroupItemTextColor");
            messageLayout.Children.Add(lastMessageLabel);

            Xamarin.Forms.Label lastMessageDateLabel = new Xamarin.Forms.Label();
            lastMessageDateLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "LastMessageDate");
            lastMessageDateLabel.SetBinding(Xamarin.Forms.VisualElement.IsVisibleProperty, "IsLastMessageVisible");
            lastMessageDateLabel.FontSize = 12.0;
            lastMessageDateLabel.FontAttributes = Xamarin.Forms.FontAttributes.Bold;
            lastMessageDateLabel.WidthRequest = 100.0;
            lastMessageDateLabel.SetDynamicResource(Xamarin.Forms.Label.TextColorProperty, "DataGroupItemTextColor");
            lastMessageDateLabel.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End;
            lastMessageDateLabel.VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center;
            lastMessageDateLabel.BackgroundColor = Xamarin.Forms.Color.Transparent;
            lastMessageDateLabel.HorizontalOptions = Xamarin.Forms.LayoutOptions.EndAndExpand;
            lastMessageDateLabel.VerticalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand;
            // This 5-unit right margin matches the status label's margin, so the date and the
            // status end at the same right edge.
            lastMessageDateLabel.Margin = new Xamarin.Forms.Thickness(0.0, 0.0, 5.0, 0.0);
            messageLayout.Children.Add(lastMessageDateLabel);
            detailsLayout.Children.Add(messageLayout);

            rowLayout.Children.Add(detailsLayout);
            cellLayout.Children.Add(rowLayout);

            // A 4-unit transparent box makes a gap between rows. It shows whatever is behind the
            // list, since the outer stack's background is also transparent.
            Xamarin.Forms.BoxView separator = new Xamarin.Forms.BoxView();
            separator.HeightRequest = 4.0;
            separator.Color = Xamarin.Forms.Color.Transparent;
            cellLayout.Children.Add(separator);

            cell.View = cellLayout;
            return cell;
        }
    }
}
