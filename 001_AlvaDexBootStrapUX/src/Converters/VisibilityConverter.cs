using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace AlvaDex.BootStrap.UX.Converters
{
    /// <summary>Converts boolean value to WPF Visibility enumeration value</summary>
    public class VisibilityConverter : IValueConverter
    {
        /// <summary>Constructor</summary>
        public VisibilityConverter()
        {
            // set defaults 
            TrueValue = Visibility.Visible;
            // False maps to Hidden, which keeps layout space; set FalseValue to Collapsed to
            // release it.
            FalseValue = Visibility.Hidden;
        }

        #region Properties

        /// <summary>Value used to swap out with a "TRUE" value, default is Visibility.Visible</summary>
        public Visibility TrueValue { get; set; }

        /// <summary>Value used to swap out with a "FALSE" value, default is Visibility.Hidden , used by default/other views</summary>
        public Visibility FalseValue { get; set; }

        #endregion

        #region IValueConverter Members

        /// <summary>Invoked when an PropertyChanged event is raised to update bound elements, if necessary.</summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is bool))
            {
                // Non-bool input, including null, yields null instead of either visibility.
                return null;
            }
            return ((bool)value) ? TrueValue : FalseValue;
        }


        /// <summary>Invoked when an Two-Way event is raised to update the target, if necessary.</summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // TrueValue is tested first, so if both properties are set to the same visibility
            // ConvertBack always returns true.
            if (object.Equals(value, TrueValue))
            {
                return true;
            }
            else if (object.Equals(value, FalseValue))
            {
                return false;
            }
            return null;
        }

        #endregion
    }
}
