/*
 * Tracks one press of the left button at a time in _dragPoints, from button-down through the
 * moves, and settles it once: when the threshold is crossed or when the button is released. Which
 * of the two runs the actions depends on FiresOnClick.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace Selection.UI
{
    // Runs its actions with DragThresholdEventArgs when the mouse, pressed on the element, has moved past the
    // system's drag distance. With FiresOnClick, runs them instead when the button is released on the element
    // without having crossed it.
    public class DragThresholdTrigger : TriggerBase<UIElement>
    {
        /// <summary>
        /// False by default, so actions run on a drag unless this is set.
        /// </summary>
        public static readonly DependencyProperty FiresOnClickProperty =
            DependencyProperty.Register("FiresOnClick", typeof(bool), typeof(DragThresholdTrigger), new PropertyMetadata(false));

        // Null while the button is not pressed on the element, or after the threshold was crossed
        private PointCollection _dragPoints;

        public bool FiresOnClick
        {
            get { return (bool)GetValue(FiresOnClickProperty); }
            set { SetValue(FiresOnClickProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.MouseLeftButtonDown += AssociatedObject_MouseLeftButtonDown;
            AssociatedObject.MouseMove += AssociatedObject_MouseMove;
            AssociatedObject.MouseLeftButtonUp += AssociatedObject_MouseLeftButtonUp;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.MouseLeftButtonDown -= AssociatedObject_MouseLeftButtonDown;
            AssociatedObject.MouseMove -= AssociatedObject_MouseMove;
            AssociatedObject.MouseLeftButtonUp -= AssociatedObject_MouseLeftButtonUp;
            base.OnDetaching();
        }

        private void AssociatedObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each press starts a new list whose first point is the drag start, in the element's
            // coordinates.
            _dragPoints = new PointCollection { e.GetPosition(AssociatedObject) };
        }

        private void AssociatedObject_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves with no press tracked, or after the threshold was crossed, or with the button
            // up are ignored.
            if (_dragPoints == null || e.LeftButton != MouseButtonState.Pressed)
                return;

            Point point = e.GetPosition(AssociatedObject);
            Point start = _dragPoints[0];
            // The crossing point is added before the check, so DragPoints ends with it.
            _dragPoints.Add(point);
            // Either axis suffices. With a drag distance of 4, a move from (10,10) to (14,11)
            // crosses, since 4 >= 4 horizontally.
            if (Math.Abs(point.X - start.X) >= SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(point.Y - start.Y) >= SystemParameters.MinimumVerticalDragDistance)
            {
                PointCollection dragPoints = _dragPoints;
                // Cleared before the actions run, so later moves are ignored and the release is
                // not taken as a click.
                _dragPoints = null;
                // With FiresOnClick, crossing the threshold only cancels the pending click.
                if (!FiresOnClick)
                    InvokeActions(new DragThresholdEventArgs(start, dragPoints));
            }
        }

        private void AssociatedObject_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A release is a click only if no threshold was crossed since the press; those actions
            // get the MouseButtonEventArgs, not DragThresholdEventArgs.
            bool isClick = _dragPoints != null;
            _dragPoints = null;
            if (isClick && FiresOnClick)
                InvokeActions(e);
        }
    }
}
