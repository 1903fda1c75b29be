/*
 * Sizes the window to the virtual screen and converts between its units and screen pixels, with
 * ScaleUI doing the scaling and _origin the offset. Points and rects shift by the origin; sizes
 * are only scaled.
 */
using System.Windows;
using ObsaDex.Win32;
using SystemInformation = System.Windows.Forms.SystemInformation;

namespace Selection.UI
{
    // The borderless window over the whole virtual screen. Window units are its points from its top-left corner;
    // screen units are the pixels of the virtual screen.
    public partial class SelectionWindow : Window
    {
        // The virtual screen's top-left corner, in screen pixels
        private readonly Point _origin;

        public SelectionWindow()
        {
            InitializeComponent();
            System.Drawing.Rectangle virtualScreen = SystemInformation.VirtualScreen;
            _origin = new Point(virtualScreen.Left, virtualScreen.Top);
            // Left and Top are in window units, so the pixel origin is scaled; with a factor of
            // 1.5 pixels per unit, a screen starting at pixel -1920 puts Left at -1280.
            Left = ScaleUI.ConvertPixelToPointX(virtualScreen.Left);
            Top = ScaleUI.ConvertPixelToPointY(virtualScreen.Top);
            Width = VirtualScreen.Width;
            Height = VirtualScreen.Height;
        }

        public Point WindowToScreen(Point point)
        {
            return new Point(ScaleUI.ConvertPointToPixelX(point.X) + _origin.X, ScaleUI.ConvertPointToPixelY(point.Y) + _origin.Y);
        }

        public Point ScreenToWindow(Point point)
        {
            // Subtracts the origin first and then scales, the reverse order of WindowToScreen,
            // which scales and then adds.
            return new Point(ScaleUI.ConvertPixelToPointX(point.X - _origin.X), ScaleUI.ConvertPixelToPointY(point.Y - _origin.Y));
        }

        public Rect WindowToScreen(Rect rect)
        {
            // Converts the two corners, so the size scales too; Rect.Empty has infinite corners,
            // so it is passed through unchanged.
            return rect.IsEmpty ? rect : new Rect(WindowToScreen(rect.TopLeft), WindowToScreen(rect.BottomRight));
        }

        public Rect ScreenToWindow(Rect rect)
        {
            return rect.IsEmpty ? rect : new Rect(ScreenToWindow(rect.TopLeft), ScreenToWindow(rect.BottomRight));
        }

        public Size WindowToScreen(Size size)
        {
            // Sizes are scaled but not shifted, since the origin applies only to positions.
            return new Size(ScaleUI.ConvertPointToPixelX(size.Width), ScaleUI.ConvertPointToPixelY(size.Height));
        }

        public Size ScreenToWindow(Size size)
        {
            return new Size(ScaleUI.ConvertPixelToPointX(size.Width), ScaleUI.ConvertPixelToPointY(size.Height));
        }
    }
}
