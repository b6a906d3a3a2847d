/*
 * Exercises the shop screen against a scripted billing store whose products can be marked as paid,
 * owned or failing to consume before the shop opens. Opening the shop connects to billing and
 * queries the no-ads and answer products. The tests then check that purchases and restores change
 * the stored settings: no-ads hides ads, and an answer is consumed before it adds one stored
 * answer. Errors and dialogs are read from the shop view and the phone screen.
 */
using Android;
using Android.Widget;
using FindTheCat.Droid;
using Xamarin.InAppBilling;
using Xunit;

namespace FindTheCat.Tests
{
    /// <summary>The shop against the billing stand-in.</summary>
    public class ShopTests
    {
        /// <summary>
        /// The cast is valid only while the shop is the top screen, so use this property only after
        /// clicking btnShop.
        /// </summary>
        private static ShopView Shop { get { return (ShopView)Device.Top; } }

        [Fact]
        public void UnpaidStoreBuysNothingAndRestoreWithNothingOwnedAlerts()
        {
            using (var phone = new Phone())
            {
                phone.Do("click btnShop");
                Assert.True(phone.Saw("[billing] connect"));
                // Both product IDs are queried as soon as the shop opens, before any buy button is
                // pressed.
                Assert.True(phone.Saw("[billing] products findthecat.noads, findthecat.answer"));

                phone.Do("click btnBuyNoAds");
                Assert.True(Shop.IsError);
                // Each failed purchase replaces ErrorMessage with one that names the product, as
                // the next click shows for the answer product.
                Assert.Equal("The purchase did not go through: findthecat.noads", Shop.ErrorMessage);
                phone.Do("click btnBuyAnswer");
                Assert.Equal("The purchase did not go through: findthecat.answer", Shop.ErrorMessage);
                // A failed purchase leaves the settings as they were: ads stay visible and the
                // answer count stays at 0.
                Assert.True(Phone.Settings.IsAdsVisibleSetting);
                Assert.Equal(0, Phone.Settings.AnswersSetting);

                // The surprise box button runs a restore; with nothing owned it shows an alert and
                // not an error.
                phone.Do("click btnBuySurpriseBox");
                Assert.Contains("[dialog] Nothing to restore | No purchases were found for this account. | [OK]", phone.Screen);
            }
        }

        [Fact]
        public void PaidNoAdsTurnsAdsOffOnceAndGameShowsNone()
        {
            using (var phone = new Phone())
            {
                BillingStore.SetPaid("findthecat.noads");
                phone.Do("click btnShop");
                phone.Do("click btnBuyNoAds");
                Assert.False(Phone.Settings.IsAdsVisibleSetting);
                Assert.Contains("[dialog] Thank you! | Ads are removed.", phone.Screen);
                phone.Do("dialog positive");
                phone.Do("click btnBuySurpriseBox");
                // The restore after the no-ads purchase must not show the thank-you dialog a
                // second time, so the count stays at 1.
                Assert.Equal(1, phone.Count("[dialog] Thank you! | Ads are removed."));

                phone.Do("back");
                phone.Play();
                // With ads turned off, the game leaves the ad container empty.
                Assert.Equal(0, phone.View<LinearLayout>("layoutAdmob").ChildCount);
                phone.Do("back");
                // Pressing back in the game raises a dialog that is confirmed here, and no ad
                // event may have been logged during the whole game.
                phone.Do("dialog positive");
                Assert.False(phone.Saw("[ad]"));
            }
        }

        [Fact]
        public void PaidAnswerIsConsumedAndAddsOneStoredAnswer()
        {
            using (var phone = new Phone())
            {
                BillingStore.SetPaid("findthecat.answer");
                phone.Do("click btnShop");
                phone.Do("click btnBuyAnswer");
                Assert.Equal(1, Phone.Settings.AnswersSetting);
                // An answer is consumed at the store as part of the purchase, which is what lets
                // it be bought again.
                Assert.True(phone.Saw("[billing] consumed findthecat.answer"));
                Assert.Contains("[dialog] Thank you! | Your purchase has been added.", phone.Screen);
            }
        }

        [Fact]
        public void RestoreAppliesOwnedNoAdsAndConsumesOwnedAnswer()
        {
            using (var phone = new Phone())
            {
                BillingStore.SetOwned("findthecat.noads");
                BillingStore.SetOwned("findthecat.answer");
                phone.Do("click btnShop");
                phone.Do("click btnBuySurpriseBox");
                // Restore applies owned no-ads and consumes the owned answer, which adds one
                // answer.
                Assert.False(Phone.Settings.IsAdsVisibleSetting);
                Assert.Equal(1, Phone.Settings.AnswersSetting);
                phone.Do("click btnBuySurpriseBox");
                // A second restore adds nothing, because the owned answer was consumed by the
                // first restore.
                Assert.Equal(1, Phone.Settings.AnswersSetting);
            }
        }

        [Fact]
        public void FailedConsumeSetsErrorAndAddsNothing()
        {
            using (var phone = new Phone())
            {
                BillingStore.SetPaid("findthecat.answer");
                BillingStore.FailConsume("findthecat.answer");
                phone.Do("click btnShop");
                phone.Do("click btnBuyAnswer");
                Assert.True(Shop.IsError);
                Assert.Contains("error while consuming findthecat.answer", Shop.ErrorMessage);
                // The answer is added only after a successful consume, so a failed consume sets
                // the error and leaves the count at 0.
                Assert.Equal(0, Phone.Settings.AnswersSetting);
            }
        }
    }
}
