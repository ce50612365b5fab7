using Xamarin.Forms;

namespace BaseXamarinApp.CustomControls
{
    /// <summary>
    /// A Frame drawn as a card, with a border of BorderColor and BorderThickness.
    /// </summary>
    public class CardView : Frame
    {
        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(double), typeof(CardView), 0d);

        public double BorderThickness
        {
            get { return (double)GetValue(BorderThicknessProperty); }
            set { SetValue(BorderThicknessProperty, value); }
        }
    }
}
