/*
 * Creates an interstitial ad for an ad unit and loads it as a separate step. ConstructFullPageAd
 * must come first, since CustomBuild only loads and returns the ad it is given.
 */
using Android.Content;
using Android.Gms.Ads;
using FindTheCat.Droid;

namespace CelebGame.Droid.Ads
{
    public static class AdWrapper
    {
        public static InterstitialAd ConstructFullPageAd(Context context, string adUnitId)
        {
            var ad = new InterstitialAd(context);
            ad.AdUnitId = adUnitId;
            return ad;
        }

        /// <summary>
        /// Loads the ad with a request that gives test ads to the emulator and Constants.TestDevices.
        /// </summary>
        public static InterstitialAd CustomBuild(InterstitialAd ad)
        {
            var builder = new AdRequest.Builder().AddTestDevice(AdRequest.DeviceIdEmulator);
            foreach (string device in Constants.TestDevices)
            {
                builder.AddTestDevice(device);
            }
            ad.LoadAd(builder.Build());
            return ad;
        }
    }

    /// <summary>
    /// Adds no behaviour to AdListener; every callback keeps its base handling.
    /// </summary>
    public class InterstitialListener : AdListener
    {
    }
}
