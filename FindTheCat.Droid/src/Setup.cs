using Android.Content;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Droid.Platform;
using Cirrious.MvvmCross.ViewModels;
using FindTheCat.Core.Services;

namespace FindTheCat.Droid
{
    public class Setup : MvxAndroidSetup
    {
        public Setup(Context applicationContext) : base(applicationContext)
        {
        }

        protected override IMvxApplication CreateApp()
        {
            return new Core.App();
        }

        /// <summary>
        /// The platform services are registered first, because the value converters resolve
        /// IFlagID and IGameSettings when they are created. GameTimer is a type: every game gets
        /// its own, which GameView disposes.
        /// </summary>
        protected override void InitializeFirstChance()
        {
            Mvx.RegisterSingleton<IGameSettings>(new GameSettings(ApplicationContext));
            Mvx.RegisterSingleton<IAnswers>(new Answers());
            Mvx.RegisterSingleton<IAppInfo>(new AppInfo(ApplicationContext));
            Mvx.RegisterSingleton<IFlagID>(new FlagID(ApplicationContext));
            Mvx.RegisterSingleton<ILevelName>(new LevelName(ApplicationContext));
            Mvx.RegisterSingleton<IGameHelper>(new GameHelper());
            Mvx.RegisterSingleton<IInAppPurchase>(new InAppPurchase());
            Mvx.RegisterSingleton<ILeaderboards>(new Leaderboards());
            Mvx.RegisterSingleton<ISoundManager>(new SoundManager(ApplicationContext));
            Mvx.RegisterSingleton<IMatrixTransform>(new MatrixTransform());
            Mvx.RegisterType<IGameTimer, GameTimer>();

            base.InitializeFirstChance();
        }
    }
}
