/*
 * Turns a bool into an opacity for binding: true gives 0, fully transparent, and false gives 1,
 * fully opaque. Converting back is not supported and throws.
 */
using System;
using System.Windows.Data;

namespace VideoClient.Converters
{
    public class Boolean2OpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed bool, or this cast throws.
            if((bool)value)
            {
                return 0d;
            }
            
            return 1d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
