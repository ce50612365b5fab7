using Xamarin.Forms;

namespace BaseXamarinApp
{
    /// <summary>
    /// Receives the horizontal swipes that SwipeListener detects on a view.
    /// </summary>
    public interface ISwipeCallBack
    {
        void onLeftSwipe(View view);

        void onRightSwipe(View view);
    }
}
