/*
 * Slides a view horizontally into its current place over half a second, starting just outside one
 * side of its layout.
 */
using Android.Animation;
using Android.Content;
using Android.Views;

namespace FindTheCat.Droid
{
    /// <summary>
    /// Slides a button in from the side of its layout.
    /// </summary>
    public class ViewAnimation
    {
        private Context context;
        private ViewGroup layout;

        public ViewAnimation(Context context, ViewGroup layout)
        {
            this.context = context;
            this.layout = layout;
        }

        public void AnimateButtons(View button, bool fromRight)
        {
            // For example, a layout 400 wide gives a start of 400 from the right or -400 from the
            // left.
            float start = fromRight ? layout.Width : -layout.Width;
            var slide = ObjectAnimator.OfFloat(button, "x", start, button.X);
            slide.SetDuration(500);
            slide.Start();
        }
    }
}
