/*
 * Follows the ILeaderboards service for one chosen level. Start hooks the service's change event,
 * sets Level, fetches the level's display name from IGameHelper and asks the service for that
 * level's scores. The handler then mirrors the service's ScoreList and IsGettingScore into this
 * view model. Reset clears these values and unhooks the handler, so calls to Start and Reset must
 * balance.
 */
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using FindTheCat.Core.Models;
using FindTheCat.Core.Services;
using System.Collections.Generic;
using System.ComponentModel;

namespace FindTheCat.Core
{
    public class MediumViewModel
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

        public MediumViewModel()
        {
            leaderboards = Mvx.Resolve<ILeaderboards>();
        }

        public void Start(int level)
        {
            // The handler is hooked before GetScores runs so that score and loading-state changes
            // from that request are caught.
            leaderboards.PropertyChanged += Leaderboards_PropertyChanged;
            Level = level;

            var helper = Mvx.Resolve<IGameHelper>();
            CurrentLevelName = helper.GetLevelName(Level);

            leaderboards.GetScores(Level);
        }

        /// <summary>
        /// Reacts only to the two names checked below and copies the service's current values
        /// unfiltered, whatever level they were fetched for.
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
                // Because lists are compared by reference, mutating the existing list and
                // assigning it back raises no change.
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
                // This setter skips the equality check that the other properties use.
                level = value;
                RaisePropertyChanged(() => Level);
            }
        }
        #endregion
        #endregion

        #region Reset

        /// <summary>
        /// Clears the level, list and name (IsGettingScore keeps its value), then stops listening
        /// to the service.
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
