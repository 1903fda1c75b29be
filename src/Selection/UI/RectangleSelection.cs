/*
 * Draws a selection rectangle over a screen image: a dashed border on four separate visuals and,
 * inside the rectangle, the full Image clipped to it. Setting Rectangle either animates
 * AnimatedRectangle toward the new value or assigns it directly. Each AnimatedRectangle change
 * then redraws the borders and updates the clip. A looping storyboard drives AnimatedOffset, and
 * each offset change rebuilds the pens and redraws, which makes the dashes march. Animations run
 * only when the software-rendering and on-battery checks both return false, and the dashes pause
 * for very large rectangles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Ink;
using ObsaDex.Win32;

namespace Selection.UI
{
    /// <summary>
    /// Renders through its own VisualCollection. It stays hidden and ignores hit testing until a
    /// non-empty Rectangle arrives.
    /// </summary>
    class RectangleSelection : FrameworkElement{
        #region Dependency properties
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register("Image", typeof(BitmapSource), typeof(RectangleSelection));

        public static readonly DependencyProperty AnimateChangesProperty = DependencyProperty.Register("AnimateChanges", typeof(bool), typeof(RectangleSelection), new PropertyMetadata(true));

        public static readonly DependencyProperty RectangleProperty = DependencyProperty.Register("Rectangle", typeof(Rect), typeof(RectangleSelection),
            new FrameworkPropertyMetadata(Rect.Empty, FrameworkPropertyMetadataOptions.AffectsRender, RectangleChanged));
        /// <summary>
        /// A new color rebuilds the pens, but the borders show it only at the next redraw.
        /// </summary>
        public static readonly DependencyProperty PrimaryColorProperty = DependencyProperty.Register("PrimaryColor", typeof(Color), typeof(RectangleSelection),
            new FrameworkPropertyMetadata(Color.FromArgb(0xFF, 0x9B, 0xE8, 0x44), FrameworkPropertyMetadataOptions.AffectsRender, OnUpdateProps));
        public static readonly DependencyProperty AnimatedRectangleProperty = DependencyProperty.Register("AnimatedRectangle", typeof(Rect), typeof(RectangleSelection),
            new FrameworkPropertyMetadata(Rect.Empty, FrameworkPropertyMetadataOptions.AffectsRender, AnimatedRectangleChanged));

        /// <summary>
        /// Dash offset within the 8-unit dash pattern. The marching storyboard animates it from 0
        /// to 8.
        /// </summary>
        public static readonly DependencyProperty AnimatedOffsetProperty = DependencyProperty.Register("AnimatedOffset", typeof(double), typeof(RectangleSelection),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender, AnimatedOffsetChanged));
        #endregion

        #region Properties
        public BitmapSource Image
        {
            get { return (BitmapSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public bool AnimateChanges
        {
            get { return (bool)GetValue(AnimateChangesProperty); }
            set { SetValue(AnimateChangesProperty, value); }
        }

        public Rect Rectangle
        {
            get { return (Rect)GetValue(RectangleProperty); }
            set { SetValue(RectangleProperty, value); }
        }

        public Color PrimaryColor
        {
            get { return (Color)GetValue(PrimaryColorProperty); }
            set { SetValue(PrimaryColorProperty, value); }
        }

        public Rect AnimatedRectangle
        {
            get { return (Rect)GetValue(AnimatedRectangleProperty); }
            set { SetValue(AnimatedRectangleProperty, value); }
        }

        public double AnimatedOffset
        {
            get { return (double)GetValue(AnimatedOffsetProperty); }
            set { SetValue(AnimatedOffsetProperty, value); }
        }
        #endregion
        
        public RectangleSelection(){
            _children = new VisualCollection(this);
            Visibility = Visibility.Hidden;
            IsHitTestVisible = false;
            SnapsToDevicePixels = true;
            UseLayoutRounding = true;

            _storyboardRect = new Storyboard();
            _storyboardAnts = new Storyboard();

            Timeline.SetDesiredFrameRate(_storyboardAnts, 45); // Reduce framerate to decrease CPU

            // Border visuals are added left, top, right, bottom. The image visual, once created,
            // is appended after them.
            _selectionLeft = new DrawingVisualEx();
            _selectionTop = new DrawingVisualEx();
            _selectionRight = new DrawingVisualEx();
            _selectionBottom = new DrawingVisualEx();
            _children.Add(_selectionLeft);
            _children.Add(_selectionTop);
            _children.Add(_selectionRight);
            _children.Add(_selectionBottom);

            Loaded += RectangleSelection_Loaded;
            Unloaded += RectangleSelection_Unloaded;
        }

        /// <summary>
        /// Dropping the image visual makes AnimatedRectangleChanged rebuild it from the current
        /// Image. The dash storyboard is stopped and removed, and Loaded begins it again.
        /// </summary>
        private void RectangleSelection_Unloaded(object sender, RoutedEventArgs e){
            if(_selectionImage != null){
                _selectionImage.Clear();
                _children.Remove(_selectionImage);
                _selectionImage = null; // Drawn again on the next change
            }

            _storyboardAnts.Stop();
            _storyboardAnts.Remove();
        }
        private void RectangleSelection_Loaded(object sender, RoutedEventArgs e){
            CreateMarchingAntsStoryboard();
        }

        /// <summary>
        /// One full dash period (4 on, 4 off) passes each second, repeated forever.
        /// </summary>
        private void CreateMarchingAntsStoryboard() {
            if(!SoftwareRenderingDetectionBehavior.GetIsSoftwareRendering(this) &&!PowerDetectionBehavior.GetIsOnBattery(this)) {
                DoubleAnimation dashAnimation = new DoubleAnimation(0.0, 4 + 4, new Duration(TimeSpan.FromSeconds( 1.0)), FillBehavior.HoldEnd);
                dashAnimation.RepeatBehavior = RepeatBehavior.Forever;
                Storyboard.SetTarget(dashAnimation, this);
                Storyboard.SetTargetProperty(dashAnimation, new PropertyPath(AnimatedOffsetProperty));
                // A frozen Freezable cannot be modified, so on later loads the existing animation
                // is only begun again.
                if(!_storyboardAnts.IsFrozen){ // Frozen on an earlier load, with its animation
                    _storyboardAnts.Children.Add(dashAnimation);
                    _storyboardAnts.Freeze();
                }
                _storyboardAnts.Begin();
                _storyboardAntsBegun = true;
            }
            else {  
                // No animation at all
                AnimatedOffset = 0.0;
            }
        }

        #region Overrides
        /// <summary>
        /// WPF finds visual children through these two overrides; without them the border and image
        /// visuals would not render.
        /// </summary>
        protected override int VisualChildrenCount{
            get{
                return _children.Count;
            }
        }

        protected override Visual GetVisualChild(int index){
            if(index < 0 || index >= _children.Count){
                throw new ArgumentOutOfRangeException();
            }
            return _children[index];
        }
        #endregion

        #region DependencyProperty callbacks
        static void OnUpdateProps(DependencyObject d, DependencyPropertyChangedEventArgs e){
            var self = (RectangleSelection)d;
            self.EnsurePens(true);
        }

        public static void RectangleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args){
            var rectView = (RectangleSelection)sender;
            rectView.RectangleChanged((Rect)args.OldValue, (Rect)args.NewValue);
        }

        public static void AnimatedRectangleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args){
            var rectView = (RectangleSelection)sender;
            if(args.OldValue != args.NewValue){
                rectView.AnimatedRectangleChanged((Rect)args.OldValue, (Rect)args.NewValue);
            }
        }

        public static void AnimatedOffsetChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args){
            var rectView = (RectangleSelection)sender;
            rectView.AnimatedOffsetChanged((double)args.OldValue, (double)args.NewValue);
        }

        /// <summary>
        /// Passing the same rectangle as old and new redraws the borders at the new offset but
        /// leaves the clip alone, because the clip is reassigned only when the two differ.
        /// </summary>
        void AnimatedOffsetChanged(double oldValue, double newValue){
            EnsurePens(true); // Recreate the brushes, but not the images.
            AnimatedRectangleChanged(AnimatedRectangle, AnimatedRectangle);
        }
        #endregion
        /// <summary>
        /// Pens are frozen, so a new dash offset needs new pens rather than edits. With
        /// forceRecreate false, existing pens are kept.
        /// </summary>
        private void EnsurePens(bool forceRecreate){
            if(_penDashed != null && _penDashedReverse != null && !forceRecreate)
                return;
            _penDashed = new Pen(new SolidColorBrush(PrimaryColor), BorderSize);      
            _penDashed.DashCap = PenLineCap.Flat;
            _penDashed.EndLineCap = PenLineCap.Flat;
            _penDashed.StartLineCap = PenLineCap.Flat;
            _penDashed.DashStyle = new DashStyle(new double[] { 4, 4 }, AnimatedOffset);
            _penDashed.Freeze();

            _penDashedReverse = new Pen(new SolidColorBrush(PrimaryColor), BorderSize);
            _penDashedReverse.DashCap = PenLineCap.Flat;
            _penDashedReverse.EndLineCap = PenLineCap.Flat;
            _penDashedReverse.StartLineCap = PenLineCap.Flat;
            // The reverse pen uses 8 minus the offset, so its dashes move the other way. Top and
            // right use it and bottom and left use the forward pen, so opposite sides run in
            // opposite directions.
            _penDashedReverse.DashStyle = new DashStyle(new double[] { 4, 4 }, 8 - AnimatedOffset);
            _penDashedReverse.Freeze();
        }
        void AnimatedRectangleChanged(Rect oldRect, Rect newRect){
            // Nothing is drawn until Image is set, and an empty rectangle leaves the previous
            // drawing in place.
            if(newRect.IsEmpty || Image == null){
                return;
            }

            EnsurePens(false);

            // Inflate rect by small amount so borders are on outside of rectangle
            var newInflatedRect = newRect;
            // A 2-unit pen centred on the inflated edge paints the band just outside the
            // rectangle. For Left = 100 the line is at 99 and covers 98 to 100.
            newInflatedRect.Inflate(HalfBorderSize, HalfBorderSize);

            var guidelines = new GuidelineSet();
            guidelines.GuidelinesX.Add(newInflatedRect.Left);
            guidelines.GuidelinesX.Add(newInflatedRect.Right);
            guidelines.GuidelinesY.Add(newInflatedRect.Top);
            guidelines.GuidelinesY.Add(newInflatedRect.Bottom);

            DrawingContext drawDc;

            drawDc = _selectionTop.RenderOpen();
            drawDc.PushGuidelineSet(guidelines);
            drawDc.DrawLine(_penDashedReverse, new Point(newInflatedRect.Left, newInflatedRect.Top), new Point(newInflatedRect.Right, newInflatedRect.Top));
            drawDc.Close();

            drawDc = _selectionBottom.RenderOpen();
            drawDc.PushGuidelineSet(guidelines);
            drawDc.DrawLine(_penDashed, new Point(newInflatedRect.Left, newInflatedRect.Bottom), new Point(newInflatedRect.Right, newInflatedRect.Bottom));
            drawDc.Close();

            drawDc = _selectionLeft.RenderOpen();
            drawDc.PushGuidelineSet(guidelines);
            // Vertical lines extend HalfBorderSize past the inflated top and bottom. With flat
            // caps, this fills the corner squares the horizontal strokes leave open.
            drawDc.DrawLine(_penDashed, new Point(newInflatedRect.Left, newInflatedRect.Top - HalfBorderSize), new Point(newInflatedRect.Left, newInflatedRect.Bottom + HalfBorderSize));
            drawDc.Close();

            drawDc = _selectionRight.RenderOpen();
            drawDc.PushGuidelineSet(guidelines);
            drawDc.DrawLine(_penDashedReverse, new Point(newInflatedRect.Right, newInflatedRect.Top - HalfBorderSize), new Point(newInflatedRect.Right, newInflatedRect.Bottom + HalfBorderSize));
            drawDc.Close();

            // Built once per load and only under hardware rendering. Image is sized in pixels and
            // mapped through the pixel-to-point transform, so it covers the whole virtual screen.
            if(_selectionImage == null && !SoftwareRenderingDetectionBehavior.GetIsSoftwareRendering(this)){
                _selectionImage = new DrawingVisualEx();
                using(drawDc = _selectionImage.RenderOpen()){
                    var ptTransCopy = ScaleUI.PixelToPointTransform.Clone();
                    ptTransCopy.Freeze();
                    drawDc.PushTransform(ptTransCopy);
                    drawDc.DrawImage(Image, new Rect(0, 0, ScaleUI.ConvertPointToPixelX(VirtualScreen.Width), ScaleUI.ConvertPointToPixelY(VirtualScreen.Height)));
                    drawDc.Pop();
                }

                // Make sure we're after the left/top/right/bottom elements z-order-wise
                _children.Add(_selectionImage);
            }

            // The clip uses the uninflated rectangle, so the image shows only inside the border.
            if(newRect != oldRect && _selectionImage != null){
                _selectionImage.Clip = new RectangleGeometry(newRect);
            }
        }
        void RectangleChanged(Rect oldRect, Rect newRect){
            if(newRect.IsEmpty){
                return;
            }

            bool isHardwareRendering = !SoftwareRenderingDetectionBehavior.GetIsSoftwareRendering(this) && !PowerDetectionBehavior.GetIsOnBattery(this);
            
            bool doAnimate = isHardwareRendering && AnimateChanges;
            // The first rectangle after Rect.Empty appears at once, since there is nothing to
            // animate from.
            if(oldRect.IsEmpty){
                doAnimate = false;
            }

            Visibility = Visibility.Visible;

            // The animation has only a To value, so it starts from the current AnimatedRectangle,
            // even one mid-animation. Clearing the children replaces any earlier animation.
            if(doAnimate){
                TimeSpan timeSpan = TimeSpan.FromSeconds(0.15);
                _storyboardRect.Children.Clear();
                RectAnimation rectAnimation = new RectAnimation(newRect, new Duration(timeSpan), FillBehavior.HoldEnd);
                Storyboard.SetTarget(rectAnimation, this);
                Storyboard.SetTargetProperty(rectAnimation, new PropertyPath(AnimatedRectangleProperty));
                _storyboardRect.Children.Add(rectAnimation);
                _storyboardRect.Begin();
                _storyboardRectBegun = true;
            }
            else {
                // A begun storyboard holds its end value, which takes precedence over the direct
                // assignment below until it is stopped.
                if(_storyboardRectBegun){
                    _storyboardRect.Stop();
                }
                AnimatedRectangle = newRect;
                AnimatedRectangleChanged(oldRect, newRect);
            }

            // Stop animating borders if the rect covers more than 1920 x 1200 pixels
            bool tooLarge = newRect.Width > ScaleUI.ConvertPixelToPointX(1920) && newRect.Height > ScaleUI.ConvertPixelToPointY(1200);
            // At 1:1 scale, a 2000x1300 rectangle pauses the dashes, while 2000x1000 resumes them
            // because both sides must exceed the limit.
            if(_storyboardAntsBegun){
                if(tooLarge){
                    _storyboardAnts.Pause();
                }
                else{
                    _storyboardAnts.Resume();
                }
            }
        }

        #region Fields
        /// <summary>
        /// HalfBorderSize must stay half of BorderSize for the inflate and corner arithmetic to
        /// hold.
        /// </summary>
        const int BorderSize = 2;
        const int HalfBorderSize = 1;
        VisualCollection _children;
        Storyboard _storyboardRect;
        /// <summary>
        /// Set on the first Begin, so Stop runs only on a started storyboard. _storyboardAntsBegun
        /// guards Pause and Resume the same way.
        /// </summary>
        bool _storyboardRectBegun;
        Storyboard _storyboardAnts;
        bool _storyboardAntsBegun;
        DrawingVisualEx _selectionLeft, _selectionTop, _selectionRight, _selectionBottom, _selectionImage;
        Pen _penDashed, _penDashedReverse;
        #endregion
    }
}
