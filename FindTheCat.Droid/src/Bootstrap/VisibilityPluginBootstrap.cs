/*
 * Registers the MvvmCross Visibility plugin loader as a startup bootstrap action.
 */
using Cirrious.CrossCore.Plugins;

namespace FindTheCat.Droid.Bootstrap
{
    public class VisibilityPluginBootstrap
        : MvxPluginBootstrapAction<Cirrious.MvvmCross.Plugins.Visibility.PluginLoader>
    {
    }
}
