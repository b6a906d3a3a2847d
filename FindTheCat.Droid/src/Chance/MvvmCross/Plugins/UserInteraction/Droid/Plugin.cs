/*
 * Registers one shared Android UserInteraction as IUserInteraction when MvvmCross loads the
 * plugin.
 */
using Cirrious.CrossCore;
using Cirrious.CrossCore.Plugins;

namespace Chance.MvvmCross.Plugins.UserInteraction.Droid
{
    public class Plugin : IMvxPlugin
    {
        public void Load()
        {
            Mvx.RegisterSingleton<IUserInteraction>(new UserInteraction());
        }
    }
}
