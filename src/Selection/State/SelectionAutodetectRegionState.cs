/*
 * Drives the hover phase of a region selection, in which the region under the pointer is found and
 * highlighted. Each pointer move hit-tests the window list and, when present, the object finder,
 * then stores the area in both screen pixels and window coordinates. When the hovered window
 * changes, a 250 ms timer restarts; once the pointer rests on one window, its tick runs
 * scroll-direction detection and refreshes the object cache for that window, then hit-tests again.
 * Commands from the view model either finish with a window, scrolling or full-screen result,
 * cancel, or hand over to the dragging state.
 */
using System.Windows;
using System.Windows.Threading;
using WPFCommonViewModel.Command;

namespace Selection.State
{
	public class SelectionAutodetectRegionState : SelectionState
	{
		private readonly UI.SelectionAutodetectRegionViewModel _viewModel;

		/// <summary>
		/// Created only when a scroll detector or object finder exists, so each ?. use below does
		/// nothing when neither is available.
		/// </summary>
		private DispatcherTimer _deferredWindowChangedTimer;

		public UI.SelectionAutodetectRegionViewModel ViewModel => _viewModel;

		public SelectionAutodetectRegionState(RegionSelectionProvider context)
			: base(context)
		{
			// Wires every view-model command to a method of this state, so all user input goes
			// through these handlers until the context changes state.
			_viewModel = new UI.SelectionAutodetectRegionViewModel
			{
				Common = context.CommonViewModel,
				EnableFullscreenControls = context.SelectionWindowSettings.IsFullscreenAllowed,
				UpdateSelectionAreaForWindowAtPointCommand = new RelayCommand<Point>(UpdateSelectionAreaForWindowAtPoint),
				UpdateSelectionAreaForScreenCommand = new RelayCommand(UpdateSelectionAreaForScreen),
				EnterDraggingRegionSelectionCommand = new RelayCommand<UI.DragThresholdEventArgs>(EnterDraggingRegionSelection),
				FinishSelectWindowCommand = new RelayCommand<bool>(FinishSelectWindow),
				CancelSelectionCommand = new RelayCommand(CancelSelection)
			};
			_viewModel.Scrolling.ScrollCommand = new RelayCommand<UI.ScrollDirections>(Scroll);
			_viewModel.Scrolling.UpdateHighlightingScrollDirectionCommand = new RelayCommand<UI.ScrollDirections>(UpdateHighlightingScrollDirection);
			_viewModel.Scrolling.IsAllowed = context.SelectionWindowSettings.IsScrollingSelectionAllowed;
		}

		public override void EnterState()
		{
			// The view model is bound before the window is shown, so the window's first layout
			// already has these commands and values.
			base.Context.SelectionWindow.DataContext = _viewModel;
			base.Context.SelectionWindow.Show();
			if (base.Context.ScrollDetector != null || base.Context.ObjectFinder != null)
			{
				_deferredWindowChangedTimer = new DispatcherTimer();
				_deferredWindowChangedTimer.Interval = System.TimeSpan.FromMilliseconds(250.0);
				_deferredWindowChangedTimer.Tick += _deferredWindowChangedTimer_Tick;
			}
		}

		private async void _deferredWindowChangedTimer_Tick(object sender, System.EventArgs e)
		{
			// Stopping on entry makes the timer fire once per restart;
			// UpdateSelectionAreaForWindowAtPoint starts it again only when the hovered window
			// changes.
			_deferredWindowChangedTimer?.Stop();
			// The handle is captured before any await, so results can be matched against the
			// window that was hovered when detection began.
			System.IntPtr detectHandle = _viewModel.SelectionWindowHandle;
			UI.ScrollDirections scrollable = UI.ScrollDirections.None;
			if (base.Context.ScrollDetector != null)
			{
				try
				{
					scrollable = await base.Context.ScrollDetector.GetWindowScrollDirections(detectHandle);
					// The pointer may have moved to another window during the await; a result for
					// a window no longer hovered is dropped instead of marking the new window
					// scrollable.
					if (_viewModel.SelectionWindowHandle == detectHandle)
					{
						_viewModel.Scrolling.Scrollable = scrollable;
					}
				}
				catch (System.OperationCanceledException)
				{
				}
			}
			// The same handle check skips the cache update if the hovered window changed during
			// scroll detection.
			if (base.Context.ObjectFinder != null && _viewModel.SelectionWindowHandle == detectHandle)
			{
				bool finished = await base.Context.ObjectFinder.UpdateCacheForWindow(detectHandle);
				if (finished)
				{
					// Hit-tests again at the current pointer position so object rectangles cached
					// just now replace the whole-window rectangle without waiting for the next
					// move.
					UpdateSelectionAreaForWindowAtPoint(base.Context.CommonViewModel.SelectionPoint);
				}
			}
		}

		public override void LeaveState()
		{
			// Detaching the handler as well as stopping keeps a tick from running against this
			// state after another state has taken over.
			if (_deferredWindowChangedTimer != null)
			{
				_deferredWindowChangedTimer.Stop();
				_deferredWindowChangedTimer.Tick -= _deferredWindowChangedTimer_Tick;
			}
		}

