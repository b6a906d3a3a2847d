/*
 * Shows the About screen as a full-screen, portrait-only MvvmCross activity. It inflates its
 * layout and passes the root view group to CustomFont.SetFont. It also runs a Flurry analytics
 * session, initialised in OnCreate, opened in OnStart and closed in OnStop.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Graphics;
using Android.Util;

using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;

using FindTheCat.Core.ViewModels;
using FindTheCat.Core.Services;
using Android.Media;
using Cirrious.CrossCore;
using Chance.MvvmCross.Plugins.UserInteraction;

namespace FindTheCat.Droid
{
    /// <summary>
    /// Listing these configuration changes means the activity handles them itself instead of being
    /// recreated, so OnCreate and the Flurry setup don't rerun on rotation or keyboard toggles.
    /// </summary>
    [Activity(Theme = "@android:style/Theme.NoTitleBar.Fullscreen", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden)]
	public class AboutView : MvxActivity
	{
        ViewGroup layout;

		protected override void OnCreate(Bundle bundle)
		{
            base.OnCreate(bundle);

			//background 
            this.Resources.GetDrawable(Resource.Drawable.bg_earth);

			this.SetContentView(Resource.Layout.AboutView_layout);

			// This must follow SetContentView, because the view with this id exists only once the
			// layout is inflated.
			layout = FindViewById<ViewGroup>(Resource.Id.layout);

			customizeInterface();

            //Flurry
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

        private void customizeInterface()
		{
			CustomFont font = new CustomFont(this);
			font.SetFont(layout);
		}

		public new AboutViewModel ViewModel
		{
			get { return (AboutViewModel)base.ViewModel; }
		}
	}
}
