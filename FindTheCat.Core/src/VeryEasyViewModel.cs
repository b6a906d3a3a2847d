/*
 * Follows the ILeaderboards service for one level and, unlike the other difficulty view models,
 * starts itself on level 0 at construction. Start hooks the service's change event, sets Level,
 * gets the name from IGameHelper and requests the scores. The handler mirrors ScoreList and
 * IsGettingScore. Reset clears the data and unhooks the handler. Because of the self-start, both
 * ILeaderboards and IGameHelper must be registered before this view model is created.
 */
using Cirrious.MvvmCross.ViewModels;
using FindTheCat.Core.Models;
using FindTheCat.Core.Services;
using System.Collections.Generic;
using System.ComponentModel;
using Cirrious.CrossCore;

namespace FindTheCat.Core
{
    public class VeryEasyViewModel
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

        public VeryEasyViewModel()
        {
            leaderboards = Mvx.Resolve<ILeaderboards>();
            // Creating the view model therefore subscribes to the service and requests level 0
            // scores. Any later Start call adds a second subscription on top of this one.
            Start(0);
        }

        public void Start(int level)
        {
            // The subscription precedes GetScores so that notifications from this request reach
            // the handler.
            leaderboards.PropertyChanged += Leaderboards_PropertyChanged;
            Level = level;

            var helper = Mvx.Resolve<IGameHelper>();
            CurrentLevelName = helper.GetLevelName(Level);

            leaderboards.GetScores(Level);
        }

        /// <summary>
        /// Copies only the two named properties, taking whatever list the service currently holds.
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
                // The check compares references, so changes made inside the same list instance go
                // unannounced.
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
                // Every assignment raises a change, even an unchanged value.
                level = value;
                RaisePropertyChanged(() => Level);
            }
        }
        #endregion

        #endregion

        #region Reset

        /// <summary>
        /// IsGettingScore is not cleared. A Start called after this begins with a single
        /// subscription again.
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
