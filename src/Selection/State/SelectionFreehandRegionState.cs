/*
 * Waits for the user to start a freehand drag: it shows the selection window, switches to the
 * freehand dragging state with the points gathered so far once a drag passes its threshold, and
 * ends the selection on cancel.
 */
using System.Windows;
using WPFCommonViewModel.Command;

namespace Selection.State
{
	public class SelectionFreehandRegionState : SelectionState
	{
		private readonly UI.SelectionFreehandRegionViewModel _viewModel;

		public UI.SelectionFreehandRegionViewModel ViewModel => _viewModel;

		public SelectionFreehandRegionState(RegionSelectionProvider context)
			: base(context)
		{
			_viewModel = new UI.SelectionFreehandRegionViewModel
			{
				Common = context.CommonViewModel,
				EnterDraggingRegionSelectionCommand = new RelayCommand<UI.DragThresholdEventArgs>(EnterDraggingRegionSelection),
				CancelSelectionCommand = new RelayCommand(CancelSelection)
			};
		}

		public override void EnterState()
		{
			base.Context.SelectionWindow.DataContext = _viewModel;
			base.Context.SelectionWindow.Show();
		}

		public override void LeaveState()
		{
		}

		private void EnterDraggingRegionSelection(UI.DragThresholdEventArgs args)
		{
			// The points collected while the drag crossed its threshold seed the outline, so the
			// start of the stroke is kept.
			base.Context.ChangeState(new SelectionFreehandDraggingRegionState(base.Context, args.DragPoints));
		}

		private void CancelSelection()
		{
			base.Context.OnSelectionCanceled();
		}
	}
}
