/*
 * Runs one play of a level. Init loads a shuffled list of the level's image names and the answer
 * lines for that level. The view then pulls images one at a time through GetNewCatImage and passes
 * taps to CheckAnswer. A timer service's change events count SecondsElapsed up for each image,
 * which drives TimeLeft and sets IsTimesUp once the level length is passed. Each image's seconds
 * are added to TotalTime when the next image is fetched, or when IsLevelCompleted turns true for
 * the last image, and SubmitScore sends that total.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Chance.MvvmCross.Plugins.UserInteraction;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using FindTheCat.Core.Services;

namespace FindTheCat.Core.ViewModels
{
	public class GameViewModel : MvxViewModel
	{
		private IGameSettings settings;
		private IMatrixTransform matrixTransform;
		private IGameTimer gameTimer;
		private ISoundManager soundManager;
		private ILeaderboards leaderboards;
		private ILevelName levelName;
		private IGameHelper gameHelper;
		private IAnswers answers;
		/// <summary>
		/// Static, so every instance shares one generator for picking meow sounds.
		/// </summary>
		private static Random random = new Random();

		private bool isSubmittingScore;
		private int secondsElapsed;
		private int timeLeft;
		private int totalTime;
		private int levelLength;
		private bool isTimesUp;
		private int imageViewWidth;
		private int imageViewHeight;
		private int bitmapWidth;
		private int bitmapHeight;
		private int level;
		private int screenWidth;
		/// <summary>
		/// Zero means CheckAnswer skips the division and scales the answer rectangle by
		/// ScreenDensity alone.
		/// </summary>
		private float inSampleSize;
		/// <summary>
		/// Counts the images handed out so far and is also the index of the next file name to
		/// serve.
		/// </summary>
		private int questionNo;
		private bool isCatFound;
		private float screenDensity;
		private string currentLevelName;
		private string currentFileName;
		private bool isLevelCompleted;

		private List<string> meows = new List<string>();

		/// <summary>
		/// Each entry is a comma-separated line: a file name, then x1, y1, x2, y2 as read by
		/// AnswerCoordinates.
		/// </summary>
		private List<string> levelAnswers;
		private List<string> levelFileNames;

		public class Parameters
		{
			public int Level { get; set; }
		}

		public GameViewModel()
		{
			this.BtnAnswer = new MvxCommand(this.BtnAnswerExec);
			this.gameTimer = Mvx.Resolve<IGameTimer>();
			this.matrixTransform = Mvx.Resolve<IMatrixTransform>();
			this.settings = Mvx.Resolve<IGameSettings>();
			this.soundManager = Mvx.Resolve<ISoundManager>();
			this.leaderboards = Mvx.Resolve<ILeaderboards>();
			this.levelName = Mvx.Resolve<ILevelName>();
			this.gameHelper = Mvx.Resolve<IGameHelper>();
			this.answers = Mvx.Resolve<IAnswers>();
			this.BtnLevelCompletedClick = new MvxCommand(this.BtnLevelCompletedExec);
			this.SubmitScore = new MvxCommand(this.SubmitScoreExec);
			// Events from these two services are the only way SecondsElapsed and IsSubmittingScore
			// change outside resets.
			gameTimer.PropertyChanged += handleTimerPropertyChanged;
			leaderboards.PropertyChanged += leaderboards_PropertyChanged;

			meows.Add("meow0");
			meows.Add("meow1");
			meows.Add("meow2");
			meows.Add("meow3");
			meows.Add("meow4");
			meows.Add("meow5");
			meows.Add("meow6");
			meows.Add("meow7");
		}

		void leaderboards_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsSubmittingScore")
			{
				this.IsSubmittingScore = this.leaderboards.IsSubmittingScore;
			}
		}

		/// <summary>
		/// Adds one per notification rather than reading the timer, so each "SecondsElapsed" event
		/// from the timer counts as exactly one second.
		/// </summary>
		private void handleTimerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "SecondsElapsed")
			{
				this.SecondsElapsed += 1;
			}
		}

		/// <summary>
		/// Level is set first because the name, file names, answers and length are all looked up by
		/// it. TimeLeft is not recomputed here, so it first reflects the new LevelLength when
		/// SecondsElapsed next changes.
		/// </summary>
		public void Init(Parameters parameters)
		{
			this.Level = parameters.Level;
			this.CurrentLevelName = this.gameHelper.GetLevelName(this.Level);

			reset();

			this.setLevelFileNames();
			this.setLevelAnswers();
			this.LevelLength = this.gameHelper.GetLevelLength(this.Level);
		}

		/// <summary>
		/// Does nothing unless the timer is running. With answer credits left, it asks for
		/// confirmation and spends one credit only on OK. With none left, it shows an alert.
		/// </summary>
		private async void useAnswer()
		{
			this.soundManager.PlaySound("click");

			if (this.IsTimerRunning)
			{
				if (this.settings.AnswersSetting > 0)
				{
					const string Title = "dialogtitle_game_answer";
					const string Message = "dialogmessage_game_answer";
					const string OkText = "OK";
					const string CancelText = "Cancel";

					var confirm = await Mvx.Resolve<IUserInteraction>().ConfirmAsync(Message, Title, OkText, CancelText);

					if (confirm) // user clicked OK
					{
						this.settings.AnswersSetting--;
						this.showAnswer();
					}
				}
				else
				{
					string title = "dialogtitle_game_noanswer";
					string message = "dialogmessage_game_noanswer";

					Mvx.Resolve<IUserInteraction>().Alert(message, null, title, "OK");
				}
			}
		}

		public IMvxCommand BtnAnswer { get; protected set; }
		protected void BtnAnswerExec()
		{
			this.useAnswer();
		}

		/// <summary>
		/// Reuses the current Level, name and length. It only clears the progress and builds a
		/// fresh shuffled image order.
		/// </summary>
		public void RestartLevel()
		{
			reset();
			this.setLevelFileNames();
			this.setLevelAnswers();
		}

		public void DisposeTimer()
		{
			this.gameTimer.Dispose();
		}

		public void StopTimer()
		{
			this.gameTimer.Stop();
		}

		public void StartTimer()
		{
			this.gameTimer.Start();
		}

		public bool IsTimerRunning
		{
			get
			{
				return this.gameTimer.IsEnable;
			}
		}

		public bool IsSubmittingScore
		{
			get
			{
				return this.isSubmittingScore;
			}
			set
			{
				if (this.isSubmittingScore != value)
				{
					this.isSubmittingScore = value;
					this.RaisePropertyChanged("IsSubmittingScore");
				}
			}
		}

		public IMvxCommand BtnLevelCompletedClick { get; protected set; }

		protected void BtnLevelCompletedExec()
		{
			this.soundManager.PlaySound("click");
			this.Close(this);
		}

		/// <summary>
		/// Example: with LevelLength 30, a value of 30 gives TimeLeft 0 but the level is not yet
		/// over. A value of 31 gives remaining -1, which stops the timer and sets IsTimesUp.
		/// </summary>
		public int SecondsElapsed
		{
			get
			{
				return this.secondsElapsed;
			}
			set
			{
				if (this.secondsElapsed != value)
				{
					this.secondsElapsed = value;
					var remaining = this.LevelLength - this.secondsElapsed;

					if (remaining >= 0)
					{
						//Time Left
						this.TimeLeft = remaining;
					}
					else
					{
						//Times Up
						this.TimeLeft = 0;
						this.StopTimer();
						this.IsTimesUp = true;

					}

					this.RaisePropertyChanged(() => this.SecondsElapsed);
				}
			}
		}

		public int TimeLeft
		{
			get
			{
				return this.timeLeft;
			}
			private set
			{
				if (this.timeLeft != value)
				{
					this.timeLeft = value;
					this.RaisePropertyChanged(() => this.TimeLeft);
				}
			}
		}

		public int TotalTime
		{
			get
			{
				return this.totalTime;
			}
			private set
			{
				if (this.totalTime != value)
				{
					this.totalTime = value;
					this.RaisePropertyChanged(() => this.TotalTime);
				}
			}
		}

		public int LevelLength
		{
			get
			{
				return this.levelLength;
			}
			private set
			{
				if (this.levelLength != value)
				{
					this.levelLength = value;
					this.RaisePropertyChanged(() => this.LevelLength);
				}
			}
		}

		/// <summary>
		/// Raises a change on every assignment, even an unchanged one, so views re-evaluate each
		/// time reset or resetForNextImage clears it.
		/// </summary>
		public bool IsTimesUp
		{
			get
			{
				return this.isTimesUp;
			}

			set
			{
				this.isTimesUp = value;
				this.RaisePropertyChanged(() => this.IsTimesUp);
			}
		}

		public int ImageViewWidth
		{
			get
			{
				return this.imageViewWidth;
			}
			set
			{
				if (this.imageViewWidth != value)
				{
					this.imageViewWidth = value;
					this.RaisePropertyChanged(() => this.ImageViewWidth);
				}
			}
		}

		/// <summary>
		/// Reads like "&lt;level name&gt; 3/10". It is computed from other values, so the
		/// QuestionNo setter raises its change.
		/// </summary>
		public string LevelProgressInfo
		{
			get
			{
				return string.Format("{0} {1}/{2}", this.levelName.GetLevelName(this.Level), this.QuestionNo, this.GetLevelImageCount);
			}
		}

		public int ImageViewHeight
		{
			get
			{
				return this.imageViewHeight;
			}
			set
			{
				if (this.imageViewHeight != value)
				{
					this.imageViewHeight = value;
					this.RaisePropertyChanged(() => this.ImageViewHeight);
				}
			}
		}

		public int BitmapWidth
		{
			get
			{
				return this.bitmapWidth;
			}
			set
			{
				this.bitmapWidth = value;
				this.RaisePropertyChanged(() => this.BitmapWidth);
			}
		}

		public int BitmapHeight
		{
			get
			{
				return this.bitmapHeight;
			}
			set
			{
				this.bitmapHeight = value;
				this.RaisePropertyChanged(() => this.BitmapHeight);
			}
		}

		public int Level
		{
			get
			{
				return this.level;
			}
			set
			{
				this.level = value;
				this.RaisePropertyChanged(() => this.Level);
			}
		}

		public int ScreenWidth
		{
			get
			{
				return this.screenWidth;
			}
			set
			{
				this.screenWidth = value;
				this.RaisePropertyChanged(() => this.ScreenWidth);
			}
		}

		public float InSampleSize
		{
			get
			{
				return this.inSampleSize;
			}
			set
			{
				this.inSampleSize = value;
				this.RaisePropertyChanged(() => this.InSampleSize);
			}
		}

		public int QuestionNo
		{
			get
			{
				return this.questionNo;
			}
			set
			{
				if (this.questionNo != value)
				{
					this.questionNo = value;
					this.RaisePropertyChanged(() => this.QuestionNo);
					this.RaisePropertyChanged(() => this.LevelProgressInfo);
				}
			}
		}

		public bool IsCatFound
		{
			get
			{
				return this.isCatFound;
			}
			set
			{
				if (this.isCatFound != value)
				{
					this.isCatFound = value;
					this.RaisePropertyChanged(() => this.IsCatFound);
				}
			}
		}

		public float ScreenDensity
		{
			get
			{
				return this.screenDensity;
			}
			set
			{
				if (this.screenDensity != value)
				{
					this.screenDensity = value;
					this.RaisePropertyChanged(() => this.ScreenDensity);
				}
			}
		}

		public string CurrentLevelName
		{
			get
			{
				return this.currentLevelName;
			}
			set
			{
				if (this.currentLevelName != value)
				{
					this.currentLevelName = value;
					this.RaisePropertyChanged(() => this.CurrentLevelName);
				}
			}
		}

		public string CurrentFileName
		{
			get
			{
				return this.currentFileName;
			}
			set
			{
				this.currentFileName = value;
				this.RaisePropertyChanged(() => this.CurrentFileName);
			}
		}

		public bool IsLevelCompleted
		{
			get
			{
				return this.isLevelCompleted;
			}
			set
			{
				if (this.isLevelCompleted != value)
				{
					this.isLevelCompleted = value;
					// No next image follows the final one, so its seconds are banked here.
					if (value)
						this.TotalTime += this.SecondsElapsed;
					this.RaisePropertyChanged(() => this.IsLevelCompleted);
				}
			}
		}

		public List<string> LevelAnswers
		{
			get
			{
				return levelAnswers;
			}
			set
			{
				levelAnswers = value;
				this.RaisePropertyChanged(() => LevelAnswers);
			}
		}

		public List<string> LevelFileNames
		{
			get
			{
				return this.levelFileNames;
			}
			set
			{
				this.levelFileNames = value;
				this.RaisePropertyChanged(() => LevelFileNames);
			}
		}

		public IMvxCommand SubmitScore { get; protected set; }

		protected void SubmitScoreExec()
		{
			this.soundManager.PlaySound("click");
			this.leaderboards.SubmitScore(this.TotalTime, this.Level);
		}

		/// <summary>
		/// Asks the helper on each read, so it follows whatever Level is current.
		/// </summary>
		public int GetLevelImageCount
		{
			get { return this.gameHelper.GetLevelImageCount(this.Level); }
		}

		/// <summary>
		/// Example with 10 images: at QuestionNo 9 it serves LevelFileNames[9] and QuestionNo
		/// becomes 10. The next call returns null. Each call first banks the previous image's
		/// seconds into TotalTime through resetForNextImage.
		/// </summary>
		public string GetNewCatImage()
		{
			if (this.QuestionNo < this.GetLevelImageCount)
			{
				this.resetForNextImage();
				this.CurrentFileName = this.LevelFileNames[this.QuestionNo];
				this.QuestionNo++;
				return this.CurrentFileName;
			}

			return null;
		}

		private void showAnswer()
		{
			this.playRandomMeow();
			this.IsCatFound = true;
		}

		/// <summary>
		/// Scales the answer rectangle from the stored coordinates into bitmap space, dividing by
		/// InSampleSize when set and multiplying by ScreenDensity. It maps the touch through the
		/// matrix transform and tests it against the rectangle with inclusive bounds. Example:
		/// TopLeft (200,100), InSampleSize 2 and density 1.5 give x1 150, y1 75.
		/// </summary>
		public bool CheckAnswer(Tuple<float, float> position)
		{
			bool blnAnswered = false;
			int x1, y1, x2, y2;

			if (this.InSampleSize == 0)
			{
				x1 = (int)(this.AnswerCoordinates.TopLeft.Item1 * this.ScreenDensity);
				y1 = (int)(this.AnswerCoordinates.TopLeft.Item2 * this.ScreenDensity);
				x2 = (int)(this.AnswerCoordinates.BottomRight.Item1 * this.ScreenDensity);
				y2 = (int)(this.AnswerCoordinates.BottomRight.Item2 * this.ScreenDensity);
			}
			else
			{
				x1 = (int)(this.AnswerCoordinates.TopLeft.Item1 / this.InSampleSize * this.ScreenDensity);
				y1 = (int)(this.AnswerCoordinates.TopLeft.Item2 / this.InSampleSize * this.ScreenDensity);
				x2 = (int)(this.AnswerCoordinates.BottomRight.Item1 / this.InSampleSize * this.ScreenDensity);
				y2 = (int)(this.AnswerCoordinates.BottomRight.Item2 / this.InSampleSize * this.ScreenDensity);
			}

			Mvx.Trace("CheckAnswer ======================");

			float[] bitmapTouchCoords = this.matrixTransform.GetBitmapTouchCoords(new float[] { position.Item1, position.Item2 });

			Mvx.Trace("X {0} < {1} < {2}", x1, (int)bitmapTouchCoords[0], x2);
			Mvx.Trace("Y {0} < {1} < {2}", y1, (int)bitmapTouchCoords[1], y2);

			if ((int)bitmapTouchCoords[0] >= x1 && (int)bitmapTouchCoords[1] >= y1 && (int)bitmapTouchCoords[0] <= x2 && (int)bitmapTouchCoords[1] <= y2)
			{
				blnAnswered = true;
				this.playRandomMeow();
			}

			// A miss also sets IsCatFound to false, clearing any earlier found state for this
			// image.
			this.IsCatFound = blnAnswered;

			return blnAnswered;
		}

		private void playRandomMeow()
		{
			// Picks one of the sounds added in the constructor.
			var index = random.Next(meows.Count);
			this.soundManager.PlaySound(meows[index]);
		}

		/// <summary>
		/// Takes the first answer line whose text before its first comma equals CurrentFileName.
		/// For example, "x_03.jpg,120,40,180,95" gives TopLeft (120,40) and BottomRight (180,95).
		/// With no match it returns a Coordinates whose points are null.
		/// </summary>
		public Coordinates AnswerCoordinates
		{
			get
			{
				var inputCoordinates = new Coordinates();

				var answer = this.LevelAnswers.FirstOrDefault(x => x.Substring(0, x.IndexOf(',')) == this.CurrentFileName);

				if (answer != null)
				{
					const int X1 = 1;
					const int Y1 = 2;
					const int X2 = 3;
					const int Y2 = 4;

					var answerArray = answer.Split(',');

					inputCoordinates.TopLeft = new Tuple<int, int>(int.Parse(answerArray[X1]), int.Parse(answerArray[Y1]));
					inputCoordinates.BottomRight = new Tuple<int, int>(int.Parse(answerArray[X2]), int.Parse(answerArray[Y2]));
				}

				return inputCoordinates;
			}
		}

		/// <summary>
		/// Raises the unlocked level only when the current level is the highest unlocked one, so
		/// replaying an earlier level unlocks nothing.
		/// </summary>
		public void UnlockNextLevel()
		{
			if (this.Level == this.settings.AllowedLevelSetting)
			{
				this.settings.AllowedLevelSetting++;
			}
		}

		/// <summary>
		/// Builds names such as "&lt;level file&gt;_01.jpg" up to the image count, with the number
		/// padded to two digits. The list passed through Helper.Shuffle is stored as the order of
		/// play.
		/// </summary>
		private void setLevelFileNames()
		{
			var imageFileNames = new List<string>();

			for (int i = 0; i < this.gameHelper.GetLevelImageCount(this.Level); i++)
			{
				var str = string.Format("{0}_{1}.jpg", this.gameHelper.GetLevelFilename(this.Level), (i + 1).ToString("D2"));

				imageFileNames.Add(str);
			}

			Helper.Shuffle(imageFileNames);

			this.LevelFileNames = imageFileNames;
		}

		private void setLevelAnswers()
		{
			// Keeps the answer lines whose text before the first underscore matches this level's
			// file prefix.
			this.LevelAnswers = this.answers.AllAnswers.Where(x => x.Substring(0, x.IndexOf('_')) == this.gameHelper.GetLevelFilename(this.Level)).ToList();
		}

		/// <summary>
		/// This is the whole-level reset. IsLevelCompleted is cleared before TotalTime is zeroed,
		/// and clearing it does not bank any seconds.
		/// </summary>
		private void reset()
		{
			this.QuestionNo = 0;
			this.SecondsElapsed = 0;
			this.gameTimer.Reset();
			this.IsTimesUp = false;
			this.IsCatFound = false;
			this.IsLevelCompleted = false;
			this.TotalTime = 0; //New Level
		}

		private void resetForNextImage()
		{
			// Must run before SecondsElapsed is zeroed, or the finished image would add 0 to the
			// total. Zeroing SecondsElapsed then sets TimeLeft back to the full LevelLength.
			this.TotalTime += this.SecondsElapsed;
			this.gameTimer.Reset();
			this.SecondsElapsed = 0;
			this.IsTimesUp = false;
			this.IsCatFound = false;
		}
	}
}
