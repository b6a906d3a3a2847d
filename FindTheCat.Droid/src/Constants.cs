/*
 * Holds app-wide settings: ad test device IDs, support and publisher details, ad and analytics
 * keys, and the billing license key. A static constructor fills the test-device list.
 */
using System.Collections.Generic;

namespace FindTheCat.Droid
{
    public static class Constants
    {
        #region ADMOB TEST DEVICES
        private const string TestDeviceID = "TEST_DEVICE_ID_1";
        private const string TestDeviceID2 = "TEST_DEVICE_ID_2";
        private const string TestDeviceID3 = "TEST_DEVICE_ID_3";
        private const string TestDeviceID4 = "TEST_DEVICE_ID_4";
        private const string TestDeviceID5 = "TEST_DEVICE_ID_5";
        private const string TestDeviceID6 = "TEST_DEVICE_ID_6";
        private const string TestDeviceID7 = "TEST_DEVICE_ID_7";
        private const string TestDeviceID8 = "TEST_DEVICE_ID_8";
        /// <summary>
        /// The static constructor fills this once with the eight IDs above, in declaration order.
        /// The public setter lets callers replace the whole list.
        /// </summary>
        public static List<string> TestDevices { get; set; }
        #endregion ADMOB TEST DEVICES


        public const string SUPPORT_EMAIL = "help@publisher.example";
        public const int COPYRIGHT_YEAR_START = 2015;
        public const string PUBLISHER = "WeldeNo.com";

        #region ADS IDS

        public const string AdMobID = "YOUR_ADMOB_BANNER_ID";
        public const string AdMobInter = "YOUR_ADMOB_INTERSTITIAL_ID";
        public const string AdBuddiz = "YOUR_ADBUDDIZ_PUBLISHER_KEY";
        /// <summary>
        /// ShopView passes this key both to FlurryAgent.Init and to each OnStartSession.
        /// </summary>
        public const string FlurryID = "YOUR_FLURRY_API_KEY";

        #endregion ADS IDS
    

        #region IAP CONSTANTS

        /// <summary>
        /// ShopView passes this to InAppBillingServiceConnection each time it connects to billing.
        /// </summary>
        public const string PUBLIC_KEY = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
        
        #endregion IAP CONSTANTS

        /// <summary>
        /// Runs before the first access to TestDevices, so the list is already filled when it is
        /// first read.
        /// </summary>
        static Constants()
        {
            var devices = new List<string>();
            devices.Add(TestDeviceID);
            devices.Add(TestDeviceID2);
            devices.Add(TestDeviceID3);
            devices.Add(TestDeviceID4);
            devices.Add(TestDeviceID5);
            devices.Add(TestDeviceID6);
            devices.Add(TestDeviceID7);
            devices.Add(TestDeviceID8);
            TestDevices = devices;
        }
    }
}
