/*
 * Collects the points of a freehand outline while the user drags. It starts from the points
 * gathered before dragging began, appends one per pointer move, and on finish reports them all
 * converted to screen coordinates; cancelling goes back to the freehand waiting state.
 */
using System.Windows;
using System.Windows.Media;
using WPFCommonViewModel.Command;

namespace Selection.State
{
	public class SelectionFreehandDraggingRegionState : SelectionState
	{
		private UI.SelectionFreehandDraggingRegionViewModel _viewModel;

		public UI.SelectionFreehandDraggingRegionViewModel ViewModel => _viewModel;

		public SelectionFreehandDraggingRegionState(RegionSelectionProvider context, PointCollection dragPoints)
			: base(context)
		{
			_viewModel = new UI.SelectionFreehandDraggingRegionViewModel
			{
				Common = context.CommonViewModel,
				SelectionPoints = dragPoints,
				UpdateSelectionAreaCommand = new RelayCommand<Point>(UpdateSelectionArea),
				FinishRegionSelectionCommand = new RelayCommand(FinishRegionSelection),
				CancelRegionSelectionCommand = new RelayCommand(CancelRegionSelection)
			};
		}

		public override void EnterState()
		{
			base.Context.SelectionWindow.DataContext = _viewModel;
		}

		public override void LeaveState()
		{
		}

		private void UpdateSelectionArea(Point pt)
		{
			// Copies the collection before appending, so SelectionPoints is assigned a new
			// instance on every move instead of the existing one being changed in place.
			PointCollection pointCollection = new PointCollection(_viewModel.SelectionPoints);
			pointCollection.Add(pt);
			_viewModel.SelectionPoints = pointCollection;
		}

		private PointCollection WindowPointsToScreenPoints(PointCollection windowPoints)
		{
			PointCollection pointCollection = new PointCollection();
			// Converts point by point into a new collection, leaving the window-coordinate points
			// in the view model unchanged.
			for (int i = 0; i < windowPoints.Count; i++)
			{
				pointCollection.Add(base.Context.SelectionWindow.WindowToScreen(windowPoints[i]));
			}
			return pointCollection;
		}

		private void FinishRegionSelection()
		{
			PointCollection screenPoints = WindowPointsToScreenPoints(_viewModel.SelectionPoints);
			base.Context.OnSelectionCompleted(new SelectionFreehandEventArgs(screenPoints));
		}

		private void CancelRegionSelection()
		{
			// Cancelling returns to waiting for a new freehand drag instead of ending the
			// selection.
			base.Context.ChangeState(new SelectionFreehandRegionState(base.Context));
		}
	}
}
