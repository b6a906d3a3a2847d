/*
 * Main menu and the app's first screen. Each of the five button commands plays the click sound and
 * then opens one screen through ShowViewModel: levels, a tab view, options, shop or about.
 * IsFromDialogBox is a bindable flag that this class never sets itself, and it raises a change on
 * every assignment.
 */
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using FindTheCat.Core.Services;

namespace FindTheCat.Core.ViewModels
{
	public class StartViewModel : MvxViewModel
	{
		private bool isFromDialogBox;
		private readonly ISoundManager soundManager;

		public StartViewModel()
		{
			// Resolved once from the container and shared by all five button commands.
			this.soundManager = Mvx.Resolve<ISoundManager>();
			this.BtnPlayClick = new MvxCommand(this.BtnPlayClickExec);
			this.BtnLeaderboardsClick = new MvxCommand(this.BtnLeaderboardsClickExec);
			this.BtnOptionsClick = new MvxCommand(this.BtnOptionsClickExec);
			this.BtnShopClick = new MvxCommand(this.BtnShopClickExec);
			this.BtnAboutClick = new MvxCommand(this.BtnAboutClickExec);
		}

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

		public IMvxCommand BtnPlayClick { get; protected set; }

		protected void BtnPlayClickExec()
		{
			this.soundManager.PlaySound("click");
			this.ShowViewModel<LevelsViewModel>();
		}

		public IMvxCommand BtnLeaderboardsClick { get; protected set; }

		protected void BtnLeaderboardsClickExec()
		{
			this.soundManager.PlaySound("click");
			// The leaderboards button opens TabViewModel.
			this.ShowViewModel<TabViewModel>();
		}

		public IMvxCommand BtnOptionsClick { get; protected set; }

		protected void BtnOptionsClickExec()
		{
			this.soundManager.PlaySound("click");
			this.ShowViewModel<OptionsViewModel>();
		}

		public IMvxCommand BtnShopClick { get; protected set; }

		protected void BtnShopClickExec()
		{
			this.soundManager.PlaySound("click");
			this.ShowViewModel<ShopViewModel>();
		}

		public IMvxCommand BtnAboutClick { get; protected set; }

		protected void BtnAboutClickExec()
		{
			this.soundManager.PlaySound("click");
			this.ShowViewModel<AboutViewModel>();
		}

		#endregion Buttons
	}
}
