/*
 * View model for a fixed rectangular region. It pairs the shared common state with the selection
 * rectangle and three commands supplied from outside for updating, finishing and cancelling. Each
 * setter raises change notification through SetProperty only when the value changes.
 */
using System.Windows.Input;
using WPFCommonViewModel.ViewModel;
using WPFCommonControls.ViewModels;

namespace Selection.UI
{
    public class SelectionFixedRegionViewModel : ViewModelBase
    {
        private SelectionCommonViewModel _common;
        /// <summary>
        /// Rectangle bound by the view; replacing it raises notification, while edits made inside
        /// the existing instance do not pass through this setter.
        /// </summary>
        private RectangleViewModel _selectionArea;
        private ICommand _updateSelectionAreaCommand;
        private ICommand _finishRegionSelectionCommand;
        private ICommand _cancelRegionSelectionCommand;

        public SelectionCommonViewModel Common
        {
            get { return _common; }
            set { SetProperty(ref _common, value); }
        }

        public RectangleViewModel SelectionArea
        {
            get { return _selectionArea; }
            set { SetProperty(ref _selectionArea, value); }
        }

        /// <summary>
        /// Assigned by the owner; this class only stores and exposes the commands.
        /// </summary>
        public ICommand UpdateSelectionAreaCommand
        {
            get { return _updateSelectionAreaCommand; }
            set { SetProperty(ref _updateSelectionAreaCommand, value); }
        }

        public ICommand FinishRegionSelectionCommand
        {
            get { return _finishRegionSelectionCommand; }
            set { SetProperty(ref _finishRegionSelectionCommand, value); }
        }

        public ICommand CancelRegionSelectionCommand
        {
            get { return _cancelRegionSelectionCommand; }
            set { SetProperty(ref _cancelRegionSelectionCommand, value); }
        }
    }
}
