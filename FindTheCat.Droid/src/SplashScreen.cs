/*
 * Launcher activity that shows the splash layout while MvvmCross starts. With NoHistory set, it
 * leaves no entry behind once the user moves on.
 */
using Android.App;
using Android.Content.PM;
using Cirrious.MvvmCross.Droid.Views;

namespace FindTheCat.Droid
{
    [Activity(Label = "Find The Cat", MainLauncher = true, NoHistory = true, Theme = "@android:style/Theme.NoTitleBar.Fullscreen", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashScreen : MvxSplashScreenActivity
    {
        public SplashScreen() : base(Resource.Layout.SplashScreen)
        {
        }
    }
}
