using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using FindTheCat.Core.ViewModels;

namespace com.refractored.monodroidtoolkit
{
	/// <summary>
	/// An image view that fits and centres its picture with its own matrix, sends single taps to
	/// the game while its timer runs, and zooms on double taps.
	/// </summary>
	public class ScaleImageView : ImageView
	{
		private const float MaxScaleFactor = 3f;
		private Matrix matrix = new Matrix();
		private float minScale = 1f;
		private GestureDetector gestureDetector;
		private GameViewModel viewModel;

		public ScaleImageView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			SetScaleType (ScaleType.Matrix);
		}

		public GameViewModel ViewModel
		{
			get { return viewModel; }
			set
			{
				viewModel = value;
				gestureDetector = new GestureDetector (Context, new ScaleImageViewGestureDetector (this, viewModel));
			}
		}

		public override void SetImageDrawable (Drawable drawable)
		{
			base.SetImageDrawable (drawable);
			fitImage ();
		}

		protected override void OnSizeChanged (int w, int h, int oldw, int oldh)
		{
			base.OnSizeChanged (w, h, oldw, oldh);
			fitImage ();
		}

		private float scale
		{
			get
			{
				var values = new float[9];
				matrix.GetValues (values);
				return values [Matrix.MscaleX];
			}
		}

		private void fitImage ()
		{
			if (Drawable == null || Drawable.IntrinsicWidth <= 0 || Width == 0 || Height == 0)
				return;
			int width = Drawable.IntrinsicWidth;
			int height = Drawable.IntrinsicHeight;
			minScale = Math.Min ((float)Width / width, (float)Height / height);
			matrix.Reset ();
			matrix.PostScale (minScale, minScale);
			matrix.PostTranslate ((Width - width * minScale) / 2, (Height - height * minScale) / 2);
			SetImageMatrix (matrix);
		}

		/// <summary>
		/// Zooms to the largest scale, keeping the point (x, y) of the view where it is.
		/// </summary>
		public void MaxZoomTo (int x, int y)
		{
			if (Drawable == null)
				return;
			float factor = minScale * MaxScaleFactor / scale;
			matrix.PostScale (factor, factor, x, y);
			SetScaleType (ScaleType.Matrix);
			SetImageMatrix (matrix);
		}

		/// <summary>
		/// Moves the picture back so it covers the view where it is larger than the view, and
		/// centres it where it is smaller.
		/// </summary>
		public void Cutting ()
		{
			if (Drawable == null)
				return;
			var values = new float[9];
			matrix.GetValues (values);
			float width = Drawable.IntrinsicWidth * values [Matrix.MscaleX];
			float height = Drawable.IntrinsicHeight * values [Matrix.MscaleY];
			float dx = cut (values [Matrix.MtransX], width, Width);
			float dy = cut (values [Matrix.MtransY], height, Height);
			matrix.PostTranslate (dx, dy);
			SetImageMatrix (matrix);
		}

		private static float cut (float position, float size, float viewSize)
		{
			if (size <= viewSize)
				return (viewSize - size) / 2 - position;
			if (position > 0)
				return -position;
			if (position + size < viewSize)
				return viewSize - (position + size);
			return 0;
		}

		public override bool OnTouchEvent (MotionEvent e)
		{
			if (gestureDetector != null)
				gestureDetector.OnTouchEvent (e);
			// A tap counts as a guess only while the picture's countdown runs.
			if (e.Action == MotionEventActions.Up && viewModel != null && viewModel.IsTimerRunning)
				viewModel.CheckAnswer (new Tuple<float, float> (e.GetX (), e.GetY ()));
			return true;
		}
	}
}
