// Stand-in for MvvmCross 3 (Cirrious.CrossCore Converters, Plugins, UI and the Color, Visibility,
// File and DownloadCache plugin loaders): value converters, plugin loading by naming convention, MvxColor.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Plugins;
using Cirrious.CrossCore.UI;

namespace Cirrious.CrossCore.Converters
{
    public interface IMvxValueConverter
    {
        /// <summary>
        /// Only Convert is declared here. MvvmCross's IMvxValueConverter also declares ConvertBack.
        /// </summary>
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        object IMvxValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert((TFrom)value, targetType, parameter, culture);
        }
    }
}

namespace Cirrious.CrossCore.UI
{
    public struct MvxColor
    {
        public MvxColor(int red, int green, int blue, int alpha)
        {
            R = red;
            G = green;
            B = blue;
            A = alpha;
        }

        public int R { get; }

        public int G { get; }

        public int B { get; }

        public int A { get; }
    }
}

namespace Cirrious.CrossCore.Plugins
{
    public interface IMvxPluginLoader
    {
        void EnsureLoaded();
    }

    public interface IMvxPlugin
    {
        void Load();
    }

    public interface IMvxPluginManager
    {
        void EnsurePlatformAdaptionLoaded<T>() where T : IMvxPluginLoader;
    }

    public interface IMvxBootstrapAction
    {
        void Run();
    }

    /// <summary>Runs the loader's shared Instance.EnsureLoaded.</summary>
    public class MvxPluginBootstrapAction<TLoader> : IMvxBootstrapAction where TLoader : IMvxPluginLoader
    {
        public virtual void Run()
        {
            var instance = typeof(TLoader).GetField("Instance", BindingFlags.Public | BindingFlags.Static).GetValue(null);
            ((IMvxPluginLoader)instance).EnsureLoaded();
        }
    }

    /// <summary>Loads the class "&lt;loader namespace&gt;.&lt;platform&gt;.Plugin" once and calls its Load.</summary>
    public class MvxPluginManager : IMvxPluginManager
    {
        private readonly string platform;
        private readonly HashSet<Type> loaded = new HashSet<Type>();

        public MvxPluginManager(string platform)
        {
            this.platform = platform;
        }

        public void EnsurePlatformAdaptionLoaded<T>() where T : IMvxPluginLoader
        {
            if (!loaded.Add(typeof(T)))
                return;
            var name = typeof(T).Namespace + "." + platform + ".Plugin";
            // Searches only the assemblies already loaded in the app domain for the platform
            // Plugin class. MvvmCross instead loads the platform plugin assembly by name.
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
            if (type == null)
                throw new InvalidOperationException("No platform plugin " + name);
            ((IMvxPlugin)Activator.CreateInstance(type)).Load();
        }
    }
}

namespace Cirrious.MvvmCross.Plugins.Color
{
    using Cirrious.CrossCore.Converters;

    /// <summary>Turns an MvxColor into the platform's colour; the platform part registers it.</summary>
    public interface IMvxNativeColor
    {
        object ToNative(MvxColor color);
    }

    public abstract class MvxColorValueConverter : IMvxValueConverter
    {
        protected abstract MvxColor Convert(object value, object parameter, CultureInfo culture);

        object IMvxValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Mvx.Resolve<IMvxNativeColor>().ToNative(Convert(value, parameter, culture));
        }
    }

    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
            Mvx.Resolve<IMvxPluginManager>().EnsurePlatformAdaptionLoaded<PluginLoader>();
        }
    }
}

namespace Cirrious.MvvmCross.Plugins.Visibility
{
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
            Mvx.Resolve<IMvxPluginManager>().EnsurePlatformAdaptionLoaded<PluginLoader>();
        }
    }
}

namespace Cirrious.MvvmCross.Plugins.File
{
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
            Mvx.Resolve<IMvxPluginManager>().EnsurePlatformAdaptionLoaded<PluginLoader>();
        }
    }
}

namespace Cirrious.MvvmCross.Plugins.DownloadCache
{
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
            Mvx.Resolve<IMvxPluginManager>().EnsurePlatformAdaptionLoaded<PluginLoader>();
        }
    }
}
