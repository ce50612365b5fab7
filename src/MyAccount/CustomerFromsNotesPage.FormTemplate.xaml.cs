/*
 * Builds, in code, one list cell that shows a member name, a labelled note and a date, with a
 * tappable icon glyph in the bottom-right corner. LoadDataTemplate creates every view first, gives
 * the cell a name scope, then configures the views and nests them from the innermost labels
 * outward until the root stack becomes the cell's View. Colours and texts come from bindings
 * resolved against the cell's BindingContext. Opacity, corner radius and the icon font come from
 * dynamic resources. Taps on the icon go to a handler on the owning page held in root.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace BaseXamarinApp.Views.MyAccount {
	public partial class CustomerFromsNotesPage : ContentPage {
		private sealed partial class FormNoteCellTemplate {
			internal object[] parentValues;
			/// <summary>
			/// The owning page whose tap handler is attached to each cell's icon; it must be set
			/// before LoadDataTemplate runs, because wiring the handler dereferences it.
			/// </summary>
			internal CustomerFromsNotesPage root;

			/// <summary>
			/// Returns a new ViewCell on each call, so every row gets its own view tree, name scope
			/// and gesture recognizer rather than sharing instances.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var cell = new ViewCell();
				var itemLayout = new StackLayout();
				var border = new Frame();
				var content = new StackLayout();
				var details = new StackLayout();
				var memberLayout = new StackLayout();
				var memberTitle = new Label();
				var memberText = new Label();
				var noteLayout = new StackLayout();
				var noteTitle = new Label();
				var noteText = new Label();
				var footer = new StackLayout();
				var dateLayout = new StackLayout();
				var dateTitle = new Label();
				var dateText = new Label();
				var iconLayout = new StackLayout();
				var homeIcon = new Label();
				var iconTapRecognizer = new TapGestureRecognizer();

				// Each cell gets its own name scope, so the name "homeIcon" is registered once per
				// cell and does not collide across the rows of the list.
				var nameScope = new Xamarin.Forms.Internals.NameScope();
				Xamarin.Forms.Internals.NameScope.SetNameScope(cell, nameScope);
				((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("homeIcon", homeIcon);
				// Keeps any StyleId already present and otherwise uses the registered name, so the
				// view carries the same identifier under both.
				if (homeIcon.StyleId == null) homeIcon.StyleId = "homeIcon";

				itemLayout.Padding = new Thickness(2, 2, 2, 5);
				itemLayout.Spacing = 4d;
				itemLayout.BackgroundColor = Color.Transparent;

				border.HasShadow = false;
				border.Padding = new Thickness(5, 3, 3, 3);
				// Both the OutlineColor and BorderColor properties are bound to the same item
				// value, so the border colour follows the item whichever of the two the platform
				// renderer reads.
				border.SetBinding(Frame.OutlineColorProperty, new Binding("CellItemBorderColor"));
				border.SetBinding(Frame.BorderColorProperty, new Binding("CellItemBorderColor"));
				border.Margin = new Thickness(0, 0, 0, 0);
				// Unlike a fixed value, a dynamic resource is re-read whenever its resource
				// dictionary entry changes, so opacity and corner radius follow resource changes
				// without rebuilding the cells.
				border.SetDynamicResource(VisualElement.OpacityProperty, "OpacityForFirstCell");
				border.SetBinding(VisualElement.BackgroundColorProperty, new Binding("CellBakgroundColor"));
				border.SetDynamicResource(Frame.CornerRadiusProperty, "ListItemFrameCornorRadious");
				border.HorizontalOptions = LayoutOptions.FillAndExpand;
				border.VerticalOptions = LayoutOptions.FillAndExpand;

				content.Orientation = StackOrientation.Horizontal;
				content.SetBinding(VisualElement.BackgroundColorProperty, new Binding("CellBakgroundColor"));
				content.HorizontalOptions = LayoutOptions.FillAndExpand;
				content.VerticalOptions = LayoutOptions.FillAndExpand;
				content.Padding = new Thickness(5, 3, 3, 5);

				details.Orientation = StackOrientation.Vertical;
				// A fixed width request for the text column; StartAndExpand still lets the column
				// take any spare horizontal space.
				details.WidthRequest = 350d;
				details.HorizontalOptions = LayoutOptions.StartAndExpand;
				details.VerticalOptions = LayoutOptions.CenterAndExpand;
				details.Padding = new Thickness(0);
				details.Spacing = 5d;

				memberLayout.Orientation = StackOrientation.Vertical;
				memberLayout.Padding = new Thickness(0);
				memberLayout.Spacing = 0d;
				memberLayout.HorizontalOptions = LayoutOptions.StartAndExpand;
				memberLayout.VerticalOptions = LayoutOptions.FillAndExpand;

				memberTitle.Text = "Member: ";
				memberTitle.SetBinding(Label.TextColorProperty, new Binding("CellItemTextColor"));
				memberTitle.FontAttributes = FontAttributes.Bold;
				memberTitle.FontSize = 18d;
				memberTitle.VerticalOptions = LayoutOptions.CenterAndExpand;
				memberTitle.HorizontalOptions = LayoutOptions.StartAndExpand;
				memberLayout.Children.Add(memberTitle);

				memberText.SetBinding(Label.TextProperty, new Binding("Familymember"));
				memberText.SetBinding(Label.TextColorProperty, new Binding("CellItemTextColor"));
				memberText.FontSize = 16d;
				memberText.VerticalOptions = LayoutOptions.CenterAndExpand;
				memberText.HorizontalOptions = LayoutOptions.StartAndExpand;
				memberLayout.Children.Add(memberText);
				details.Children.Add(memberLayout);

				noteLayout.Orientation = StackOrientation.Vertical;
				noteLayout.Padding = new Thickness(0);
				noteLayout.Spacing = 0d;
				noteLayout.HorizontalOptions = LayoutOptions.StartAndExpand;
				noteLayout.VerticalOptions = LayoutOptions.FillAndExpand;

				// The format appends a colon to the item's label, so "Phone" is shown as "Phone:";
				// the member and date titles use fixed text instead.
				noteTitle.SetBinding(Label.TextProperty, new Binding("DisplayLabel", stringFormat: "{0}:"));
				noteTitle.SetBinding(Label.TextColorProperty, new Binding("CellItemTextColor"));
				noteTitle.FontAttributes = FontAttributes.Bold;
				noteTitle.FontSize = 18d;
				noteTitle.VerticalOptions = LayoutOptions.StartAndExpand;
				noteTitle.HorizontalOptions = LayoutOptions.StartAndExpand;
				noteTitle.MinimumWidthRequest = 100d;
				noteLayout.Children.Add(noteTitle);

				noteText.SetBinding(Label.TextProperty, new Binding("NoteName"));
				noteText.SetBinding(Label.TextColorProperty, new Binding("CellItemTextColor"));
				noteText.FontSize = 16d;
				noteText.VerticalOptions = LayoutOptions.CenterAndExpand;
				noteText.HorizontalOptions = LayoutOptions.StartAndExpand;
				noteLayout.Children.Add(noteText);
				details.Children.Add(noteLayout);

				footer.Orientation = StackOrientation.Horizontal;
				// The negative right margin lets the date and icon row extend 30 units past the
				// right edge of details, which pushes the icon further into the corner.
				footer.Margin = new Thickness(0, 0, -30, 0);

				dateLayout.Orientation = StackOrientation.Vertical;
				dateLayout.Padding = new Thickness(0);
				dateLayout.Spacing = 0d;
				dateLayout.HorizontalOptions = LayoutOptions.StartAndExpand;
				dateLayout.VerticalOptions = LayoutOptions.FillAndExpand;

				dateTitle.Text = "Date: ";
				dateTitle.SetBinding(Label.TextColorProperty, new Binding("CellItemTextColor"));
				dateTitle.FontSize = 18d;
				dateTitle.FontAttributes = FontAttributes.Bold;
				dateTitle.VerticalOptions = LayoutOptions.CenterAndExpand;
				dateTitle.HorizontalOptions = LayoutOptions.StartAndExpand;
				dateLayout.Children.Add(dateTitle);

				dateText.SetBinding(Label.TextProperty, new Binding("Date"));
				dateText.SetBinding(Label.TextColorProperty, new Binding("CellItemTextColor"));
				dateText.FontSize = 16d;
				dateText.VerticalOptions = LayoutOptions.CenterAndExpand;
				dateText.HorizontalOptions = LayoutOptions.StartAndExpand;
				dateLayout.Children.Add(dateText);
				footer.Children.Add(dateLayout);

				iconLayout.Orientation = StackOrientation.Horizontal;
				iconLayout.HorizontalOptions = LayoutOptions.EndAndExpand;
				iconLayout.VerticalOptions = LayoutOptions.EndAndExpand;
				iconLayout.Padding = new Thickness(0, 0, 0, 0);

				homeIcon.HorizontalOptions = LayoutOptions.EndAndExpand;
				homeIcon.VerticalOptions = LayoutOptions.StartAndExpand;
				homeIcon.Padding = new Thickness(0, 0, 0, 0);
				// The glyph renders as intended only with the font that the Fonticomoon resource
				// supplies below.
				homeIcon.Text = "\ue91e";
				homeIcon.TextColor = new Color(0.23137255012989044, 0.5921568870544434, 0.8235294222831726, 1);
				homeIcon.FontSize = 30d;
				homeIcon.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
				// Creating the delegate reads root, so a null root throws here. Every cell
				// subscribes the same page handler, which receives the tapped label as its sender.
				iconTapRecognizer.Tapped += root.TapGestureRecognizerViewForm_Tapped;
				homeIcon.GestureRecognizers.Add(iconTapRecognizer);
				iconLayout.Children.Add(homeIcon);
				footer.Children.Add(iconLayout);
				details.Children.Add(footer);

				content.Children.Add(details);
				border.Content = content;
				itemLayout.Children.Add(border);
				// The outer stack has a transparent background and a larger bottom padding, so it
				// wraps the framed content with a gap between rows.
				cell.View = itemLayout;
				return cell;
			}
		}
	}
}
