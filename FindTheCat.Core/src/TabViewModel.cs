/*
 * Groups the five difficulty leaderboard view models so that each tab can bind to its own child.
 * The constructor builds all five, and each child resolves ILeaderboards while it is being built,
 * so that service must already be registered. Only VeryEasyViewModel starts itself, with level 0.
 * The other four stay empty until their Start is called.
 */
using Cirrious.MvvmCross.ViewModels;

namespace FindTheCat.Core
{
    public class TabViewModel
        : MvxViewModel
    {
        #region Fileds

        /// <summary>
        /// Each child is created once in the constructor and replaced only through the public
        /// setters.
        /// </summary>
        private VeryEasyViewModel _veryEasy;
        private EasyViewModel _easy;
        private MediumViewModel _medium;
        private HardViewModel _hard;
        private InsaneViewModel _insane;

        #endregion

        #region Constructor

        public TabViewModel()
        {
            VeryEasy = new VeryEasyViewModel();
            Easy = new EasyViewModel();
            Medium = new MediumViewModel();
            Hard = new HardViewModel();
            Insane = new InsaneViewModel();
        }
        #endregion

        #region Properties

        #region VeryEasy (Property)

        public VeryEasyViewModel VeryEasy
        {
            get { return _veryEasy; }
            set
            {
                // These setters raise a change on every assignment, even when the same instance is
                // assigned again.
                _veryEasy = value;
                RaisePropertyChanged(() => VeryEasy);
            }
        }
        #endregion

        #region Easy (Property)

        public EasyViewModel Easy
        {
            get { return _easy; }
            set
            {
                _easy = value;
                RaisePropertyChanged(() => Easy);
            }
        }
        #endregion

        #region Medium (Property)

        public MediumViewModel Medium
        {
            get { return _medium; }
            set
            {
                _medium = value;
                RaisePropertyChanged(() => Medium);
            }
        }
        #endregion

        #region Hard (Property)

        public HardViewModel Hard
        {
            get { return _hard; }
            set
            {
                _hard = value;
                RaisePropertyChanged(() => Hard);
            }
        }
        #endregion

        #region Insane (Property)

        public InsaneViewModel Insane
        {
            get { return _insane; }
            set
            {
                _insane = value;
                RaisePropertyChanged(() => Insane);
            }
        }
        #endregion

        #endregion
    }
}
