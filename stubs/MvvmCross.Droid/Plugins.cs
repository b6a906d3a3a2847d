// Stand-in for the Android parts of MvvmCross 3's Color, Visibility, File and DownloadCache plugins.
using System;
using System.Globalization;
using Android.Views;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.Plugins;
using Cirrious.CrossCore.UI;
using Cirrious.MvvmCross.Binding;

namespace Cirrious.MvvmCross.Plugins.Color.Droid
{
    /// <summary>
    /// Color registers itself to turn an MvxColor into an Android Color, and Visibility registers
    /// its converter; File and DownloadCache load nothing here, unlike MvvmCross, whose plugins
    /// register their services.
    /// </summary>
    public class Plugin : IMvxPlugin, IMvxNativeColor
    {
        public void Load()
        {
            Mvx.RegisterSingleton<IMvxNativeColor>(this);
        }

        public object ToNative(MvxColor color)
        {
            return new Android.Graphics.Color(color.R, color.G, color.B, color.A);
        }
    }
}

namespace Cirrious.MvvmCross.Plugins.Visibility.Droid
{
    public class Plugin : IMvxPlugin
    {
        public void Load()
        {
            Mvx.Resolve<MvxValueConverterRegistry>().Add("Visibility", new MvxVisibilityValueConverter());
        }
    }

    /// <summary>true: Visible; false or null: Gone.</summary>
    public class MvxVisibilityValueConverter : MvxValueConverter<object, ViewStates>
    {
        protected override ViewStates Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool visible && visible ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}

namespace Cirrious.MvvmCross.Plugins.File.Droid
{
    public class Plugin : IMvxPlugin
    {
        public void Load() { }
    }
}

namespace Cirrious.MvvmCross.Plugins.DownloadCache.Droid
{
    public class Plugin : IMvxPlugin
    {
        public void Load() { }
    }
}
