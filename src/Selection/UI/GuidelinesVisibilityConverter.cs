/*
 * Multi-binding converter that expects exactly a bool lock flag, an AspectRatio and a bool
 * viewport flag, in that order, and returns Visible or Hidden.
 */
using System;
using System.Windows;
using System.Globalization;
using System.Windows.Data;

namespace Selection.UI
{
    public class GuidelinesVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A wrong count, order or type returns UnsetValue, so the binding uses its fallback.
            if (values == null || values.Length != 3 || !(values[0] is Boolean) || !(values[1] is AspectRatio) || !(values[2] is Boolean))
                return DependencyProperty.UnsetValue;

            Boolean isLocked = (Boolean)values[0];
            AspectRatio selectionAspectRatio = (AspectRatio)values[1];
            Boolean viewportSupportsGuidelines = (Boolean)values[2];

            // Show only if locked or an aspect ratio is set, and only if the viewport supports guidelines
            Boolean isShowing = (isLocked || selectionAspectRatio != AspectRatio.AspectRatioNone) && viewportSupportsGuidelines;

            // Hidden rather than Collapsed keeps the guidelines' layout space.
            return isShowing ? Visibility.Visible : Visibility.Hidden;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way only.
            throw new NotImplementedException();
        }
    }
}
