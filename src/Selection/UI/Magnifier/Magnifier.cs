/*
 * Draws a circular magnifier beside a tracked point. It shows a 20x20 pixel crop of a bitmap,
 * enlarged with nearest-neighbour sampling, under a grid and crosshairs, along with the
 * selection's rounded size and optional help text. Each layer is its own DrawingVisualEx held in a
 * VisualCollection. A change to the point, anchor, selection, screen, colour or help flag runs
 * UpdatePoint. Once all inputs are set, UpdatePoint redraws the image, redraws other layers only
 * when their cached inputs changed, and then moves every layer to the rectangles
 * MagnifierPositioner returns. A 50 ms timer fades the element out while the point moves quickly
 * and fades it back in once the point settles.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using CommonManagedRes;
using MonitorAware.Models;
using ObsaDex.Win32;

namespace Selection.UI
{
    public class Magnifier : FrameworkElement
    {
        #region Private fields

        /// <summary>
        /// Returns the orientation and the rectangles for the magnifier, image, help text and
        /// dimensions text, based on the point, anchor, sizes and Screen.
        /// </summary>
        MagnifierPositioner _magnifierPositioner = new MagnifierPositioner();
        private DispatcherTimer _fadeSpeedTimer = new DispatcherTimer();
        /// <summary>
        /// Point sampled on the previous timer tick. The infinite value means no sample has been
        /// taken yet.
        /// </summary>
        private Point _lastPoint = new Point(double.PositiveInfinity, double.PositiveInfinity);
        /// <summary>
        /// Null when no fade is held. Otherwise true while fading in and false while fading out,
        /// which lets StartFadeAnimation skip a repeat of the same fade.
        /// </summary>
        private bool? _fadingIn;
        private Storyboard _storyboardFade;

        VisualCollection _children;
        DrawingVisualEx _magnifierImage;
        DrawingVisualEx _magnifierUnderlay;
        DrawingVisualEx _magnifierOverlay;
        DrawingVisualEx _magnifierMiniCrosshairs;
        DrawingVisualEx _dimensionsText;
        DrawingVisualEx _helpText;
        /// <summary>
        /// These cached values from the previous UpdatePoint are compared with the new ones to
        /// decide which layers need a redraw.
        /// </summary>
        string _oldDimensionsText = String.Empty;
        MonitorAware.MonitorAware.Models.Scale _oldScale;
        Color _oldPrimaryColor;
        string _oldHelpText = String.Empty;
        private Typeface _typefaceArial;
        /// <summary>
        /// Null until the first draw, which forces the underlay to be drawn on the first pass.
        /// </summary>
        private MagnifierOrientation? _oldOrientation;

        #endregion

        #region Constructors

        public Magnifier()
        {
            // Create a collection of child visual objects.
            _children = new VisualCollection(this);

            // Don't participate in hit testing.
            IsHitTestVisible = false;

            // Each layer gets its own visual, so a layer whose inputs did not change keeps its old
            // drawing and only its offset moves.
            _magnifierUnderlay = new DrawingVisualEx();
            _magnifierUnderlay.EdgeMode = EdgeMode.Unspecified;

            _magnifierImage = new DrawingVisualEx();
            // Nearest-neighbour scaling keeps every source pixel a hard-edged square when the crop
            // is enlarged.
            _magnifierImage.BitmapScalingMode = BitmapScalingMode.NearestNeighbor;
            _magnifierImage.EdgeMode = EdgeMode.Unspecified;

            _magnifierOverlay = new DrawingVisualEx();
            _magnifierOverlay.EdgeMode = EdgeMode.Unspecified;

            _magnifierMiniCrosshairs = new DrawingVisualEx();
            _magnifierMiniCrosshairs.EdgeMode = EdgeMode.Unspecified;

            _dimensionsText = new DrawingVisualEx();
            _dimensionsText.EdgeMode = EdgeMode.Unspecified;
            _dimensionsText.TextRenderingMode = TextRenderingMode.ClearType;

            _helpText = new DrawingVisualEx();
            _helpText.EdgeMode = EdgeMode.Unspecified;
            _helpText.TextRenderingMode = TextRenderingMode.ClearType;

            _typefaceArial = new Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Regular, FontStretches.Normal);

            // Add the visuals to the collection (first added will appear behind.)
            _children.Add(_magnifierUnderlay);
            _children.Add(_magnifierImage);
            _children.Add(_magnifierOverlay);
            _children.Add(_magnifierMiniCrosshairs);
            _children.Add(_dimensionsText);
            _children.Add(_helpText);

            // Loaded starts the fade timer and Unloaded stops it.
            Loaded += Magnifier_Loaded;
            Unloaded += Magnifier_Unloaded;
        }

        private void Magnifier_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded again after Unloaded released the image visual: add the visuals back and read the image again.
            if (_magnifierImage == null)
            {
                _magnifierImage = new DrawingVisualEx { BitmapScalingMode = BitmapScalingMode.NearestNeighbor, EdgeMode = EdgeMode.Unspecified };
                foreach (Visual visual in new Visual[] { _magnifierUnderlay, _magnifierImage, _magnifierOverlay, _magnifierMiniCrosshairs, _dimensionsText, _helpText })
                    _children.Add(visual);
                // Unloaded cleared Image with SetCurrentValue, so a bound Image is pushed from its
                // source again here.
                BindingOperations.GetBindingExpressionBase(this, ImageProperty)?.UpdateTarget();
            }

            _fadeSpeedTimer.Interval = TimeSpan.FromMilliseconds(50);
            // The handler is attached here and detached in Unloaded, so a Loaded/Unloaded pair
            // leaves it attached once.
            _fadeSpeedTimer.Tick += _fadeSpeedTimer_Tick;
            _fadeSpeedTimer.Start();
        }

        private void Magnifier_Unloaded(object sender, RoutedEventArgs e)
        {
            // Clears the image drawing, removes every layer and nulls Image, so the element no
            // longer references the bitmap. The null _magnifierImage tells Magnifier_Loaded to
            // rebuild the layers.
            if (_magnifierImage != null)
            {
                _magnifierImage.Clear();
                _children.RemoveRange(0, _children.Count);
                _magnifierImage = null;
                SetCurrentValue(ImageProperty, null);
            }

            _fadeSpeedTimer.Tick -= _fadeSpeedTimer_Tick;
            _fadeSpeedTimer.Stop();
        }

        private void _fadeSpeedTimer_Tick(object sender, EventArgs e)
        {
            if (!IsInitialized)
                return;

            if (AutoFade && 
                SoftwareRenderingDetectionBehavior.GetIsSoftwareRendering(this) == false &&
                PowerDetectionBehavior.GetIsOnBattery(this) == false)
            {
                // The first sample after a reset takes the current point, so the first distance is
                // 0 and the first fade is a fade-in.
                if (Double.IsPositiveInfinity(_lastPoint.X))
                    _lastPoint = Point;

                // Distance moved over one 50 ms tick. Example: going from (100,100) to (106,108)
                // gives exactly 10, which is not below 10, so the element fades out. Any smaller
                // move fades it in.
                var delta = Math.Sqrt(Math.Pow(Point.X - _lastPoint.X, 2) + Math.Pow(Point.Y - _lastPoint.Y, 2));

                if (delta < 10)
                    StartFadeAnimation(true);
                else
                    StartFadeAnimation(false);
                
                _lastPoint = Point;
            }
            else
            {
                // A held fade-out would keep overriding the opacity: stop it.
                if (_fadingIn != null)
                {
                    _storyboardFade.Stop(this);
                    _fadingIn = null;
                }

                // With fading disabled, the element stays fully opaque.
                if (Opacity != 1.0)
                    Opacity = 1.0;
            }
        }

        /// <summary>
        /// Replaces any running fade with a single opacity animation on this element.
        /// </summary>
        void StartFadeAnimation(bool fadeIn)
        {
            // If our current animation is already fading in, or currently fading out, and the new state is also
            // fading in or out, don't do anything.
            if (_fadingIn != null && (bool) _fadingIn == fadeIn)
                return;

            // If we don't have a fade storyboard, create one.
            if (_storyboardFade == null)
                _storyboardFade = new Storyboard();
            else
            {
                // If we already have a storyboard, stop it and clear all children before we add new ones.
                _storyboardFade.Stop(this);
                _storyboardFade.Children.Clear();
            }

            Timeline opacityAnimation;
            
            // If we're fading in, we want to add a pause before starting so we don't have any delayed opacity
            // if the user moves. Fade in at 250 msecs, fully visible at 500.
            if (fadeIn)
                opacityAnimation = new DoubleAnimation(1, new Duration(TimeSpan.FromSeconds(0.25)), FillBehavior.HoldEnd) { BeginTime = TimeSpan.FromSeconds(0.25) };
            else
            {
                // Faster fade out. Completely transparent after fade out.
                opacityAnimation = new DoubleAnimation(0, new Duration(TimeSpan.FromSeconds(0.25)), FillBehavior.HoldEnd);
            }

            // Set the opacity animation property and target.
            Storyboard.SetTarget(opacityAnimation, this);
            Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath(OpacityProperty));

            // Add the animation to our storyboard.
            _storyboardFade.Children.Add(opacityAnimation);
            
            // Update our class level tracking of the current fade state.
            _fadingIn = fadeIn;

            // Caps the fade at 30 frames per second.
            Timeline.SetDesiredFrameRate(_storyboardFade, 30);
            // Started as controllable so that Stop(this) can end it later in this method and in
            // the timer.
            _storyboardFade.Begin(this, true);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// The layers in _children are the element's visual children, and WPF renders them in
        /// collection order.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get { return _children.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            if (index < 0 || index >= _children.Count)
                throw new ArgumentOutOfRangeException();

            return _children[index];
        }

        #endregion

        #region Dependency Properties

        /// <summary>
        /// The Rect.Empty default keeps UpdatePoint idle until a selection exists.
        /// </summary>
        public static readonly DependencyProperty SelectionRectangleProperty = DependencyProperty.Register(
            "SelectionRectangle", typeof(Rect), typeof(Magnifier),
            new FrameworkPropertyMetadata(Rect.Empty, FrameworkPropertyMetadataOptions.AffectsRender, OnUpdatePoint));

        /// <summary>
        /// The infinite size default keeps UpdatePoint idle until a real Screen is set.
        /// </summary>
        public static readonly DependencyProperty ScreenProperty = DependencyProperty.Register(
            "Screen", typeof(Rect), typeof(Magnifier),
            new FrameworkPropertyMetadata(new Rect(0, 0, Double.PositiveInfinity, Double.PositiveInfinity), 
                FrameworkPropertyMetadataOptions.None, OnUpdatePoint));

        /// <summary>
        /// Has no change callback. The timer reads it on every tick.
        /// </summary>
        public static readonly DependencyProperty AutoFadeProperty = DependencyProperty.Register(
            "AutoFade", typeof(bool), typeof(Magnifier),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Has no change callback. A new bitmap appears on the next UpdatePoint that another
        /// property's change triggers.
        /// </summary>
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register(
            "Image", typeof(BitmapSource), typeof(Magnifier),
            new PropertyMetadata(null));

        /// <summary>
        /// Colour of the mini crosshairs. A change redraws them through colorChanged.
        /// </summary>
        public static readonly DependencyProperty PrimaryColorProperty = DependencyProperty.Register(
            "PrimaryColor", typeof(Color), typeof(Magnifier),
            new FrameworkPropertyMetadata(Color.FromArgb(0xFF, 0x9B, 0xE8, 0x44), FrameworkPropertyMetadataOptions.AffectsRender,
                OnUpdatePoint));

        /// <summary>
        /// The infinite default marks an unset point, and UpdatePoint returns until it is set.
        /// </summary>
        public static readonly DependencyProperty PointProperty = DependencyProperty.Register(
            "Point", typeof(Point), typeof(Magnifier),
            new FrameworkPropertyMetadata(new Point(Double.PositiveInfinity, Double.PositiveInfinity), FrameworkPropertyMetadataOptions.AffectsRender,
                OnUpdatePoint));

        public static readonly DependencyProperty AnchorPointProperty = DependencyProperty.Register(
            "AnchorPoint", typeof (Point), typeof (Magnifier),
            new FrameworkPropertyMetadata(new Point(Double.PositiveInfinity, Double.PositiveInfinity), 
                FrameworkPropertyMetadataOptions.AffectsRender, OnUpdatePoint));

        public static readonly DependencyProperty HelpProperty = DependencyProperty.Register(
            "Help", typeof(bool), typeof(Magnifier),
            new FrameworkPropertyMetadata(false, 
                FrameworkPropertyMetadataOptions.AffectsRender, OnUpdatePoint));

        #endregion

        #region Properties

        public bool AutoFade
        {
            get { return (bool)GetValue(AutoFadeProperty); }
            set { SetValue(AutoFadeProperty, value); }
        }

        public Point AnchorPoint
        {
            get { return (Point)GetValue(AnchorPointProperty); }
            set { SetValue(AnchorPointProperty, value); }
        }

        public BitmapSource Image
        {
            get { return (BitmapSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public Point Point
        {
            get { return (Point)GetValue(PointProperty); }
            set { SetValue(PointProperty, value); }
        }

        public Color PrimaryColor
        {
            get { return (Color)GetValue(PrimaryColorProperty); }
            set { SetValue(PrimaryColorProperty, value); }
        }

        public Rect Screen
        {
            get { return (Rect)GetValue(ScreenProperty); }
            set { SetValue(ScreenProperty, value); }
        }

        public Rect SelectionRectangle
        {
            get { return (Rect)GetValue(SelectionRectangleProperty); }
            set { SetValue(SelectionRectangleProperty, value); }
        }

        public bool Help
        {
            get { return (bool)GetValue(HelpProperty); }
            set { SetValue(HelpProperty, value); }
        }

        #endregion

        #region Routed Events
        
        private static void OnUpdatePoint(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Magnifier)d).UpdatePoint();
        }

        private void UpdatePoint()
        {
            // Every input except AnchorPoint must be set before anything is drawn.
            if (Image == null || 
                SelectionRectangle.IsEmpty || 
                double.IsPositiveInfinity(Screen.Width) || 
                double.IsPositiveInfinity(Screen.Height) ||  
                double.IsPositiveInfinity(Point.X) || 
                double.IsPositiveInfinity(Point.Y))
                return;

            // When we get our current point, we need to see what monitor we're on and factor for whether we 
            // should be showing DIPs vs. pixels.
            var monitorDpi = DpiChecker.GetDpiFromElementPoint(this, Point);
            // Kept as the default Scale when no monitor DPI is found for the point.
            var magnifierScale = new MonitorAware.MonitorAware.Models.Scale();

            if (monitorDpi != null)
                magnifierScale = DpiChecker.GetScaleFromMonitorDpi(monitorDpi.Value);

            // Each cached value is compared and then overwritten, so the flags hold only for this
            // call.
            bool scaleChanged = _oldScale != magnifierScale;
            _oldScale = magnifierScale;
            bool colorChanged = _oldPrimaryColor != PrimaryColor;
            _oldPrimaryColor = PrimaryColor;
            
            // We need two positions. The position of the magnifier itself (since we're drawing it such that we have
            // a one-pixel border), and the position of the image within the magnifier.
            MagnifierOrientation magnifierOrientation;
            Rect magnifierRect;
            Rect magnifierImageRect;
            Rect dimensionsTextRectangle;
            Rect helpTextRectangle;
            
            // Base sizes are 100x100 for the magnifier and 10x10 for the crosshair area,
            // multiplied by the monitor scale. For example, a Scale.X of 1.5 gives a magnifier 150
            // wide.
            Size magnifierSize = new Size(100 * magnifierScale.X, 100 * magnifierScale.Y);
            Size crosshairSize = new Size(10 * magnifierScale.X, 10 * magnifierScale.Y);

            DrawingContext dc = null;

            // Without Help, the text is empty and both textSize and helpOffset are zero, so the
            // positioner reserves no room for help.
            string helpText = Help ? CommonManagedRes.Selection.MagnifierHelpText : string.Empty;
            var formattedHelpText = new FormattedText(helpText, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, _typefaceArial, 14 * magnifierScale.Y, Brushes.White, VisualTreeHelper.GetDpi(this).PixelsPerDip);
            Size textSize = Help ? new Size(formattedHelpText.Width + 10 * magnifierScale.X, formattedHelpText.Height + 5 * magnifierScale.Y) : new Size(0, 0);
            Size helpOffset = Help ? crosshairSize : new Size(0, 0);

            // Update our help text.
            if (scaleChanged || _oldHelpText != helpText)
            {
                _oldHelpText = helpText;

                dc = _helpText.RenderOpen();

                if (helpText != String.Empty)
                {
                    // Semi-transparent black rounded box with the text centred inside it.
                    SolidColorBrush helpBrush = new SolidColorBrush(Color.FromArgb(0xc0, 0x00, 0x00, 0x00));

                    CornerRadius helpCornerRadius = new CornerRadius(5 * magnifierScale.X);
                    dc.DrawRoundedRectangle(helpBrush, null, new Rect(0, 0, textSize.Width, textSize.Height), helpCornerRadius);
                    dc.DrawText(formattedHelpText, new Point((textSize.Width - formattedHelpText.Width) / 2, (textSize.Height - formattedHelpText.Height) / 2));
                }

                dc.Close();
            }

            // Draw our dimension text.
            string dimensionsText = string.Format(CultureInfo.CurrentCulture, "{0} x {1}",  Math.Round(SelectionRectangle.Width), Math.Round(SelectionRectangle.Height));

            var formattedDimensionText = new FormattedText(dimensionsText, CultureInfo.CurrentCulture,
                                                           FlowDirection.LeftToRight,
                                                           _typefaceArial,
                                                           11 * magnifierScale.Y, Brushes.White, VisualTreeHelper.GetDpi(this).PixelsPerDip);

            if (_oldDimensionsText != dimensionsText || scaleChanged)
            {
                dc = _dimensionsText.RenderOpen();
                if (dc != null)
                {
                    dc.DrawText(formattedDimensionText, new Point(0, 0));
                    dc.Close();
                }

                _oldDimensionsText = dimensionsText;
            }

            // The size is measured on every call because the positioner needs it even when the
            // text was not redrawn.
            Size dimensionsSize = new Size(formattedDimensionText.Width, formattedDimensionText.Height);

            // 20 + 5 units, scaled by the monitor's Y scale and passed to the positioner.
            double drawMagnifierAnchorOffset = (20 + 5) * magnifierScale.Y;

            // Figure out what our magnifier area should be.
            _magnifierPositioner.GetMagnifierPosition(Point, AnchorPoint, magnifierSize, crosshairSize, textSize,
                                            helpOffset, dimensionsSize, drawMagnifierAnchorOffset, Screen, out magnifierOrientation,
                                            out magnifierRect, out magnifierImageRect, out helpTextRectangle,
                                            out dimensionsTextRectangle);

            _helpText.Offset = new Vector(helpTextRectangle.X, helpTextRectangle.Y);
            _dimensionsText.Offset = new Vector(dimensionsTextRectangle.X, dimensionsTextRectangle.Y);

            // Draw our overlay. Use 20pt grid.
            const double gridCountX = 20;
            const double gridCountY = 20;

            // Gridline X and Y are the number of "pixels" between gridlines.
            double gridLineX = magnifierSize.Width / gridCountX;
            double gridLineY = magnifierSize.Height / gridCountY;

            bool oldOrientationChanged = _oldOrientation == null || _oldOrientation != magnifierOrientation;
            _oldOrientation = magnifierOrientation;

            // The underlay depends only on scale and orientation.
            if ((scaleChanged || oldOrientationChanged))
            {
                dc = _magnifierUnderlay.RenderOpen();

                SolidColorBrush underlayBrush = new SolidColorBrush(Color.FromArgb(0xc0, 0x00, 0x00, 0x00));
                Pen magnifierUnderlayPen = new Pen(new SolidColorBrush(Color.FromArgb(0xff, 0x00, 0x00, 0x00)), 1);
                // Above rounds the bottom corners. Any other orientation rounds the top corners.
                CornerRadius underlayCornerRadius = (magnifierOrientation == MagnifierOrientation.Above) ? 
                    new CornerRadius(0, 0, 10 * magnifierScale.X, 10 * magnifierScale.Y) : 
                    new CornerRadius(10 * magnifierScale.X, 10 * magnifierScale.Y, 0, 0);

                // Set our ellipse underlay with a drop shadow.
                Rect anchorUnderlayRect = magnifierOrientation == MagnifierOrientation.Above ? 
                    new Rect(0, -magnifierImageRect.Height / 2, magnifierImageRect.Width, magnifierImageRect.Height) :
                    new Rect(0, magnifierRect.Height - magnifierImageRect.Height / 2, magnifierImageRect.Width, magnifierImageRect.Height);
        
                Rect underlayRect = new Rect(0, 0, magnifierRect.Width, magnifierRect.Height);
                var combineUnderlayRects = new CombinedGeometry(GeometryCombineMode.Exclude, new RectangleGeometry(underlayRect), new EllipseGeometry(anchorUnderlayRect));

                dc.PushClip(combineUnderlayRects);

                // Draw the underlay itself.
                dc.DrawRoundedRectangle(underlayBrush, magnifierUnderlayPen, new Rect(0, 0, magnifierRect.Width, magnifierRect.Height), underlayCornerRadius);

                dc.Close();
            }

            _magnifierUnderlay.Offset = new Vector(magnifierRect.Left, magnifierRect.Top);

            // Enlargement applied before PixelToPointTransform. With a PointToPixelTransform
            // ScaleX of 1.25 and width 100, it is 1.25 * 100 / 20 = 6.25. It stays 1 if that
            // transform is not a ScaleTransform.
            double scale = 1;
            var scaleTransform = ScaleUI.PointToPixelTransform as ScaleTransform;
            if (scaleTransform != null)
                scale = scaleTransform.ScaleX * magnifierSize.Width / gridCountX;

            using (dc = _magnifierImage.RenderOpen())
            {
                // Our actual zoom and center depends on DPI.
                Point fullPoint = ScaleUI.ConvertPointsToPixels(Point);
                
                // Round off our point that's being rendered, since we use it for rendering. If it changes before we
                // redraw, our image can look odd and seem to zoom in/out randomly.
                fullPoint = new Point(Math.Round(fullPoint.X), Math.Round(fullPoint.Y));
                
                // The 20x20 crop window is centred on the point, clamped at 0 on the left and top
                // and by the bitmap's pixel size on the right and bottom. Example: X = 5 gives
                // cropX 0 and offsetX 5, so pixel 5 is drawn at 10, the centre. X = 1915 in a
                // 1920-wide bitmap gives cropX 1905 and cropWidth 15, again placing the point at
                // 10.
                var cropX = (int)Math.Max(0, fullPoint.X - gridCountX / 2);
                var cropY = (int)Math.Max(0, fullPoint.Y - gridCountY / 2);
                var cropWidth = (int)Math.Min(Image.PixelWidth - cropX, gridCountX);
                var cropHeight = (int)Math.Min(Image.PixelHeight - cropY, gridCountY);
                
                // Nonzero only when the window is clamped at the left or top edge. It shifts the
                // crop right or down so the point stays at the centre.
                var offsetX = -Math.Min(fullPoint.X - gridCountX / 2, 0f);
                var offsetY = -Math.Min(fullPoint.Y - gridCountY / 2, 0f);

                var croppedImage = new CroppedBitmap(Image, new Int32Rect(cropX, cropY, cropWidth, cropHeight));
                croppedImage.Freeze();

                // The circular clip is pushed before the transform, so it stays in magnifier units
                // and is not enlarged.
                dc.PushClip(new EllipseGeometry(new Rect(0, 0, magnifierSize.Width, magnifierSize.Height)));

                var group = new TransformGroup();
                group.Children.Add(new ScaleTransform(scale, scale));
                group.Children.Add(ScaleUI.PixelToPointTransform);

                dc.PushTransform(group);
                // The offsets are in source pixels because they are drawn inside the scale group.
                dc.DrawImage(croppedImage, new Rect(offsetX, offsetY, croppedImage.Width, croppedImage.Height));
                dc.Pop(); // transform
                dc.Pop(); // clip
            }

            // The image follows the positioner's image rect on every call, even when only the
            // point moved.
            _magnifierImage.Offset = new Vector(magnifierImageRect.Left, magnifierImageRect.Top);

            // Set our grid overlay.
            if (scaleChanged || colorChanged)
            {
                dc = _magnifierOverlay.RenderOpen();

                // Draw our internal border.
                double borderSpacing = 2 * magnifierScale.X;
                double buffer = borderSpacing / 2;
                
                // Draw our drop shadow.
                Pen shadowPen = new Pen(new SolidColorBrush(Color.FromRgb(0xd9, 0xd9, 0xd9)), borderSpacing);
                // The pen is centred on the circle's edge, so the ring reaches half its width on
                // each side of it.
                dc.DrawEllipse(null, shadowPen, new Point(magnifierSize.Width / 2, magnifierSize.Height / 2), magnifierSize.Width / 2, magnifierSize.Height / 2);

                Rect borderRect = new Rect(0, 0, magnifierImageRect.Width, magnifierImageRect.Height);
                // Inset by half the ring width so grid lines and crosshairs stop inside the ring.
                borderRect.Inflate(-buffer, -buffer);
                var borderGeo = new EllipseGeometry(borderRect);
                
                dc.PushClip(borderGeo);

                Pen gridLinePen = new Pen(new SolidColorBrush(Color.FromArgb(0x40, 0x82, 0x82, 0x82)), 1 * magnifierScale.Y);

                // Vertical
                double p = 0;
                // Lines start at 0 and stop before the full size. At scale 1 they fall at 0, 5,
                // ..., 95 in both directions.
                while (p < magnifierSize.Width)
                {
                    dc.DrawLine(gridLinePen, new Point(p, 0), new Point(p, magnifierSize.Height));
                    p += gridLineX;
                }

                // Horizontal
                p = 0;
                while (p < magnifierSize.Height)
                {
                    dc.DrawLine(gridLinePen, new Point(0, p), new Point(magnifierSize.Width, p));
                    p += gridLineY;
                }
                
                dc.Pop();
                dc.Close();

                // Draw our mini crosshairs.
                dc = _magnifierMiniCrosshairs.RenderOpen();

                var brush = new SolidColorBrush(PrimaryColor);
                Pen crosshairPen = new Pen(brush, 1 * magnifierScale.Y);

                // Uses the same inset circle as the grid, and the two lines cross at the
                // magnifier's centre.
                dc.PushClip(borderGeo);
                dc.DrawLine(crosshairPen, new Point(magnifierSize.Width / 2, 0), new Point(magnifierSize.Width / 2, magnifierSize.Height));
                dc.DrawLine(crosshairPen, new Point(0, magnifierSize.Height / 2), new Point(magnifierSize.Width, magnifierSize.Height / 2));
                dc.Pop();
                dc.Close();
            }
            
            // The overlay and crosshairs share the image rect's offset, so they stay aligned with
            // the enlarged pixels.
            _magnifierOverlay.Offset = new Vector(magnifierImageRect.Left, magnifierImageRect.Top);
            _magnifierMiniCrosshairs.Offset = new Vector(magnifierImageRect.Left, magnifierImageRect.Top);
        }
        #endregion
    }
}
