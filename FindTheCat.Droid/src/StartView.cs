/*
 * Start screen activity. Before showing its layout it stores the device id once and loads the
 * effects into the sound manager. It then applies the game font and sets up Flurry sessions the
 * same way LevelsView does.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Droid.Views;
using FindTheCat.Core.Services;

namespace FindTheCat.Droid
{
    /// <summary>
    /// Portrait only; the listed changes keep the activity instead of recreating it, so OnCreate
    /// does not rerun on rotation or keyboard changes.
    /// </summary>
    [Activity(Theme = "@android:style/Theme.NoTitleBar.Fullscreen", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class StartView : MvxActivity
    {
        ViewGroup layout;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Leaderboards sends the stored id, and ItemColorValueConverter marks the rows that
            // carry it.
            IGameSettings settings = Mvx.Resolve<IGameSettings>();
            // Only the first launch, when nothing is stored yet, copies the Android id into the
            // settings; later launches keep it.
            if (string.IsNullOrEmpty(settings.DeviceIDSetting))
            {
                settings.DeviceIDSetting = settings.GetDeviceID();
            }

            // Runs on each creation, but SoundManager skips names it already holds, so repeats
            // load nothing again.
            loadAllSounds();

            this.SetContentView(Resource.Layout.StartView_layout);

            layout = FindViewById<ViewGroup>(Resource.Id.layout);

            CustomFont font = new CustomFont(this);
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

        void loadAllSounds()
        {
            // These keys are the sound names later passed to PlaySound.
            Dictionary<string, int> SoundFileNoDictionary = new Dictionary<string, int>();
            // Add throws on a repeated key, so each name must appear only once.
            SoundFileNoDictionary.Add("click", Resource.Raw.click);
            SoundFileNoDictionary.Add("meow0", Resource.Raw.meow0);
            SoundFileNoDictionary.Add("meow1", Resource.Raw.meow1);
            SoundFileNoDictionary.Add("meow2", Resource.Raw.meow2);
            SoundFileNoDictionary.Add("meow3", Resource.Raw.meow3);
            SoundFileNoDictionary.Add("meow4", Resource.Raw.meow4);
            SoundFileNoDictionary.Add("meow5", Resource.Raw.meow5);
            SoundFileNoDictionary.Add("meow6", Resource.Raw.meow6);
            SoundFileNoDictionary.Add("meow7", Resource.Raw.meow7);
            // The values are raw resource ids; the manager keeps the resulting SoundPool ids under
            // these names.
            Mvx.Resolve<ISoundManager>().LoadAllSounds(SoundFileNoDictionary);
        }
    }
}
