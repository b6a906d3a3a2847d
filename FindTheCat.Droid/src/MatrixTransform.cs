using Android.Graphics;
using Android.Widget;
using FindTheCat.Core.Services;

namespace FindTheCat.Droid
{
    public class MatrixTransform : IMatrixTransform
    {
        public object ImgView { get; set; }

        /// <summary>
        /// Maps view coordinates through the inverse of the image matrix, into the pixels of the
        /// picture the view shows.
        /// </summary>
        public float[] GetBitmapTouchCoords(float[] coords)
        {
            Matrix inverse = new Matrix();
            ((ImageView)ImgView).ImageMatrix.Invert(inverse);
            float[] points = (float[])coords.Clone();
            inverse.MapPoints(points);
            return points;
        }
    }
}
