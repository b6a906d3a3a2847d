/*
 * Level picker. Each of the five buttons passes a fixed index from 0 to 4 to selectLevel. That
 * method opens GameViewModel for the index when it does not exceed AllowedLevelSetting. Otherwise
 * it stores the choice in SelectedLevelSetting and shows a locked-level alert.
 */
using Chance.MvvmCross.Plugins.UserInteraction;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using FindTheCat.Core.Services;

namespace FindTheCat.Core.ViewModels
{
	public class LevelsViewModel : MvxViewModel
	{
		private IGameSettings settings;
		private ISoundManager soundManager;
		private bool isFromDialogBox;

		public LevelsViewModel()
		{
			this.BtnVeryEasyClick = new MvxCommand(this.BtnVeryEasyClickExec);
			this.BtnEasyClick = new MvxCommand(this.BtnEasyClickExec);
			this.BtnMediumClick = new MvxCommand(this.BtnMediumClickExec);
			this.BtnHardClick = new MvxCommand(this.BtnHardClickExec);
			this.BtnInsaneClick = new MvxCommand(this.BtnInsaneClickExec);

			this.settings = Mvx.Resolve<IGameSettings>();
			this.soundManager = Mvx.Resolve<ISoundManager>();
		}

		/// <summary>
		/// Raises a change on every assignment. This class sets it only to true, after a
		/// locked-level alert closes.
		/// </summary>
		public bool IsFromDialogBox
		{
			get
			{
				return this.isFromDialogBox;
			}

			set
			{
				this.isFromDialogBox = value;
				this.RaisePropertyChanged(() => this.IsFromDialogBox);
			}
		}

		#region Buttons
		public IMvxCommand BtnVeryEasyClick { get; protected set; }

		protected void BtnVeryEasyClickExec()
		{
			this.selectLevel(0);
		}

		public IMvxCommand BtnEasyClick { get; protected set; }

		protected void BtnEasyClickExec()
		{
			this.selectLevel(1);
		}

		public IMvxCommand BtnMediumClick { get; protected set; }

		protected void BtnMediumClickExec()
		{
			this.selectLevel(2);
		}

		public IMvxCommand BtnHardClick { get; protected set; }

		protected void BtnHardClickExec()
		{
			this.selectLevel(3);
		}

		public IMvxCommand BtnInsaneClick { get; protected set; }

		protected void BtnInsaneClickExec()
		{
			this.selectLevel(4);
		}
		#endregion

		/// <summary>
		/// Example: with AllowedLevelSetting 1, index 1 opens the game and index 2 shows the locked
		/// alert. The click sound plays in both cases.
		/// </summary>
		private async void selectLevel(int level)
		{
			this.soundManager.PlaySound("click");

			if (level <= this.settings.AllowedLevelSetting)
			{
				this.ShowViewModel<GameViewModel>(new GameViewModel.Parameters { Level = level });
			}
			else
			{
				this.settings.SelectedLevelSetting = level;

				var message = "dialogmessage_level_locked";
				var title = "dialogtitle_level_locked";

				await Mvx.Resolve<IUserInteraction>().AlertAsync(message, title, "OK");
				// Set only after the awaited alert returns, so the view sees it once the dialog
				// has been dismissed.
				this.IsFromDialogBox = true;
			}
		}
	}
}
