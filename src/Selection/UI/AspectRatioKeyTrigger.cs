/*
 * Fires the trigger's actions with an AspectRatio chosen from the current Shift and Ctrl state
 * each time a key goes down or up anywhere under the associated element's topmost visual ancestor.
 * Attaching only hooks Loaded and Unloaded. Loaded finds the root and subscribes to its preview
 * key events, and Unloaded removes them. Detaching also runs that removal when a root was stored.
 * IsVideoLocking swaps the ratios that Shift and Ctrl+Shift produce.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Interactivity;

namespace Selection.UI
{
    public class AspectRatioKeyTrigger : TriggerBase<DependencyObject>
    {
        /// <summary>
        /// Registered dependency property backing IsVideoLocking, default false, so XAML can bind
        /// it.
        /// </summary>
        public static readonly DependencyProperty IsVideoLockingProperty =
            DependencyProperty.Register("IsVideoLocking", typeof(bool), typeof(AspectRatioKeyTrigger), new PropertyMetadata(false));

        /// <summary>
        /// Associated object cast to FrameworkElement; it stays null when attached to anything
        /// else, and then no key handling is ever wired.
        /// </summary>
        private FrameworkElement _associatedElement;
        /// <summary>
        /// Root captured on Loaded and kept so that Unloaded and OnDetaching remove the handlers
        /// from the same element they were added to.
        /// </summary>
        private UIElement _associatedElementRoot;

        public bool IsVideoLocking
        {
            get
            {
                return (bool)GetValue(IsVideoLockingProperty);
            }
            set
            {
                SetValue(IsVideoLockingProperty, value);
            }
        }

        protected override void OnAttached()
        {
            if(AssociatedObject == null)
            {
                return;
            }

            // Only FrameworkElement offers Loaded and Unloaded; hooking keys waits for Loaded so
            // the visual tree above the element exists when the root is looked up.
            _associatedElement = AssociatedObject as FrameworkElement;
            if (_associatedElement != null)
            {
                _associatedElement.Loaded += _associatedElement_Loaded;
                _associatedElement.Unloaded += _associatedElement_Unloaded;
            }

            // This must happen last
            base.OnAttached();
        }

        /// <summary>
        /// Walks up through VisualTreeHelper.GetParent until it reaches null and returns the
        /// topmost node cast to UIElement, which is null if that node is not a UIElement.
        /// </summary>
        private static UIElement GetRoot(DependencyObject current)
        {
            UIElement root = null;

            for (; current != null; current = VisualTreeHelper.GetParent(current))
                root = current as UIElement;

            return root;
        }

        private void _associatedElement_Loaded(object sender, RoutedEventArgs e)
        {
            // Preview (tunnelling) events on the root arrive whatever descendant has focus, and
            // before any element can mark them handled.
            _associatedElementRoot = GetRoot(_associatedElement);
            _associatedElementRoot.PreviewKeyDown += _associatedElement_PreviewKeyPress;
            // Key up goes to the same handler, so releasing a modifier recomputes the ratio too.
            _associatedElementRoot.PreviewKeyUp += _associatedElement_PreviewKeyPress;
        }

        private void _associatedElement_Unloaded(object sender, RoutedEventArgs e)
        {
            _associatedElementRoot.PreviewKeyDown -= _associatedElement_PreviewKeyPress;
            _associatedElementRoot.PreviewKeyUp -= _associatedElement_PreviewKeyPress;
        }

        // Simplest way to react to modifier key changes
        private void UpdateAspectRatioFromKeyState()
        {
            // Reads live keyboard state instead of the event's key, so either the left or the
            // right modifier counts, and all held keys are seen together.
            bool shiftDown = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            bool ctrlDown = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);

            //  Ctrl + Shift -> AspectRatio16by9, IsVideo -> AspectRatio1x1
            if (shiftDown && ctrlDown)
            {
                base.InvokeActions(IsVideoLocking ? AspectRatio.AspectRatio1x1 : AspectRatio.AspectRatio16x9);
            }
            //      Shift   -> AspectRatio1x1 , IsVideo -> AspectRatio16by9
            else if (shiftDown && !ctrlDown)
            {
                base.InvokeActions(IsVideoLocking ? AspectRatio.AspectRatio16x9 : AspectRatio.AspectRatio1x1);
            }
            //              Ctrl -> AspectRatio16by9, IsVideo -> AspectRatio16by9
            else if (!shiftDown && ctrlDown)
            {
                // Ctrl alone gives 16x9 whatever IsVideoLocking is.
                base.InvokeActions(AspectRatio.AspectRatio16x9);
            }
            else
            {
                // Any other state, including no modifiers, sends AspectRatioNone; every key event
                // lands here, so an unrelated key pressed without modifiers also sends None.
                base.InvokeActions(AspectRatio.AspectRatioNone);
            }
        }

        private void _associatedElement_PreviewKeyPress(object sender, KeyEventArgs e)
        {
            UpdateAspectRatioFromKeyState();
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject == null)
            {
                return;
            }

            if (_associatedElement != null)
            {
                _associatedElement.Loaded -= _associatedElement_Loaded;
                _associatedElement.Unloaded -= _associatedElement_Unloaded;
                // Only when Loaded has run and stored a root; the null args are passed to a
                // handler that does not read them.
                if (_associatedElementRoot != null)
                    _associatedElement_Unloaded(_associatedElement, null);
            }

            // This must happen last
            base.OnDetaching();
        }
    }
}
