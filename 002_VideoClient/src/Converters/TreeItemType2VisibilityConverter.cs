/*
 * Hides a tree item when its TreeItemTypeEnum value equals the enum member named by the converter
 * parameter, and shows it otherwise. Parameter text is parsed once and kept in a static map shared
 * by every instance. A parameter naming no member leaves the item visible.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using VideoClient.ViewModels.Enumeration;

namespace VideoClient.Converters
{
    public class TreeItemType2VisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Maps parameter text to its parsed enum value. Only successful parses are stored, so an
        /// unknown name is parsed again on each call.
        /// </summary>
        private static Dictionary<string, TreeItemTypeEnum> enumMapping = new Dictionary<string, TreeItemTypeEnum>();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            TreeItemTypeEnum thisItemType = (TreeItemTypeEnum)value;
            // The parameter must be non-null, since ToString is called on it directly.
            string compareToThis = parameter.ToString();

            if (!enumMapping.TryGetValue(compareToThis, out TreeItemTypeEnum xmlType))
            {
                if (!Enum.TryParse(compareToThis, out xmlType))
                {
                    return Visibility.Visible;
                }
                else
                {
                    enumMapping[compareToThis] = xmlType;
                }
            }

            if (xmlType == thisItemType)
                return Visibility.Collapsed;
            else
                return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
