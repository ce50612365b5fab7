/*
 * Builds the profile details cell in code. The result is a ViewCell whose vertical stack holds one
 * horizontal row per profile field, and each row is followed by a separator. Each row pairs an
 * icon-font label that carries a tooltip with a label bound to a property of the cell's
 * BindingContext. Styles are looked up in the page's resources first, then in the application's
 * resources.
 */
using BaseXamarinApp.Business;
using BaseXamarinApp.Common;
using BaseXamarinApp.Model;
using Plugin.InputKit.Shared.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BaseXamarinApp.Views.MyAccount
{
    public partial class ProfilePage : ContentPage
    {
        public ProfilePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keeps the page so FindStyle can prefer its resources. LoadDataTemplate returns object,
        /// which matches the Func&lt;object&gt; that a DataTemplate constructor takes.
        /// </summary>
        private sealed class ProfileDetailsTemplate
        {
            private readonly ProfilePage page;

            /// <summary>
            /// The page may be null; FindStyle then uses only the application resources.
            /// </summary>
            internal ProfileDetailsTemplate(ProfilePage page)
            {
                this.page = page;
            }

            internal object LoadDataTemplate()
            {
                var content = new StackLayout { Padding = new Thickness(0, 5, 0, 0) };
                // A dynamic resource lets the background follow later changes to that resource
                // key.
                content.SetDynamicResource(VisualElement.BackgroundColorProperty, "pagebackgroundColor");

                var emailIcon = CreateIconLabel("Email", "\uE945");
                emailIcon.VerticalTextAlignment = TextAlignment.Center;
                AddRow(content, emailIcon, CreateValueLabel("Email", 1));

                AddRow(content, CreateIconLabel("Birth Date", "\uE919"), CreateValueLabel("DOB", 1));

                // Passing a null icon leaves Text unset, so the GenderIcon binding below supplies
                // the glyph per item instead of a fixed code.
                var genderIcon = CreateIconLabel("Gender", null);
                genderIcon.FontSize = 28;
                genderIcon.SetBinding(Label.TextProperty, "GenderIcon");
                AddRow(content, genderIcon, CreateValueLabel("Gender", 1));

                var mobileIcon = CreateIconLabel("Mobile", "\uE959");
                mobileIcon.FontSize = 28;
                AddRow(content, mobileIcon, CreateValueLabel("DisplayMobile", 0));

                AddRow(content, CreateIconLabel("Home Phone", "\uE942"), CreateValueLabel("DisplayPhone", 0));
                AddRow(content, CreateIconLabel("Business Phone", "\uE942"), CreateValueLabel("DisplayBusinessPhone", 0));
                AddRow(content, CreateIconLabel("Business Phone", "\uE942"), CreateValueLabel("DisplayFax", 0));
                AddRow(content, CreateIconLabel("Carrier", "\uE920"), CreateValueLabel("CarrierDisplayName", 0));
                AddRow(content, CreateIconLabel("Business Name", "\uE921"), CreateValueLabel("BusinessDisplayName", 0));
                AddRow(content, CreateIconLabel("Website", "\uE9CA"), CreateValueLabel("WebsiteDisplayName", 0));

                // Wrapping the stack in a ViewCell lets the result serve as a list cell.
                return new ViewCell { View = content };
            }

            /// <summary>
            /// The style is assigned first; the values set afterwards are local values, which
            /// override the style's setters.
            /// </summary>
            private Label CreateIconLabel(string tooltip, string icon)
            {
                var label = new Label { Style = FindStyle("CommonProfileIconLabelStyle") };
                Grid.SetColumn(label, 0);
                if (icon != null)
                {
                    label.Text = icon;
                }
                // The icon codes only render as intended in this resource font.
                label.SetDynamicResource(Label.FontFamilyProperty, "Fonticomoon");
                label.SetValue(TooltipEffect.PositionProperty, TooltipPosition.Right);
                label.SetValue(TooltipEffect.BackgroundColorProperty, Color.Silver);
                label.SetValue(TooltipEffect.TextColorProperty, Color.Black);
                label.SetValue(TooltipEffect.TextProperty, tooltip);
                label.SetValue(TooltipEffect.HasTooltipProperty, true);
                return label;
            }

            /// <summary>
            /// The path is resolved against the cell's BindingContext at runtime; a path with no
            /// matching property leaves the label empty rather than failing.
            /// </summary>
            private Label CreateValueLabel(string path, int column)
            {
                var label = new Label
                {
                    Style = FindStyle("CommonProfileLabelStyle"),
                    Padding = new Thickness(10, 0, 0, 0)
                };
                label.SetBinding(Label.TextProperty, path);
                Grid.SetColumn(label, column);
                return label;
            }

            /// <summary>
            /// Every row is followed by a BoxView separator, so the ten rows produce twenty
            /// children, ending with a separator.
            /// </summary>
            private void AddRow(StackLayout content, Label icon, Label value)
            {
                var row = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(10)
                };
                row.Children.Add(icon);
                row.Children.Add(value);
                content.Children.Add(row);
                content.Children.Add(new BoxView { Style = FindStyle("SeparatorStyle") });
            }

            private Style FindStyle(string key)
            {
                // The value found under the key is cast to Style, so a non-Style value throws
                // InvalidCastException.
                if (page != null && page.Resources != null && page.Resources.TryGetValue(key, out object value))
                {
                    return (Style)value;
                }
                // The ResourceDictionary indexer throws when the key is absent from the
                // application resources.
                return (Style)Application.Current.Resources[key];
            }
        }
    }
}
