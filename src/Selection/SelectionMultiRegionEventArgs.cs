/*
 * Carries the rectangles of a multi-region selection to SelectionCompleted handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Selection
{
	public class SelectionMultiRegionEventArgs : EventArgs
	{
		public SelectionMultiRegionEventArgs(IList<Rect> rects)
		{
			Rects = rects;
		}

		// In screen pixels
		public IList<Rect> Rects { get; }
	}
}
