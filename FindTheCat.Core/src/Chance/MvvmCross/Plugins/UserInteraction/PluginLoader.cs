/*
 * Loads this plugin's platform adaptation: EnsureLoaded resolves the MvvmCross plugin manager and
 * asks it to load the adaptation keyed by PluginLoader.
 */
using Cirrious.CrossCore;
using Cirrious.CrossCore.Plugins;

namespace Chance.MvvmCross.Plugins.UserInteraction
{
    public class PluginLoader
        : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
            var manager = Mvx.Resolve<IMvxPluginManager>();
            manager.EnsurePlatformAdaptionLoaded<PluginLoader>();
        }
    }
}
