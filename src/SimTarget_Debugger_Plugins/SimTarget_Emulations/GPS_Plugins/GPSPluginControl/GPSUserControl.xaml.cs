/*
 * Provides a WPF settings panel for a GPS emulation plugin whose values live behind a
 * SimPluginProxy: reads are InvokeProxy calls with GPS_GET_TAG and a slash-separated key, and
 * writes are GPS_UPD_TAG calls with "key:value". Setting TargetProxy runs GetAllSettings, which
 * loads lock mode, interval and source, and for the UI source fills the view model's GPSSettings
 * rows via GetUISettings and ApplyUseData. Control handlers push single edits straight back, while
 * the apply button sends every UI row plus a dwFlags mask rebuilt with GetValidDataFlag. The
 * _initializing and _getSettings flags stop handlers writing back while code sets controls itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using SimTargetViewer;
using SimTargetViewer.Core;
using SimTarget;
using SimTargetManagement.Core;
using Microsoft.Win32;
using Common.FileSystemUtilities;

namespace GPSPluginControl
{
    /// <summary>
    /// Interaction logic for GPSUserControl.xaml
    /// </summary>
    [CLSID(0x010CD55D/*17618269*/)]
    public partial class GPSUserControl : UserControl, IPluginUserControl
    {
        /// <summary>
        /// Same value as the CLSID attribute on the class; returned as PluginId.
        /// </summary>
        private static readonly uint _proxyId = 0x010CD55D/*17618269*/; 
        private static readonly string _pluginName = "GPS Settings";
        private List<string> _pendingUpdate = new List<string>();
        /// <summary>
        /// Static, so every instance of this control shares one proxy; proxy calls below are
        /// guarded by a null check, either directly or in the caller, as with GetUISettings.
        /// </summary>
        private static SimPluginProxy _simPluginProxy = null;
        /// <summary>
        /// Bit masks for dwFlags: each is a distinct power of two from 1 to 8388608 (bits 0 to 23),
        /// so a mask of 96 means only the latitude (32) and longitude (64) bits are set.
        /// ApplyUseData reads these bits into rows and GetValidDataFlag turns rows back into them.
        /// </summary>
        private const uint VALID_SESSION_STATUS = 1;
        private const uint VALID_TIMESTAMP_CALENDAR = 2;
        private const uint VALID_TIMESTAMP_UTC_MSEC = 4;
        private const uint VALID_LEAP_SECONDS = 8;
        private const uint VALID_TIME_UNCERTAINTY_MSEC = 16;
        private const uint VALID_LAT = 32;
        private const uint VALID_LON = 64;
        private const uint VALID_ALT_ELLIPSOID = 128;
        private const uint VALID_ALT_MEAN_SEA_LEVEL = 256;
        private const uint VALID_HEADING = 512;
        private const uint VALID_HOR_VEL = 1024;
        private const uint VALID_VER_VEL = 2048;
        private const uint VALID_HOR_UNC = 4096;
        private const uint VALID_HOR_UNC_ELLI_SEMI_MAJ = 8192;
        private const uint VALID_HOR_UNC_ELLI_SEMI_MIN = 16384;
        private const uint VALID_ELLI_ORI_AZIMUTH = 32768;
        private const uint VALID_ALT_UNC = 65536;
        private const uint VALID_HVEL_UNC = 131072;
        private const uint VALID_VVEL_UNC = 262144;
        private const uint VALID_HEADING_UNCERTAINTY = 524288;
        private const uint VALID_UNCERTAINTY_CONFIDENCE = 1048576;
        private const uint VALID_MAGNETIC_VARIATION = 2097152;
        private const uint VALID_TECHNOLOGY_MASK = 4194304;
        private const uint VALID_UNCERTAINTY_CONFIDENCE_VERTICAL = 8388608;
        /// <summary>
        /// True only while the constructor runs; TargetProxy, the source handler and the text
        /// handlers check it so events raised during InitializeComponent send nothing.
        /// </summary>
        private bool _initializing = false;
        /// <summary>
        /// True while GetAllSettings runs, so handlers reached through its own assignments to radio
        /// buttons and text boxes neither reload values nor write them back to the proxy.
        /// </summary>
        private bool _getSettings = false;

        public GPSUserControl()
        {
            // Must be set before InitializeComponent, since loading the XAML can raise Checked and
            // TextChanged before any proxy exists.
            _initializing = true;
            InitializeComponent();
            // GetUISettings and the apply handler cast DataContext back to MainWindowViewModel to
            // reach GPSSettings.
            DataContext = new MainWindowViewModel();
            _initializing = false;
        }


        #region IPluginUserControl Members

        public uint PluginId
        {
            get { return _proxyId; }
        }

        public string PluginName
        {
            get { return _pluginName; }
        }

        public ITargetProxy TargetProxy
        {
            get
            {
                return _simPluginProxy;
            }
            set
            {
                // A value that is not a SimPluginProxy throws InvalidCastException here; null
                // passes the cast and GetAllSettings then does nothing.
                _simPluginProxy = (SimPluginProxy)value;
                // Each assignment after construction reloads every control from the new proxy.
                if (_initializing == false)
                {
                    GetAllSettings();
                }
            }
        }

        #endregion

        /// <summary>
        /// Refreshes each GPSSettings row's Data and UseData from the proxy's emulation/ui keys.
        /// Callers check the proxy for null before calling.
        /// </summary>
        private void GetUISettings()
        {
            MainWindowViewModel model = this.DataContext as MainWindowViewModel;
            // dwFlags holds one bit per field saying which UI values count as valid; see the
            // VALID_ constants.
            string strdwFlags = _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_GET_TAG, "emulation/ui/dwFlags");
            uint dwFlags = 0;
            // If the stored mask is missing or not a number, dwFlags stays 0 and ApplyUseData
            // clears UseData on every listed row.
            uint.TryParse(strdwFlags, out dwFlags);
            
            foreach (GPSData data in model.GPSSettings)
            {
                // Fetched for every row, but for timestampCalendar this value is not used; the
                // calendar is assembled from its sub-keys below.
                string retVal = _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_GET_TAG, "emulation/ui/" + data.Field);
               
                ApplyUseData(data, dwFlags);

                if (data.Field != "timestampCalendar")
                {
                    data.Data = retVal;
                }
                else
                {
                    string year = _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_GET_TAG, "emulation/ui/timestampCalendar/year");
                    string month = _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_GET_TAG, "emulation/ui/timestampCalendar/month");
                    string day = _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_GET_TAG, "emulation/ui/timestampCalendar/day");
                    string hour = _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_GET_TAG, "emulation/ui/timestampCalendar/hour");
                    string minute = _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_GET_TAG, "emulation/ui/timestampCalendar/minute");
                    string second = _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_GET_TAG, "emulation/ui/timestampCalendar/second");
                    string milli = _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_GET_TAG, "emulation/ui/timestampCalendar/milliSecond");
                    // Joins the seven parts as year/month/day - hour:minute:second:milliSecond,
                    // the same shape the apply handler later splits on '-', '/' and ':'.
                    data.Data = year + "/" + month + "/" + day + " - " + hour + ":" + minute + ":" + second + ":" + milli;
                }
            }
        }

        /// <summary>
        /// Reloads the whole panel: lock mode, interval, source and that source's details. Does
        /// nothing when no proxy is set.
        /// </summary>
        private void GetAllSettings()
        {
            if (_simPluginProxy != null)
            {
                // Set before any control assignment and cleared only at the end; if a proxy call
                // throws in between, it stays true and the guarded handlers keep skipping their
                // proxy work.
                _getSettings = true;
                string strlock = _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_GET_TAG, "simlock/lock");
                int value = 0;
                // A lock value that is not a number, or not one of the four LockType cases, leaves
                // the radio buttons as they were.
                if (int.TryParse(strlock, out value))
                {
                    switch (value)
                    {
                        case (int)LockType.NOT_LOCKED:
                            _unlockedRadioButton.IsChecked = true;
                            break;
                        case (int)LockType.LOCK_MI:
                            _miLockedRadioButton.IsChecked = true;
                            break;
                        case (int)LockType.LOCK_MT:
                            _mtLockedRadioButton.IsChecked = true;
                            break;
                        case (int)LockType.LOCKED:
                            _lockedRadioButton.IsChecked = true;
                            break;
                    }
                }

                // The raw reply goes into the box; because _getSettings is set, the interval
                // TextChanged handler does not send it back.
                _intervalTextBox.Text = _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_GET_TAG, "emulation/interval");

                string source = _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_GET_TAG, "emulation/source");
                // Only the exact strings File and Nmea select those sources; any other reply,
                // including an empty one, selects UI and loads the UI rows.
                if (source == "File")
                {
                    _fileRadioButton.IsChecked = true;
                    _fileTextBox.Text = _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_GET_TAG, "emulation/file/name");
                }
                else if (source == "Nmea")
                {
                    _NMEAButton.IsChecked = true;
                    _nmeaPortTextBox.Text = _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_GET_TAG, "emulation/nmea/port");
                }
                else
                {
                    _UIButton.IsChecked = true;
                    // GetUISettings runs only for the UI source; for File and Nmea the UI rows
                    // keep whatever they held.
                    GetUISettings();
                }
                _getSettings = false;
            }
        }

        /// <summary>
        /// Sets UseData on a row whose Field matches one of the listed names, from that name's bit
        /// in dwFlags; rows with any other Field keep their UseData. Example: dwFlags 96 makes
        /// latitude and longitude true and heading (bit 512) false.
        /// </summary>
        private void ApplyUseData(GPSData gpsData, uint dwFlags)
        {
            if (gpsData.Field == "sessionStatus")
            {
                if ((dwFlags & VALID_SESSION_STATUS) == VALID_SESSION_STATUS)
                {
                    gpsData.UseData = true;
                }
                else
                {
                    gpsData.UseData = false;
                }
            }

            if (gpsData.Field == "timestampCalendar")
            {
                if ((dwFlags & VALID_TIMESTAMP_CALENDAR) == VALID_TIMESTAMP_CALENDAR)
                {
                    gpsData.UseData = true;
                }
                else
                {
                    gpsData.UseData = false;
                }
            }

            if (gpsData.Field == "timestampUtc")
            {
                if ((dwFlags & VALID_TIMESTAMP_UTC_MSEC) == VALID_TIMESTAMP_UTC_MSEC)
                {
                    gpsData.UseData = true;
                }
                else
                {
                    gpsData.UseData = false;
                }
            }

            if (gpsData.Field == "leapSeconds")
            {
                if ((dwFlags & VALID_LEAP_SECONDS) == VALID_LEAP_SECONDS)
                {
                    gpsData.UseData = true;
                }
                else
                {
                    gpsData.UseData = false;
                }
            }

            if (gpsData.Field == "timeUnc")
            {
                if ((dwFlags & VALID_TIME_UNCERTAINTY_MSEC) == VALID_TIME_UNCERTAINTY_MSEC)
                {
                    gpsData.UseData = true;
                }
                else
                {
                    gpsData.UseData = false;
                }
            }

            if (gpsData.Field == "latitude")
            {
                if ((dwFlags & VALID_LAT) == VALID_LAT)
                {
                    gpsData.UseData = true;
                }
                else
                {
                    gpsData.UseData = false;
                }
            }

            if (gpsData.Field == "longitude")
            {
                if ((dwFlags & VALID_LON) == VALID_LON)
                {
                    gpsData.UseData = true;
                }
                else
                {
                    gpsData.UseData = false;
                }
            }

            if (gpsData.Field == "altitudeEllipsoid")
            {
                if ((dwFlags & VALID_ALT_ELLIPSOID) == VALID_ALT_ELLIPSOID)
                {
                    gpsData.UseData = true;
                }
                else
                {
                    gpsData.UseData = false;
                }
            }

            if (gpsData.Field == "altitudeMeanSeaLevel")
            {
                if ((dwFlags & VALID_ALT_MEAN_SEA_LEVEL) == VALID_ALT_MEAN_SEA_LEVEL)
                {
                    gpsData.UseData = true;
                }
                else
                {
                    gpsData.UseData = false;
                }
            }

            if (gpsData.Field == "horVelocity")
            {
                if ((dwFlags & VALID_HOR_VEL) == VALID_HOR_VEL)
                {
                    gpsData.UseData = true;
                }
                else
                {
                    gpsData.UseData = false;
                }
            }

            if (gpsData.Field == "verVelocity")
            {
                if ((dwFlags & VALID_VER_VEL) == VALID_VER_VEL)
                {
                    gpsData.UseData = true;
                }
                else
                {
                    gpsData.UseData = false;
                }
            }

            if (gpsData.Field == "heading")
            {
                if ((dwFlags & VALID_HEADING) == VALID_HEADING)
                {
                    gpsData.UseData = true;
                }
                else
                {
                    gpsData.UseData = false;
                }
            }

            if (gpsData.Field == "horUncCircular")
            {
                if ((dwFlags & VALID_HOR_UNC) == VALID_HOR_UNC)
                {
                    gpsData.UseData = true;
                }
                else
                {
                    gpsData.UseData = false;
                }
            }

            if (gpsData.Field == "horUncEllipseSemiMajor")
            {
                if ((dwFlags & VALID_HOR_UNC_ELLI_SEMI_MAJ) == VALID_HOR_UNC_ELLI_SEMI_MAJ)
                {
                    gpsData.UseData = true;
                }
                else
                {
                    gpsData.UseData = false;
                }
            }

            if (gpsData.Field == "horUncEllipseSemiMinor")
            {
                if ((dwFlags & VALID_HOR_UNC_ELLI_SEMI_MIN) == VALID_HOR_UNC_ELLI_SEMI_MIN)
                {
                    gpsData.UseData = true;
                }
                else
                {
                    gpsData.UseData = false;
                }
            }

            if (gpsData.Field == "ellipseOrientationAzimuth")
            {
                if ((dwFlags & VALID_ELLI_ORI_AZIMUTH) == VALID_ELLI_ORI_AZIMUTH)
                {
                    gpsData.UseData = true;
                }
                else
                {
                    gpsData.UseData = false;
                }
            }

            if (gpsData.Field == "altitudeUnc")
            {
                if ((dwFlags & VALID_ALT_UNC) == VALID_ALT_UNC)
                {
                    gpsData.UseData = true;
                }
                else
                {
                    gpsData.UseData = false;
                }
            }

            if (gpsData.Field == "speedUnc")
            {
                // speedUnc stands for two bits: it is on if either the horizontal (131072) or
                // vertical (262144) speed bit is set, so a mask with only one of them still shows
                // the row as used.
                if (((dwFlags & VALID_HVEL_UNC) == VALID_HVEL_UNC)
                    || ((dwFlags & VALID_VVEL_UNC) == VALID_VVEL_UNC))
                {
                    gpsData.UseData = true;
                }
                else
                {
                    gpsData.UseData = false;
                }
            }

            if (gpsData.Field == "headingUnc")
            {
                if ((dwFlags & VALID_HEADING_UNCERTAINTY) == VALID_HEADING_UNCERTAINTY)
                {
                    gpsData.UseData = true;
                }
                else
                {
                    gpsData.UseData = false;
                }
            }

            if (gpsData.Field == "horUncConfidence")
            {
                if ((dwFlags & VALID_UNCERTAINTY_CONFIDENCE) == VALID_UNCERTAINTY_CONFIDENCE)
                {
                    gpsData.UseData = true;
                }
                else
                {
                    gpsData.UseData = false;
                }
            }

            if (gpsData.Field == "verUncConfidence")
            {
                if ((dwFlags & VALID_UNCERTAINTY_CONFIDENCE_VERTICAL) == VALID_UNCERTAINTY_CONFIDENCE_VERTICAL)
                {
                    gpsData.UseData = true;
                }
                else
                {
                    gpsData.UseData = false;
                }
            }

            if (gpsData.Field == "magneticVariation")
            {
                if ((dwFlags & VALID_MAGNETIC_VARIATION) == VALID_MAGNETIC_VARIATION)
                {
                    gpsData.UseData = true;
                }
                else
                {
                    gpsData.UseData = false;
                }
            }

            if (gpsData.Field == "technologyMask")
            {
                if ((dwFlags & VALID_TECHNOLOGY_MASK) == VALID_TECHNOLOGY_MASK)
                {
                    gpsData.UseData = true;
                }
                else
                {
                    gpsData.UseData = false;
                }
            }
        }

        /// <summary>
        /// Reads all three source buttons rather than the sender: it enables the matching inputs,
        /// reloads that source's values from the proxy and stores the new source. Later checks
        /// override earlier ones, so if more than one were checked UI would win.
        /// </summary>
        private void _fileRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (_initializing == false)
            {

                string source = "File";
                // sourceUI is 1 only for the UI source and 0 otherwise; both keys are written
                // together at the end.
                string sourceUI = "0";
                if (_fileRadioButton.IsChecked == true)
                {
                    source = "File";
                    _fileTextBox.IsEnabled = true;
                    _browseButton.IsEnabled = true;
                    _nmeaPortTextBox.IsEnabled = false;
                    _applyUIButton.IsEnabled = false;

                    // While GetAllSettings runs it loads these values itself, so the reload here
                    // is skipped.
                    if ((_simPluginProxy != null) && _getSettings == false)
                    {
                        _fileTextBox.Text = _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_GET_TAG, "emulation/file/name");
                    }
                }

                if (_NMEAButton.IsChecked == true)
                {
                    _fileTextBox.IsEnabled = false;
                    _browseButton.IsEnabled = false;
                    _nmeaPortTextBox.IsEnabled = true;
                    source = "Nmea";
                    _applyUIButton.IsEnabled = false;
                    if ((_simPluginProxy != null) && _getSettings == false)
                    {
                        _nmeaPortTextBox.Text = _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_GET_TAG, "emulation/nmea/port");
                    }
                }

                if (_UIButton.IsChecked == true)
                {
                    source = "UI";
                    sourceUI = "1";
                    _fileTextBox.IsEnabled = false;
                    _browseButton.IsEnabled = false;
                    _nmeaPortTextBox.IsEnabled = false;
                    _applyUIButton.IsEnabled = true;
                    if ((_simPluginProxy != null) && _getSettings == false)
                    {
                        GetUISettings();
                    }
                }

                // Nothing is written when no proxy exists or during GetAllSettings, so a reload
                // does not echo the source back to the target.
                if ((_simPluginProxy != null) && _getSettings == false)
                {
                    // Source and source/ui are written as two separate updates, in this order.
                    _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_UPD_TAG, "emulation/source:" + source);
                    _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_UPD_TAG, "emulation/source/ui:" + sourceUI);
                }
            }
        }

        private void _discardButton_Click(object sender, RoutedEventArgs e)
        {
            // Drops unsaved edits by reloading all controls from the proxy.
            GetAllSettings();
        }

        /// <summary>
        /// Sends every UI row and a freshly built dwFlags mask, then marks UI as the source.
        /// Non-calendar rows are sent whatever their UseData; the calendar is parsed and sent only
        /// when its UseData is true.
        /// </summary>
        private void _applyUIButton_Click(object sender, RoutedEventArgs e)
        {
            if (_simPluginProxy != null)
            {
                uint dwFlags = 0;
                MainWindowViewModel model = this.DataContext as MainWindowViewModel;
                foreach (GPSData data in model.GPSSettings)
                {
                    if (data.Field != "timestampCalendar")
                    {
                        _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_UPD_TAG, "emulation/ui/" + data.Field + ":" + data.Data);
                    }
                    else
                    {
                        if (data.UseData)
                        {
                            string[] parts = data.Data.Split('-');
                            // Splitting on '-' first turns 'yyyy/mm/dd - hh:mm:ss:msec' into two
                            // halves; any extra hyphen changes the count and fails. An early
                            // return keeps rows already sent but skips the dwFlags and source/ui
                            // writes.
                            if (parts.Length != 2)
                            {
                                MessageBox.Show("Invalid calendar time stamp. Must be yyyy/mm/dd - hh:mm:ss:msec");
                                return;
                            }
                            
                            // Three date parts are required; each is trimmed because the split
                            // leaves the spaces around the hyphen.
                            string[] dateparts = parts[0].Split('/');
                            if (dateparts.Length != 3)
                            {
                                MessageBox.Show("Invalid calendar time stamp. Must be yyyy/mm/dd - hh:mm:ss:msec");
                                return;
                            }
                            
                            string[] timeparts = parts[1].Split(':');
                            // Four time parts are required: hour, minute, second and millisecond.
                            if (timeparts.Length != 4)
                            {
                                MessageBox.Show("Invalid calendar time stamp. Must be yyyy/mm/dd - hh:mm:ss:msec");
                                return;
                            }
                            string year = dateparts[0].Trim();
                            string month = dateparts[1].Trim();
                            string date = dateparts[2].Trim();
                            // Derived from the date rather than typed; on an invalid date it shows
                            // a message and gives "0", and sending still continues.
                            string dayOfWeek = GetDayofWeek(year, month, date);

                            _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_UPD_TAG, "emulation/ui/timestampCalendar/year:" + year);
                            _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_UPD_TAG, "emulation/ui/timestampCalendar/month:" + month);
                            // dayOfWeek is sent between month and day; GetUISettings does not read
                            // it back.
                            _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_UPD_TAG, "emulation/ui/timestampCalendar/dayOfWeek:" + dayOfWeek);
                            _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_UPD_TAG, "emulation/ui/timestampCalendar/day:" + date);
                            _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_UPD_TAG, "emulation/ui/timestampCalendar/hour:" + timeparts[0].Trim());
                            _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_UPD_TAG, "emulation/ui/timestampCalendar/minute:" + timeparts[1].Trim());
                            _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_UPD_TAG, "emulation/ui/timestampCalendar/second:" + timeparts[2].Trim());
                            _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_UPD_TAG, "emulation/ui/timestampCalendar/milliSecond:" + timeparts[3].Trim());
                        }

                    }
                    
                    // OR-ing each row's flag builds the mask; latitude and longitude in use give
                    // 32 | 64 = 96, and a used speedUnc adds both speed-uncertainty bits.
                    dwFlags |= GetValidDataFlag(data);

                }

                // Written after all row values, and only when every row passed parsing.
                _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_UPD_TAG, "emulation/ui/dwFlags:" + dwFlags.ToString());
                _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_UPD_TAG, "emulation/source/ui:1");
            }
        }

        /// <summary>
        /// Inverse of ApplyUseData for one row: returns the bit for its Field when UseData is true,
        /// otherwise 0; unlisted fields also give 0.
        /// </summary>
        private uint GetValidDataFlag(GPSData gpsData)
        {
            uint flag = 0;
            if (gpsData.Field == "sessionStatus")
            {
                if (gpsData.UseData)
                {
                    flag = VALID_SESSION_STATUS;
                }
            }

            if (gpsData.Field == "timestampCalendar")
            {
                if (gpsData.UseData)
                {
                    flag = VALID_TIMESTAMP_CALENDAR;
                }
            }

            if (gpsData.Field == "timestampUtc")
            {
                if (gpsData.UseData)
                {
                    flag = VALID_TIMESTAMP_UTC_MSEC;
                }
            }

            if (gpsData.Field == "leapSeconds")
            {
                if (gpsData.UseData)
                {
                    flag = VALID_LEAP_SECONDS;
                }
            }

            if (gpsData.Field == "timeUnc")
            {
                if (gpsData.UseData)
                {
                    flag = VALID_TIME_UNCERTAINTY_MSEC;
                }
            }

            if (gpsData.Field == "latitude")
            {
                if (gpsData.UseData)
                {
                    flag = VALID_LAT;
                }
            }

            if (gpsData.Field == "longitude")
            {
                if (gpsData.UseData)
                {
                    flag = VALID_LON;
                }
            }

            if (gpsData.Field == "altitudeEllipsoid")
            {
                if (gpsData.UseData)
                {
                    flag = VALID_ALT_ELLIPSOID;
                }
            }

            if (gpsData.Field == "altitudeMeanSeaLevel")
            {
                if (gpsData.UseData)
                {
                    flag = VALID_ALT_MEAN_SEA_LEVEL;
                }
            }

            if (gpsData.Field == "horVelocity")
            {
                if (gpsData.UseData)
                {
                    flag = VALID_HOR_VEL;
                }
            }

            if (gpsData.Field == "verVelocity")
            {
                if (gpsData.UseData)
                {
                    flag = VALID_VER_VEL;
                }
            }

            if (gpsData.Field == "heading")
            {
                if (gpsData.UseData)
                {
                    flag = VALID_HEADING;
                }
            }

            if (gpsData.Field == "horUncCircular")
            {
                if (gpsData.UseData)
                {
                    flag = VALID_HOR_UNC;
                }
            }

            if (gpsData.Field == "horUncEllipseSemiMajor")
            {
                if (gpsData.UseData)
                {
                    flag = VALID_HOR_UNC_ELLI_SEMI_MAJ;
                }
            }

            if (gpsData.Field == "horUncEllipseSemiMinor")
            {
                if (gpsData.UseData)
                {
                    flag = VALID_HOR_UNC_ELLI_SEMI_MIN;
                }
            }

            if (gpsData.Field == "ellipseOrientationAzimuth")
            {
                if (gpsData.UseData)
                {
                    flag = VALID_ELLI_ORI_AZIMUTH;
                }
            }

            if (gpsData.Field == "altitudeUnc")
            {
                if (gpsData.UseData)
                {
                    flag = VALID_ALT_UNC;
                }
            }

            if (gpsData.Field == "speedUnc")
            {
                if (gpsData.UseData)
                {
                    // Both bits are returned, 131072 | 262144 = 393216, so speedUnc read back
                    // through ApplyUseData shows as used.
                    flag = VALID_HVEL_UNC | VALID_VVEL_UNC;
                }
            }

            if (gpsData.Field == "headingUnc")
            {
                if (gpsData.UseData)
                {
                    flag = VALID_HEADING_UNCERTAINTY;
                }
            }

            if (gpsData.Field == "horUncConfidence")
            {
                if (gpsData.UseData)
                {
                    flag = VALID_UNCERTAINTY_CONFIDENCE;
                }
            }

            if (gpsData.Field == "verUncConfidence")
            {
                if (gpsData.UseData)
                {
                    flag = VALID_UNCERTAINTY_CONFIDENCE_VERTICAL;
                }
            }

            if (gpsData.Field == "magneticVariation")
            {
                if (gpsData.UseData)
                {
                    flag = VALID_MAGNETIC_VARIATION;
                }
            }

            if (gpsData.Field == "technologyMask")
            {
                if (gpsData.UseData)
                {
                    flag = VALID_TECHNOLOGY_MASK;
                }
            }

            return flag;
        }

        /// <summary>
        /// Returns the day of week as a digit string, Sunday "0" to Saturday "6", matching the
        /// DayOfWeek enum's own numbering.
        /// </summary>
        private String GetDayofWeek(string year, string month, string date)
        {
            DayOfWeek day = DayOfWeek.Sunday;
            try
            {
				// int.Parse and the DateTime constructor throw on non-numbers or out-of-range
				// parts such as month 13; the catch covers both and returns the Sunday code "0"
				// after the message.
				DateTime d = new DateTime(int.Parse(year.Trim()), int.Parse(month.Trim()), int.Parse(date.Trim()));
                day = d.DayOfWeek;
            }
            catch
            {
                MessageBox.Show("Invalid calendar time stamp. Must be yyyy/mm/dd - hh:mm:ss:msec");
                return "0";
            }

            switch (day)
            {
                case DayOfWeek.Sunday:
                    return "0";
                case DayOfWeek.Monday:
                    return "1";
                case DayOfWeek.Tuesday:
                    return "2";
                case DayOfWeek.Wednesday:
                    return "3";
                case DayOfWeek.Thursday:
                    return "4";
                case DayOfWeek.Friday:
                    return "5";
                case DayOfWeek.Saturday:
                    return "6";
            }

            // The switch covers all seven DayOfWeek values, so this line is reached only for a
            // value outside them.
            return "0";
        }

        /// <summary>
        /// Depth-first search of the visual tree from root for the first element whose Name
        /// matches; returns null when none does.
        /// </summary>
        private FrameworkElement FindByName(string name, FrameworkElement root) 
        {
            Stack<FrameworkElement> tree = new Stack<FrameworkElement>();
            tree.Push(root);

            while (tree.Count > 0) 
            {
              FrameworkElement current = tree.Pop();
              // The root is tested before its children, so a root with the matching name is
              // returned without walking further.
              if (current.Name == name) 
                  return current;
              
              int count = VisualTreeHelper.GetChildrenCount(current);
              // Children are pushed in index order, so the last child is popped and searched
              // first.
              for (int i = 0; i < count; ++i) 
              {
                DependencyObject child = VisualTreeHelper.GetChild(current, i);
                // Children that are not FrameworkElements are skipped together with everything
                // below them.
                if (child is FrameworkElement)
                    tree.Push((FrameworkElement)child);
              }
            }

            return null;
        }

        /// <summary>
        /// Writes the lock mode chosen among the four lock buttons. Each later check overrides the
        /// previous one, so NOT_LOCKED is sent when no button is checked or when the unlocked one
        /// is.
        /// </summary>
        private void _unlockedRadioButton_Click(object sender, RoutedEventArgs e)
        {
            // Guarded so nothing is sent while GetAllSettings is setting the lock buttons from the
            // proxy.
            if (_getSettings == false)
            {
                string value = ((int)LockType.NOT_LOCKED).ToString();
                if (_lockedRadioButton.IsChecked == true)
                {
                    value = ((int)LockType.LOCKED).ToString();
                }

                if (_miLockedRadioButton.IsChecked == true)
                {
                    value = ((int)LockType.LOCK_MI).ToString();
                }

                if (_mtLockedRadioButton.IsChecked == true)
                {
                    value = ((int)LockType.LOCK_MT).ToString();
                }

                if (_unlockedRadioButton.IsChecked == true)
                {
                    value = ((int)LockType.NOT_LOCKED).ToString();
                }

                if (_simPluginProxy != null)
                {
                    _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_UPD_TAG, "simlock/lock:" + value);
                }
            }
        }

        /// <summary>
        /// Sends the port on each edit, but only when the whole text parses as an int; an empty box
        /// sends nothing. The text is sent as typed, not the parsed number.
        /// </summary>
        private void _nmeaPortTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_initializing == true)
            {
                return;
            }

            if ((_simPluginProxy != null) && _getSettings == false)
            {
                string nmeaPort = _nmeaPortTextBox.Text;
                int value = 0;
                if (int.TryParse(nmeaPort,out value))
                {
                    _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_UPD_TAG, "emulation/nmea/port:" + nmeaPort);
                }
            }
        }

        /// <summary>
        /// Rejects each input chunk that is not an unsigned integer, so letters, signs and spaces
        /// are blocked; '7' passes, '-' does not.
        /// </summary>
        private void _nmeaPortTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            uint result = 0;
            if (!uint.TryParse(e.Text, out result))
            {
                e.Handled = true;
            }
        }

        private void _intervalTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            uint result = 0;
            if (!uint.TryParse(e.Text, out result))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same rule as the NMEA port: interval edits are sent only when the whole text parses as
        /// an int.
        /// </summary>
        private void _intervalTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_initializing == true)
            {
                return;
            }

            if ((_simPluginProxy != null) && _getSettings == false)
            {
                string interval = _intervalTextBox.Text;
                int value = 0;
                if (int.TryParse(interval, out value))
                {
                    _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_UPD_TAG, "emulation/interval:" + interval);
                }
            }
        }

        /// <summary>
        /// Lets the user pick a .bgp file and stores it as a path relative to the emulated file
        /// system's mount folder.
        /// </summary>
        private void _browseButton_Click(object sender, RoutedEventArgs e)
        {
           OpenFileDialog openFileDialog = new OpenFileDialog();
           
           openFileDialog.CheckFileExists = true;  //Open Single file and not directory.
           openFileDialog.Filter = "GPS Position Files (*.bgp) | *.bgp";
 		   openFileDialog.RestoreDirectory = true;
		   openFileDialog.Title = "Browse for GPS Position file";
            if (openFileDialog.ShowDialog() == true)
            {
                string selectedFile = openFileDialog.FileName;
                // The mount folder is found from this assembly's location: for an assembly in
                // C:\A\bin the result is C:\A\fs\sys\mod\pd_win32.
                string directory = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                DirectoryInfo info = new DirectoryInfo(directory);
                string filesystemPath = info.Parent.FullName + @"\fs";
                string mountPath = filesystemPath + @"\sys\mod\pd_win32";
                // The relative form from FileSystem.MakePathRelative is both shown in the box and
                // sent to the proxy.
                _fileTextBox.Text = FileSystem.MakePathRelative(mountPath, selectedFile);

                if (_simPluginProxy != null)
                {
                    // Written immediately, without waiting for the apply button.
                    _simPluginProxy.InvokeProxy((uint)MessageTags.GPS_UPD_TAG, "emulation/file/name:" + _fileTextBox.Text);
                }
            }
        }
    }
}
