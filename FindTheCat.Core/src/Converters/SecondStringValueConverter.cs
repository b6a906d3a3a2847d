/*
 * Formats a number of seconds for display. From 60 upward it shows whole minutes and two-digit
 * seconds, and below 60 it shows plain seconds. A converter parameter of "text" adds a "Total
 * Time:" label.
 */
using Cirrious.CrossCore.Converters;
using System;
using System.Globalization;

namespace FindTheCat.Core.Converters
{
	public class SecondStringValueConverter : MvxValueConverter<int, string>
	{
		protected override string Convert(int value, Type targetType, object parameter, CultureInfo cultureInfo)
		{
			var format = (string)parameter;

			if (value >= 60)
			{
				// Example: 125 becomes a TimeSpan of 2:05, and the int cast drops the fractional
				// TotalMinutes, giving "2:05m".
				var ts = new TimeSpan(0, 0, value);

				if (format == "text")
				{

					return string.Format("Total Time: {0}:{1:00}m", (int)ts.TotalMinutes, ts.Seconds);
				}
				else
				{

					return string.Format("{0}:{1:00}m", (int)ts.TotalMinutes, ts.Seconds);

				}
			}
			else
			{
				if (format == "text")
				{
					return string.Format("Total Time: {0}s", value);
				}
				else
				{
					return string.Format("{0}s", value);
				}
			}
		}
	}
}
