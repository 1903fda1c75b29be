/*
 * Runs one selection session over a frozen desktop image. The constructor lists the windows,
 * captures the virtual screen, creates the selection window and sets the selection point from the
 * cursor. Selection states share this provider and its CommonViewModel, and ChangeState swaps them
 * one at a time. Completing or canceling leaves the current state, closes the window and
 * invalidates the cache before the event is raised.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using ObsaDex.Win32;
using Selection.State;
using Selection.UI;
using WPFCommonControls.ViewModels;
using WPFCommonViewModel.Command;
using Cursor = System.Windows.Forms.Cursor;
using Point = System.Windows.Point;
using SystemInformation = System.Windows.Forms.SystemInformation;

namespace Selection
{
	// Covers every monitor with a frozen image of the desktop and lets the user select a part of it.
	// Start a selection with ChangeState(new SelectionAutodetectRegionState(provider)) or another state;
	// the result comes back through SelectionCompleted or SelectionCanceled.
	public class RegionSelectionProvider
	{
		/// <summary>
		/// Null before the first ChangeState and again once the selection has ended.
		/// </summary>
		private SelectionState _state;

		public RegionSelectionProvider(SelectionWindowSettings settings)
		{
			SelectionWindowSettings = settings;
			CommonViewModel = new SelectionCommonViewModel
			{
				IsRegionSelectionAllowed = settings.IsRegionSelectionAllowed,
				UpdateSelectionPointCommand = new RelayCommand<Point>(UpdateSelectionPoint),
				ToggleMagnifierCommand = new RelayCommand(() => CommonViewModel.IsMagnifierEnabled = !CommonViewModel.IsMagnifierEnabled),
				ToggleGuidelinesCommand = new RelayCommand(() => CommonViewModel.IsGuidelinesEnabled = !CommonViewModel.IsGuidelinesEnabled),
				ToggleHelpExpandedCommand = new RelayCommand(() => CommonViewModel.IsHelpExpanded = !CommonViewModel.IsHelpExpanded)
			};

			// Before our own window exists, so that it is not found
			WindowFinder windowFinder = new WindowFinder();
			windowFinder.Refresh();
			WindowFinder = windowFinder;
			ScreenFinder = new ScreenFinder();
			// Captured before SelectionWindow is even constructed, so the image holds the desktop
			// without the overlay.
			CommonViewModel.DesktopBitmapSource = CaptureVirtualScreen();
			SelectionWindow = new SelectionWindow();
			// Cursor.Position is in screen pixels, so it is converted to window units first; this
			// sets the point and monitor rect before any mouse move.
			UpdateSelectionPoint(SelectionWindow.ScreenToWindow(new Point(Cursor.Position.X, Cursor.Position.Y)));
		}

		public event EventHandler SelectionCompleted;

		public event EventHandler SelectionCanceled;

		public SelectionCommonViewModel CommonViewModel { get; }

		public SelectionWindow SelectionWindow { get; }

		public SelectionWindowSettings SelectionWindowSettings { get; }

		public IWindowFinder WindowFinder { get; }

		public ScreenFinder ScreenFinder { get; }

		public IScrollDetector ScrollDetector { get; set; }

		public IObjectFinder ObjectFinder { get; set; }

		public void ChangeState(SelectionState state)
		{
			// The old state leaves before the new one enters; state must not be null.
			_state?.LeaveState();
			_state = state;
			_state.EnterState();
		}

		// args is a SelectionEventArgs, SelectionScrollingEventArgs, SelectionFreehandEventArgs or SelectionMultiRegionEventArgs
		public void OnSelectionCompleted(EventArgs args)
		{
			EndSelection();
			SelectionCompleted?.Invoke(this, args);
		}

		public void OnSelectionCanceled()
		{
			EndSelection();
			SelectionCanceled?.Invoke(this, EventArgs.Empty);
		}

		private void EndSelection()
		{
			_state?.LeaveState();
			_state = null;
			SelectionWindow.Close();
			VideoMemoryInvalidateCache.InvalidateCache();
		}

		private void UpdateSelectionPoint(Point point)
		{
			CommonViewModel.SelectionPoint = point;
			// The point is in window units and the monitor lookup takes screen pixels, so the
			// point goes out and the rect comes back. For example, with the virtual screen at
			// (-1920,0) and no scaling, window point (100,50) is screen (-1820,50), and that
			// monitor's rect (-1920,0,1920,1080) becomes (0,0,1920,1080).
			Rect screenRect = ScreenFinder.GetScreenRectFromPoint(SelectionWindow.WindowToScreen(point));
			CommonViewModel.SelectionScreenRect = new RectangleViewModel(SelectionWindow.ScreenToWindow(screenRect));
		}

		private static BitmapSource CaptureVirtualScreen()
		{
			Rectangle bounds = SystemInformation.VirtualScreen;
			using (Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height))
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					graphics.CopyFromScreen(bounds.Location, System.Drawing.Point.Empty, bounds.Size);
				}
				// The GDI bitmap from GetHbitmap is deleted in finally whether or not the
				// conversion throws.
				IntPtr hBitmap = bitmap.GetHbitmap();
				try
				{
					BitmapSource bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
					bitmapSource.Freeze();
					return bitmapSource;
				}
				finally
				{
					GDI32.DeleteObject(hBitmap);
				}
			}
		}
	}
}
