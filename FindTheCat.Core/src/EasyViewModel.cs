/*
 * Shows the scores of one level by mirroring the ILeaderboards service. Start subscribes to the
 * service's change events, sets Level, gets the level's display name from IGameHelper and asks the
 * service for that level's scores. The handler then copies ScoreList and IsGettingScore across as
 * the service announces them. Reset clears the level data and removes the subscription, so each
 * Start should be paired with one Reset.
 */
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using FindTheCat.Core.Models;
using FindTheCat.Core.Services;
using System.Collections.Generic;
using System.ComponentModel;

namespace FindTheCat.Core
{
    public class EasyViewModel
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

        public EasyViewModel()
        {
            leaderboards = Mvx.Resolve<ILeaderboards>();
        }

        public void Start(int level)
        {
            // The subscription comes before GetScores so that change events raised during or after
            // the fetch reach the handler.
            leaderboards.PropertyChanged += Leaderboards_PropertyChanged;
            Level = level;

            var helper = Mvx.Resolve<IGameHelper>();
            CurrentLevelName = helper.GetLevelName(Level);

            leaderboards.GetScores(Level);
        }

        /// <summary>
        /// Copies whatever list the service holds at that moment, without checking which level that
        /// list was fetched for.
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
                // This is a reference comparison: assigning the same list instance again raises
                // nothing, so items added inside the list are not announced.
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
                // Unlike the other setters, this one raises a change even when the new level
                // equals the old one.
                level = value;
                RaisePropertyChanged(() => Level);
            }
        }
        #endregion

        #endregion

        #region Reset

        /// <summary>
        /// IsGettingScore keeps its last value. After the unsubscribe, later service events no
        /// longer reach this view model.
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
