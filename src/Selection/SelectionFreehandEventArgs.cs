/*
 * Carries the points of a freehand selection outline to SelectionCompleted handlers.
 */
using System;
using System.Windows.Media;

namespace Selection
{
	public class SelectionFreehandEventArgs : EventArgs
	{
		public SelectionFreehandEventArgs(PointCollection points)
		{
			Points = points;
		}

		// In screen pixels
		public PointCollection Points { get; }
	}
}
