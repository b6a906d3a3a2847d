/*
 * Builds two reusable animator sets for one image view. SlideIn moves the view's x from -1000 to 0
 * over two seconds with anticipate-overshoot easing. ZoomOut shrinks scaleX and scaleY together
 * from 3 to 1 over three seconds with a bounce. Each call to SlideIn or ZoomOut restarts the
 * stored set.
 */
using Android.Animation;
using com.refractored.monodroidtoolkit;
using Android.Views.Animations;

namespace FindTheCat.Droid
{
	public class ImageViewAnimation
	{
		private AnimatorSet slideIn;
		private AnimatorSet zoomOut;

		public ImageViewAnimation (ScaleImageView imageView)
		{
			slideIn = new AnimatorSet ();
			slideIn.PlayTogether(ObjectAnimator.OfFloat(imageView, "x", -1000, 0));
			slideIn.SetInterpolator (new AnticipateOvershootInterpolator ());
			slideIn.SetDuration (2000);

			var scaleXAnim = ObjectAnimator.OfFloat (imageView, "scaleX", 3, 1);
			var scaleYAnim = ObjectAnimator.OfFloat (imageView, "scaleY", 3, 1);
			scaleXAnim.SetDuration (3000);
			scaleYAnim.SetDuration (3000);
			zoomOut = new AnimatorSet ();
			zoomOut.SetInterpolator (new BounceInterpolator ());
			zoomOut.Play (scaleXAnim).With (scaleYAnim);
		}

		public void SlideIn ()
		{
			slideIn.Start ();
		}

		public void ZoomOut ()
		{
			zoomOut.Start ();
		}
	}
}
