/*
 * Extends the drag view model with a list of rectangles, empty at first; only assigning a new
 * list, not Add, goes through SetProperty.
 */
using System.Collections.Generic;
using System.Windows;

namespace Selection.UI
{
    public class SelectionMultiDraggingRegionViewModel : SelectionDraggingRegionViewModel
    {
        private List<Rect> _selectionAreas = new List<Rect>();

        public List<Rect> SelectionAreas
        {
            get { return _selectionAreas; }
            set { SetProperty(ref _selectionAreas, value); }
        }
    }
}
