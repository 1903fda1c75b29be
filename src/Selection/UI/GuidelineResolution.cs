/*
 * Pairs a width and height with an aspect ratio, and scores how far another size is from that
 * pair.
 */
using System;
using System.Windows;

namespace Selection.UI
{
    public class GuidelineResolution
    {
        AspectRatio _ratio;
        Size _resolution;

        public GuidelineResolution(int width, int height, AspectRatio ratio)
        {
            // WPF's Size throws on negative values, so a negative width or height fails in the
            // constructor.
            _resolution.Width = width;
            _resolution.Height = height;
            _ratio = ratio;
        }

        /// <summary>
        /// Adds the absolute width and height differences. Example: a guideline of 1920x1080
        /// against 1900x1100 gives 20 + 20 = 40, and a smaller score means a closer match.
        /// </summary>
        public double DistanceFrom(Size size)
        {
            double widthDistance = Math.Abs(_resolution.Width - size.Width);
            double heightDistance = Math.Abs(_resolution.Height - size.Height);
            return (widthDistance + heightDistance);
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
            // Example: "1920x1080".
            return string.Format("{0}x{1}", _resolution.Width, _resolution.Height);
        }                
    }
}
