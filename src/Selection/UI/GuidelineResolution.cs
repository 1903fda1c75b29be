using System;
using System.Windows;

namespace Selection.UI
{
    public class GuidelineResolution
    {
        AspectRatio _ratio;
        Size _resolution;

        public GuidelineResolution(int X, int Y, AspectRatio ratio)
        {
            _resolution.Width = X;
            _resolution.Height = Y;
            _ratio = ratio;
        }

        public double DistanceFrom(Size size)
        {
            double X = Math.Abs(_resolution.Width - size.Width);
            double Y = Math.Abs(_resolution.Height - size.Height);
            return (X + Y);
        }

        public AspectRatio AspectRatio
        {
            get
            {
                return _ratio;
            }
        }

        public Size Size
        {
            get
            {
                return _resolution;
            }
        }

        public override string ToString()
        {
            return string.Format("{0}x{1}", _resolution.Width, _resolution.Height);
        }                
    }
}
