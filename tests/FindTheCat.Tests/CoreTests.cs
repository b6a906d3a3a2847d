/*
 * Checks the seconds converter through the IMvxValueConverter interface: under a minute gives
 * plain seconds ("45s"), and a minute or more gives minutes with two-digit seconds (125 becomes
 * "2:05m"). The parameter "text" adds a "Total Time: " prefix. The assembly attribute below runs
 * the tests one at a time, since they share the static Mvx registry and Device state.
 */
using Cirrious.CrossCore.Converters;
using FindTheCat.Core.Converters;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FindTheCat.Tests
{
    public class CoreTests
    {
        [Theory]
        [InlineData(45, null, "45s")]
        [InlineData(60, null, "1:00m")]
        [InlineData(125, null, "2:05m")]
        [InlineData(45, "text", "Total Time: 45s")]
        [InlineData(125, "text", "Total Time: 2:05m")]
        public void SecondStringFormatsSecondsAndMinutes(int seconds, string parameter, string expected)
        {
            IMvxValueConverter converter = new SecondStringValueConverter();
            Assert.Equal(expected, converter.Convert(seconds, typeof(string), parameter, null));
        }
    }
}
