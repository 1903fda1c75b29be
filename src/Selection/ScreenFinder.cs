using System.Windows;
using System.Windows.Forms;
using ObsaDex.Win32;

namespace Selection
{
	/// <summary>
	/// Converts between screen points and monitor bounds, and gives the virtual screen size that
	/// the states compare against.
	/// </summary>
	public class ScreenFinder
	{
		// In window units, as SelectionWindow.ScreenToWindow gives them
		public double VirtualScreenWidth => VirtualScreen.Width;

		/// <summary>
		/// In window units too. The states compare window rectangles to these two values with exact
		/// equality.
		/// </summary>
		public double VirtualScreenHeight => VirtualScreen.Height;

		// The bounds of the monitor under a point, in screen pixels
		public Rect GetScreenRectFromPoint(Point point)
		{
			// Casting to int truncates toward zero, so -0.5 becomes 0. A fractional point just
			// left of or above the origin can therefore resolve to a different monitor.
			System.Drawing.Rectangle bounds = Screen.FromPoint(new System.Drawing.Point((int)point.X, (int)point.Y)).Bounds;
			return new Rect(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		}
	}
}
