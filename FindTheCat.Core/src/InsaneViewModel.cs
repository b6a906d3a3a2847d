/*
 * Presents one level's scores by following the ILeaderboards service. Start attaches to the
 * service's change event, records the level, reads the level's name from IGameHelper and requests
 * the scores for it. The handler copies the service's ScoreList and IsGettingScore as the service
 * announces them. Reset clears the level state and detaches the handler, so each Start call needs
 * exactly one matching Reset.
 */
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using FindTheCat.Core.Models;
using FindTheCat.Core.Services;
using System.Collections.Generic;
using System.ComponentModel;

namespace FindTheCat.Core
{
    public class InsaneViewModel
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

        public InsaneViewModel()
        {
            leaderboards = Mvx.Resolve<ILeaderboards>();
        }

        public void Start(int level)
        {
            // Attaching first means the notification produced by the GetScores call below cannot
            // be missed.
            leaderboards.PropertyChanged += Leaderboards_PropertyChanged;
            Level = level;

            var helper = Mvx.Resolve<IGameHelper>();
            CurrentLevelName = helper.GetLevelName(Level);

            leaderboards.GetScores(Level);
        }

        /// <summary>
        /// Change events with any other property name are ignored. The handler does not check that
        /// the list it copies matches this Level.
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

        #region Level (Property)

        public int Level
        {
            get { return level; }
            set
            {
                // The value is stored and announced every time, even when it is unchanged.
                level = value;
                RaisePropertyChanged(() => Level);
            }
        }
        #endregion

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
                // A reference check: the same list object assigned twice raises only once, and
                // changes made inside it raise nothing.
                if (scoreList != value)
                {
                    scoreList = value;
                    RaisePropertyChanged("ScoreList");
                }
            }
        }
        #endregion

        #endregion

        #region Reset

        /// <summary>
        /// IsGettingScore is left as it was. Once the handler is detached, the service's later
        /// changes stop reaching this instance.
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
