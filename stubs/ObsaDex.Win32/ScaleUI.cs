// Stand-in for the maker's ObsaDex.Win32 library: conversions between points (WPF units) and pixels at the system DPI.
using System;
using System.Drawing;
using System.Windows.Media;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;

namespace ObsaDex.Win32
{
    public static class ScaleUI
    {
        // Pixels per point
        private static readonly double ScaleX;
        private static readonly double ScaleY;

        static ScaleUI()
        {
            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                ScaleX = graphics.DpiX / 96.0;
                ScaleY = graphics.DpiY / 96.0;
            }

            PointToPixelTransform = new ScaleTransform(ScaleX, ScaleY);
            PointToPixelTransform.Freeze();
            PixelToPointTransform = new ScaleTransform(1.0 / ScaleX, 1.0 / ScaleY);
            PixelToPointTransform.Freeze();
        }

        public static Transform PointToPixelTransform { get; }

        public static Transform PixelToPointTransform { get; }

        public static Point ConvertPointsToPixels(Point point)
        {
            return new Point(ConvertPointToPixelX(point.X), ConvertPointToPixelY(point.Y));
        }

        public static void ConvertPointsToPixels(ref Rect rect)
        {
            rect.Scale(ScaleX, ScaleY);
        }

        public static double ConvertPointToPixelX(double x)
        {
            return x * ScaleX;
        }

        public static double ConvertPointToPixelY(double y)
        {
            return y * ScaleY;
        }

        public static double ConvertPixelToPointX(double x)
        {
            return x / ScaleX;
        }

        public static double ConvertPixelToPointY(double y)
        {
            return y / ScaleY;
        }
    }
}
