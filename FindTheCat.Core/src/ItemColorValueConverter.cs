/*
 * Picks a color for a bound string. It returns opaque dark green (red 0, green 100, blue 0, alpha
 * 255) when the string equals the stored DeviceIDSetting, and fully transparent white otherwise.
 */
using Cirrious.CrossCore;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.UI;
using Cirrious.MvvmCross.Plugins.Color;
using FindTheCat.Core.Services;
using System;
using System.Globalization;

namespace FindTheCat.Core
{
    public class ItemColorValueConverter
        : MvxColorValueConverter
    {
        private IGameSettings settings;

        public ItemColorValueConverter()
        {
            settings = Mvx.Resolve<IGameSettings>();
        }

        protected override MvxColor Convert(object value, object parameter, CultureInfo culture)
        {
            // The cast throws InvalidCastException for a non-string value, while null is cast and
            // compared normally.
            if (settings.DeviceIDSetting == (string)value)
            {
                return new MvxColor(0, 100, 0, 255);
            }
            else
            {
                return new MvxColor(255, 255, 255, 0);
            }
        }
    }
}
