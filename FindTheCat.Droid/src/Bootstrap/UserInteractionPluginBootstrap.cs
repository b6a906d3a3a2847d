/*
 * Hooks the UserInteraction plugin's loader into MvvmCross startup through a bootstrap action
 * class that adds no members of its own.
 */
using global::Android.Content;
using Cirrious.CrossCore.Plugins;
using Chance.MvvmCross.Plugins.UserInteraction;
using Chance.MvvmCross.Plugins.UserInteraction.Droid;
using Cirrious.CrossCore;

namespace FindTheCat.Droid.Bootstrap
{
    public class UserInteractionPluginBootstrap
        : MvxPluginBootstrapAction<Chance.MvvmCross.Plugins.UserInteraction.PluginLoader>
    {
    }
}
