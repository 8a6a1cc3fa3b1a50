/*
 * Checks how GPSData's Data setter takes new text: a number within the row's bounds, edges
 * included, or an empty string is stored and raises one PropertyChanged; a number past either
 * bound, or text that isn't a number, leaves the old value and raises nothing.
 */
using System.Collections.Generic;
using Xunit;

namespace GPSPluginControl.Tests
{
    public class GPSDataTests
    {
        // The latitude row as MainWindowViewModel lists it.
        private static GPSData Latitude(List<string> changed)
        {
            GPSData data = new GPSData("latitude", "32.75", 90d, -90d, "degree");
            // Collecting every property name lets a test check both how many notifications fired
            // and which.
            data.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            return data;
        }

        [Theory]
        [InlineData("-90")]
        [InlineData("90")]
        [InlineData("")]
        public void ValueInsideMinToMaxOrEmptyIsTakenAndNotified(string value)
        {
            List<string> changed = new List<string>();
            GPSData data = Latitude(changed);

            data.Data = value;

            Assert.Equal(value, data.Data);
            Assert.Equal(new[] { "Data" }, changed);
        }

        [Theory]
        [InlineData("-90.01")]
        [InlineData("90.01")]
        [InlineData("north")]
        public void ValueOutsideMinToMaxOrNotANumberIsRefusedAndOldValueKept(string value)
        {
            List<string> changed = new List<string>();
            GPSData data = Latitude(changed);

            data.Data = value;

            Assert.Equal("32.75", data.Data);
            // The empty list shows a refused value raises no notification at all.
            Assert.Empty(changed);
        }

        [Fact]
        public void TimestampCalendarTakesAnyText()
        {
            // Both bounds are 0, yet the date text below is kept, so this row's value isn't
            // range-checked as a number.
            GPSData data = new GPSData("timestampCalendar", "2011/02/20 - 12:00:00:000", 0d, 0d, "");

            data.Data = "2012/03/04 - 05:06:07:008";

            Assert.Equal("2012/03/04 - 05:06:07:008", data.Data);
        }
    }
}
