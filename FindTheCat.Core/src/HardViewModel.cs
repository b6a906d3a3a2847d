/*
 * Mirrors the ILeaderboards service for a single level. A call to Start hooks the service's change
 * event, stores the level, looks up its display name through IGameHelper and requests its scores.
 * From then on the handler copies the service's ScoreList and IsGettingScore into this view model.
 * Reset undoes Start: it clears the level data and unhooks the handler, so the two calls should
 * come in pairs.
 */
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using FindTheCat.Core.Models;
using FindTheCat.Core.Services;
using System.Collections.Generic;
using System.ComponentModel;

namespace FindTheCat.Core
{
    public class HardViewModel
        : MvxViewModel
    {
        #region Fileds

        private ILeaderboards leaderboards;

        private string currentLevelName;
        private bool isGettingScore;
        private List<Score> scoreList;
        private int level;
        #endregion

        #region Constructor

        public HardViewModel()
        {
            leaderboards = Mvx.Resolve<ILeaderboards>();
        }

        public void Start(int level)
        {
            // Hooking the event before calling GetScores ensures that no change raised while the
            // scores load is missed.
            leaderboards.PropertyChanged += Leaderboards_PropertyChanged;
            Level = level;

            var helper = Mvx.Resolve<IGameHelper>();
            CurrentLevelName = helper.GetLevelName(Level);

            leaderboards.GetScores(Level);
        }

        /// <summary>
        /// Only the two property names tested here are acted on, and they must match the names the
        /// service raises. The copied list may belong to whichever level the service last fetched.
        /// </summary>
        private void Leaderboards_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ScoreList")
            {
                ScoreList = leaderboards.ScoreList;
            }
            else if (e.PropertyName == "IsGettingScore")
            {
                IsGettingScore = leaderboards.IsGettingScore;
            }
        }
        #endregion

        #region Properties

        #region CurrentLevelName (Property)

        public string CurrentLevelName
        {
            get { return currentLevelName; }
            set
            {
                if (currentLevelName != value)
                {
                    currentLevelName = value;
                    RaisePropertyChanged(() => CurrentLevelName);
                }
            }
        }
        #endregion

        #region IsGettingScore (Property)

        public bool IsGettingScore
        {
            get { return isGettingScore; }
            set
            {
                if (isGettingScore != value)
                {
                    isGettingScore = value;
                    RaisePropertyChanged("IsGettingScore");
                }
            }
        }
        #endregion

        #region ScoreList (Property)

        public List<Score> ScoreList
        {
            get { return scoreList; }
            set
            {
                // The list is compared by reference, so replacing it with the very same instance
                // raises no change.
                if (scoreList != value)
                {
                    scoreList = value;
                    RaisePropertyChanged("ScoreList");
                }
            }
        }
        #endregion

        #region Level (Property)

        public int Level
        {
            get { return level; }
            set
            {
                // No equality check here: every assignment, including Start and Reset, raises a
                // Level change.
                level = value;
                RaisePropertyChanged(() => Level);
            }
        }
        #endregion

        #endregion

        #region Reset

        /// <summary>
        /// The cleared values are announced before the handler is detached. IsGettingScore is not
        /// reset.
        /// </summary>
        public void Reset()
        {
            Level = 0;
            ScoreList = null;
            CurrentLevelName = null;
            leaderboards.PropertyChanged -= Leaderboards_PropertyChanged;
        }
        #endregion
    }
}
