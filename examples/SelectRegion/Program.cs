/*
 * Runs a WPF application with no window of its own that passes control to a
 * RegionSelectionProvider, prints the selection's result to the console, and exits. The first
 * command-line argument picks the state the provider starts in. The completed and canceled
 * handlers both call Shutdown, which here is the only thing that ends Run. A nested detector reads
 * a window's style bits to report its scroll bars and is given to the provider as its
 * ScrollDetector.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using ObsaDex.Win32;
using Selection;
using Selection.State;
using Selection.UI;

namespace SelectRegion
{
    // SelectRegion [window | fixed W H | freehand | multi]: lets the user select a part of the screen and prints it
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            // OnExplicitShutdown keeps Run going, whatever windows open or close, until Shutdown
            // is called.
            Application application = new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            application.Startup += (sender, e) =>
            {
                RegionSelectionProvider provider = new RegionSelectionProvider(new SelectionWindowSettings());
                provider.ScrollDetector = new ScrollBarDetector();
                provider.SelectionCompleted += (s, result) =>
                {
                    Console.WriteLine(Describe(result));
                    application.Shutdown();
                };
                provider.SelectionCanceled += (s, result) =>
                {
                    Console.WriteLine("canceled");
                    application.Shutdown();
                };
                // The handlers are attached before ChangeState, so a result raised while the state
                // is entered still reaches them.
                provider.ChangeState(CreateState(provider, args));
            };
            // Run returns the exit code given to Shutdown, which is 0 for the parameterless calls
            // above.
            return application.Run();
        }

        private static SelectionState CreateState(RegionSelectionProvider provider, string[] args)
        {
            // With no argument or an unknown word, the autodetect state is chosen.
            switch (args.FirstOrDefault() ?? "window")
            {
                case "fixed":
                    // "fixed 800 600" gives an 800 by 600 size. The invariant culture makes "1.5"
                    // parse on any locale. A missing size throws IndexOutOfRangeException, and a
                    // non-number throws FormatException.
                    return new SelectionFixedRegionState(provider, new Size(double.Parse(args[1], CultureInfo.InvariantCulture), double.Parse(args[2], CultureInfo.InvariantCulture)));
                case "freehand":
                    return new SelectionFreehandRegionState(provider);
                case "multi":
                    return new SelectionMultiRegionState(provider, new System.Collections.Generic.List<Rect>());
                default:
                    return new SelectionAutodetectRegionState(provider);
            }
        }

        private static string Describe(EventArgs result)
        {
            // Cases are tried from top to bottom and the first matching type wins, so a result
            // that matches several is described by the highest one.
            switch (result)
            {
                case SelectionScrollingEventArgs scrolling:
                    return $"scrolling {scrolling.Rect} window {scrolling.HWnd} direction {scrolling.ScrollDirections}";
                case SelectionFreehandEventArgs freehand:
                    return "freehand " + string.Join(" ", freehand.Points);
                case SelectionMultiRegionEventArgs multi:
                    return "regions " + string.Join(" | ", multi.Rects);
                case SelectionEventArgs selection:
                    return $"region {selection.Rect} window {selection.HWnd} fullscreen {selection.IsFullscreen}";
                default:
                    return result.ToString();
            }
        }

        // Tells a window's scroll directions from its scroll bars
        private class ScrollBarDetector : IScrollDetector
        {
            /// <summary>
            /// These are the Win32 WS_HSCROLL and WS_VSCROLL style flags, set on a window that has
            /// its own horizontal or vertical scroll bar.
            /// </summary>
            private const int WS_HSCROLL = 0x00100000;
            private const int WS_VSCROLL = 0x00200000;

            /// <summary>
            /// Answers at once with a completed task. A style with both bits gives Horizontal |
            /// Vertical and one with neither gives None. Only the window's own style is read, so
            /// scroll bars of child controls are not seen.
            /// </summary>
            public Task<ScrollDirections> GetWindowScrollDirections(IntPtr hWnd)
            {
                int style = User32.GetWindowLong(hWnd, WindowLongIndex.Style);
                ScrollDirections directions = ScrollDirections.None;
                if ((style & WS_HSCROLL) != 0)
                    directions |= ScrollDirections.Horizontal;
                if ((style & WS_VSCROLL) != 0)
                    directions |= ScrollDirections.Vertical;
                return Task.FromResult(directions);
            }
        }
    }
}
