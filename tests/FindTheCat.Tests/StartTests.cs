/*
 * Walks the simulated phone through the start flow: the splash screen, the main menu buttons,
 * level selection with a locked level, the options screen, stored settings and the about screen.
 * Checks are made through the top screen name, the rendered screen text, the stored settings and
 * the log of sounds, music and intents. One test reuses a temporary data directory across two
 * phone instances to check that options and the device ID persist.
 */
using System;
using System.IO;
using Android;
using Android.Widget;
using Xunit;

namespace FindTheCat.Tests
{
    /// <summary>Start, menus, levels, options, about, settings.</summary>
    public class StartTests
    {
        [Fact]
        public void SplashGivesWayToMenuWhoseButtonsOpenTheirScreens()
        {
            using (var phone = new Phone())
            {
                Assert.Equal("StartView", phone.Top);
                // Each pair is a menu button and the screen name it must open.
                foreach (var (button, screen) in new[] { ("btnPlay", "LevelsView"), ("btnLeaderboards", "TabView"), ("btnOptions", "OptionsView"), ("btnShop", "ShopView"), ("btnAbout", "AboutView") })
                {
                    // Clearing the log on each pass means the click sound checked below comes from
                    // this button only.
                    phone.ClearLog();
                    phone.Do("click " + button);
                    Assert.Equal(screen, phone.Top);
                    Assert.True(phone.Saw("[sound] click"));
                    phone.Do("back");
                    Assert.Equal("StartView", phone.Top);
                }
                // After every screen has been opened and closed with back, only one activity may
                // be left, so back must close each screen it opened.
                Assert.Single(Device.Activities);
            }
        }

        [Fact]
        public void OpenLevelStartsGameAndLockedOneAlertsAndIsRemembered()
        {
            using (var phone = new Phone())
            {
                phone.Do("click btnPlay");
                phone.Do("click btnEasy");
                Assert.Equal("LevelsView", phone.Top);
                // Easy stays locked until the level before it is finished; tapping it keeps the
                // levels screen open and shows an alert.
                Assert.Contains("[dialog] Level locked | Finish the level before this one to open it. | [OK]", phone.Screen);
                // The tapped level is stored even though it is locked: Easy is level 1, and Very
                // Easy, opened below, is level 0.
                Assert.Equal(1, Phone.Settings.SelectedLevelSetting);
                phone.Do("dialog positive");
                // The view model is read through Device.Run; confirming the dialog must set
                // IsFromDialogBox.
                Assert.True(Device.Run(() => ((Core.ViewModels.LevelsViewModel)((FindTheCat.Droid.LevelsView)Device.Top).ViewModel).IsFromDialogBox));

                phone.Do("click btnVeryEasy");
                Assert.Equal("GameView", phone.Top);
                Assert.Equal(0, phone.Game.Level);
            }
        }

        [Fact]
        public void OptionsStoreTrimmedNameCountryAndVolumesThatSoundsUse()
        {
            using (var phone = new Phone())
            {
                phone.Do("click btnOptions");
                // Spaces around the name are trimmed before it is stored.
                phone.Do("text txtPlayerName   Tom  ");
                phone.Do("select countrySpinner 14");
                phone.Do("progress seekMusicVolume 40");
                phone.Do("progress seekSoundVolume 25");

                Assert.Equal("Tom", Phone.Settings.PlayerNameSetting);
                Assert.Equal(14, Phone.Settings.CountrySetting);
                // Slider positions are stored as fractions: 40 becomes 0.4 and 25 becomes 0.25.
                Assert.Equal(0.4f, Phone.Settings.MusicVolumeSetting);
                Assert.Equal(0.25f, Phone.Settings.SoundVolumeSetting);
                // Country position 14 shows as Australia in the spinner.
                Assert.Contains("\"Australia\"", phone.Screen);

                phone.Do("click btnUpdate");
                // The click sound is played at the stored sound volume, 0.25.
                Assert.True(phone.Saw("[sound] click volume 0.25"));
                phone.Do("back");
                phone.Play();
                // Game music starts at the stored music volume, logged with two decimals as 0.40.
                Assert.True(phone.Saw("[music] sneakycat play volume 0.40"));
            }
        }

        [Fact]
        public void SettingsSurviveRestartOfTheApp()
        {
            var data = Path.Combine(Path.GetTempPath(), "findthecat-test-" + Guid.NewGuid().ToString("N"));
            string deviceId;
            // The first phone writes the options into the shared data directory; the second phone
            // reads them back after the first one is disposed.
            using (var phone = new Phone(dataDir: data))
            {
                deviceId = Phone.Settings.DeviceIDSetting;
                phone.Do("click btnOptions");
                phone.Do("text txtPlayerName Ann");
                phone.Do("select countrySpinner 3");
                phone.Do("progress seekSoundVolume 10");
            }
            using (var phone = new Phone(dataDir: data))
            {
                phone.Do("click btnOptions");
                Assert.Equal("Ann", phone.View<EditText>("txtPlayerName").Text);
                Assert.Equal(3, phone.View<Spinner>("countrySpinner").SelectedItemPosition);
                // The sound volume stored as 0.1 comes back as slider position 10.
                Assert.Equal(10, phone.View<SeekBar>("seekSoundVolume").Progress);
                Assert.Equal(deviceId, Phone.Settings.DeviceIDSetting);
                // The device ID is created once, is 16 characters long and stays the same across
                // the restart.
                Assert.Equal(16, deviceId.Length);
            }
            Directory.Delete(data, true);
        }

        [Fact]
        public void AboutShowsAppTextsAndOpensLinksWithWebFallback()
        {
            using (var phone = new Phone())
            {
                phone.Do("click btnAbout");
                var screen = phone.Screen;
                Assert.Contains("#txtAppTitle \"Find The Cat\"", screen);
                Assert.Contains("#txtVersion \"1.0\"", screen);
                Assert.Contains("#txtPublisher \"WeldeNo.com\"", screen);
                Assert.Contains("#txtCopyrightYear \"Copyright 2015 - " + DateTime.Now.Year + "\"", screen);

                phone.Do("click btnRateThisGame");
                Assert.True(phone.Saw("[intent] VIEW http://play.google.com/store/apps/details?id=com.example.findthecat"));
                phone.Do("click btnMoreApps");
                Assert.True(phone.Saw("[intent] VIEW http://play.google.com/store/search?q=pub:WeldeNo"));
                phone.Do("click btnEmailUs");
                Assert.True(phone.Saw("[intent] SEND type=plain/text email=contact@mail.example"));
                // The rate intent was already logged above, so clearing the log here shows that
                // the change log click alone opens the same store page.
                phone.ClearLog();
                phone.Do("click btnChangeLog");
                Assert.True(phone.Saw("[sound] click"));
                Assert.True(phone.Saw("[intent] VIEW http://play.google.com/store/apps/details?id=com.example.findthecat"));
            }
        }
    }
}
