/*
 * Marks each preview key-down on the attached window as handled while an Alt key and F4 are both
 * down, so that key-down goes no further.
 */
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Input;

namespace Selection.UI
{
    /// <summary>
    /// This behavior will disable the Alt-F4 hotkey from working.
    /// </summary>
    public class DisableAltF4Behavior : Behavior<System.Windows.Window>
    {
        protected override void OnAttached()
        {
            // A behavior not attached to a window subscribes to nothing.
            if (AssociatedObject == null)
            {
                return;
            }

            this.AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject == null)
            {
                return;
            }

            this.AssociatedObject.PreviewKeyDown -= AssociatedObject_PreviewKeyDown;
        }

        private void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Live keyboard state is checked, not the event key, so the order of presses does not
            // matter, and any key pressed while Alt and F4 are held is also swallowed.
            if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
            {
                if (Keyboard.IsKeyDown(Key.F4))
                {
                    e.Handled = true;
                }
            }
        }
    }
}
