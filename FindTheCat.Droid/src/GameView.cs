/*
 * Android screen for the game: it shows one picture at a time, runs a per-picture countdown shown
 * in a progress bar, and reacts to the view model's flags to reveal the answer, the time-up state
 * and the level-complete panel. OnCreate resolves the settings, sound, leaderboard and
 * matrix-transform services, wires the buttons and builds the ads. setImageView then loads each
 * picture by turning the view model's file name into a drawable resource id. OnStart subscribes
 * the two change handlers and OnStop removes them, so view-model and leaderboard changes drive the
 * UI only while the activity is started. OnPause and OnResume stop and restart the timer and
 * music, and layout and focus changes push the image view's size into the view model.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.Provider;
using Android.Gms.Ads;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;
using com.refractored.monodroidtoolkit;
using Chance.MvvmCross.Plugins.UserInteraction;
using FindTheCat.Core.ViewModels;
using FindTheCat.Core.Services;
using Cirrious.CrossCore;

namespace FindTheCat.Droid
{
	[Activity (Label = "Find The Cat", Theme= "@android:style/Theme.NoTitleBar.Fullscreen", 
		ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges=ConfigChanges.Orientation|ConfigChanges.ScreenSize)]
	public class GameView : MvxActivity
	{
		/// <summary>
		/// Hides the base ViewModel behind a cast, so an InvalidCastException follows if the
		/// activity is bound to any other view model type.
		/// </summary>
		new public GameViewModel ViewModel { get { return (GameViewModel)base.ViewModel; } }
		ScaleImageView imageView;
		int imageId;
		ViewGroup layout;
		LinearLayout completedLayout;
		ViewAnimation buttonsAnimation;
		Button btnNav, btnRestartLevel, btnLevelCompleted, btnSubmitScore;
		ImageButton imgBtnShare;
		TextView textViewKittyWins;
		/// <summary>
		/// Recreated each time the cat is found; it draws the answer overlay for the current
		/// picture.
		/// </summary>
		DrawAnswer drawAnswer;
		/// <summary>
		/// After setImageView runs, this holds the current picture's name with its extension
		/// removed.
		/// </summary>
		string filename;
		ImageViewAnimation imageViewAnimation;
		IGameSettings settings;
		ISoundManager soundManager;
		ILeaderboards leaderboards;

		LinearLayout layoutAdmob;
		AdView adView;

		ProgressBar progressBarTimer;

		/// <summary>
		/// Stays null when ads are off or the device is offline at creation, which is why
		/// showInterstitial checks finalAd for null.
		/// </summary>
		CelebGame.Droid.Ads.InterstitialListener interstitialListener = null;
		Android.Gms.Ads.InterstitialAd finalAd;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			settings = Mvx.Resolve<IGameSettings>();
			soundManager = Mvx.Resolve<ISoundManager>();
			leaderboards = Mvx.Resolve<ILeaderboards>();
			// Music is loaded before anything can play it; OnResume and the handlers play and
			// pause these same names.
			loadAllMusic ();
			soundManager.DeviceModel = Android.OS.Build.Model;




			// The layout must be set before the FindViewById calls below, which return views from
			// it.
			SetContentView (Resource.Layout.Game);
			ViewModel.ScreenDensity = Resources.DisplayMetrics.Density;
			ViewModel.ScreenWidth = Resources.DisplayMetrics.WidthPixels; 

			layout = FindViewById <ViewGroup> (Resource.Id.Game);
			completedLayout = FindViewById <LinearLayout> (Resource.Id.layoutLevelCompleted );
			layoutAdmob = FindViewById <LinearLayout> (Resource.Id.layoutAdmob);
			progressBarTimer = FindViewById <ProgressBar> (Resource.Id.progressTimer);

			imgBtnShare = FindViewById <ImageButton> (Resource.Id.btnShare);
			imgBtnShare.Click += (sender, e) => {
				soundManager.PlaySound("click");
				// Sharing happens only while the timer runs, so it is skipped once the cat is
				// found, because finding the cat stops the timer.
				if(!ViewModel.IsTimerRunning)
					return;
				createShareIntent();
			};
			ImageButton imgBtnAppShare = FindViewById <ImageButton>(Resource.Id.btnAppShare);
			imgBtnAppShare.Click += (sender, e) =>{
				soundManager.PlaySound("click");
				shareAppLink();
			};
			btnNav = FindViewById <Button> (Resource.Id.btnNav);
			btnNav.Click += (sender, e) => {
				soundManager.PlaySound("click");
				setImageView();
			};
			btnRestartLevel = FindViewById <Button> (Resource.Id.btnRestartLevel);
			btnRestartLevel.Click += (sender, e) => {
				soundManager.PlaySound("click");
				restartLevel();
			};
			textViewKittyWins = FindViewById<TextView> (Resource.Id.txtKittyWins);
			btnLevelCompleted = FindViewById<Button> (Resource.Id.btnLevelCompleted);
			btnSubmitScore = FindViewById<Button> (Resource.Id.btnSubmitScore);
			imageView = FindViewById <ScaleImageView> (Resource.Id.imgCat);
			imageViewAnimation = new ImageViewAnimation (imageView);	
			// Each layout pass pushes the image view's size into the view model through
			// handleLayoutChange.
			imageView.LayoutChange += handleLayoutChange;	

			imageView.ViewModel = ViewModel;


			// The transform service is resolved from the container and given this image view to
			// act on.
			IMatrixTransform matrixTransform = Mvx.Resolve<IMatrixTransform>();
			matrixTransform.ImgView = imageView;

			// customizeInterface runs before any property change is handled, because it creates
			// buttonsAnimation, which handlePropertyChanged uses.
			customizeInterface();
			setImageView ();
			createBannerAd();
			createInterstitial ();


			Flurry.Analytics.FlurryAgent.SetLogEnabled(true);
			Flurry.Analytics.FlurryAgent.Init(this, Constants.FlurryID);


		}

		void createBannerAd(){
			// A banner is created only when ads are enabled and a connection is active at this
			// moment; otherwise adView stays null, which OnResume, OnPause and OnDestroy check.
			if(settings.IsAdsVisibleSetting && isConnected()){	
				adView = new AdView (this);
				adView.AdSize = AdSize.SmartBanner;
				adView.AdUnitId = "YOUR_BANNER_AD_UNIT_ID";
				// The emulator and every id in Constants.TestDevices are registered as test
				// devices for this request.
				var builder = new AdRequest.Builder().AddTestDevice(AdRequest.DeviceIdEmulator);
				foreach(string device in Constants.TestDevices){
					builder.AddTestDevice(device);
				}
				adView.LoadAd (builder.Build());
				layoutAdmob.AddView (adView);
			}	
		}
		void createInterstitial(){
			if (settings.IsAdsVisibleSetting && isConnected ()) {		
				finalAd = CelebGame.Droid.Ads.AdWrapper.ConstructFullPageAd (this, "YOUR_INTERSTITIAL_AD_UNIT_ID");						
				interstitialListener = new CelebGame.Droid.Ads.InterstitialListener ();
				finalAd.AdListener = interstitialListener;
				CelebGame.Droid.Ads.AdWrapper.CustomBuild (finalAd);
			}
		}
		void showInterstitial(){
			// The ad is shown only if it has finished loading; an ad that is still loading is
			// skipped, not waited for.
			if (settings.IsAdsVisibleSetting && isConnected() && finalAd != null && finalAd.IsLoaded ) {
				finalAd.Show ();
			}
		}
		void shareAppLink(){
			var intent = new Intent(Intent.ActionSend);
			intent.SetType("text/plain");
			// Shares a plain-text store link built from this app's package name.
			intent.PutExtra(Intent.ExtraText, string.Format("http://play.google.com/store/apps/details?id={0}", this.PackageName));
			this.StartActivity(Intent.CreateChooser(intent, Resources.GetString(Resource.String.shareimage)));
		}

		void createShareIntent(){
			// The extension is stripped so that the name matches a drawable resource: for example,
			// cat1.png gives cat1. CurrentFileName must therefore contain a dot.
			string srcfilename = ViewModel.CurrentFileName.Substring(0, ViewModel.CurrentFileName.LastIndexOf('.'));
			Bitmap bitmap = BitmapFactory.DecodeResource(Resources, Resources.GetIdentifier(srcfilename, "drawable", this.PackageName));
			bitmap = addWatermark(bitmap, Resources.GetString(Resource.String.sharewatermark));
			// The watermarked bitmap is inserted into the media store, and the returned content
			// path becomes the stream that the share chooser sends.
			string path = MediaStore.Images.Media.InsertImage(ContentResolver, bitmap, srcfilename, null);
			Android.Net.Uri imageUri = Android.Net.Uri.Parse(path);

			var intent = new Intent(Intent.ActionSend);
			intent.SetType("image/*");
			intent.PutExtra(Intent.ExtraStream, imageUri);
       		this.StartActivity(Intent.CreateChooser(intent, Resources.GetString(Resource.String.shareimage)));
		}
		/// <summary>
		/// Returns a new bitmap of the same size and config, with the source drawn at the origin
		/// and the watermark text drawn on top; the source bitmap itself is not drawn on.
		/// </summary>
		Bitmap addWatermark(Bitmap src, string watermark) {
		    int width = src.Width;
		    int height = src.Height;

    		Bitmap resultB = Bitmap.CreateBitmap(width, height, src.GetConfig());
		    Canvas canvas = new Canvas(resultB);

		    canvas.DrawBitmap(src, 0, 0, null);
    		Paint paint = new Paint();
    		paint.Color = Color.White;
    		// An alpha of 180 out of 255 leaves the text slightly translucent over the picture.
    		paint.Alpha = 180;
    		paint.TextSize = 42;
			// The bundled font is applied only for the en, ms and id languages; other locales keep
			// the default typeface.
			if(Resources.Configuration.Locale.Language == "en"
				|| Resources.Configuration.Locale.Language == "ms" 
				|| Resources.Configuration.Locale.Language == "id"){
				Typeface font = Typeface.CreateFromAsset(Assets, "Fonts/garfield the cat.ttf");
    			paint.SetTypeface(font);
			}
    			paint.AntiAlias = true;
    		// The text's baseline is placed at (40, 50) in bitmap pixels, so it sits near the
    		// top-left corner whatever the image size.
    		canvas.DrawText(watermark, 40, 50, paint);

    		return resultB;
		}
		/// <summary>
		/// Success is shown when IsSubmittingScore turns false with no error flagged. The error
		/// dialog is awaited before IsErrorSubmitting is reset, and the reset raises a second
		/// change that this handler then passes over because the flag is false. The keys are passed
		/// as the dialog's message and title.
		/// </summary>
		async void leaderboards_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if(e.PropertyName == "IsSubmittingScore")
			{
				if(!leaderboards.IsSubmittingScore && !leaderboards.IsErrorSubmitting)
				{			
					var titleMessageKey = "dialogtitle_leaderboard_submitsuccess";
					var messageKey = "dialogmessage_leaderboard_submitsuccess";

					Mvx.Resolve<IUserInteraction>().Alert(messageKey, title: titleMessageKey);
				}
			}
			else if (e.PropertyName == "IsErrorSubmitting")
			{
				if(leaderboards.IsErrorSubmitting)
				{
					var titleMessageKey = "dialogtitle_leaderboard_submiterror";
					var messageKey = "dialogmessage_leaderboard_submiterror";
					await Mvx.Resolve<IUserInteraction>().AlertAsync(messageKey, titleMessageKey);
					leaderboards.IsErrorSubmitting = false;
				}
			}
		}
		#region Lifecycles
		protected override void OnStart ()
		{
			base.OnStart ();		
			// The view is looked up again because OnStop clears imageView.
			imageView = FindViewById <ScaleImageView> (Resource.Id.imgCat);
			// These subscriptions are paired with the removals in OnStop.
			ViewModel.PropertyChanged+=handlePropertyChanged;		
			leaderboards.PropertyChanged += leaderboards_PropertyChanged;
			Flurry.Analytics.FlurryAgent.OnStartSession(this, Constants.FlurryID);	
		}
		protected override void OnStop ()
		{
			base.OnStop ();
			ViewModel.PropertyChanged-=handlePropertyChanged;
			leaderboards.PropertyChanged -= leaderboards_PropertyChanged;
			Flurry.Analytics.FlurryAgent.OnEndSession(this);
			// OnStart looks the view up again; until then the size handlers' try/catch absorbs the
			// null.
			imageView = null;
		}
		protected override void OnResume ()
		{
			base.OnResume ();		
			// adView exists only if the banner was created in OnCreate.
			if(settings.IsAdsVisibleSetting && adView!=null)
				adView.Resume();		
			{
				// The music follows the game state: the sneaking track while the picture is in
				// play, the party track after time is up.
				if(!ViewModel.IsTimesUp)
					soundManager.PlayMusic("sneakycat");
				else
					soundManager.PlayMusic("catparty");
			}
			// This restarts a timer that OnPause stopped: the picture's countdown is still in play
			// when the cat is neither found nor the time up.
			if(!ViewModel.IsCatFound && !ViewModel.IsTimesUp && !ViewModel.IsTimerRunning)
				ViewModel.StartTimer();
		}
		protected override void OnPause ()
		{
			base.OnPause ();
			if(settings.IsAdsVisibleSetting && adView!=null)
				adView.Pause();
			// Both tracks are paused because either one may be playing.
			soundManager.PauseMusic("sneakycat");
			soundManager.PauseMusic("catparty");
			// Stopping the timer here pairs with the restart condition in OnResume.
			if(ViewModel.IsTimerRunning)
				ViewModel.StopTimer();
		}
		protected override void OnDestroy ()
		{	base.OnDestroy ();
			// Tears down the timer, the music and the banner when the activity is destroyed.
			ViewModel.DisposeTimer();
			soundManager.DisposeAllMusic();
			if(adView!=null)
				adView.Destroy();
		}
		#region All Purpose Methods
		void loadAllMusic(){
			// Maps each music name used by PlayMusic and PauseMusic to its raw resource id.
			Dictionary<string,int> SoundFileNoDictionary = new Dictionary<string, int>();
			SoundFileNoDictionary.Add("catparty",Resource.Raw.catparty);
			SoundFileNoDictionary.Add("sneakycat",Resource.Raw.sneakycat);
			soundManager.LoadAllMusic(SoundFileNoDictionary);
		}
		void restartLevel(){
			soundManager.PauseMusic("catparty");
			ViewModel.RestartLevel();
			// kitty_wins shares its bitmap with the resource cache, so it is detached, not recycled.
			imageView.SetImageDrawable(null);
			setImageView();
			soundManager.PlayMusic("sneakycat");
		}
		void setImageView()
		{			
			// If GetNewCatImage returns null, the screen and the timer are left unchanged.
			filename = ViewModel.GetNewCatImage();

			if(filename!=null){
				// With Max equal to LevelLength, TimeLeft maps one-to-one onto progress; each picture
				// starts with a full bar.
				progressBarTimer.Max = ViewModel.LevelLength;
				progressBarTimer.Progress = ViewModel.LevelLength;
				filename = filename.Substring (0, filename.LastIndexOf ('.'));
				// Reads the Resource.Drawable field with that name by reflection, so every image
				// name must exist as a drawable resource.
				imageId = (int)typeof(Resource.Drawable).GetField(filename).GetValue(null);
				// The old bitmap is recycled and its drawable detached before the next picture is
				// set; restartLevel clears kitty_wins beforehand, so that shared bitmap never
				// reaches this step.
				if(imageView.Drawable is BitmapDrawable){					
					((BitmapDrawable)imageView.Drawable).Bitmap.Recycle();
				}			
				if(imageView.Drawable!=null){
					imageView.Drawable.Callback = null;
					imageView.Drawable.Dispose();
					imageView.SetImageDrawable(null);
				}

				imageViewAnimation.SlideIn();
				imageView.SetImageResource (imageId);
				// The timer starts with the new picture, and calculateBitmapSize then reports that
				// picture's pixel size to the view model.
				ViewModel.StartTimer();	
				calculateBitmapSize(imageId);
			}
		}
		void handlePropertyChanged(object sender, PropertyChangedEventArgs e)
		{					
			if (e.PropertyName == "IsCatFound") {
				if(ViewModel.IsCatFound){						
					ViewModel.StopTimer();
					if(imageView==null){
						imageView = FindViewById <ScaleImageView> (Resource.Id.imgCat);
					}
					// The answer rectangle is drawn on the image from AnswerCoordinates and the
					// current picture's resource id.
					drawAnswer = new DrawAnswer(this,imageView,ViewModel.AnswerCoordinates,imageId);
					drawAnswer.DrawRect();
					imageView.SetScaleType(ImageView.ScaleType.FitCenter);
					// Finding the cat in the last picture of the level (QuestionNo equal to the
					// count, for example 10 of 10) sets IsLevelCompleted, whose change is handled
					// below, and unlocks the next level; otherwise the next-picture button
					// appears.
					if(ViewModel.QuestionNo==ViewModel.GetLevelImageCount){
						ViewModel.IsLevelCompleted=true;
						ViewModel.UnlockNextLevel();
					}
					else
					{					
						btnNav.Visibility = ViewStates.Visible;
						buttonsAnimation.AnimateButtons(btnNav,false);
					}
				}			
				else
					btnNav.Visibility = ViewStates.Invisible;
			}		
			else if (e.PropertyName == "IsTimesUp") {					
				// When time is up, the current picture is replaced by kitty_wins, the music
				// switches, and the restart button and text are shown.
				if(ViewModel.IsTimesUp){		
					if(imageView.Drawable!=null){
						imageView.Drawable.Dispose();
					}
					soundManager.PauseMusic("sneakycat");
					soundManager.PlayMusic("catparty");
					imageView.SetImageResource(Resource.Drawable.kitty_wins);
					imageViewAnimation.ZoomOut();										
					btnRestartLevel.Visibility = ViewStates.Visible;
					textViewKittyWins.Visibility = ViewStates.Visible;
					buttonsAnimation.AnimateButtons(btnRestartLevel,false);					
				}				
				else
					{
					btnRestartLevel.Visibility = ViewStates.Invisible;
					textViewKittyWins.Visibility = ViewStates.Invisible;
					}
			}		
			else if (e.PropertyName == "IsLevelCompleted") {
				if(ViewModel.IsLevelCompleted)
				{
					completedLayout.Visibility = ViewStates.Visible;
					btnNav.Visibility = ViewStates.Invisible;
					buttonsAnimation.AnimateButtons(btnLevelCompleted,false);
					buttonsAnimation.AnimateButtons(btnSubmitScore,false);
					// The interstitial is offered when a level is completed, and again on a
					// confirmed exit.
					showInterstitial();
				}
				else
					completedLayout.Visibility = ViewStates.Invisible;
			}
			else if (e.PropertyName == "IsSubmittingScore") {
				// The completed panel is hidden while a score is being submitted and shown again
				// afterwards.
				if(ViewModel.IsSubmittingScore){					
					completedLayout.Visibility = ViewStates.Invisible;
				}
				else
				{
					completedLayout.Visibility = ViewStates.Visible;
				}
			}	
			else if (e.PropertyName == "TimeLeft") {
				progressBarTimer.Progress = ViewModel.TimeLeft;
			}			
		}
		#endregion
		public override void OnWindowFocusChanged (bool hasFocus)
		{
			base.OnWindowFocusChanged (hasFocus);
			// The size is reported again each time the window gains focus, in addition to the
			// reports from layout changes.
			if(hasFocus)
				try{
					ViewModel.ImageViewWidth = imageView.Width;
					ViewModel.ImageViewHeight = imageView.Height;
				}catch{}
		}
		public async override void OnBackPressed()
		{					
			var message = "dialogmessage_game_exit";
			var title = "dialogtitle_game_exit";				
			// The activity closes only on confirmation; the interstitial is shown first, then
			// Finish runs.
			var result = await Mvx.Resolve<IUserInteraction>().ConfirmAsync(message, title);
			if(result)
			{
				showInterstitial();
				Finish();
			}
		}
		#endregion
		void handleLayoutChange (object sender, View.LayoutChangeEventArgs e)
		{	
			try{
				ViewModel.ImageViewWidth = imageView.Width;
				ViewModel.ImageViewHeight = imageView.Height;
			}
			catch{}
		}
		void calculateBitmapSize(int id)
		{
			BitmapFactory.Options o = new BitmapFactory.Options();
			
			/* 
			 * If set to true, the decoder will return null (no bitmap), but the out... 
			 * fields will still be set, allowing the caller to query the bitmap without 
			 * having to allocate the memory for its pixels.
			 */
			o.InJustDecodeBounds = true;
			
			// Only the dimensions are filled in, so the view model receives the picture's pixel
			// width and height without the pixels being loaded.
			BitmapFactory.DecodeResource(Resources,id,o);
			ViewModel.BitmapWidth =  o.OutWidth;
			ViewModel.BitmapHeight =  o.OutHeight;
		}

		void customizeInterface()
		{
			// ViewAnimation is built over the root layout, and the custom font is applied to that
			// same layout.
			buttonsAnimation = new ViewAnimation (this, layout);	
			CustomFont font = new CustomFont(this);
			font.SetFont(layout);
		}

		bool isConnected(){
			ConnectivityManager cm =(ConnectivityManager) GetSystemService(Context.ConnectivityService);
			var activeConnection =  cm.ActiveNetworkInfo;
			// Returns false when there is no active network, or when the active one is not
			// connected.
			return (activeConnection != null) &&  activeConnection.IsConnected;
		}
	}
}
