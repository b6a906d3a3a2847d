/*
 * Registers the MvvmCross DownloadCache plugin loader as a startup bootstrap action.
 */
using Cirrious.CrossCore.Plugins;

namespace FindTheCat.Droid.Bootstrap
{
    public class DownloadCachePluginBootstrap
        : MvxPluginBootstrapAction<Cirrious.MvvmCross.Plugins.DownloadCache.PluginLoader>
    {
    }
}
