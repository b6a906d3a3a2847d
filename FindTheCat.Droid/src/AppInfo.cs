/*
 * Supplies app details and store actions to the shared core through IAppInfo. The constructor
 * reads the package and application info for the running package once, and the title and version
 * properties read from those cached objects. The store actions build Play Store intents from the
 * package name or a publisher search, trying the store app's market scheme first and falling back
 * to the web page when no activity can handle it.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using FindTheCat.Core.Services;
using Android.Content.PM;
using Android.Net;
using Android.Widget;

namespace FindTheCat.Droid
{
	public class AppInfo : IAppInfo
	{
        private PackageInfo packageInfo;
        private ApplicationInfo applicationInfo;
        private Context context;

		public AppInfo(Context context)
		{
            this.context = context;
            // Flag value 0 asks for no extra details; only the package name and version name are
            // read from this object.
            packageInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);
            applicationInfo = context.PackageManager.GetApplicationInfo(context.PackageName, 0);
		}

		public void MoreApps()
		{
			try
			{
                Android.Net.Uri uri = Android.Net.Uri.Parse("market://search?q=pub:WeldeNo");
                Intent intent = new Intent(Intent.ActionView, uri);
                // NewTask is required when starting an activity from a context that is not an
                // Activity, which this stored context may be.
                intent.AddFlags(ActivityFlags.NewTask);
				context.StartActivity(intent);
			}
			catch (ActivityNotFoundException)
			{
                Android.Net.Uri uri = Android.Net.Uri.Parse("http://play.google.com/store/search?q=pub:WeldeNo");
                Intent intent = new Intent(Intent.ActionView, uri);
                intent.AddFlags(ActivityFlags.NewTask);
                context.StartActivity(intent);
			}
		}

		/// <summary>
		/// Unlike the store actions, there is no fallback here, so if no app handles the send
		/// intent the ActivityNotFoundException reaches the caller.
		/// </summary>
		public void EmailUs()
		{
			Intent emailIntent = new Intent(Android.Content.Intent.ActionSend);
            emailIntent.AddFlags(ActivityFlags.NewTask);
            emailIntent.PutExtra(Android.Content.Intent.ExtraEmail, new string[] { "contact@mail.example" });
            emailIntent.SetType("plain/text");
            context.StartActivity(emailIntent);
        }

        public void RateThisGame()
        {
            try
            {
                Android.Net.Uri uri = Android.Net.Uri.Parse("market://details?id=" + packageInfo.PackageName);
                Intent intent = new Intent(Intent.ActionView, uri);
                intent.AddFlags(ActivityFlags.NewTask);
                context.StartActivity(intent);
            }
            catch (ActivityNotFoundException)
            {
                Android.Net.Uri uri = Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=" + packageInfo.PackageName);
                Intent intent = new Intent(Intent.ActionView, uri);
                intent.AddFlags(ActivityFlags.NewTask);
                context.StartActivity(intent);
            }
        }
		public string CopyrightYear
		{
			get
			{
				DateTime currentTime = DateTime.Now;
				DateTime creationTime = new DateTime(Constants.COPYRIGHT_YEAR_START, 1, 1);
				string date = null;
				if (currentTime.Year > creationTime.Year)
				{
					date = String.Format(" - {0}", currentTime.Year.ToString());
				}

				string copyright = String.Format("Copyright {0}{1}", creationTime.Year.ToString(), date);
				return copyright;
			}
		}

        public string AppTitle
		{
            get { return context.PackageManager.GetApplicationLabel(applicationInfo); }
		}

		public string Version
		{
            get { return packageInfo.VersionName; }
		}

		public string Publisher
		{
            get { return Constants.PUBLISHER; }
		}

        /// <summary>
        /// Opens the same store details page as RateThisGame, but without the NewTask flag on
        /// either intent.
        /// </summary>
        public void ChangeLog()
        {
            try
            {
                Android.Net.Uri uri = Android.Net.Uri.Parse("market://details?id=" + packageInfo.PackageName);
                Intent intent = new Intent(Intent.ActionView, uri);
                context.StartActivity(intent);
            }
            catch (ActivityNotFoundException)
            {
                Android.Net.Uri uri = Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=" + packageInfo.PackageName);
                Intent intent = new Intent(Intent.ActionView, uri);
                context.StartActivity(intent);
            }
        }
    }
}
