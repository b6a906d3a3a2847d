/*
 * Plays the game screen through Phone, which starts the app on Device and in Dispose quits it,
 * asserts no recorded errors and deletes the data directory. Tests check the screen dump, the log
 * and the GameViewModel after taps, clicks, back presses, dialog answers and timer ticks. Time
 * passes only when a test calls Phone.Tick, which raises the game timer's SecondsElapsed through
 * Device.Run and then waits with Device.Settle, so countdown results do not depend on the wall
 * clock. Each test makes its own Phone, and so its own temporary data directory. Some tests read
 * private fields by reflection and call view-model members through Device.Run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using System.Reflection;
using Cirrious.CrossCore;
using FindTheCat.Droid;
using FindTheCat.Core.Services;
using SkiaSharp;
using Xamarin.InAppBilling;
using Xunit;

namespace FindTheCat.Tests
{
    /// <summary>The game screen.</summary>
    public class GameTests
    {
        [Fact]
        public void TapOnCatFindsItOutlinesAnswerAndNextPictureFollows()
        {
            using (var phone = new Phone())
            {
                phone.Play();
                Assert.True(phone.Saw("[music] sneakycat play"));
                Assert.Contains("#txtLevelProgress \"Very Easy 1/21\"", phone.Screen);
                Assert.Contains("#progressTimer progress=60/60", phone.Screen);
                // The bar shows seconds left out of 60, so five ticks move it from 60/60 to 55/60.
                phone.Tick(5);
                Assert.Contains("#progressTimer progress=55/60", phone.Screen);

                // View point (1,1) is expected to miss: no meow, and the timer keeps running.
                phone.Do("tap imgCat 1 1");
                Assert.False(phone.Saw("[sound] meow"));
                Assert.True(phone.Game.IsTimerRunning);

                // TapCat aims at the middle of AnswerCoordinates, mapped through Phone.OnScreen.
                // Finding the cat stops the timer and shows btnNav.
                phone.TapCat();
                Assert.True(phone.Saw("[sound] meow"));
                Assert.False(phone.Game.IsTimerRunning);
                Assert.Equal(ViewStates.Visible, phone.View<Button>("btnNav").Visibility);
                // The outline is checked from a screenshot of imgCat written to the data directory
                // and decoded with SkiaSharp: at least one pixel must have green above 200 and
                // blue below 120.
                var shot = Path.Combine(Device.DataDir, "shot.png");
                phone.Do("shot imgCat " + shot);
                using (var bitmap = SKBitmap.Decode(shot))
                    Assert.Contains(bitmap.Pixels, p => p.Green > 200 && p.Blue < 120);

                var image = phone.View<ImageView>("imgCat");
                // A double tap at the screen centre (240, 400 on the default 480x800 screen) must
                // raise the image matrix's x scale, that is, zoom in.
                float[] before = new float[9], after = new float[9];
                image.ImageMatrix.GetValues(before);
                phone.Do("doubletap imgCat 240 400");
                image.ImageMatrix.GetValues(after);
                Assert.True(after[Matrix.MscaleX] > before[Matrix.MscaleX]);

                // After the zoom, redraws the oval on GameView's private drawAnswer through
                // Device.Run. Settle lets pending work finish, and the redraw must leave
                // Device.Errors empty.
                var drawAnswer = (DrawAnswer)typeof(GameView).GetField("drawAnswer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Device.Top);
                Device.Run(() => drawAnswer.DrawOval());
                Device.Settle();
                Assert.Empty(Device.Errors);

                // Moving on keeps the 5 seconds spent on picture 1 in TotalTime, restarts the
                // timer and hides btnNav until the next find.
                phone.Do("click btnNav");
                Assert.Contains("#txtLevelProgress \"Very Easy 2/21\"", phone.Screen);
                Assert.Equal(5, phone.Game.TotalTime);
                Assert.True(phone.Game.IsTimerRunning);
                Assert.Equal(ViewStates.Invisible, phone.View<Button>("btnNav").Visibility);
            }
        }

        [Fact]
        public void TimeUpShowsKittyWinsAndRestartBeginsLevelAgainReshuffled()
        {
            using (var phone = new Phone())
            {
                phone.Play();
                // Copies the picture order before the restart, so the test can later check that
                // the restart reshuffles the same file names.
                var order = phone.Game.LevelFileNames.ToList();
                phone.TapCat();
                phone.Do("click btnNav");
                // 61 ticks are needed, not 60: the countdown reaches 0 after 60, and time runs out
                // on the next tick.
                phone.Tick(61);
                Assert.Contains("#imgCat image=kitty_wins", phone.Screen);
                Assert.True(phone.Saw("[music] catparty play"));
                Assert.Equal(ViewStates.Visible, phone.View<TextView>("txtKittyWins").Visibility);
                Assert.Equal(ViewStates.Visible, phone.View<Button>("btnRestartLevel").Visibility);

                // Restart returns to picture 1 of the same level even though picture 2 was
                // reached, with a full timer and TotalTime back at 0.
                phone.Do("click btnRestartLevel");
                Assert.Contains("#txtLevelProgress \"Very Easy 1/21\"", phone.Screen);
                Assert.Contains("#progressTimer progress=60/60", phone.Screen);
                Assert.Equal(0, phone.Game.TotalTime);
                Assert.True(phone.Game.IsTimerRunning);
                Assert.Equal(ViewStates.Invisible, phone.View<TextView>("txtKittyWins").Visibility);
                // The new order must differ from the old one but hold the same names, which is
                // checked by comparing both lists after sorting.
                Assert.NotEqual(order, phone.Game.LevelFileNames);
                Assert.Equal(order.OrderBy(n => n), phone.Game.LevelFileNames.OrderBy(n => n));

                // The restarted level's timer must still run out, so the restart left a working
                // timer.
                phone.Tick(61);
                Assert.Contains("#imgCat image=kitty_wins", phone.Screen);
                Assert.Empty(Device.Errors);
            }
        }

        [Fact]
        public void LastPictureFoundCompletesLevelAndUnlocksNext()
        {
            using (var phone = new Phone())
            {
                // Finds all 21 pictures at 2 seconds each, so the total is 21 × 2 = 42 seconds,
                // which the converter shows as "42s" because it is under a minute.
                phone.CompleteLevel(2);
                Assert.Equal(ViewStates.Visible, phone.View<LinearLayout>("layoutLevelCompleted").Visibility);
                // The completed layout already shows on the last find. Clicking btnNav then shows
                // the total and the interstitial, and sets AllowedLevelSetting to 1 on this fresh
                // data directory.
                phone.Do("click btnNav");
                Assert.Contains("#txtTotalTime \"Total Time: 42s\"", phone.Screen);
                Assert.True(phone.Saw("[ad] interstitial YOUR_INTERSTITIAL_AD_UNIT_ID shown"));
                Assert.Equal(1, Phone.Settings.AllowedLevelSetting);

                // Completing Very Easy opens Easy, which has 16 pictures.
                phone.Do("click btnLevelCompleted");
                Assert.Equal("LevelsView", phone.Top);
                phone.Do("click btnEasy");
                Assert.Equal("GameView", phone.Top);
                Assert.Contains("\"Easy 1/16\"", phone.Screen);
            }
        }

        [Fact]
        public void HintConfirmedSpendsBoughtAnswerAndShowsCat()
        {
            using (var phone = new Phone())
            {
                // Marks the answer product as paid in the billing store, so buying it in the shop
                // adds one answer to the settings.
                BillingStore.SetPaid("findthecat.answer");
                phone.Do("click btnShop");
                phone.Do("click btnBuyAnswer");
                Assert.Equal(1, Phone.Settings.AnswersSetting);
                phone.Do("back");
                phone.Play();

                phone.Do("click btnAnswer");
                Assert.Contains("[dialog] Use an answer?", phone.Screen);
                // Confirming spends the answer and counts as finding the cat, with the same meow
                // and btnNav as a tap.
                phone.Do("dialog positive");
                Assert.Equal(0, Phone.Settings.AnswersSetting);
                Assert.True(phone.Game.IsCatFound);
                Assert.True(phone.Saw("[sound] meow"));
                Assert.Equal(ViewStates.Visible, phone.View<Button>("btnNav").Visibility);
            }
        }

        [Fact]
        public void HintCancelCostsNothingNoAnswerAlertsAndAfterFindOnlyClicks()
        {
            using (var phone = new Phone())
            {
                phone.Play();
                // With no answers bought, the hint shows an alert with only OK instead of the
                // confirmation.
                phone.Do("click btnAnswer");
                Assert.Contains("[dialog] No answers | You have no answers left. Get more in the shop. | [OK]", phone.Screen);
                phone.Do("dialog positive");

                // Writes the count straight into settings to skip the shop. Cancelling must then
                // leave 2 answers and the cat unfound.
                Phone.Settings.AnswersSetting = 2;
                phone.Do("click btnAnswer");
                phone.Do("dialog negative");
                Assert.Equal(2, Phone.Settings.AnswersSetting);
                Assert.False(phone.Game.IsCatFound);

                phone.TapCat();
                // Clearing the log ensures the click sound comes from this hint press after the
                // find. No dialog then opens and no answer is spent.
                phone.ClearLog();
                phone.Do("click btnAnswer");
                Assert.True(phone.Saw("[sound] click"));
                Assert.Null(Device.Dialog);
                Assert.Equal(2, Phone.Settings.AnswersSetting);
            }
        }

        [Fact]
        public void BackAsksAndOnlyConfirmedLeaveClosesGame()
        {
            using (var phone = new Phone())
            {
                phone.Play();
                phone.Do("back");
                Assert.Contains("[dialog] Leave the game? | Your progress in this level will be lost. | [OK] [Cancel]", phone.Screen);
                // Cancel keeps the game screen. Confirming returns to LevelsView, shows the
                // interstitial and releases the game music.
                phone.Do("dialog negative");
                Assert.Equal("GameView", phone.Top);

                phone.Do("back");
                phone.Do("dialog positive");
                Assert.Equal("LevelsView", phone.Top);
                Assert.True(phone.Saw("[ad] interstitial YOUR_INTERSTITIAL_AD_UNIT_ID shown"));
                Assert.True(phone.Saw("[music] sneakycat release"));
            }
        }

        [Fact]
        public void ShareSendsWatermarkedPictureWhileTimerRunsAndAppLinkAlways()
        {
            using (var phone = new Phone())
            {
                phone.Play();
                phone.Do("click btnShare");
                // The saved picture is logged by its file name without ".jpg" and at 900x700, the
                // art size that Phone.OnScreen also assumes.
                var name = phone.Game.CurrentFileName.Replace(".jpg", "");
                Assert.True(phone.Saw("[media] saved " + name + " 900x700"));
                Assert.True(phone.Saw("[intent] CHOOSER intent=(SEND type=image/* stream=content://media/external/images/media/1) title=Share with"));

                // Once the cat is found the timer has stopped, and sharing again must save no
                // second picture: the log still holds one "[media]" line.
                phone.TapCat();
                phone.Do("click btnShare");
                Assert.Equal(1, phone.Count("[media]"));

                // The app link share is text only and works after the find as well.
                phone.Do("click btnAppShare");
                Assert.True(phone.Saw("[intent] CHOOSER intent=(SEND type=text/plain text=http://play.google.com/store/apps/details?id=com.example.findthecat)"));
            }
        }

        [Fact]
        public void PauseAndResumeStopAndRestartTimerAndMusic()
        {
            using (var phone = new Phone())
            {
                phone.Play();
                // Pause stops the timer and pauses the music, and resume restarts both.
                phone.Do("pause");
                Assert.False(phone.Game.IsTimerRunning);
                Assert.True(phone.Saw("[music] sneakycat pause"));
                phone.ClearLog();
                phone.Do("resume");
                Assert.True(phone.Game.IsTimerRunning);
                Assert.True(phone.Saw("[music] sneakycat play"));

                // After a find, pause and resume must not restart the stopped timer.
                phone.Tick(2);
                phone.TapCat();
                phone.Do("pause");
                phone.Do("resume");
                Assert.False(phone.Game.IsTimerRunning);

                phone.Do("click btnNav");
                Assert.Contains("\"Very Easy 2/21\"", phone.Screen);
                // On the next picture, pause and resume must leave a timer that still runs out
                // after 61 ticks.
                phone.Do("pause");
                phone.Do("resume");
                phone.Tick(61);
                Assert.Contains("#imgCat image=kitty_wins", phone.Screen);
                Assert.Empty(Device.Errors);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AdsShowOnlyWithNetwork(bool network)
        {
            // With the network up, the banner layout gets one child and the interstitial loads.
            // Without it, neither happens, and leaving the game shows no interstitial.
            using (var phone = new Phone(network: network))
            {
                phone.Play();
                Assert.Equal(network ? 1 : 0, phone.View<LinearLayout>("layoutAdmob").ChildCount);
                Assert.Equal(network, phone.Saw("[ad] interstitial YOUR_INTERSTITIAL_AD_UNIT_ID loaded"));
                phone.Do("back");
                phone.Do("dialog positive");
                Assert.Equal(network, phone.Saw("[ad] interstitial YOUR_INTERSTITIAL_AD_UNIT_ID shown"));
            }
        }

        /// <summary>
        /// The screen is the picture's size at the density, so a view pixel is a picture pixel.
        /// </summary>
        [Theory]
        [InlineData(1f, 0f, true, 0, true)]
        [InlineData(1f, 0f, true, -1, false)]
        [InlineData(1f, 0f, false, 0, true)]
        [InlineData(1f, 0f, false, 1, false)]
        [InlineData(1.5f, 0f, false, 0, true)]
        [InlineData(1.5f, 0f, false, 1, false)]
        [InlineData(1f, 2f, false, 0, true)]
        [InlineData(1f, 2f, false, 1, false)]
        public void CheckAnswerCountsEdgesAndAppliesDensityAndSampleSize(float density, float sample, bool topLeft, int outward, bool hit)
        {
            // The screen is the 900x700 art times density, so OnScreen's fit scale is 1 and a
            // picture point maps to view pixels by density alone, divided by any sample size.
            using (var phone = new Phone(density, width: (int)(900 * density), height: (int)(700 * density)))
            {
                phone.Play();
                var game = phone.Game;
                // An InSampleSize of 0 means no downsampling, which the scale below treats as 1.
                game.InSampleSize = sample;
                var box = game.AnswerCoordinates;
                var corner = topLeft ? box.TopLeft : box.BottomRight;
                // Worked case: with density 1.5 and no sample size, a corner at picture x 101 maps
                // to (int)151.5 = 151. With sample 2 the scale is 0.5, and the same corner maps to
                // (int)50.5 = 50.
                float scale = density / (sample == 0 ? 1 : sample);
                // The outward value moves the point away from the box: −1 from the top-left
                // corner, +1 from the bottom-right. Each row pair checks that the edge pixel hits
                // and the pixel one step beyond misses.
                float x = (int)(corner.Item1 * scale) + outward, y = (int)(corner.Item2 * scale) + outward;
                // CheckAnswer takes view coordinates as a float tuple and is called through
                // Device.Run.
                Assert.Equal(hit, Device.Run(() => game.CheckAnswer(Tuple.Create(x, y))));
            }
        }

        [Fact]
        public void PictureWithoutAnswerLineHasNoBox()
        {
            using (var phone = new Phone())
            {
                phone.Play();
                // Drops every answer line that starts with the current file name, leaving the
                // current picture with no answer entry.
                phone.Game.LevelAnswers = phone.Game.LevelAnswers.Where(a => !a.StartsWith(phone.Game.CurrentFileName)).ToList();
                // Without an entry, both corners are null rather than zero.
                Assert.Null(phone.Game.AnswerCoordinates.TopLeft);
                Assert.Null(phone.Game.AnswerCoordinates.BottomRight);
            }
        }

        [Fact]
        public void CountdownReachesZeroThenTimeIsUpAndTimerStops()
        {
            using (var phone = new Phone())
            {
                phone.Play();
                // After exactly 60 ticks, TimeLeft is 0 but time is not yet up and the timer still
                // runs; the 61st tick ends it.
                phone.Tick(60);
                Assert.Equal(0, phone.Game.TimeLeft);
                Assert.False(phone.Game.IsTimesUp);
                Assert.True(phone.Game.IsTimerRunning);
                phone.Tick(1);
                Assert.True(phone.Game.IsTimesUp);
                Assert.False(phone.Game.IsTimerRunning);
                Assert.Contains("#progressTimer progress=0/60", phone.Screen);
                // Once time is up, a tap at the screen centre must not find the cat.
                Assert.False(Device.Run(() => { phone.Do("tap imgCat 240 400"); return phone.Game.IsCatFound; }));
            }
        }

        [Fact]
        public void UnlockNextLevelOnlyFromHighestOpenLevel()
        {
            using (var phone = new Phone())
            {
                // With AllowedLevelSetting at 2, unlocking from Easy leaves it unchanged, while
                // unlocking from Medium raises it to 3.
                Phone.Settings.AllowedLevelSetting = 2;
                phone.Play("btnEasy");
                Device.Run(() => phone.Game.UnlockNextLevel());
                Assert.Equal(2, Phone.Settings.AllowedLevelSetting);
                phone.Do("back");
                // Confirming the leave dialog returns to LevelsView, where btnMedium opens the
                // next game.
                phone.Do("dialog positive");
                phone.Do("click btnMedium");
                Device.Run(() => phone.Game.UnlockNextLevel());
                Assert.Equal(3, Phone.Settings.AllowedLevelSetting);
            }
        }
    }
}
