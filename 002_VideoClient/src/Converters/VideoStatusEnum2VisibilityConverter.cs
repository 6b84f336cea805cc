/*
 * Shows an element only while the bound video status is Opened. Any other status, and a null
 * value, collapses it. Converting back throws.
 */
using System;
using System.Windows;
using System.Windows.Data;
using VideoClient.ViewModels.Enumeration;

namespace VideoClient.Converters
{
    public class VideoStatusEnum2VisibilityConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null is handled before the unboxing cast, which would throw on it.
            if (value == null)
                return Visibility.Collapsed;

            var status = (VideoStatusEnum)value;
            
            return status == VideoStatusEnum.Opened ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
