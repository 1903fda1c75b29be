/*
 * Clears the SystemMenu bit from the attached window's native style once the window has loaded.
 */
using System.Windows;
using System.Windows.Interactivity;

namespace Selection.UI
{
    public class DisableSysMenuBehavior : Behavior<System.Windows.Window>
    {
        protected override void OnAttached()
        {
            if (AssociatedObject == null)
            {
                return;
            }

            AssociatedObject.Loaded += AssociatedObject_Loaded;
        }

        /// <summary>
        /// The native handle is read inside Loaded because the window has a handle by that point.
        /// </summary>
        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            System.IntPtr handle = new System.Windows.Interop.WindowInteropHelper(AssociatedObject).Handle;
            int style = ObsaDex.Win32.User32.GetWindowLong(handle, ObsaDex.Win32.WindowLongIndex.Style);
            // Read, mask and write back, so every other style bit stays as it was.
            style &= ~(int)ObsaDex.Win32.WindowStyle.SystemMenu;
            ObsaDex.Win32.User32.SetWindowLong(handle, ObsaDex.Win32.WindowLongIndex.Style, style);
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject == null)
            {
                return;
            }

            AssociatedObject.Loaded -= AssociatedObject_Loaded;
        }
    }
}
