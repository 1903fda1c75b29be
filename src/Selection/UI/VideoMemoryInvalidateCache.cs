/*
 * Switches the whole process to software-only rendering and lets the dispatcher drain to idle. It
 * then shows and closes an invisible 1x1 topmost window, drains again, and puts back the render
 * mode it found. The method is synchronous and needs a thread with a WPF dispatcher, because it
 * creates a Window and blocks on Dispatcher.Invoke.
 */
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows.Interop;

namespace Selection.UI
{
    public static class VideoMemoryInvalidateCache
    {
        public static void InvalidateCache()
        {
            var originalRenderMode = RenderOptions.ProcessRenderMode;

            // Throw it into software rendering so it doesn't require video hardware
            RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
            // An empty delegate invoked at ContextIdle blocks until all higher-priority work,
            // rendering included, has run, so the mode switch is in effect before the window
            // appears.
            Dispatcher.CurrentDispatcher.Invoke(delegate { }, DispatcherPriority.ContextIdle);

            const uint WIDTH = 1;
            const uint HEIGHT = 1;

            // The window is zero opacity, never activated, and 1x1 at the origin, so it is not
            // seen and does not take focus.
            System.Windows.Window window = new System.Windows.Window();
                window.WindowStyle = System.Windows.WindowStyle.None;
                window.ResizeMode = ResizeMode.NoResize;
                window.ShowActivated = false;
                window.Topmost = true;
                window.Opacity = 0;

                window.Left = 0;
                window.Top = 0;                
                window.Width = WIDTH;
                window.Height = HEIGHT;

            window.Show();
            window.UpdateLayout();            

            // The second drain lets the window finish rendering before it is closed.
            Dispatcher.CurrentDispatcher.Invoke(delegate { }, DispatcherPriority.ContextIdle);            
            window.Close();

            // The mode captured at the start is put back, so the switch to software only lasts for
            // this call.
            RenderOptions.ProcessRenderMode = originalRenderMode;            
        }

    }
}
