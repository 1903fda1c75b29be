/*
 * Once the attached window has loaded, sets a Win32 window property on its native handle, with the
 * name from PropName and the value 1. It also hooks the window's HwndSource and removes the
 * property when the window gets the destroy message. Both steps read PropName at the time they
 * run.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Interop;
using ObsaDex.Win32;

namespace Selection.UI
{
    public class SetWindowPropBehavior : Behavior<System.Windows.Window>
    {
        protected override void OnAttached()
        {
            if (AssociatedObject == null)
            {
                return;
            }

            AssociatedObject.Loaded += AssociatedObject_Loaded;
        }

        public string PropName
        {
            get { return (string)GetValue(PropNameProperty); }
            set { SetValue(PropNameProperty, value); }
        }

        /// <summary>
        /// The default name is "Property". Changing PropName between load and destroy makes the
        /// destroy step remove a different name from the one that was set.
        /// </summary>
        public static readonly DependencyProperty PropNameProperty = DependencyProperty.Register("PropName", typeof(string), typeof(SetWindowPropBehavior), new PropertyMetadata("Property"));

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper(AssociatedObject).Handle;
            User32.SetProp(hwnd, PropName, new IntPtr(1));

            // A zero handle gets no hook, so no removal happens on destroy.
            var hwndSource = hwnd == IntPtr.Zero ? null : HwndSource.FromHwnd(hwnd);
            hwndSource?.AddHook(WndProc);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            var wndMessage = (WindowMessage)msg;
            if (wndMessage == WindowMessage.DESTROY)
            {
                var interopHelper = new System.Windows.Interop.WindowInteropHelper(AssociatedObject);
                User32.RemoveProp(interopHelper.Handle, PropName);
            }

            // Returns zero and never sets handled, so every message, destroy included, still
            // reaches normal processing.
            return IntPtr.Zero;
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
