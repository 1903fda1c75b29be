/*
 * Drives the resting state of multi-region selection. The rectangle under the pointer is
 * highlighted, either the window found there or, for a window the size of the whole desktop, the
 * monitor found there. The select-window command appends that highlight to the list of areas, and
 * a drag switches to SelectionMultiDraggingRegionState. Deselecting removes an area together with
 * every area linked to it by overlap. Areas are kept in selection-window coordinates and are
 * converted to screen pixels only when the selection is completed through the context. Every
 * change replaces the list with a new List, and the finish and restart commands are enabled only
 * while the list is non-empty.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Selection.UI;
using WPFCommonControls.ViewModels;
using WPFCommonViewModel.Command;

namespace Selection.State
{
    public class SelectionMultiRegionState : SelectionState
    {
        private readonly SelectionMultiRegionViewModel _viewModel;
            
        public SelectionMultiRegionViewModel ViewModel => _viewModel;
        
        public SelectionMultiRegionState(RegionSelectionProvider context, List<Rect> selectionAreas)
            : base(context)
        {
            _viewModel = new SelectionMultiRegionViewModel()
            {
                Common = context.CommonViewModel,
                SelectionAreas = selectionAreas,
                UpdateSelectionAreaForWindowAtPointCommand = new RelayCommand<Point>(UpdateSelectionAreaForWindowAtPoint),
                EnterDraggingRegionSelectionCommand = new RelayCommand<DragThresholdEventArgs>(EnterDraggingRegionSelection),                
                SelectWindowCommand = new RelayCommand(FinishSelectWindow),
                CancelSelectionCommand = new RelayCommand(CancelSelection),                
                DeselectAreaCommand = new RelayCommand<Point>(DeselectArea),
                FinishMultiSelectionCommand = new RelayCommand(FinishMultiSelection, HasMultiSelection),
                RestartMultiSelectionCommand = new RelayCommand(RestartMultiSelection, HasMultiSelection),
            };
        }


        public override void EnterState()
        {
            // The DataContext is set before Show, so the window first appears already bound to
            // this state's view model.
            Context.SelectionWindow.DataContext = _viewModel;
            Context.SelectionWindow.Show();
        }

        public override void LeaveState()
        {
            
        }     

        private void UpdateSelectionAreaForWindowAtPoint(Point pt)
        {                        
            // The window finder works in screen coordinates, so the pointer position is converted
            // before the lookup.
            Point ptScreen = Context.SelectionWindow.WindowToScreen(pt);

            // Get the window's rectangle and convert it to window coordinates
            WindowInfo window = Context.WindowFinder.GetWindowAtPoint(ptScreen);
            Rect rectScreen = window.Rect;
            Rect rectWindow = Context.SelectionWindow.ScreenToWindow(rectScreen);

            // don't select if tightly wrapping the desktop - allow screen selection instead
            if (rectWindow.Width == Context.ScreenFinder.VirtualScreenWidth
                && rectWindow.Height == Context.ScreenFinder.VirtualScreenHeight)
            {                
                // The test is exact equality against the virtual screen size in window
                // coordinates, so a window even one unit smaller still counts as a window
                // selection.
                rectScreen = Context.ScreenFinder.GetScreenRectFromPoint(ptScreen);
                rectWindow = Context.SelectionWindow.ScreenToWindow(rectScreen);
            }

            // The pixel copy keeps the screen rectangle, and the window copy is the one that gets
            // appended to the area list.
            _viewModel.SelectionAreaInPixels = new RectangleViewModel(rectScreen);
            _viewModel.SelectionArea = new RectangleViewModel(rectWindow);
        }

        private void EnterDraggingRegionSelection(DragThresholdEventArgs args)
        {
            // The same list instance is passed on, so the dragging state shows the areas selected
            // so far.
            Context.ChangeState(new SelectionMultiDraggingRegionState(Context, args.DragStartPos, _viewModel.SelectionAreas));
        }       
            
        private void FinishSelectWindow()
        {
            // Selection stays in this state after adding. Selecting the same window twice adds two
            // equal rectangles.
            var areas = new List<Rect>(_viewModel.SelectionAreas);
            areas.Add(_viewModel.SelectionArea.Rect);

            _viewModel.SelectionAreas = areas;
        }

        private void CancelSelection()
        {
            Context.OnSelectionCanceled();
        }

        /// <summary>
        /// Starting from the last-added area, the first one containing the point is taken, and it
        /// is removed together with everything chained to it by overlap. Example: A overlaps B, B
        /// overlaps C, and D stands apart; a click inside C removes A, B and C and keeps D. A point
        /// outside every area changes nothing.
        /// </summary>
        private void DeselectArea(Point point)
        {
            var rects = new List<Rect>(_viewModel.SelectionAreas);

            // go in reverse for Z-order
            for (int i = _viewModel.SelectionAreas.Count - 1; i >= 0; i--)
            {
                if (rects[i].Contains(point))
                {
                    var touchingRects = TouchesRect(rects, rects[i]);

                    // RemoveAll compares by value, so every rectangle equal to one found here is
                    // removed as well, duplicates included.
                    rects.RemoveAll(x => touchingRects.Contains(x));

                    _viewModel.SelectionAreas = rects;
                    break;
                }
            }
        }

        /// <summary>
        /// Collects each rectangle that intersects touchesRect, including touchesRect itself, and
        /// for each hit recurses with that rectangle taken out of the list, which follows chains of
        /// overlap. Each level of recursion works on a list one element shorter, so the depth is
        /// bounded by the count. WPF's IntersectsWith treats rectangles that share an edge as
        /// intersecting. The result can hold the same rectangle more than once.
        /// </summary>
        private IList<Rect> TouchesRect(IList<Rect> rects, Rect touchesRect)
        {
            var touching = new List<Rect>();

            // go in reverse for Z-order
            for (int i = rects.Count - 1; i >= 0; i--)
            {
                var r = rects[i];
                if (touchesRect.IntersectsWith(r))
                {                    
                    touching.Add(r);

                    var leftOverRects = new List<Rect>(rects);
                    leftOverRects.RemoveAt(i);

                    touching.AddRange(TouchesRect(leftOverRects, r));
                }
            }

            return touching;
        }

        private IList<Rect> WindowRectsToScreenRects(IList<Rect> windowRects)
        {
            var screenRects = new List<Rect>();

            for (int i = 0; i < windowRects.Count; i++)
            {
                // The rectangles are converted one by one, and the output keeps the input order.
                Rect screenRect = Context.SelectionWindow.WindowToScreen(windowRects[i]);
                screenRects.Add(screenRect);
            }

            return screenRects;
        }

        private void FinishMultiSelection()
        {
            // Consumers of the completed selection receive screen-pixel rectangles, not window
            // coordinates.
            Context.OnSelectionCompleted(new SelectionMultiRegionEventArgs(WindowRectsToScreenRects(_viewModel.SelectionAreas)));
        }

        private bool HasMultiSelection()
        {
            // This predicate is the CanExecute for the finish and restart commands.
            return _viewModel.SelectionAreas.Count > 0;
        }

        private void RestartMultiSelection()
        {
            _viewModel.SelectionAreas = new List<Rect>();
        }     
    }
}
