/*
 * Interactivity EventTrigger that writes its Handled value onto routed event args before running
 * its actions, so XAML can stop a routed event there.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;

namespace Selection.UI
{
    internal class HandledEventTrigger : System.Windows.Interactivity.EventTrigger
    {
        public static readonly DependencyProperty HandledProperty =
            DependencyProperty.Register(
                "Handled", typeof(bool), typeof(HandledEventTrigger),
                new PropertyMetadata(false));

        public bool Handled
        {
            get { return (bool)GetValue(HandledProperty); }
            set { SetValue(HandledProperty, value); }
        }

        protected override void OnEvent(EventArgs eventArgs)
        {
            RoutedEventArgs routedEventArgs = eventArgs as RoutedEventArgs;
            // Non-routed args pass through untouched; for routed ones the value is written either
            // way, so Handled false clears a flag set earlier.
            if (routedEventArgs != null)
                routedEventArgs.Handled = Handled;
            base.OnEvent(eventArgs);
        }
    }
}
