using System;
using System.Windows;
using System.Windows.Data;

namespace Selection.UI
{
    public class GuidelineResolutionToStringDescriptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            GuidelineResolution gr = value as GuidelineResolution;

            string temp = gr?.ToString();
            string ratio = gr != null ? AspectRatioExtensions.GetString(gr.AspectRatio) : null;

            return ratio + " (" + temp + ")";
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
