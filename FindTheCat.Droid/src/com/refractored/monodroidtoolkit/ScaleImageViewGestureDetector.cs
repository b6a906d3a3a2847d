using Android.Views;
using FindTheCat.Core.ViewModels;

namespace com.refractored.monodroidtoolkit
{
	/// <summary>
	/// This class detects the Android view gestures and checks for double taps on the image
	/// to enable double tap zooming.
	/// </summary>
	public class ScaleImageViewGestureDetector : GestureDetector.SimpleOnGestureListener
	{
		// Our image view.
		private readonly ScaleImageView m_ScaleImageView;
		private GameViewModel viewModel;

		/// <summary>
		/// Constructor for our ScaleImageViewGestureDetector, simply captures the passed in ScaleImageView.
		/// </summary>
		/// <param name="imageView">The ScaleImageView that this gesture detector will be attached to.</param>
		public ScaleImageViewGestureDetector (ScaleImageView imageView, GameViewModel viewModel)
		{
			m_ScaleImageView = imageView;
			this.viewModel = viewModel;
		}

		/// <summary>
		/// Methods used when a finger is touching the screen, on the tapped down event.
		/// </summary>
		/// <param name="e">The MotionEvent object describing the touch screen event.</param>
		/// <returns>True because we're cool and want to handle more events.</returns>
		public override bool OnDown (MotionEvent e)
		{
			// Returning true on down is needed for the detector to go on and report double taps.
			return true;
		}

		public override bool OnDoubleTap (MotionEvent e)
		{
            // Double-tap zoom only works after the cat is found; before that the tap is consumed
            // and nothing happens.
            if(viewModel.IsCatFound)
            {
                // Zooms to the largest scale centred on the tapped point, with the touch
                // coordinates truncated to whole pixels.
                m_ScaleImageView.MaxZoomTo((int)e.GetX(), (int)e.GetY()); 
                m_ScaleImageView.Cutting();
            }

			return true;
		}
	}
}
