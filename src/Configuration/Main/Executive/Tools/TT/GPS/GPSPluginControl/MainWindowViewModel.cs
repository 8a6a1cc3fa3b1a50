/*
 * Builds a fixed list of GPS setting entries and exposes it to WPF bindings through the
 * collection's default view. Each entry has a name, a starting text value, two numeric limits and
 * a unit string. The list is filled once in the constructor and is not changed here.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;

namespace GPSPluginControl
{
    public class MainWindowViewModel
    {
        /// <summary>
        /// Only the constructor assigns this. The class raises no change notification, so bindings
        /// would not see a later reassignment.
        /// </summary>
        public ICollectionView GPSSettings { get; private set; }
        
        public MainWindowViewModel()
        {
            // In every entry the third argument is at least as large as the fourth. For example,
            // latitude uses 90 and -90, and heading uses 359.99 and 0.
            var GPSDataList = new List<GPSData>
                {
                    new GPSData("sessionStatus", "0", 7d, 0d, ""),
                    new GPSData("timestampUtc", "0", 18446744073709551615d, 0d, "ms"),
                    new GPSData("timestampCalendar", "2011/02/20 - 12:00:00:000", 0d, 0d, ""),
                    new GPSData("leapSeconds", "0", 255d, 0d, "sec"),
                    new GPSData("timeUnc", "0", 4294967295d, 0d, "ms"),
                    new GPSData("latitude", "32.75", 90d, -90d, "degree"),
                    new GPSData("longitude", "117.89", 180d, -180d, "degree"),
                    new GPSData("altitudeEllipsoid", "0", 15883d, -500d, "meters"),
                    new GPSData("altitudeMeanSeaLevel", "0", 4294967295d, 0d, "meters"),
                    new GPSData("horVelocity", "0", 299792458d, 0d, "m/s"),
                    new GPSData("verVelocity", "0", 299792458d, 0d, "m/s"),
                    new GPSData("heading", "0", 359.99, 0d, "degree"),
                    new GPSData("horUncCircular", "0", 100d, 0d, "meters"),
                    new GPSData("horUncEllipseSemiMajor", "0", 100d, 0d, "meters"),
                    new GPSData("horUncEllipseSemiMinor", "0", 100d, 0d, "meters"),
                    new GPSData("ellipseOrientationAzimuth", "0", 180d, 0d, "degree"),
                    new GPSData("altitudeUnc", "0", 100d, 0d, "meters"),
                    new GPSData("speedUnc", "0", 10d, 0d, "m/s"),
                    new GPSData("headingUnc", "0", 100d, 0d, "degree"),
                    new GPSData("horUncConfidence", "0", 99d, 0d, ""),
                    new GPSData("verUncConfidence", "0", 99d, 0d, ""),
                    new GPSData("magneticVariation", "0", 360d, 0d, "degree"),
                    new GPSData("technologyMask", "1", 7d, 0d, "")
                };

            // GetDefaultView returns the one view shared by every binding to this list, so any
            // sorting, filtering or current-item change made through it shows up wherever the list
            // is bound.
            this.GPSSettings = CollectionViewSource.GetDefaultView(GPSDataList);
        }
        
    }
}
