/*
 * Turns pan gestures on a view into left or right swipe callbacks. The constructor attaches a new
 * pan recognizer to the given view. Running updates store the latest offsets in two fields, and on
 * completion those offsets choose which callback fires, if any.
 */
using System;
using Xamarin.Forms;

namespace BaseXamarinApp
{
    public class SwipeListener : PanGestureRecognizer
    {
        ISwipeCallBack mISwipeCallback;

        public SwipeListener(View view, ISwipeCallBack iSwipeCallBack)
        {
            mISwipeCallback = iSwipeCallBack;

            PanGestureRecognizer panGesture = new PanGestureRecognizer();
            panGesture.PanUpdated += OnPanUpdated;
            view.GestureRecognizers.Add(panGesture);
        }

        private double translatedX;
        private double translatedY;


        private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            var view = (View)sender;

            switch (e.StatusType)
            {
                case GestureStatus.Running:

                    try
                    {
                        // TotalX and TotalY are measured from where the gesture started, so the
                        // last Running update holds the whole movement.
                        translatedX = e.TotalX;
                        translatedY = e.TotalY;
                    }
                    catch(Exception)
                    {

                    }
                    break;

                case GestureStatus.Completed:

                    // Horizontal movement must outweigh vertical: X=-80, Y=30 gives a left swipe,
                    // while X=-20, Y=50 fires nothing.
                    if (translatedX < 0 && Math.Abs(translatedX) > Math.Abs(translatedY))
                        mISwipeCallback.onLeftSwipe(view);
                    else if (translatedX > 0 && translatedX > Math.Abs(translatedY))
                        mISwipeCallback.onRightSwipe(view);
                    break;
            }
        }
    }
}
