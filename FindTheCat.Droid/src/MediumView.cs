/*
 * Activity labelled Medium that does nothing beyond the MvvmCross base setup and inflating its own
 * layout, which supplies all of its content.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Graphics;
using Android.Util;

using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;

using FindTheCat.Core.ViewModels;
using FindTheCat.Core.Services;

namespace FindTheCat.Droid
{
	[Activity(Label = "Medium")]
	public class MediumView : MvxActivity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			this.SetContentView(Resource.Layout.MediumView_layout);
		}
	}
}
