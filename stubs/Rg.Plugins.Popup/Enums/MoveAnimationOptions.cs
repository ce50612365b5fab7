// Stand-in for the Rg.Plugins.Popup package, which NuGet does not serve here: the direction a
// popup moves in or out; the app's XAML only uses Center.
namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center
    }
}
