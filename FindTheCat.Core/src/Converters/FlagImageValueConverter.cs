/*
 * Maps a bound integer to the integer stored at that position in the FlagList of the IFlagID
 * resolved at construction.
 */
using Cirrious.CrossCore;
using Cirrious.CrossCore.Converters;
using FindTheCat.Core.Services;
using System;
using System.Globalization;

namespace FindTheCat.Core.Converters
{
    public class FlagImageValueConverter
        : MvxValueConverter<int, int>
    {
        private IFlagID flagID;

        public FlagImageValueConverter()
        {
            flagID = Mvx.Resolve<IFlagID>();
        }

        protected override int Convert(int value, Type targetType, object parameter, CultureInfo cultureInfo)
        {
            // The value is used directly as an index, so a negative or too-large value throws
            // ArgumentOutOfRangeException.
            return flagID.FlagList[value];
        }
    }
}
