/*
 * Registers the MvvmCross File plugin loader as a startup bootstrap action.
 */
using Cirrious.CrossCore.Plugins;

namespace FindTheCat.Droid.Bootstrap
{
    public class FilePluginBootstrap
        : MvxPluginBootstrapAction<Cirrious.MvvmCross.Plugins.File.PluginLoader>
    {
    }
}
