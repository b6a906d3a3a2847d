/*
 * Backs the About screen. It exposes four commands that each play the "click" sound and then hand
 * the action to the resolved IAppInfo, plus four read-only strings taken straight from IAppInfo.
 * Both services are resolved in the constructor before the commands are created, so they must be
 * registered by then.
 */
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using FindTheCat.Core.Services;

namespace FindTheCat.Core.ViewModels
{
    public class AboutViewModel
        : MvxViewModel
    {
        #region Fileds

        private IAppInfo appInfo;
        private ISoundManager soundManager;

        #endregion

        #region Constructor

        public AboutViewModel()
        {
            appInfo = Mvx.Resolve<IAppInfo>();
            soundManager = Mvx.Resolve<ISoundManager>();

            // Each command is created without a can-execute check, so every command is always
            // enabled.
            MoreApps = new MvxCommand(MoreAppsExec);
            EmailUs = new MvxCommand(EmailUsExec);
            RateThisGame = new MvxCommand(RateThisGameExec);
            ChangeLog = new MvxCommand(ChangeLogExec);
        }

        #endregion

        #region MoreApps (Command)

        public IMvxCommand MoreApps { get; protected set; }
        protected void MoreAppsExec()
        {
            // Every command follows the same order: first the sound, then the IAppInfo call.
            soundManager.PlaySound("click");
            appInfo.MoreApps();
        }
        #endregion

        #region EmailUs (Command)

        public IMvxCommand EmailUs { get; protected set; }
        protected void EmailUsExec()
        {
            soundManager.PlaySound("click");
            appInfo.EmailUs();
        }
        #endregion

        #region RateThisGame (Command)

        public IMvxCommand RateThisGame { get; protected set; }
        protected void RateThisGameExec()
        {
            soundManager.PlaySound("click");
            appInfo.RateThisGame();
        }
        #endregion

        #region ChangeLog (Command)

        public IMvxCommand ChangeLog { get; protected set; }
        protected void ChangeLogExec()
        {
            soundManager.PlaySound("click");
            appInfo.ChangeLog();
        }
        #endregion

        #region CopyrightYear (Property)

        /// <summary>
        /// These pass-through getters raise no change notification, so a binding sees whatever
        /// IAppInfo returns at the moment it reads.
        /// </summary>
        public string CopyrightYear { get { return appInfo.CopyrightYear; } }
        #endregion

        #region AppTitle (Property)

        public string AppTitle { get { return appInfo.AppTitle; } }
        #endregion

        #region Version (Property)

        public string Version { get { return appInfo.Version; } }
        #endregion

        #region Publisher (Property)

        public string Publisher { get { return appInfo.Publisher; } }
        #endregion
    }
}
