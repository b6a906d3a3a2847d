/*
 * Implements IGameSettings on Android's shared preferences. A private file named
 * FindTheCatSettings holds one key per setting, and each property reads with a default and writes
 * through its own Commit. GetDeviceID reads the Android ID rather than a stored value; the caller
 * stores it in DeviceIDSetting.
 */
using Android.Content;
using Android.Provider;
using FindTheCat.Core.Services;

namespace FindTheCat.Droid
{
    /// <summary>
    /// Every property reads and writes the shared preferences, so values survive a restart.
    /// </summary>
    public class GameSettings : IGameSettings
    {
        private Context context;
        private ISharedPreferences preferences;

        public GameSettings(Context context)
        {
            this.context = context;
            // Private mode keeps the file to this app, and every GameSettings built on a context
            // shares the same file.
            preferences = context.GetSharedPreferences("FindTheCatSettings", FileCreationMode.Private);
        }

        public float MusicVolumeSetting
        {
            // Volumes default to 1, the full level, until something is saved.
            get { return preferences.GetFloat("MusicVolume", 1f); }
            // Commit writes before it returns, on the calling thread, so each property set is a
            // separate write.
            set { preferences.Edit().PutFloat("MusicVolume", value).Commit(); }
        }

        public float SoundVolumeSetting
        {
            get { return preferences.GetFloat("SoundVolume", 1f); }
            set { preferences.Edit().PutFloat("SoundVolume", value).Commit(); }
        }

        public int CountrySetting
        {
            get { return preferences.GetInt("Country", 0); }
            set { preferences.Edit().PutInt("Country", value).Commit(); }
        }

        public int AllowedLevelSetting
        {
            get { return preferences.GetInt("AllowedLevel", 0); }
            set { preferences.Edit().PutInt("AllowedLevel", value).Commit(); }
        }

        public string DeviceIDSetting
        {
            // StartView checks for this empty default to decide that the device id still has to be
            // stored.
            get { return preferences.GetString("DeviceID", ""); }
            set { preferences.Edit().PutString("DeviceID", value).Commit(); }
        }

        public string PlayerNameSetting
        {
            get { return preferences.GetString("PlayerName", ""); }
            set { preferences.Edit().PutString("PlayerName", value).Commit(); }
        }

        public int SelectedLevelSetting
        {
            get { return preferences.GetInt("SelectedLevel", 0); }
            set { preferences.Edit().PutInt("SelectedLevel", value).Commit(); }
        }

        public bool IsNameAskedSetting
        {
            get { return preferences.GetBoolean("IsNameAsked", false); }
            set { preferences.Edit().PutBoolean("IsNameAsked", value).Commit(); }
        }

        public bool IsAdsVisibleSetting
        {
            // Ads show until this is set to false.
            get { return preferences.GetBoolean("IsAdsVisible", true); }
            set { preferences.Edit().PutBoolean("IsAdsVisible", value).Commit(); }
        }

        public int AnswersSetting
        {
            get { return preferences.GetInt("Answers", 0); }
            set { preferences.Edit().PutInt("Answers", value).Commit(); }
        }

        public int UsageCountSetting
        {
            get { return preferences.GetInt("UsageCount", 0); }
            set { preferences.Edit().PutInt("UsageCount", value).Commit(); }
        }

        public string GetDeviceID()
        {
            // Android's per-device id from the secure settings; this call does not store it.
            return Settings.Secure.GetString(context.ContentResolver, Settings.Secure.AndroidId);
        }
    }
}