		private void UpdateSelectionAreaForScreen()
		{
			_viewModel.SelectionArea = _viewModel.Common.SelectionScreenRect;
		}

		private void UpdateSelectionAreaForWindowAtPoint(System.Windows.Point pt)
		{
			// Hit-testing works in screen coordinates, while the selection window reports points
			// in its own coordinates.
			System.Windows.Point point = base.Context.SelectionWindow.WindowToScreen(pt);
			WindowInfo window = base.Context.WindowFinder.GetWindowAtPoint(point);
			Rect rect = Rect.Empty;
			if (base.Context.ObjectFinder != null)
			{
				rect = base.Context.ObjectFinder.GetObjectRectAtPoint(point, window.HWnd);
			}
			// An object rectangle, when the finder reports one, is more specific than the window;
			// otherwise the whole window rectangle is used.
			if (rect.IsEmpty)
			{
				rect = window.Rect;
			}
			Rect rectInWindowCoords = base.Context.SelectionWindow.ScreenToWindow(rect);
			// A rectangle as large as the whole virtual screen, such as the one GetWindowAtPoint
			// returns when no window matches, is narrowed to the single screen under the point.
			if (rectInWindowCoords.Width == base.Context.ScreenFinder.VirtualScreenWidth && rectInWindowCoords.Height == base.Context.ScreenFinder.VirtualScreenHeight)
			{
				rect = base.Context.ScreenFinder.GetScreenRectFromPoint(point);
				rectInWindowCoords = base.Context.SelectionWindow.ScreenToWindow(rect);
			}
			_viewModel.SelectionAreaInPixels = new WPFCommonControls.ViewModels.RectangleViewModel(rect);
			_viewModel.SelectionArea = new WPFCommonControls.ViewModels.RectangleViewModel(rectInWindowCoords);
			// Only a change of window resets scrolling and restarts the deferred detection, so
			// moves within one window keep the scroll result already found.
			if (_viewModel.SelectionWindowHandle != window.HWnd)
			{
				_deferredWindowChangedTimer?.Stop();
				_viewModel.SelectionWindowHandle = window.HWnd;
				_viewModel.Scrolling.Scrollable = UI.ScrollDirections.None;
				_deferredWindowChangedTimer?.Start();
			}
		}

		private void EnterDraggingRegionSelection(UI.DragThresholdEventArgs args)
		{
			// Dragging is ignored when region selection is not allowed, and the state stays in
			// hover mode.
			if (base.Context.CommonViewModel.IsRegionSelectionAllowed)
			{
				base.Context.ChangeState(new SelectionDraggingRegionState(base.Context, args.DragStartPos));
			}
		}

		private void CropSelectionAreaToScreen(ref Rect rectInWindowCoords)
		{
			// Window coordinates here start at the virtual screen's origin, so the screen is the
			// rectangle from 0,0 with the virtual screen size; the intersection drops any part of
			// the selection off screen.
			Rect rect = new Rect(0.0, 0.0, base.Context.ScreenFinder.VirtualScreenWidth, base.Context.ScreenFinder.VirtualScreenHeight);
			rectInWindowCoords.Intersect(rect);
		}

		private void FinishSelectWindow(bool isFullscreen)
		{
			Rect rectInWindowCoords = _viewModel.SelectionArea.Rect;
			CropSelectionAreaToScreen(ref rectInWindowCoords);
			// A scrolling result is produced only when scrolling is allowed, plain regions are
			// not, and the hovered window was found scrollable; in every other case a normal
			// window selection is reported.
			if (base.Context.SelectionWindowSettings.IsScrollingSelectionAllowed && !base.Context.SelectionWindowSettings.IsRegionSelectionAllowed && _viewModel.Scrolling.Scrollable != UI.ScrollDirections.None)
			{
				base.Context.OnSelectionCompleted(new SelectionScrollingEventArgs(base.Context.SelectionWindow.WindowToScreen(rectInWindowCoords), _viewModel.SelectionWindowHandle, _viewModel.Scrolling.BestAvailableScrollDirection));
			}
			else
			{
				base.Context.OnSelectionCompleted(new SelectionEventArgs(base.Context.SelectionWindow.WindowToScreen(rectInWindowCoords), _viewModel.SelectionWindowHandle, isFullscreen));
			}
		}

		private void CancelSelection()
		{
			base.Context.OnSelectionCanceled();
		}

		private void UpdateHighlightingScrollDirection(UI.ScrollDirections scroll)
		{
			_viewModel.Scrolling.HighlightingScrollDirections = scroll;
		}

		private bool CanScroll(UI.ScrollDirections scroll)
		{
			// HasFlag is true only when all bits of the argument are set in Scrollable; an
			// argument of None has no bits and therefore always passes.
			return _viewModel.Scrolling.Scrollable.HasFlag(scroll);
		}

		private void Scroll(UI.ScrollDirections scroll)
		{
			// Scrolling completes the selection at once with the current area converted to screen
			// pixels and the chosen direction.
			if (CanScroll(scroll))
			{
				base.Context.OnSelectionCompleted(new SelectionScrollingEventArgs(base.Context.SelectionWindow.WindowToScreen(_viewModel.SelectionArea.Rect), _viewModel.SelectionWindowHandle, scroll));
			}
		}
	}
}
