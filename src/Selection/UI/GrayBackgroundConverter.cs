/*
 * Multi-binding converter that picks one of two bitmaps: the third value when the first value is
 * true, and the second value otherwise. The first value is read as a software-rendering flag.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Selection.UI
{
    class GrayBackgroundConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {   
            // Exactly three values are needed: a bool followed by two BitmapSources. Anything else
            // returns UnsetValue, which lets the binding use its fallback.
            if (values == null 
                || values.Length != 3 
                || !(values[0] is bool) 
                || !(values[1] is System.Windows.Media.Imaging.BitmapSource) 
                || !(values[2] is System.Windows.Media.Imaging.BitmapSource))
            {
                return System.Windows.DependencyProperty.UnsetValue;
            }

            bool isSoftwareRendering = (bool)values[0];
            System.Windows.Media.Imaging.BitmapSource regularImage = (System.Windows.Media.Imaging.BitmapSource)values[1];
            System.Windows.Media.Imaging.BitmapSource softwareImage = (System.Windows.Media.Imaging.BitmapSource)values[2];

            if (isSoftwareRendering)
            {
                return softwareImage;
            }
            else
            {
                return regularImage;
            }        
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter is one-way only, so a two-way binding throws here.
            throw new NotImplementedException();
        }
    }
}
