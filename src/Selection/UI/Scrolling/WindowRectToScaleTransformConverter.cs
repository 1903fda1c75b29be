using System;
using System.Windows;
using System.Windows.Media;
using System.Globalization;
using System.Windows.Data;
using MonitorAware;
using MonitorAware.Models;
using MonitorAware.MonitorAware.Models;

namespace Selection.UI
{
    public class WindowRectToScaleTransformConverter : IMultiValueConverter
    {
        // Specific to the size of the button image used since that's what the
        // selection is relative to
        private const double arrowWidth = 64.0;
        private const double arrowHeight = 64.0;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects the window rect, then the screen rect. Anything else returns UnsetValue
            // instead of throwing.
            if (values == null || values.Length != 2 || !(values[0] is Rect) || !(values[1] is Rect))
                return DependencyProperty.UnsetValue;

            Rect windowRect = (Rect)values[0];
            Rect screenRect = (Rect)values[1];

            Dpi screenDpi = DpiChecker.GetDpiFromRect(screenRect);
            Scale screenScaling = DpiChecker.GetScaleFromMonitorDpi(screenDpi);

            double arrowScaledWidth = arrowWidth * screenScaling.X;
            double arrowScaledHeight = arrowHeight * screenScaling.Y;

            // The arrow may take at most a quarter of the window in each dimension.
            double maxWidthArrow = windowRect.Width * 0.25;
            double maxHeightArrow = windowRect.Height * 0.25;

            double percentOfMaxWidthArrowOccupied = 1.0;
            double percentOfMaxHeightArrowOccupied = 1.0;
            if (arrowScaledWidth > maxWidthArrow)
                percentOfMaxWidthArrowOccupied = maxWidthArrow / arrowScaledWidth;
            if (arrowScaledHeight > maxHeightArrow)
                percentOfMaxHeightArrowOccupied = maxHeightArrow / arrowScaledHeight;

            // Use the most restrictive ratio
            percentOfMaxWidthArrowOccupied = percentOfMaxHeightArrowOccupied = Math.Min(percentOfMaxWidthArrowOccupied, percentOfMaxHeightArrowOccupied);

            // By using the most restrictive scale (i.e. the smallest scale ratio), both sides
            // can be maximally scaled without distorting the arrow.

            // Can use any type of scaling, however we're interested in the amount of horizontal scaling
            // The scale ratios originate as a simple measurement of width into a percentage, which can
            // be multiplied with the component's scale, which is a ratio of width.
            double horizontalScale = percentOfMaxWidthArrowOccupied * screenScaling.X;
            double verticalScale = percentOfMaxHeightArrowOccupied * screenScaling.Y;

            // That example yields about 0.78 on both axes. When the arrow fits, the ratios stay 1
            // and the scale equals the monitor scaling.
            return new ScaleTransform(horizontalScale, verticalScale);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
