/*
 * Tracks a rubber-band selection dragged from a fixed anchor point. On each pointer move the
 * rectangle between anchor and pointer is reshaped for a locked aspect ratio, optionally snapped
 * to the nearest guideline resolution, held to at least one pixel per side, and stored in window
 * and pixel coordinates. Guideline snapping uses hysteresis: it engages when the size is close to
 * a guideline and releases only after moving well away. Finishing reports the area in screen
 * coordinates, while cancelling returns to the hover state.
 */
using System.Windows;
using WPFCommonViewModel.Command;

namespace Selection.State
{
	public class SelectionDraggingRegionState : SelectionState
	{
		private UI.SelectionDraggingRegionViewModel _viewModel;

		private readonly UI.Guidelines _guidelines = new UI.Guidelines();

		/// <summary>
		/// One screen pixel; converted to window units before use so the selection never collapses
		/// below a pixel in either direction.
		/// </summary>
		private static readonly Size MinimumSize = new Size(1.0, 1.0);

		// The guideline must be within this number of pixels of the move point
		// before it locks onto it
		private const int lockingThreshold = 4;
		// Once locked, the guideline will stay locked until the move point is
		// this many pixels away
		private const int unlockingThreshold = 20;

		/// <summary>
		/// Passed to the guideline search when no aspect ratio is locked.
		/// </summary>
		private const double thresholdPercent = 0.2;

		public UI.SelectionDraggingRegionViewModel ViewModel => _viewModel;

