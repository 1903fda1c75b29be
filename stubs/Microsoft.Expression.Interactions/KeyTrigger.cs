// Stand-in for Blend's KeyTrigger (Microsoft.Expression.Interactions): runs its actions, with the KeyEventArgs, when
// a key goes down anywhere in the window of the element it is attached to, while that element is loaded.
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Microsoft.Expression.Interactivity.Input
{
    public class KeyTrigger : TriggerBase<FrameworkElement>
    {
        public static readonly DependencyProperty KeyProperty =
            DependencyProperty.Register("Key", typeof(Key), typeof(KeyTrigger), new PropertyMetadata(Key.None));

        private Window _window;

        public Key Key
        {
            get { return (Key)GetValue(KeyProperty); }
            set { SetValue(KeyProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += OnLoaded;
            AssociatedObject.Unloaded += OnUnloaded;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= OnLoaded;
            AssociatedObject.Unloaded -= OnUnloaded;
            OnUnloaded(null, null);
            base.OnDetaching();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            OnUnloaded(sender, e);
            _window = Window.GetWindow(AssociatedObject);
            _window.KeyDown += OnKeyDown;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (_window != null)
            {
                _window.KeyDown -= OnKeyDown;
                _window = null;
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // In this stub the key alone must match; Blend's KeyTrigger also requires the held
            // modifier keys to equal its Modifiers property, which defaults to None.
            if (e.Key == Key)
            {
                InvokeActions(e);
            }
        }
    }
}
