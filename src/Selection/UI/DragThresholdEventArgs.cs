using System;
using System.Windows;
using System.Windows.Media;

namespace Selection.UI
{
    public class DragThresholdEventArgs : EventArgs
    {
        public DragThresholdEventArgs(Point dragStartPos, PointCollection dragPoints)
        {
            DragStartPos = dragStartPos;
            DragPoints = dragPoints;
        }

        /// <summary>
        /// Where the left button went down, relative to the associated element.
        /// </summary>
        public Point DragStartPos { get; }

        // The points from the button going down until the drag threshold was crossed
        public PointCollection DragPoints { get; }
    }
}
