/*
 * Runs the Options screen. It resolves the game settings and leaderboards services, saves the
 * country spinner's selected position into the settings, passes the layout to CustomFont.SetFont
 * and reports leaderboard server updates with alerts. The alert handler is attached to
 * leaderboards.PropertyChanged in OnStart and detached in OnStop, so alerts appear only while the
 * activity is started and each attach has a matching detach.
 */
using System;
using System.ComponentModel;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Provider;

using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;

using FindTheCat.Core.ViewModels;
using FindTheCat.Core.Services;

using Cirrious.CrossCore;
using Chance.MvvmCross.Plugins.UserInteraction;
using System.Diagnostics;

namespace FindTheCat.Droid
{
	[Activity(Theme = "@android:style/Theme.NoTitleBar.Fullscreen", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden)]
	public class OptionsView : MvxActivity
	{
        ViewGroup layout;

        IGameSettings settings;
        ILeaderboards leaderboards;
		
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

            //services
            settings = Mvx.Resolve<IGameSettings>();
            // Resolved first, because the spinner handler uses settings and OnStart uses
            // leaderboards.
            leaderboards = Mvx.Resolve<ILeaderboards>();

            //background 
            this.Resources.GetDrawable(Resource.Drawable.bg_earth);

            this.SetContentView(Resource.Layout.OptionsView_layout);

            //SpinnerView
            Spinner countrySpinner = FindViewById<Spinner>(Resource.Id.countrySpinner);
            // Stores the selected index, not the item text, as the country; Leaderboards sends
            // this value as its country parameter.
            countrySpinner.ItemSelected += (sender, e) => { settings.CountrySetting = e.Position; };

			layout = FindViewById<ViewGroup>(Resource.Id.layout);

			customizeInterface();

            //Flurry
            Flurry.Analytics.FlurryAgent.SetLogEnabled(true);
            Flurry.Analytics.FlurryAgent.Init(this, Constants.FlurryID);
        }

        /// <summary>
        /// Relies on Leaderboards setting the error flag before clearing the busy flag. On success,
        /// error stays false and busy goes false, so the first branch alerts. On failure, error
        /// goes true first, so the second branch shows the error alert and, once it is dismissed,
        /// resets the flag; the resulting false event shows nothing. Busy goes false while error is
        /// still true, so no success alert appears.
        /// </summary>
        async void leaderboards_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsServerUpdating")
            {
                if (!leaderboards.IsServerUpdating && !leaderboards.IsErrorUpdating)
                {
                    String title = "dialogtitle_leaderboard_updatesuccess";
                    String message = "dialogmessage_leaderboard_updatesuccess";
                    Mvx.Resolve<IUserInteraction>().Alert(message, null, title, "OK");
                }
            }
            else if(e.PropertyName == "IsErrorUpdating")
            {
                if (leaderboards.IsErrorUpdating)
                {
                    string title = "dialogtitle_leaderboard_updateerror";
                    string message = "dialogmessage_leaderboard_updateerror";
                    await Mvx.Resolve<IUserInteraction>().AlertAsync(message, title, "OK");
                    leaderboards.IsErrorUpdating = false;
                }

            }

        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnStart()
        {
            base.OnStart();
            leaderboards.PropertyChanged += leaderboards_PropertyChanged;
            Flurry.Analytics.FlurryAgent.OnStartSession(this, Constants.FlurryID);
        }

        protected override void OnStop()
        {
            base.OnStop();
            leaderboards.PropertyChanged -= leaderboards_PropertyChanged;
            Flurry.Analytics.FlurryAgent.OnEndSession(this);
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        private void customizeInterface()
		{
			CustomFont font = new CustomFont(this);
			font.SetFont(layout);
		}

		public new OptionsViewModel ViewModel
		{
			get { return (OptionsViewModel)base.ViewModel; }
		}
	}
}
