/*
 * Draws a vertical and a horizontal line through Point, each spanning the element's full width or
 * height, with one shared frozen pen.
 */
using System.Windows;
using System.Windows.Media;

namespace Selection.UI
{
    // Lines through the selection point across the whole element
    public class Crosshairs : FrameworkElement
    {
        /// <summary>
        /// The default of positive infinity means no point yet; AffectsRender redraws the lines
        /// whenever Point changes.
        /// </summary>
        public static readonly DependencyProperty PointProperty = DependencyProperty.Register("Point", typeof(Point), typeof(Crosshairs),
            new FrameworkPropertyMetadata(new Point(double.PositiveInfinity, double.PositiveInfinity), FrameworkPropertyMetadataOptions.AffectsRender));

        private static readonly Pen LinePen = CreateLinePen();

        public Crosshairs()
        {
            // Not hit-testable, so mouse input passes through to the elements beneath.
            IsHitTestVisible = false;
        }

        public Point Point
        {
            get { return (Point)GetValue(PointProperty); }
            set { SetValue(PointProperty, value); }
        }

        private static Pen CreateLinePen()
        {
            Pen pen = new Pen(new SolidColorBrush(Color.FromArgb(0xFF, 0x9B, 0xE8, 0x44)), 1);
            // Freezing lets the one static pen be shared by every instance and across threads.
            pen.Freeze();
            return pen;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Nothing is drawn until Point is set; either coordinate at infinity hides both lines.
            if (double.IsPositiveInfinity(Point.X) || double.IsPositiveInfinity(Point.Y))
                return;

            drawingContext.DrawLine(LinePen, new Point(Point.X, 0), new Point(Point.X, ActualHeight));
            drawingContext.DrawLine(LinePen, new Point(0, Point.Y), new Point(ActualWidth, Point.Y));
        }
    }
}
