/*
 * Maps SpinnerSize enum values to pixel sizes for bindings and maps those exact sizes back. Values
 * that are not a SpinnerSize convert to null. Enum values without a case get the Small size.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using AlvaDex.BootStrap.UX.Controls.Busy;

namespace AlvaDex.BootStrap.UX.Converters
{
    /// <summary>Converts SpinnerSize enum value to pixel measurements</summary>
    public class SpinnerSizeConverter : IValueConverter
    {
        /// <summary>
        /// These four sizes are the only values ConvertBack recognises.
        /// </summary>
        double _xsmall;
        double _small;
        double _medium;
        double _large;

        /// <summary>Constructor</summary>
        public SpinnerSizeConverter()
        {
            _xsmall = 25.0;
            _small = 40.0;
            _medium = 75.0;
            _large = 125.0;
        }

        #region Implementation of IValueConverter

        /// <summary>Invoked when an PropertyChanged event is raised to update bound elements, if necessary.</summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is SpinnerSize))
            {
                return null;
            }
            else
            {
                switch ((SpinnerSize)value)
                {
                    case SpinnerSize.XSmall:
                        return _xsmall;
                    case SpinnerSize.Small:
                        return _small;
                    case SpinnerSize.Medium:
                        return _medium;
                    case SpinnerSize.Large:
                        return _large;
                    default:
                        // Any SpinnerSize value without its own case gets the Small size of 40.
                        return _small; // default
                }
            }
        }

        /// <summary>Invoked when an Two-Way event is raised to update the target, if necessary.</summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // object.Equals needs a boxed double with exactly the same value. For example, a boxed
            // int 40 does not match 40.0 and ends at the null return.
            if (object.Equals(value, _xsmall))
            {
                return SpinnerSize.XSmall;
            }
            else if (object.Equals(value, _small))
            {
                return SpinnerSize.Small;
            }
            else if (object.Equals(value, _medium))
            {
                return SpinnerSize.Medium;
            }
            else if (object.Equals(value, _large))
            {
                return SpinnerSize.Large;
            }
            // Any other number, or null, gives null instead of a SpinnerSize.
            return null;
        }

        #endregion
    }
}
