/*
 * Exposes ScrollDirections flag state as booleans for binding. The Scrollable and
 * HighlightingScrollDirections setters re-raise the booleans derived from them when the value
 * changes. The commands are supplied from outside and only stored here.
 */
using System.Windows.Controls;
using System.Windows.Input;
using WPFCommonControls;
using WPFCommonViewModel.ViewModel;

namespace Selection.UI
{
    public class ScrollingViewModel : ViewModelBase
    {
        /// <summary>
        /// Kept apart from Scrollable; nothing here ties the two together.
        /// </summary>
        private bool _isAllowed = false;
        private ScrollDirections _scrollable = ScrollDirections.None;
        private ScrollDirections _highlightingScrollDirections = ScrollDirections.None;
        private ICommand _updateHighlightingScrollDirectionCommand;
        private ICommand _scrollCommand;

        public bool IsAllowed
        {
            get { return _isAllowed; }
            set { SetProperty(ref _isAllowed, value); }
        }

        public ScrollDirections Scrollable
        {
            get { return _scrollable; }
            set
            {
                // Dependent booleans are re-raised only when SetProperty reports a real change.
                if(SetProperty(ref _scrollable, value))
                {
                    OnPropertyChanged("IsVerticalScrollable");
                    OnPropertyChanged("IsBothScrollable");
                    OnPropertyChanged("IsHorizontalScrollable");
                    OnPropertyChanged("IsScrollable");
                }
            }
        }

        public bool IsHorizontalScrollable => _scrollable.HasFlag(ScrollDirections.Horizontal);
        public bool IsVerticalScrollable => _scrollable.HasFlag(ScrollDirections.Vertical);
        /// <summary>
        /// Needs both flags; for example, Horizontal|Vertical gives IsBothScrollable true, while
        /// Vertical alone gives false but still makes IsScrollable true.
        /// </summary>
        public bool IsBothScrollable => _scrollable.HasFlag(ScrollDirections.Horizontal) && _scrollable.HasFlag(ScrollDirections.Vertical);
        public bool IsScrollable => _scrollable.HasFlag(ScrollDirections.Horizontal) || _scrollable.HasFlag(ScrollDirections.Vertical);
        /// <summary>
        /// Computed on every read with the preference Both, then Vertical, then Horizontal; for
        /// example, Vertical gives Vertical, and None falls through every branch and returns None.
        /// </summary>
        public ScrollDirections BestAvailableScrollDirection
        {
            get
            {
                ScrollDirections dir = ScrollDirections.None;
                if (IsBothScrollable)
                {
                    dir = ScrollDirections.Both;
                }
                else if(IsVerticalScrollable)
                {
                    dir = ScrollDirections.Vertical;
                }
                else if(IsHorizontalScrollable)
                {
                    dir = ScrollDirections.Horizontal;
                }

                return dir;
            }
        }

        public ScrollDirections HighlightingScrollDirections
        {
            get { return _highlightingScrollDirections; }
            set
            {
                if (SetProperty(ref _highlightingScrollDirections, value))
                {
                    OnPropertyChanged("IsHighlightingVerticalScrollDirection");
                    OnPropertyChanged("IsHighlightingHorizontalScrollDirection");
                    OnPropertyChanged("IsNotHighlightingScrollDirection");
                }
            }
        }

        /// <summary>
        /// True only when neither direction flag is set, for example with None.
        /// </summary>
        public bool IsNotHighlightingScrollDirection => !IsHighlightingVerticalScrollDirection && !IsHighlightingHorizontalScrollDirection;

        public bool IsHighlightingVerticalScrollDirection => _highlightingScrollDirections.HasFlag(ScrollDirections.Vertical);

        public bool IsHighlightingHorizontalScrollDirection => _highlightingScrollDirections.HasFlag(ScrollDirections.Horizontal);

        /// <summary>
        /// Settable so the owner can inject the behaviour; this class never executes the command
        /// itself.
        /// </summary>
        public ICommand UpdateHighlightingScrollDirectionCommand
        {
            get { return _updateHighlightingScrollDirectionCommand; }
            set { SetProperty(ref _updateHighlightingScrollDirectionCommand, value); }
        }

        public ICommand ScrollCommand
        {
            get { return _scrollCommand; }
            set { SetProperty(ref _scrollCommand, value); }
        }
    }
}
