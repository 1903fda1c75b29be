using System;
using System.Windows;

namespace Selection
{
	/// <summary>
	/// A window or child window with its bounds; parents link child windows up to their top-level
	/// window.
	/// </summary>
	public class WindowInfo
	{
		private readonly WindowInfo _parent;

		public WindowInfo(Rect rect, IntPtr hWnd, string className, WindowInfo parent)
		{
			Rect = rect;
			HWnd = hWnd;
			ClassName = className;
			_parent = parent;
		}

		// In screen pixels
		public Rect Rect { get; }

		public IntPtr HWnd { get; }

		public string ClassName { get; }

		// The outermost parent; the window itself when it has none
		public WindowInfo TopLevelParent => _parent == null ? this : _parent.TopLevelParent;
	}
}
