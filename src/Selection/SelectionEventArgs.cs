/*
 * Carries a selected rectangle, its source window, if any, and a full-screen flag.
 */
using System;
using System.Windows;

namespace Selection
{
	public class SelectionEventArgs : EventArgs
	{
		/// <summary>
		/// A plain region has a zero handle and no full-screen flag.
		/// </summary>
		public SelectionEventArgs(Rect rect)
			: this(rect, IntPtr.Zero, false)
		{
		}

		public SelectionEventArgs(Rect rect, IntPtr hWnd, bool isFullscreen)
		{
			Rect = rect;
			HWnd = hWnd;
			IsFullscreen = isFullscreen;
		}

		// In screen pixels
		public Rect Rect { get; }

		public IntPtr HWnd { get; }

		public bool IsFullscreen { get; }
	}
}
