/*
 * Registers the MvvmCross Color plugin loader as a startup bootstrap action.
 */
using Cirrious.CrossCore.Plugins;

namespace FindTheCat.Droid.Bootstrap
{
    public class ColorPluginBootstrap
        : MvxPluginBootstrapAction<Cirrious.MvvmCross.Plugins.Color.PluginLoader>
    {
    }
}
