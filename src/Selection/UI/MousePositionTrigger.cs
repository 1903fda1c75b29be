using System;
using System.Windows;
using System.Windows.Input;

namespace Selection.UI
{
    // Runs its actions with the mouse position, relative to the element, when the element raises a mouse event
    public class MousePositionTrigger : System.Windows.Interactivity.EventTrigger
    {
        protected override void OnEvent(EventArgs eventArgs)
        {
            // The cast throws unless the event carries MouseEventArgs, so attach this only to
            // mouse events on an IInputElement.
            InvokeActions(((MouseEventArgs)eventArgs).GetPosition((IInputElement)AssociatedObject));
        }
    }
}
