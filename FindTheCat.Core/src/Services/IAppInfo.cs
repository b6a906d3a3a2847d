namespace FindTheCat.Core.Services
{
    /// <summary>
    /// Platform side of the about screen. AboutViewModel calls the action methods after its click
    /// sound and reads the four strings on every get.
    /// </summary>
    public interface IAppInfo
    {
        #region MoreApps

        void MoreApps();
        #endregion

        #region EmailUs

        void EmailUs();
        #endregion

        #region RateThisGame

        void RateThisGame();
        #endregion

        #region ChangeLog

        void ChangeLog();
        #endregion

        #region CopyrightYear (Property)

        string CopyrightYear { get; }
        #endregion

        #region AppTitle (Property)

        string AppTitle { get; }
        #endregion

        #region Version (Property)

        string Version { get; }
        #endregion

        #region Publisher (Property)

        string Publisher { get; }
        #endregion
    }
}
