/*
 * Hosts the five difficulty levels as tabs of one MvxTabActivity bound to a TabViewModel. Each
 * tab's content is an intent created for one of the view model's child view models. Switching tabs
 * resets the four levels not chosen, then starts the chosen one with its index from 0 (very easy)
 * to 4 (insane). A Flurry session is opened in OnStart and closed in OnStop.
 */
using System;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Graphics;
using Android.Util;

using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;

using Cirrious.CrossCore;

using FindTheCat.Core;
using FindTheCat.Core.ViewModels;
using FindTheCat.Core.Services;

namespace FindTheCat.Droid
{
    /// <summary>
    /// Locked to portrait. The listed configuration changes are handled without recreating the
    /// activity, so OnCreate, and with it tab creation, doesn't rerun on them.
    /// </summary>
    [Activity(Theme = "@android:style/Theme.NoTitleBar.Fullscreen", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden)]
	public class TabView : MvxTabActivity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

            //background 
            this.Resources.GetDrawable(Resource.Drawable.bg_earth);


			this.SetContentView(Resource.Layout.TabView_layout);

			// Needs the content view set first, because TabHost comes from the inflated layout.
			createTabs();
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

        private void createTabs()
        {
            // The tag given here is the TabId that the TabChanged handler switches on, so each tag
            // must match a case below.
            var veryEasyTab = TabHost.NewTabSpec("veryeasy");
            veryEasyTab.SetIndicator(Resources.GetString(Resource.String.vEasyTitle));
            veryEasyTab.SetContent(this.CreateIntentFor(TabViewModel.VeryEasy));
            TabHost.AddTab(veryEasyTab);

            var easyTab = TabHost.NewTabSpec("easy"); 
            easyTab.SetIndicator(Resources.GetString(Resource.String.easyTitle));
            easyTab.SetContent(this.CreateIntentFor(TabViewModel.Easy));
            TabHost.AddTab(easyTab);

            var mediumTab = TabHost.NewTabSpec("medium");
            mediumTab.SetIndicator(Resources.GetString(Resource.String.mediumTitle));
            mediumTab.SetContent(this.CreateIntentFor(TabViewModel.Medium));
            TabHost.AddTab(mediumTab);

            var hardTab = TabHost.NewTabSpec("hard");
            hardTab.SetIndicator(Resources.GetString(Resource.String.hardTitle));
            hardTab.SetContent(this.CreateIntentFor(TabViewModel.Hard));
            TabHost.AddTab(hardTab);

            var insaneTab = TabHost.NewTabSpec("insane");
            insaneTab.SetIndicator(Resources.GetString(Resource.String.insaneTitle));
            insaneTab.SetContent(this.CreateIntentFor(TabViewModel.Insane));
            TabHost.AddTab(insaneTab);

            // Attached after all tabs are added, so tab changes made while adding them don't reach
            // it. For example, choosing "hard" resets VeryEasy, Easy, Medium and Insane, then
            // calls Hard.Start(3). An id with no case does nothing.
            TabHost.TabChanged += (sender, e) =>
                {
                    switch (e.TabId)
                    {
                        case "veryeasy":
                            TabViewModel.Easy.Reset();
                            TabViewModel.Medium.Reset();
                            TabViewModel.Hard.Reset();
                            TabViewModel.Insane.Reset();
                            TabViewModel.VeryEasy.Start(0);
                            break;
                        case "easy":
                            TabViewModel.VeryEasy.Reset();
                            TabViewModel.Medium.Reset();
                            TabViewModel.Hard.Reset();
                            TabViewModel.Insane.Reset();
                            TabViewModel.Easy.Start(1);
                            break;
                        case "medium":
                            TabViewModel.VeryEasy.Reset();
                            TabViewModel.Easy.Reset();
                            TabViewModel.Hard.Reset();
                            TabViewModel.Insane.Reset();
                            TabViewModel.Medium.Start(2);
                            break;
                        case "hard":
                            TabViewModel.VeryEasy.Reset();
                            TabViewModel.Easy.Reset();
                            TabViewModel.Medium.Reset();
                            TabViewModel.Insane.Reset();
                            TabViewModel.Hard.Start(3);
                            break;
                        case "insane":
                            TabViewModel.VeryEasy.Reset();
                            TabViewModel.Easy.Reset();
                            TabViewModel.Medium.Reset();
                            TabViewModel.Hard.Reset();
                            TabViewModel.Insane.Start(4);
                            break;
                    }
                };
        }

        /// <summary>
        /// Returns null when the bound view model is not a TabViewModel.
        /// </summary>
        protected TabViewModel TabViewModel
        {
            get { return ViewModel as TabViewModel; }
        }
    }
}
