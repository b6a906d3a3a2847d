/*
 * Loads one typeface from the app's assets and applies it through a layout tree, recursing into
 * nested groups.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace FindTheCat.Droid
{
    /// <summary>
    /// Sets the game's font on every TextView (buttons included) under a layout.
    /// </summary>
    public class CustomFont
    {
        private Typeface font;

        public CustomFont(Context context)
        {
            font = Typeface.CreateFromAsset(context.Assets, "Fonts/garfield the cat.ttf");
        }

        public void SetFont(ViewGroup group)
        {
            for (int i = 0; i < group.ChildCount; i++)
            {
                View child = group.GetChildAt(i);
                // Button derives from TextView, so buttons match here.
                if (child is TextView)
                    ((TextView)child).SetTypeface(font);
                else if (child is ViewGroup)
                    SetFont((ViewGroup)child);
            }
        }
    }
}
