/*
 * Registers five attached properties on TooltipEffect, with static methods that read four of them
 * and write HasTooltip on any BindableObject. A view that never sets a property reads its
 * registered default.
 */
using Xamarin.Forms;

namespace BaseXamarinApp.Common
{
    /// <summary>
    /// Attached properties describing a view's tooltip. They only hold the settings: showing the
    /// tooltip is left to the platform. Pages turn HasTooltip off and on again to show it anew.
    /// </summary>
    public static class TooltipEffect
    {
        /// <summary>
        /// Starts false on every view.
        /// </summary>
        public static readonly BindableProperty HasTooltipProperty =
            BindableProperty.CreateAttached("HasTooltip", typeof(bool), typeof(TooltipEffect), false);

        /// <summary>
        /// Defaults to null, not to an empty string.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.CreateAttached("Text", typeof(string), typeof(TooltipEffect), null);

        public static readonly BindableProperty PositionProperty =
            BindableProperty.CreateAttached("Position", typeof(TooltipPosition), typeof(TooltipEffect), TooltipPosition.Top);

        /// <summary>
        /// Color.Default asks the platform to keep its own colour rather than choosing one.
        /// </summary>
        public static readonly BindableProperty BackgroundColorProperty =
            BindableProperty.CreateAttached("BackgroundColor", typeof(Color), typeof(TooltipEffect), Color.Default);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.CreateAttached("TextColor", typeof(Color), typeof(TooltipEffect), Color.Default);

        public static bool GetHasTooltip(BindableObject view)
        {
            // The cast unboxes the stored value; a null view throws NullReferenceException before
            // any lookup.
            return (bool)view.GetValue(HasTooltipProperty);
        }

        public static void SetHasTooltip(BindableObject view, bool value)
        {
            view.SetValue(HasTooltipProperty, value);
        }

        public static TooltipPosition GetPosition(BindableObject view)
        {
            return (TooltipPosition)view.GetValue(PositionProperty);
        }

        public static Color GetBackgroundColor(BindableObject view)
        {
            return (Color)view.GetValue(BackgroundColorProperty);
        }

        public static Color GetTextColor(BindableObject view)
        {
            return (Color)view.GetValue(TextColorProperty);
        }
    }
}
