// Stand-in for the Xamarin.Forms.InputKit package, which NuGet does not serve here: a radio button
// with no text. A tap (its TapGestureRecognizer, or Click() from a host) checks it and raises
// Clicked.
using System;
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    public class RadioButton : ContentView
    {
        public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(RadioButton), false, BindingMode.TwoWay);

        public static readonly BindableProperty CircleColorProperty =
            BindableProperty.Create(nameof(CircleColor), typeof(Color), typeof(RadioButton), Color.Default);

        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(RadioButton), Color.Default);

        public RadioButton()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) => Click();
            GestureRecognizers.Add(tap);
        }

        public event EventHandler Clicked;

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public Color CircleColor
        {
            get => (Color)GetValue(CircleColorProperty);
            set => SetValue(CircleColorProperty, value);
        }

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        // What a tap does: a radio button is only ever checked by a tap, never unchecked.
        public void Click()
        {
            IsChecked = true;
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
