/*
 * Lets the user place a rectangle of preset size that follows the pointer. Each move centres the
 * rectangle on the pointer and pushes it back inside the virtual screen; finishing reports it in
 * screen coordinates and cancelling ends the selection.
 */
using System.Windows;
using WPFCommonViewModel.Command;

namespace Selection.State
{
	public class SelectionFixedRegionState : SelectionState
	{
		private UI.SelectionFixedRegionViewModel _viewModel;

		private Size _fixedRegionSize;

		public UI.SelectionFixedRegionViewModel ViewModel => _viewModel;

		public SelectionFixedRegionState(RegionSelectionProvider context, Size fixedRegionSize)
			: base(context)
		{
			_fixedRegionSize = fixedRegionSize;
			// Until the first move the rectangle's top-left corner sits at the current selection
			// point, not its centre.
			_viewModel = new UI.SelectionFixedRegionViewModel
			{
				Common = context.CommonViewModel,
				SelectionArea =
					new WPFCommonControls.ViewModels.RectangleViewModel(
						new Rect(Context.CommonViewModel.SelectionPoint, _fixedRegionSize)),
				UpdateSelectionAreaCommand = new RelayCommand<Point>(UpdateSelectionArea),
				FinishRegionSelectionCommand = new RelayCommand(FinishRegionSelection),
				CancelRegionSelectionCommand = new RelayCommand(CancelRegionSelection)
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

		private void UpdateSelectionArea(Point pt)
		{
			// Centres the region on the pointer; for example a 200x100 size at pointer 500,300
			// starts at 400,250.
			Point location = new Point(pt.X - _fixedRegionSize.Width / 2.0, pt.Y - _fixedRegionSize.Height / 2.0);
			Rect rectInWindowCoords = new Rect(location, _fixedRegionSize);
			KeepFixedRegionOnScreen(ref rectInWindowCoords);
			_viewModel.SelectionArea = new WPFCommonControls.ViewModels.RectangleViewModel(rectInWindowCoords);
		}

		private void KeepFixedRegionOnScreen(ref Rect rectInWindowCoords)
		{
			// Right and bottom are corrected before left and top, so a region larger than the
			// screen ends up pinned to the 0,0 origin.
			if (rectInWindowCoords.Right > Context.ScreenFinder.VirtualScreenWidth)
			{
				rectInWindowCoords.Location = new Point(Context.ScreenFinder.VirtualScreenWidth - rectInWindowCoords.Width, rectInWindowCoords.Y);
			}
			if (rectInWindowCoords.Bottom > Context.ScreenFinder.VirtualScreenHeight)
			{
				rectInWindowCoords.Location = new Point(rectInWindowCoords.X, Context.ScreenFinder.VirtualScreenHeight - rectInWindowCoords.Height);
			}
			if (rectInWindowCoords.Left < 0.0)
			{
				rectInWindowCoords.Location = new Point(0.0, rectInWindowCoords.Y);
			}
			if (rectInWindowCoords.Top < 0.0)
			{
				rectInWindowCoords.Location = new Point(rectInWindowCoords.X, 0.0);
			}
		}

		private void FinishRegionSelection()
		{
			// The rectangle is converted from window to screen coordinates before it is reported.
			base.Context.OnSelectionCompleted(new SelectionEventArgs(Context.SelectionWindow.WindowToScreen(_viewModel.SelectionArea.Rect)));
		}

		private void CancelRegionSelection()
		{
			base.Context.OnSelectionCanceled();
		}
	}
}
