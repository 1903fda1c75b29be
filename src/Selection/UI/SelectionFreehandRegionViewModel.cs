/*
 * Freehand selection state before dragging starts: the shared common state plus externally
 * supplied commands to enter dragging mode or cancel, each raising notification when replaced.
 */
using System.Windows.Input;
using WPFCommonViewModel.ViewModel;

namespace Selection.UI
{
    public class SelectionFreehandRegionViewModel : ViewModelBase
    {
        private SelectionCommonViewModel _common;
        private ICommand _enterDraggingRegionSelectionCommand;
        private ICommand _cancelSelectionCommand;

        public SelectionCommonViewModel Common
        {
            get { return _common; }
            set { SetProperty(ref _common, value); }
        }

        /// <summary>
        /// Stored only; whoever sets it decides what entering dragging mode does.
        /// </summary>
        public ICommand EnterDraggingRegionSelectionCommand
        {
            get { return _enterDraggingRegionSelectionCommand; }
            set { SetProperty(ref _enterDraggingRegionSelectionCommand, value); }
        }

        public ICommand CancelSelectionCommand
        {
            get { return _cancelSelectionCommand; }
            set { SetProperty(ref _cancelSelectionCommand, value); }
        }
    }
}
