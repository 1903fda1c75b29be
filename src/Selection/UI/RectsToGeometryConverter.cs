/*
 * Merges a list of rectangles into one geometry that covers their union.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Selection.UI
{
    public class RectsToGeometryConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // List<Rect> passes this check because it implements IList<Rect>. Any other type, or
            // null, returns UnsetValue.
            if (!(value is IList<Rect>) || value == null)
            {
                return DependencyProperty.UnsetValue;
            }

            IList<Rect> rects = (IList<Rect>)value;
            // An empty list leaves this null, so the converter returns null geometry.
            Geometry geometry = null;
            foreach (Rect rect in rects)
            {
                var rg = new RectangleGeometry(rect);
                if (geometry == null)
                {                    
                    geometry = rg;                    
                }                
                else
                {
                    // Geometries nest pairwise. Three rectangles give Union(Union(r1, r2), r3), so
                    // the depth grows by one for each rectangle.
                    geometry = new CombinedGeometry(GeometryCombineMode.Union, geometry, rg);
                }
            }

            return geometry;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
