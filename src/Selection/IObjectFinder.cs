using System;
using System.Threading.Tasks;
using System.Windows;

namespace Selection
{
	// Handed in by the library's caller: finds the objects (controls, page elements) inside a window
	public interface IObjectFinder
	{
		/// <summary>
		/// Returns whether the cache is ready. The autodetect state re-runs its hit test under the
		/// pointer only on true, so object rectangles replace the window rectangle once they are
		/// known.
		/// </summary>
		Task<bool> UpdateCacheForWindow(IntPtr hWnd);

		// In screen pixels; Rect.Empty where there is no object
		Rect GetObjectRectAtPoint(Point point, IntPtr hWnd);
	}
}
