/*
 * Holds one named GPS reading as text with its allowed numeric range and unit, and raises
 * PropertyChanged to listeners when Data or UseData changes. Writes to Data go through IsValid,
 * which decides whether the new text is kept.
 */
using System;
using System.ComponentModel;

namespace GPSPluginControl
{
    public class GPSData : INotifyPropertyChanged
    {
        private string _field;
        private string _data;
        private bool _useData;
        private double _max;
        private double _min;
        private string _unit;

        /// <summary>
        /// The initial data is stored without a range check, and UseData starts as true.
        /// </summary>
        public GPSData(string field, string data, double max, double min, string unit) 
        {
            _field = field;
            _data = data;
            _useData = true;
            _max = max;
            _min = min;
            _unit = unit;
        }

        public string Field { get { return _field; } }

        public string Data
        {
            get { return _data; }
            set
            {
                // Only store values within the given range, or empty values.
                if (IsValid(value) || value == string.Empty) {
                    _data = value;
                    NotifyPropertyChanged("Data");
                }
            }
        }
        public string Unit { get { return _unit; } }

        public bool UseData {
            get { return _useData; }
            set
            {
                _useData = value;
                NotifyPropertyChanged("UseData");
            }
        }

        public double Max { get { return _max; } }
        public double Min { get { return _min; } }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsValid(string dataString)
        {
            // The timestampCalendar field skips the numeric check, so any string is valid for it.
            if (_field != "timestampCalendar")
            {
                double dblData = 0;
                if (double.TryParse(dataString, out dblData))
                {
                    // Bounds are inclusive: with min 0 and max 90, "90" passes and "90.5" fails.
                    if (dblData < _min || dblData > _max)
                    {
                        return false;
                    }
                }
                else
                {
                    // Text that does not parse as a double, such as an empty string, fails here.
                    return false;
                }
            }
            return true;
}

        private void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
