/*
 * Builds a list of visible windows and hit-tests points against it. Refresh walks top-level
 * windows and, down to a set depth, their children, skipping hidden, minimised, cloaked and empty
 * windows, and records each with bounds clipped to its parent. Because a window is added only
 * after its children have been walked, children come before their parents in the list, so
 * GetWindowAtPoint's first match is the deepest window found there. A point in no window yields a
 * pseudo-window covering all screens with a zero handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using Rectangle = System.Drawing.Rectangle;
using System.Windows.Forms;
using ObsaDex.Win32;

namespace Selection
{
	public class WindowFinder : IWindowFinder
	{
		private readonly List<WindowInfo> _windows = new List<WindowInfo>();

		/// <summary>
		/// Holds the ancestors of the window being enumerated during Refresh; the top entry is the
		/// parent used for clipping and for the WindowInfo parent link.
		/// </summary>
		private readonly Stack<WindowInfo> _parentWindows = new Stack<WindowInfo>();

		/// <summary>
		/// For these class names, a click near the top edge of a matched window selects the whole
		/// top-level window instead.
		/// </summary>
		private static readonly string[] WindowClassesWithSpecialTitlebars = new string[] { "OpusApp", "XLMAIN", "PP12FrameClass", "PPTFrameClass", "OMain", "rctrl_renwnd32", "IEFrame" };

		private int MaxWindowDepthToSearch { get; set; } = 2;


		/// <summary>
		/// Clears the previous list first, so each call reflects only the windows present now.
		/// </summary>
		public void Refresh(int maxWindowDepthToSearch = 2)
		{
			_windows.Clear();
			MaxWindowDepthToSearch = maxWindowDepthToSearch;
			User32.EnumWindows(EvalWindow, IntPtr.Zero);
		}

		private static string GetClassName(IntPtr window)
		{
			// Class names are read into a 255-character buffer; longer names are cut off.
			StringBuilder stringBuilder = new StringBuilder(255);
			User32.GetClassName(window, stringBuilder, stringBuilder.Capacity);
			return stringBuilder.ToString();
		}

		private bool EvalWindow(IntPtr hWnd, IntPtr depth)
		{
			// A handle already in the list is skipped, so a window reached through more than one
			// enumeration is recorded once; returning true from every branch keeps enumeration
			// going.
			if (User32.IsWindowVisible(hWnd) && !User32.IsIconic(hWnd) && _windows.All((WindowInfo window) => window.HWnd != hWnd))
			{
				if (NativeMethods.IsWindowCloaked(hWnd))
				{
					return true;
				}
				Rect rect = GetWindowBounds(hWnd);
				if (rect.Width <= 0.0 || rect.Height <= 0.0)
				{
					return true;
				}
				// Only top-level windows, at depth 0, get this treatment; their reported bounds
				// are replaced with the working area of their screen.
				if (IsTopLevelMaximizedWindow(hWnd, (int)depth))
				{
					rect = GetBoundsOfScreenWorkspace(rect);
				}
				rect = GetWindowBoundsClippedToParentWindow(rect);
				WindowInfo parent = ((_parentWindows.Count <= 0) ? null : _parentWindows.Peek());
				WindowInfo windowInfo = new WindowInfo(rect, hWnd, GetClassName(hWnd), parent);
				// With the default of 2, top-level windows and their children are walked further,
				// while windows at depth 2 are recorded without looking at their own children.
				if ((int)depth < MaxWindowDepthToSearch)
				{
					_parentWindows.Push(windowInfo);
					User32.EnumChildWindows(hWnd, EvalWindow, depth + 1);
					_parentWindows.Pop();
				}
				_windows.Add(windowInfo);
			}
			return true;
		}

		private Rect GetWindowBoundsClippedToParentWindow(Rect windowBounds)
		{
			if (_parentWindows.Count > 0)
			{
				Rect rect = _parentWindows.Peek().Rect;
				windowBounds.Intersect(rect);
			}
			return windowBounds;
		}

		private static Rect GetBoundsOfScreenWorkspace(Rect bounds)
		{
			// The screen is chosen by the window's centre; for example bounds 0,0 1920x1080 give
			// centre 960,540. If several screens contain it the last one wins, and if none does
			// the result is Rect.Empty.
			System.Drawing.Point point = new System.Drawing.Point((int)(bounds.Left + bounds.Width / 2.0), (int)(bounds.Top + bounds.Height / 2.0));
			Rect result = Rect.Empty;
			Screen[] allScreens = Screen.AllScreens;
			foreach (Screen screen in allScreens)
			{
				if (screen.Bounds.Contains(point))
				{
					result = CreateRect(screen.WorkingArea.X, screen.WorkingArea.Y, screen.WorkingArea.Width, screen.WorkingArea.Height);
				}
			}
			return result;
		}

		private static bool IsTopLevelMaximizedWindow(IntPtr hWnd, int depth)
		{
			if (depth == 0)
			{
				return User32.IsZoomed(hWnd);
			}
			return false;
		}

		private static Rect GetWindowBounds(IntPtr hWnd)
		{
			bool succeeded = false;
			RECT rect = default(RECT);
			try
			{
				// DWM bounds are tried first when composition is on; a missing DWM library or a
				// failed call falls back to GetWindowRect.
				NativeMethods.DwmIsCompositionEnabled(out var pfEnabled);
				if (pfEnabled)
				{
					succeeded = SystemCallSucceeded(NativeMethods.DwmGetWindowAttribute(hWnd, 9u, out rect, (uint)Marshal.SizeOf(typeof(RECT))));
				}
			}
			catch (DllNotFoundException)
			{
			}
			if (!succeeded)
			{
				rect = GetNormalWindowBounds(hWnd);
			}
			return CreateRect(rect.Left, rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top);
		}

		private static RECT GetNormalWindowBounds(IntPtr hWnd)
		{
			User32.GetWindowRect(hWnd, out var rect);
			return rect;
		}

		private static bool SystemCallSucceeded(IntPtr methodResult)
		{
			// The DWM call returns an HRESULT, where zero means success.
			return methodResult.Equals(IntPtr.Zero);
		}

		public WindowInfo GetWindowAtPoint(Point point)
		{
			// Takes only the first window containing the point; children precede parents in the
			// list, so a nested window wins over the one holding it.
			foreach (WindowInfo matchingWindow in _windows.Where((WindowInfo window) => IsPointInWindow(window, point)))
			{
				if (IsPointInTitlebarAreaOfMicrosoftApps(matchingWindow, point, out var entireWindow))
				{
					return entireWindow;
				}
				return matchingWindow;
			}
			// The fallback spans the union of all screen bounds, with no handle, no class name and
			// no parent.
			Rectangle rectangle = Screen.AllScreens.Select((Screen s) => s.Bounds).Aggregate(Rectangle.Union);
			return new WindowInfo(CreateRect(rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height), IntPtr.Zero, string.Empty, null);
		}

		private static bool IsPointInWindow(WindowInfo window, Point pt)
		{
			if (window.Rect.Contains(pt))
			{
				IntPtr windowRgnInScreenCoords = GetWindowRgnInScreenCoords(window.HWnd);
				// A window without its own region is tested by its rectangle alone; otherwise the
				// region decides, and it is deleted after the test.
				if (windowRgnInScreenCoords == IntPtr.Zero)
				{
					return true;
				}
				bool result = GDI32.PtInRegion(windowRgnInScreenCoords, (int)pt.X, (int)pt.Y);
				GDI32.DeleteObject(windowRgnInScreenCoords);
				return result;
			}
			return false;
		}


		private static bool IsPointInTitlebarAreaOfMicrosoftApps(WindowInfo windowInfo, Point point, out WindowInfo entireWindow)
		{
			entireWindow = null;
			WindowInfo topLevelParent = windowInfo.TopLevelParent;
			if (WindowClassesWithSpecialTitlebars.Contains(topLevelParent.ClassName))
			{
				int captionHeight = User32.GetSystemMetrics(SystemMetric.SM_CYCAPTION);
				// Distance is measured from the top of the matched window, and the caption height
				// comes from the system metrics; a point above that top or deeper than the caption
				// does not count.
				double distanceFromTop = point.Y - windowInfo.Rect.Top;
				if (distanceFromTop <= captionHeight && distanceFromTop >= 0.0)
				{
					entireWindow = topLevelParent;
					return true;
				}
			}
			return false;
		}

		private static IntPtr GetWindowRgnInScreenCoords(IntPtr hWnd)
		{
			IntPtr region = GDI32.CreateRectRgn(0, 0, 0, 0);
			RegionType regionType = User32.GetWindowRgn(hWnd, region);
			// For an error or an empty region, the region object is freed and zero is returned,
			// which callers treat as having no region.
			if (regionType == RegionType.ERROR || regionType == RegionType.NULLREGION)
			{
				GDI32.DeleteObject(region);
				return IntPtr.Zero;
			}
			User32.GetWindowRect(hWnd, out var windowRect);
			// The region comes back relative to the window, so it is shifted by the window's
			// top-left corner into screen coordinates.
			GDI32.OffsetRgn(region, windowRect.Left, windowRect.Top);
			return region;
		}

		private static Rect CreateRect(double x, double y, double width, double height)
		{
			// Negative sizes, as from inverted native rectangles, are clamped to zero because Rect
			// rejects negative width or height.
			return new Rect(x, y, Math.Max(width, 0.0), Math.Max(height, 0.0));
		}
	}
}
