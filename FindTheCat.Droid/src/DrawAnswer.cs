/*
 * Marks an answer region on a picture and shows the result in a ScaleImageView. The constructor
 * decodes the image resource, copies it into a mutable RGB565 bitmap, and builds a dashed
 * green-yellow stroke paint and a rectangle from the coordinates. DrawRect or DrawOval paints that
 * shape onto the shared mutable bitmap, then setBitmapMatrix reads the resource's bounds, picks a
 * power-of-two sample size for a 200x200 target, and decodes a JPEG copy of the painted bitmap at
 * that size for the view. Shapes from repeated calls accumulate, because the mutable bitmap is
 * never reset.
 */
using System;
using Android.Graphics;
using Android.Content;
using com.refractored.monodroidtoolkit;
using System.IO;
using FindTheCat.Core.ViewModels;
using System.Threading.Tasks;

namespace FindTheCat.Droid
{
    public class DrawAnswer
    {
        private ScaleImageView imageView;
        private Canvas canvas;
        private Coordinates coordinates;
        private Bitmap mutableBitmap;
        private Bitmap bitmapToDisplay;
        private int imageId;
        private Paint paint;
        private RectF rect; 
        private Context context;

        public DrawAnswer(Context context, ScaleImageView imageView, Coordinates coordinates, int imageId)
        {
            this.imageView = imageView;
            this.imageId = imageId;
            this.coordinates = coordinates;
            this.context = context;

            // With InScaled off, the resource is decoded at its own pixel size rather than scaled
            // for screen density, and the rectangle is applied in that pixel space.
            var options = new BitmapFactory.Options { InScaled = false };
            var bitmap = BitmapFactory.DecodeResource(context.Resources, imageId, options);
            if (mutableBitmap != null) 
            {
                mutableBitmap.Recycle ();
            }
            // A Canvas can only draw into a mutable bitmap, hence the copy with mutable set to
            // true. Only the copy is used afterwards, so the decoded original is recycled at once.
            mutableBitmap = bitmap.Copy (Bitmap.Config.Rgb565, true);
            bitmap.Recycle ();

            paint = new Paint(PaintFlags.AntiAlias);
            paint.Color = Color.GreenYellow;
            paint.SetStyle(Paint.Style.Stroke);
            paint.StrokeWidth = 5;
            paint.StrokeCap = Paint.Cap.Round;
            var dashPathEffect = new DashPathEffect(new float[] { 10, 10 }, 0);
            paint.SetPathEffect(dashPathEffect);

            // Item1 and Item2 of each corner are read as x and y, giving left, top, right and
            // bottom in bitmap pixels.
            rect = new RectF(coordinates.TopLeft.Item1, coordinates.TopLeft.Item2, coordinates.BottomRight.Item1, coordinates.BottomRight.Item2);
        }

        public void DrawRect()
        {
            // Each call wraps the same mutableBitmap, so a rectangle drawn before an oval stays
            // visible under it.
            canvas = new Canvas(mutableBitmap);
            canvas.DrawRect(rect, paint);
            if(imageView.Drawable != null)
            {
                imageView.Drawable.Dispose();
            }
            // Because setBitmapMatrix is async void, the view is updated after DrawRect has
            // already returned, and the caller cannot await the update.
            setBitmapMatrix();   
        }

        public void DrawOval()
        {
            canvas = new Canvas(mutableBitmap);
            canvas.DrawOval(rect, paint);
            if(imageView.Drawable != null)
            {
                imageView.Drawable.Dispose();
            }
            setBitmapMatrix ();
        }

        private async void setBitmapMatrix()
        {
            var options = await getBitmapOptionsOfImageAsync (imageId);

            var previous = bitmapToDisplay;
            bitmapToDisplay = await loadScaledDownBitmapForDisplayAsync (options, 200, 200);
            imageView.SetImageBitmap (bitmapToDisplay);

            // The previous display bitmap is recycled once it is replaced, so repeated draws do
            // not keep earlier copies alive and the view never draws a recycled one.
            if (previous != null) 
            {
                previous.Recycle ();
            }
        }

        /// <summary>
        /// Decoding with InJustDecodeBounds fills only OutWidth and OutHeight, so the resource's
        /// size is read without allocating its pixels.
        /// </summary>
        private async Task<BitmapFactory.Options> getBitmapOptionsOfImageAsync(int resId)
        {
            BitmapFactory.Options options = new BitmapFactory.Options
            {
                // Not Decode actual image bounds.
                InJustDecodeBounds = true
            };

            // The result at this time will be null
            await BitmapFactory.DecodeResourceAsync (context.Resources, resId, options);

            return options;
        }

        /// <summary>
        /// The same options object is reused: the sample size is set, and bounds-only mode is
        /// turned off so that the second decode yields pixels. The painted bitmap is round-tripped
        /// through JPEG at quality 100 because the sampled decode works on bytes.
        /// </summary>
        private async Task<Bitmap> loadScaledDownBitmapForDisplayAsync(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            // Calculate inSampleSize
            options.InSampleSize = calculateInSampleSize(options, reqWidth, reqHeight);

            // Decode bitmap with inSampleSize set and return the result
            options.InJustDecodeBounds = false;

            using (MemoryStream ms = new MemoryStream())
            {
                mutableBitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, ms);
                var imageBytes = ms.ToArray();
                return await BitmapFactory.DecodeByteArrayAsync(imageBytes, 0, imageBytes.Length, options);
            }
        }

        /// <summary>
        /// Example: for an image 800 wide and 600 high and a 200x200 target, the halves are 400 and
        /// 300. 300/1 and 400/1 both exceed 200, so the size becomes 2. Then 300/2 = 150 does not,
        /// so 2 is returned, and the image decodes at 400x300.
        /// </summary>
        private int calculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            // Raw height and width of image
            float height = options.OutHeight;
            float width = options.OutWidth;
            double inSampleSize = 1;

            if (height > reqHeight || width > reqWidth)
            {
                // Calculate a power of two.
                var halfHeight = (int)(height / 2);
                var halfWidth = (int)(width / 2);

                // Doubling stops as soon as either half, divided by the current size, is no longer
                // above its target. Both scaled dimensions therefore stay at or above the
                // requested size.
                while ((halfHeight / inSampleSize) > reqHeight
                       && (halfWidth / inSampleSize) > reqWidth)
                {
                    inSampleSize *= 2;
                }
            }

            return (int)inSampleSize;
        }
    }
}
