// Stand-in for the maker's MonitorAware library: the per-monitor DPI of a point or rectangle on the screen
// (MonitorFromPoint / MonitorFromRect and shcore's GetDpiForMonitor).
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using MonitorAware.MonitorAware.Models;
using ObsaDex.Win32;

namespace MonitorAware.Models
{
    public static class DpiChecker
    {
        private const uint MONITOR_DEFAULTTONEAREST = 2;
        private const int MDT_EFFECTIVE_DPI = 0;

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromPoint(POINT pt, uint dwFlags);

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromRect(ref RECT lprc, uint dwFlags);

        [DllImport("shcore.dll")]
        private static extern int GetDpiForMonitor(IntPtr hmonitor, int dpiType, out uint dpiX, out uint dpiY);

        // The DPI of the monitor under a point of an element, or null when the element is not on the screen
        public static Dpi? GetDpiFromElementPoint(Visual visual, Point point)
        {
            if (visual == null || PresentationSource.FromVisual(visual) == null)
            {
                return null;
            }

            Point screenPoint = visual.PointToScreen(point);
            return GetDpiFromMonitor(MonitorFromPoint(new POINT { X = (int)screenPoint.X, Y = (int)screenPoint.Y }, MONITOR_DEFAULTTONEAREST));
        }

        public static Dpi? GetDpiFromElementOnScreen(FrameworkElement element)
        {
            return GetDpiFromElementPoint(element, new Point(0, 0));
        }

        // The DPI of the monitor that holds most of a rectangle in pixels; the system DPI when it can't be told
        public static Dpi GetDpiFromRect(Rect rect)
        {
            RECT nativeRect = new RECT { Left = (int)rect.Left, Top = (int)rect.Top, Right = (int)rect.Right, Bottom = (int)rect.Bottom };
            return GetDpiFromMonitor(MonitorFromRect(ref nativeRect, MONITOR_DEFAULTTONEAREST))
                ?? new Dpi((uint)ScaleUI.ConvertPointToPixelX(96.0), (uint)ScaleUI.ConvertPointToPixelY(96.0));
        }

        // The scale of a monitor relative to the system DPI that WPF draws with
        public static Scale GetScaleFromMonitorDpi(Dpi dpi)
        {
            return new Scale(dpi.X / ScaleUI.ConvertPointToPixelX(96.0), dpi.Y / ScaleUI.ConvertPointToPixelY(96.0));
        }

        private static Dpi? GetDpiFromMonitor(IntPtr monitor)
        {
            try
            {
                if (GetDpiForMonitor(monitor, MDT_EFFECTIVE_DPI, out uint dpiX, out uint dpiY) == 0)
                {
                    return new Dpi(dpiX, dpiY);
                }
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                // Before Windows 8.1 every monitor has the system DPI
            }

            return null;
        }
    }
}
