/*
 * View model for a freehand region while it is being dragged. It holds the shared common state,
 * the traced points, and commands from outside for updating, finishing and cancelling. Setters
 * notify through SetProperty when the value changes.
 */
using System.Windows.Input;
using System.Windows.Media;
using WPFCommonViewModel.ViewModel;

namespace Selection.UI
{
    public class SelectionFreehandDraggingRegionViewModel : ViewModelBase
    {
        private SelectionCommonViewModel _common;
        /// <summary>
        /// Starts as an empty collection rather than null, so bindings always have a collection;
        /// adding points to it in place does not go through the SetProperty setter.
        /// </summary>
        private PointCollection _selectionPoints = new PointCollection();
        private ICommand _updateSelectionAreaCommand;
        private ICommand _finishRegionSelectionCommand;
        private ICommand _cancelRegionSelectionCommand;

        public SelectionCommonViewModel Common
        {
            get { return _common; }
            set { SetProperty(ref _common, value); }
        }

        public PointCollection SelectionPoints
        {
            get { return _selectionPoints; }
            set { SetProperty(ref _selectionPoints, value); }
        }

        /// <summary>
        /// Supplied by the owner; none of these commands is invoked from this class.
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
