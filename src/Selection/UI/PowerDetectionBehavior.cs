/*
 * Defines an inheritable attached bool named IsOnBattery and sets it on the attached window when
 * the window loads, from the Windows Forms power status. Because the property inherits, child
 * elements read the window's value unless they set their own. This behavior sets the value only in
 * its Loaded handler.
 */
using System.Windows;
using System.Windows.Interactivity;

namespace Selection.UI
{
    class PowerDetectionBehavior : Behavior<System.Windows.Window>
    {
        /// <summary>
        /// The default is false, so elements read "not on battery" until Loaded has run.
        /// </summary>
        public static readonly DependencyProperty IsOnBatteryProperty = DependencyProperty.RegisterAttached("IsOnBattery", typeof(bool), typeof(PowerDetectionBehavior), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender|FrameworkPropertyMetadataOptions.Inherits));

        public static void SetIsOnBattery(UIElement element, bool value)
        {
            element.SetValue(IsOnBatteryProperty, value);
        }

        public static bool GetIsOnBattery(UIElement element)
        {
            return (bool)element.GetValue(IsOnBatteryProperty);
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {            
            // Only Offline counts as battery, so Online and Unknown both give false.
            var isOnBattery = System.Windows.Forms.SystemInformation.PowerStatus.PowerLineStatus == System.Windows.Forms.PowerLineStatus.Offline;
            SetIsOnBattery(AssociatedObject, isOnBattery);
        }

        protected override void OnAttached()
        {
            if (AssociatedObject == null)
            {
                return;
            }

            AssociatedObject.Loaded += new RoutedEventHandler(AssociatedObject_Loaded);
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject == null)
            {
                return;
            }

            // A new delegate still unsubscribes, because delegate equality compares the target and
            // the method.
            AssociatedObject.Loaded -= new RoutedEventHandler(AssociatedObject_Loaded);
        }
    }
}
