/*
 * Binds a private Value property one-way to the watched property, so the binding engine pushes
 * each change and OnValueChanged relays it as ValueChanged.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Selection.UI
{
    // Raises ValueChanged when a dependency property of an object changes, until it is disposed
    public sealed class PropertyChangeNotifier : DependencyObject, IDisposable
    {
        /// <summary>
        /// Private, so only the binding sets it; its change callback is the hook.
        /// </summary>
        private static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(PropertyChangeNotifier), new PropertyMetadata(null, OnValueChanged));

        public PropertyChangeNotifier(DependencyObject propertySource, DependencyProperty property)
        {
            BindingOperations.SetBinding(this, ValueProperty, new Binding { Path = new PropertyPath(property), Source = propertySource, Mode = BindingMode.OneWay });
        }

        public event EventHandler ValueChanged;

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PropertyChangeNotifier notifier = (PropertyChangeNotifier)d;
            // It can already fire while the constructor sets the binding, before any handler is
            // attached, if the first value differs from null.
            notifier.ValueChanged?.Invoke(notifier, EventArgs.Empty);
        }

        public void Dispose()
        {
            // Clearing the binding resets Value to null, which raises ValueChanged once more when
            // the old value was not null.
            BindingOperations.ClearBinding(this, ValueProperty);
        }
    }
}
