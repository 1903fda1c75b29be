/*
 * Holds the bindable state of hover selection, where the area follows what lies under the pointer.
 * It has no logic of its own: every command is an ICommand property that starts null and is filled
 * in by whoever owns the view model. Every value is written through SetProperty, so the owner
 * drives the view by setting properties. Only Scrolling is fixed and is created with the object.
 */
using System;
using System.Windows.Input;
using WPFCommonViewModel.ViewModel;
using WPFCommonControls.ViewModels;

namespace Selection.UI
{
    public class SelectionAutodetectRegionViewModel : ViewModelBase
    {
        /// <summary>
        /// Not created here; null until assigned, so bindings through Common find nothing before
        /// that.
        /// </summary>
        private SelectionCommonViewModel _common;
        /// <summary>
        /// False by default, so the full-screen controls stay off until turned on.
        /// </summary>
        private bool _enableFullscreenControls;
        private RectangleViewModel _selectionArea;
        /// <summary>
        /// Kept apart from SelectionArea; setting one does not update the other, so the owner sets
        /// both.
        /// </summary>
        private RectangleViewModel _selectionAreaInPixels;
        /// <summary>
        /// IntPtr.Zero until set.
        /// </summary>
        private IntPtr _selectionWindowHandle;
        /// <summary>
        /// Like every command here, null until assigned.
        /// </summary>
        private ICommand _updateSelectionAreaForWindowAtPointCommand;
        private ICommand _updateSelectionAreaForScreenCommand;
        private ICommand _enterDraggingRegionSelectionCommand;
        private ICommand _finishSelectWindowCommand;
        private ICommand _cancelSelectionCommand;
        /// <summary>
        /// Readonly and without a setter, so views bind to one ScrollingViewModel for the object's
        /// whole life.
        /// </summary>
        private readonly ScrollingViewModel _scrolling = new ScrollingViewModel();

        public SelectionCommonViewModel Common
        {
            get { return _common; }
            set { SetProperty(ref _common, value); }
        }

        public bool EnableFullscreenControls
        {
            get { return _enableFullscreenControls; }
            set { SetProperty(ref _enableFullscreenControls, value); }
        }

        public RectangleViewModel SelectionArea
        {
            get { return _selectionArea; }
            set { SetProperty(ref _selectionArea, value); }
        }

        public RectangleViewModel SelectionAreaInPixels
        {
            get { return _selectionAreaInPixels; }
            set { SetProperty(ref _selectionAreaInPixels, value); }
        }

        public IntPtr SelectionWindowHandle
        {
            get { return _selectionWindowHandle; }
            set { SetProperty(ref _selectionWindowHandle, value); }
        }

        public ICommand UpdateSelectionAreaForWindowAtPointCommand
        {
            get { return _updateSelectionAreaForWindowAtPointCommand; }
            set { SetProperty(ref _updateSelectionAreaForWindowAtPointCommand, value); }
        }

        public ICommand UpdateSelectionAreaForScreenCommand
        {
            get { return _updateSelectionAreaForScreenCommand; }
            set { SetProperty(ref _updateSelectionAreaForScreenCommand, value); }
        }

        public ICommand EnterDraggingRegionSelectionCommand
        {
            get { return _enterDraggingRegionSelectionCommand; }
            set { SetProperty(ref _enterDraggingRegionSelectionCommand, value); }
        }

        public ICommand FinishSelectWindowCommand
        {
            get { return _finishSelectWindowCommand; }
            set { SetProperty(ref _finishSelectWindowCommand, value); }
        }

        public ICommand CancelSelectionCommand
        {
            get { return _cancelSelectionCommand; }
            set { SetProperty(ref _cancelSelectionCommand, value); }
        }

        public ScrollingViewModel Scrolling
        {
            get { return _scrolling; }
        }
    }
}
