/*
 * Declares conversion of touch coordinates to bitmap coordinates for an image view held as a plain
 * object.
 */
namespace FindTheCat.Core.Services
{
	public interface IMatrixTransform
	{

		float[] GetBitmapTouchCoords (float[] coords);

		object ImgView { get; set; }
	}
}
