/*
 * Builds the list row for one person in code. The row is a transparent outer stack that holds a
 * flat, square-cornered frame, and the frame holds a horizontal row with a hidden id label, a name
 * label and a tappable icon. Each call builds a new set of controls, so every cell gets its own
 * element tree. Bindings resolve against the row's item, and dynamic resources follow the app's
 * resource dictionaries. Tapping the icon goes to the owning page's deletePerson_Tapped handler.
 */
using Xamarin.Forms;

using BaseXamarinApp.Model;
using BaseXamarinApp.Common;
using Rg.Plugins.Popup.Services;
using System.Linq.Expressions;

namespace BaseXamarinApp.Views.FamilyMember {
    public partial class MySelfandSomeoneElse : Xamarin.Forms.ContentPage {
        
        private sealed partial class PersonCellTemplate {
            
            /// <summary>
            /// Owning page whose handler the icon's tap is wired to; it must be assigned before
            /// LoadDataTemplate runs, or the event subscription dereferences null.
            /// </summary>
            internal MySelfandSomeoneElse root;
            
            /// <summary>
            /// Builds the list cell that shows a person with a delete icon.
            /// </summary>
            internal object LoadDataTemplate() {
                // Controls are all created first and configured afterwards, then nested from the
                // inside out at the end, so nothing is attached before its properties are set.
                Xamarin.Forms.ViewCell viewCell = new Xamarin.Forms.ViewCell();
                Xamarin.Forms.StackLayout stackLayout1 = new Xamarin.Forms.StackLayout();
                Xamarin.Forms.Frame frame = new Xamarin.Forms.Frame();
                Xamarin.Forms.StackLayout stackLayout = new Xamarin.Forms.StackLayout();
                Xamarin.Forms.Label label = new Xamarin.Forms.Label();
                Xamarin.Forms.Label label1 = new Xamarin.Forms.Label();
                Xamarin.Forms.Label label2 = new Xamarin.Forms.Label();
                Xamarin.Forms.TapGestureRecognizer tapGestureRecognizer = new Xamarin.Forms.TapGestureRecognizer();

                stackLayout1.Padding = new Xamarin.Forms.Thickness(0, 0, 0, 0);
                stackLayout1.Spacing = 0;
                stackLayout1.BackgroundColor = Xamarin.Forms.Color.Transparent;

                frame.HasShadow = false;
                frame.Padding = new Xamarin.Forms.Thickness(0);
                frame.CornerRadius = 0f;
                // Dynamic resources, unlike plain values, update the cell whenever the named
                // resource is replaced at runtime.
                frame.SetDynamicResource(Xamarin.Forms.VisualElement.OpacityProperty, "OpacityForFirstCell");
                frame.Margin = new Xamarin.Forms.Thickness(0, 0, 0, 0);
                // Bound to the row's item, so each person can supply its own frame color; if the
                // item lacks the property, the binding leaves the default.
                frame.SetBinding(Xamarin.Forms.VisualElement.BackgroundColorProperty, "CellBakgroundColor");
                frame.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
                frame.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;

                stackLayout.Padding = new Xamarin.Forms.Thickness(6, 0, 5, 5);
                stackLayout.HeightRequest = 30;
                // Fills the row inside the frame, which has zero padding, so this color is what
                // mostly shows behind the labels.
                stackLayout.SetDynamicResource(Xamarin.Forms.VisualElement.BackgroundColorProperty, "GridRowAlternateColor");
                stackLayout.Orientation = Xamarin.Forms.StackOrientation.Horizontal;

                // The id is bound but kept invisible, so it travels with the row without being
                // shown.
                label.SetBinding(Xamarin.Forms.Label.TextProperty, "id");
                label.HeightRequest = 30;
                label.SetDynamicResource(Xamarin.Forms.Label.TextColorProperty, "DataGroupItemAlternateTextColor");
                label.FontSize = 15;
                label.FontAttributes = Xamarin.Forms.FontAttributes.Bold;
                label.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start;
                label.HorizontalOptions = Xamarin.Forms.LayoutOptions.StartAndExpand;
                label.VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center;
                label.Padding = new Xamarin.Forms.Thickness(5, 4, 0, 0);
                label.IsVisible = false;
                stackLayout.Children.Add(label);

                // The visible name takes the remaining width through StartAndExpand, which pushes
                // the icon to the right end.
                label1.SetBinding(Xamarin.Forms.Label.TextProperty, "guestfullName");
                label1.HeightRequest = 30;
                label1.SetDynamicResource(Xamarin.Forms.Label.TextColorProperty, "DataGroupItemAlternateTextColor");
                label1.FontSize = 15;
                label1.FontAttributes = Xamarin.Forms.FontAttributes.Bold;
                label1.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start;
                label1.HorizontalOptions = Xamarin.Forms.LayoutOptions.StartAndExpand;
                label1.VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center;
                label1.Padding = new Xamarin.Forms.Thickness(5, 4, 0, 0);
                stackLayout.Children.Add(label1);

                // Icon glyph drawn from the font set by the resource below, in a fixed color
                // rather than a themed one.
                label2.Text = "\uE9AC";
                label2.TextColor = new Xamarin.Forms.Color(0.8666666746139526, 0.3529411852359772, 0.26274511218070984, 1);
                label2.FontSize = 22;
                label2.SetDynamicResource(Xamarin.Forms.Label.FontFamilyProperty, "Fonticomoon");
                label2.Padding = new Xamarin.Forms.Thickness(0, 0, 5, 0);
                label2.HorizontalOptions = Xamarin.Forms.LayoutOptions.EndAndExpand;
                label2.VerticalOptions = Xamarin.Forms.LayoutOptions.EndAndExpand;
                // The tap's sender is this icon label, whose binding context is inherited from the
                // cell, so the page handler receives the row's item through it.
                tapGestureRecognizer.Tapped += root.deletePerson_Tapped;
                tapGestureRecognizer.NumberOfTapsRequired = 1;
                label2.GestureRecognizers.Add(tapGestureRecognizer);
                stackLayout.Children.Add(label2);

                // Nesting order: inner row into frame, frame into outer stack, outer stack as the
                // cell's view.
                frame.Content = stackLayout;
                stackLayout1.Children.Add(frame);
                viewCell.View = stackLayout1;
                return viewCell;
            }
        }
    }
}
