/*
 * Activity for the level list. It sets the level layout, gives its text the game font, and ties
 * Flurry analytics to its life, opening a session on start and closing it on stop.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Cirrious.MvvmCross.Droid.Views;

namespace FindTheCat.Droid
{
    /// <summary>
    /// Held in portrait; the listed configuration changes do not recreate the activity.
    /// </summary>
    [Activity(Theme = "@android:style/Theme.NoTitleBar.Fullscreen", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class LevelsView : MvxActivity
    {
        ViewGroup layout;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.SetContentView(Resource.Layout.LevelsView_layout);

            layout = FindViewById<ViewGroup>(Resource.Id.layout);

            CustomFont font = new CustomFont(this);
            // Done after SetContentView, because the views exist only once the layout is inflated.
            font.SetFont(layout);

            Flurry.Analytics.FlurryAgent.SetLogEnabled(true);
            Flurry.Analytics.FlurryAgent.Init(this, Constants.FlurryID);
        }

        protected override void OnStart()
        {
            base.OnStart();

            Flurry.Analytics.FlurryAgent.OnStartSession(this, Constants.FlurryID);
        }

        protected override void OnStop()
        {
            base.OnStop();

            Flurry.Analytics.FlurryAgent.OnEndSession(this);
        }
    }
}
