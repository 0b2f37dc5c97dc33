using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Windows.Data;
using System.Windows.Markup;

namespace AlvaDex.BootStrap.UX.Converters
{
    /// <summary>
    /// An IValueConverter is used to replace the default type converter logic during data binding.
    /// </summary>
    /// <remarks>
    /// 
    /// USAGE:
    ///
    /// &lt;DataTemplate DataType="{x:Type vm:UiViewModel}"&gt;
    ///      &lt;StackPanel Orientation="Horizontal"&gt;
    ///         &lt;ContentControl prism:RegionManager.RegionName="{Binding ViewPath, Converter={StaticResource UiPathConverter}, ConverterParameter=1}" /&gt;
    ///      &lt;/StackPanel&gt;
    /// &lt;/DataTemplate&gt;
    /// 
    /// resources:
    ///     &lt;local:UiPathConverter x:Key="UiPathConverter"/&gt;
    /// 
    /// </remarks>
    internal class UiPathConverter : MarkupExtension, IValueConverter
    {
        TraceSource ts = new TraceSource("AlvaDex.BootStrap.UX");

        public UiPathConverter()
        {
        }

        #region IValueConverter Members

        /// <summary>Convert a UiPath value to lowercase, returning only the first sliver as defined by the converter parameter</summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value != null && parameter != null)
                {
                    var pathbuilder = new StringBuilder();
                    // The parameter gives how many dot-separated pieces to keep; a non-numeric
                    // parameter falls back to one piece.
                    int intrange = 1;

                    // how much of the string should be included?
                    if (!int.TryParse(parameter.ToString(), out intrange))
                        intrange = 1;

                    // split the string into components, of which we'll include the amount specified in the Parameter
                    string[] pieces = value.ToString().Split(new char[] { char.Parse(".") }, System.StringSplitOptions.RemoveEmptyEntries);

                    // make sure we don't try to pull in a range of the string that doesn't exist
                    if (intrange > pieces.Length)
                        intrange = pieces.Length;

                    // grab the specific sliver of the string
                    for (int i = 0; i < intrange; i += 1)
                    {
                        // Example: "Setup.Welcome.Page" with parameter 2 gives "setup.welcome";
                        // empty pieces from ".." are dropped first, so "a..b" counts as two
                        // pieces.
                        pathbuilder.Append(pieces[i].ToLower());
                        if (i + 1 < intrange)
                            pathbuilder.Append(".");
                    }

                    // A zero or negative parameter skips the loop and returns an empty string, not
                    // the original value.
                    value = pathbuilder.ToString();

                    return value;
                }
                else if (value != null)
                {
                    // Without a parameter the whole value is lowercased and no splitting happens.
                    return value.ToString().ToLower();
                }
            }
            catch (Exception ex)
            {
                // Any exception is traced and the unconverted value is returned, so the binding
                // still receives something.
                ts.TraceEvent(TraceEventType.Error, 0, ex.Message + "\n" + ex.StackTrace);
            }

            // return the original value if all else fails
            return value;
        }

        /// <summary>Converting back is not supported</summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region MarkupExtension Members

        ///<summary>Instantiate this class and provide the value here</summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returning this instance lets the converter be used inline as a markup extension
            // without a resource entry.
            return this;
        }

        #endregion


    }
}
