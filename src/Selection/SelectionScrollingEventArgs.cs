/*
 * Carries a scrolling selection: the rectangle, its window and the directions that window can
 * scroll.
 */
using System;
using System.Windows;
using Selection.UI;

namespace Selection
{
	public class SelectionScrollingEventArgs : EventArgs
	{
		public SelectionScrollingEventArgs(Rect rect, IntPtr hWnd, ScrollDirections scrollDirections)
		{
			Rect = rect;
			HWnd = hWnd;
			ScrollDirections = scrollDirections;
		}

		// In screen pixels
		public Rect Rect { get; }

		public IntPtr HWnd { get; }

		public ScrollDirections ScrollDirections { get; }
	}
}