		public SelectionDraggingRegionState(RegionSelectionProvider context, Point selectionAnchorPoint)
			: base(context)
		{
			// The first area is a zero-size rectangle at the anchor, so nothing is drawn until the
			// pointer moves.
			_viewModel = new UI.SelectionDraggingRegionViewModel
			{
				Common = context.CommonViewModel,
				SelectionAnchorPoint = selectionAnchorPoint,
				SelectionArea = new WPFCommonControls.ViewModels.RectangleViewModel(new Rect(selectionAnchorPoint, selectionAnchorPoint)),
				UpdateSelectionAreaCommand = new RelayCommand<Point>(UpdateSelectionArea),
				FinishRegionSelectionCommand = new RelayCommand(FinishRegionSelection),
				CancelRegionSelectionCommand = new RelayCommand(CancelRegionSelection),
				UpdateRegionLockingAspectRatioCommand = new RelayCommand<UI.AspectRatio>(UpdateRegionLockingAspectRatio)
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
			// Rect built from two points takes whichever corner is smaller as its origin, so
			// dragging in any direction gives a positive size.
			Rect rect = new Rect(_viewModel.SelectionAnchorPoint, pt);
			AdjustSelectionAreaForAspectRatioLocking(ref rect, _viewModel.SelectionAnchorPoint, pt);
			UpdateGuidelines(ref rect, _viewModel.SelectionAnchorPoint, pt);
			// The minimum is applied after guideline snapping, so a snapped rectangle is still
			// widened or heightened if below one pixel.
			Size minimum = base.Context.SelectionWindow.ScreenToWindow(MinimumSize);
			rect.Width = System.Math.Max(minimum.Width, rect.Width);
			rect.Height = System.Math.Max(minimum.Height, rect.Height);
			Rect rectInPixels = base.Context.SelectionWindow.WindowToScreen(rect);
			_viewModel.SelectionArea = new WPFCommonControls.ViewModels.RectangleViewModel(rect);
			_viewModel.SelectionAreaInPixels = new WPFCommonControls.ViewModels.RectangleViewModel(rectInPixels);
		}

		private void AdjustSelectionAreaForAspectRatioLocking(ref Rect rect, Point anchorPoint, Point pt)
		{
			if (_viewModel.RegionLockingAspectRatio != UI.AspectRatio.None)
			{
				if (rect.Width > rect.Height)
				{
					// The longer side drives the shorter; for example width 160 with a ratio of
					// 16/9 gives height 90.
					rect.Height = rect.Width / UI.AspectRatioExtensions.Ratio(_viewModel.RegionLockingAspectRatio);
					if (pt.Y < anchorPoint.Y)
					{
						// When dragging upward the rectangle must end at the anchor, so its top
						// moves up by the new height instead of growing down from the pointer.
						rect.Y = anchorPoint.Y - rect.Height;
					}
				}
				else
				{
					rect.Width = rect.Height * UI.AspectRatioExtensions.Ratio(_viewModel.RegionLockingAspectRatio);
					if (pt.X < anchorPoint.X)
					{
						rect.X = anchorPoint.X - rect.Width;
					}
				}
			}
		}

		private void UpdateGuidelines(ref Rect selectionRect, Point anchorPoint, Point pt)
		{
			// Guidelines are skipped when the window settings forbid them, or when the user has
			// them off and no aspect ratio is locked; clearing ClosestResolution removes any shown
			// guideline.
			if ((!base.Context.CommonViewModel.IsGuidelinesEnabled && _viewModel.RegionLockingAspectRatio == UI.AspectRatio.None) || !base.Context.SelectionWindowSettings.IsGuidelinesAllowed)
			{
				_viewModel.Guidelines.ClosestResolution = null;
				return;
			}
			UI.GuidelineResolution guidelineResolution = null;
			// Guideline resolutions are compared with the selection's size in screen pixels, not
			// window units.
			Size size = base.Context.SelectionWindow.WindowToScreen(selectionRect.Size);
			if (_viewModel.RegionLockingAspectRatio == UI.AspectRatio.None)
			{
				guidelineResolution = _guidelines.FindClosestResolutionByDistance(size, thresholdPercent);
			}
			else
			{
				// With a locked ratio the search threshold is widened to the unlocking distance
				// only while a guideline is already locked, so the lock is not lost to a search
				// that found nothing.
				guidelineResolution = _guidelines.FindClosestResolutionForLockedAspectRatio(size, _viewModel.RegionLockingAspectRatio, _viewModel.Guidelines.IsLocked ? unlockingThreshold : 0);
			}
			if (guidelineResolution != null)
			{
				Size windowGuidelineSize = base.Context.SelectionWindow.ScreenToWindow(guidelineResolution.Size);
				bool isLeftOfAnchor = pt.X < anchorPoint.X;
				bool isAboveAnchor = pt.Y < anchorPoint.Y;
				// The guideline rectangle grows out of the anchor toward the pointer, so it covers
				// the same quadrant as the dragged selection.
				Rect rect = new Rect(isLeftOfAnchor ? (anchorPoint.X - windowGuidelineSize.Width) : anchorPoint.X, isAboveAnchor ? (anchorPoint.Y - windowGuidelineSize.Height) : anchorPoint.Y, windowGuidelineSize.Width, windowGuidelineSize.Height);
				// A guideline that would stick out of the virtual screen is neither shown nor
				// snapped to, and is cleared below.
				bool isOffScreen = rect.X < 0.0 || rect.Top < 0.0 || rect.Right > base.Context.ScreenFinder.VirtualScreenWidth || rect.Bottom > base.Context.ScreenFinder.VirtualScreenHeight;
				if (!isOffScreen)
				{
					double distance = guidelineResolution.DistanceFrom(size);
					if (_viewModel.Guidelines.IsLocked)
					{
						// While locked, the selection snaps to the guideline until the distance
						// exceeds 20; unlocked, it snaps only below 4, so small jitters do not
						// toggle the lock.
						if (distance > unlockingThreshold)
						{
							_viewModel.Guidelines.IsLocked = false;
						}
						else
						{
							selectionRect = rect;
						}
					}
					else if (distance < lockingThreshold)
					{
						_viewModel.Guidelines.IsLocked = true;
						selectionRect = rect;
					}
					_viewModel.Guidelines.ClosestResolutionRect = new WPFCommonControls.ViewModels.RectangleViewModel(rect);
				}
				else
				{
					guidelineResolution = null;
				}
			}
			_viewModel.Guidelines.ClosestResolution = guidelineResolution;
		}

		private void FinishRegionSelection()
		{
			// Only the rectangle, converted to screen coordinates, is reported; no window handle
			// goes with a dragged region.
			base.Context.OnSelectionCompleted(new SelectionEventArgs(base.Context.SelectionWindow.WindowToScreen(_viewModel.SelectionArea.Rect)));
		}

		private void CancelRegionSelection()
		{
			// Cancelling a drag returns to hovering rather than ending the whole selection.
			base.Context.ChangeState(new SelectionAutodetectRegionState(base.Context));
		}

		private void UpdateRegionLockingAspectRatio(UI.AspectRatio aspectRatio)
		{
			_viewModel.RegionLockingAspectRatio = aspectRatio;
			// Re-runs the update at the last known pointer position so a new ratio takes effect
			// without waiting for a move.
			UpdateSelectionArea(_viewModel.Common.SelectionPoint);
		}
	}
}
