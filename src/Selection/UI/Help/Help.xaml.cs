/*
 * Keeps a help panel inside a screen rectangle and moves its content between the upper-right and
 * lower-left corners so that the panel avoids a tracked point. Changes to Point and to Screen both
 * run UpdatePoint. A Screen change also places the control on its parent Canvas and resizes it to
 * cover the Screen rect. The chosen corner is stored in _position, so the content's alignment is
 * rewritten only when the corner actually changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Selection.UI
{
    public partial class Help : UserControl
    {
        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register("IsExpanded", typeof(bool), typeof(Help), new PropertyMetadata(false));

        // Note: Set to an extreme value by default so that there's no visible movement on the first IsExpanded update
        public static readonly DependencyProperty PointProperty = DependencyProperty.Register("Point",
            typeof(Point), typeof(Help),
            new FrameworkPropertyMetadata(new Point(double.PositiveInfinity, double.PositiveInfinity), FrameworkPropertyMetadataOptions.AffectsRender, OnUpdatePoint));

        /// <summary>
        /// The empty default rect keeps UpdatePoint idle until a Screen with non-zero width and
        /// height is assigned.
        /// </summary>
        public static readonly DependencyProperty ScreenProperty = DependencyProperty.Register(
            "Screen", typeof(Rect), typeof(Help), new FrameworkPropertyMetadata(new Rect(0, 0, 0, 0), 
                FrameworkPropertyMetadataOptions.None, OnUpdateScreen));

        private enum HelpPosition
        {
            LowerLeft,
            UpperRight
        }

        /// <summary>
        /// Null until the first update that gets past the guards, so that pass always applies an
        /// alignment.
        /// </summary>
        private HelpPosition? _position;

        public Help()
        {
            InitializeComponent();
        }

        #region Dependency Properties

        public bool IsExpanded
        {
            get { return (bool) GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        public Point Point
        {
            get { return (Point)GetValue(PointProperty); }
            set { SetValue(PointProperty, value); }
        }

        public Rect Screen
        {
            get { return (Rect)GetValue(ScreenProperty); }
            set { SetValue(ScreenProperty, value); }
        }

        #endregion

        #region Routed Events

        private static void OnUpdatePoint(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Help)d).UpdatePoint();
        }

        /// <summary>
        /// Passes screenChanged so the Canvas position and size are taken again from the new Screen
        /// rect.
        /// </summary>
        private static void OnUpdateScreen(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Help)d).UpdatePoint(true);
        }

        private void UpdatePoint(bool screenChanged = false)
        {
            // Returns while Screen is zero-sized or Point still holds its infinite default,
            // meaning either one has not been set yet.
            if (Screen.Width == 0 || Screen.Height == 0 || double.IsPositiveInfinity(Point.X) || double.IsPositiveInfinity(Point.Y))
                return;

            // The size of the first visual child drives the corner choice. If that child is not a
            // FrameworkElement, nothing is updated.
            var content = VisualTreeHelper.GetChild(this, 0) as FrameworkElement;
        
            if (content == null)
                return;

            var position = _position ?? HelpPosition.UpperRight;
            // If the point is in the top-right band that the content would cover, the content
            // moves to the lower left. Example: with Screen 0..1920 wide from top 0 and content
            // 300x200, Point (1800, 100) lies right of 1620 and above 200, so the result is
            // LowerLeft.
            if (Point.X > Screen.Right - content.ActualWidth && Point.Y < Screen.Top + content.ActualHeight) position = HelpPosition.LowerLeft;
            // This test runs second, so it wins if both tests hold. If neither holds, the previous
            // corner is kept.
            if (Point.X < Screen.Left + content.ActualWidth && Point.Y > Screen.Bottom - content.ActualHeight) position = HelpPosition.UpperRight;

            // Only on a Screen change, or while Width or Height is 0, is the control placed on the
            // Canvas again to fill the Screen rect.
            if (screenChanged || Width == 0 || Height == 0)
            {
                Canvas.SetLeft(this, Screen.Left);
                Canvas.SetTop(this, Screen.Top);
                Width = Screen.Width;
                Height = Screen.Height;
            }

            // Alignment is touched only when the corner differs from the stored one.
            if (position != _position)
            {
                _position = position;

                if (position == HelpPosition.LowerLeft)
                {
                    content.HorizontalAlignment = HorizontalAlignment.Left;
                    content.VerticalAlignment = VerticalAlignment.Bottom;
                }
                else
                {
                    content.HorizontalAlignment = HorizontalAlignment.Right;
                    content.VerticalAlignment = VerticalAlignment.Top;
                }
            }
        }

        #endregion
    }
}
