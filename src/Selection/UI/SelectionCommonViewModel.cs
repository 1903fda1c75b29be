/*
 * Holds the bindable state shared by the selection UI: screen images, the crosshair point and
 * rectangle, feature toggles and commands. Every setter goes through SetProperty. Two setters use
 * its result to raise more: a new desktop image also produces a grayscale copy, and a new mode
 * notifies the four mode flags computed from it. The commands are only stored here and are
 * assigned from outside.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Input;
using WPFCommonControls.ViewModels;
using WPFCommonViewModel.ViewModel;

namespace Selection.UI
{
    public class SelectionCommonViewModel : ViewModelBase
    {
        // Desktop Background Image
        private BitmapSource _desktopBitmapSource = null;
        /// <summary>
        /// The gray copy is rebuilt only when SetProperty reports a change. It is a Gray8
        /// FormatConvertedBitmap with a 256-level gray palette and alpha threshold 1. Setting null
        /// clears it too.
        /// </summary>
        public BitmapSource DesktopBitmapSource {
            get {
                return _desktopBitmapSource;
            }
            set {
                if (SetProperty(ref _desktopBitmapSource, value, nameof(DesktopBitmapSource)))
                {
                    GrayedBitmapSource = _desktopBitmapSource != null ? new FormatConvertedBitmap(_desktopBitmapSource, PixelFormats.Gray8, BitmapPalettes.Gray256, 1) : null;
                }
            }
        }

        // Grayscale Desktop Background Image
        private BitmapSource _grayedBitmapSource = null;
        public BitmapSource GrayedBitmapSource {
            get {
                return _grayedBitmapSource;
            }
            set {
                SetProperty(ref _grayedBitmapSource, value, nameof(GrayedBitmapSource));
            }
        }

        // Crosshair reticle selection position
        private Point _selectionPoint = new Point(Double.PositiveInfinity, Double.PositiveInfinity);
        /// <summary>
        /// Starts at positive infinity in both coordinates rather than at the origin, so no screen
        /// position is implied before the first update.
        /// </summary>
        public Point SelectionPoint {
            get {
                return _selectionPoint;
            }
            set {
                SetProperty(ref _selectionPoint, value, nameof(SelectionPoint));
            }
        }

        // Crosshair selection rectangle
        private RectangleViewModel _selectionScreenRect = new RectangleViewModel(0, 0, 0, 0);
        /// <summary>
        /// Starts as a zero-sized rectangle object rather than null, so bindings have an instance
        /// from the start.
        /// </summary>
        public RectangleViewModel SelectionScreenRect {
            get {
                return _selectionScreenRect;
            }
            set {
                SetProperty(ref _selectionScreenRect, value, nameof(SelectionScreenRect));
            }
        }

        // Whether the magnifier is enabled or disabled
        private bool _isMagnifierEnabled = false;
        public bool IsMagnifierEnabled {
            get {
                return _isMagnifierEnabled;
            }
            set {
                SetProperty(ref _isMagnifierEnabled, value, nameof(IsMagnifierEnabled));
            }
        }

        // A command to toggle the magnifier on/off
        private ICommand _toggleMagnifierCommand = null;
        public ICommand ToggleMagnifierCommand {
            get {
                return _toggleMagnifierCommand;
            }
            set {
                SetProperty(ref _toggleMagnifierCommand, value, nameof(ToggleMagnifierCommand));
            }
        }

        // A command to update the selection point
        private ICommand _updateSelectionPointCommand = null;
        public ICommand UpdateSelectionPointCommand {
            get {
                return _updateSelectionPointCommand;
            }
            set {
                SetProperty(ref _updateSelectionPointCommand, value, nameof(UpdateSelectionPointCommand));
            }
        }

        private SelectionWindowMode _selectionMode = SelectionWindowMode.Video;
        /// <summary>
        /// The four mode flags have no setters and are computed from this value. A change therefore
        /// notifies each of them here, and any new derived flag needs its own OnPropertyChanged
        /// call or its bindings will not update.
        /// </summary>
        public SelectionWindowMode SelectionMode {
            get {
                return _selectionMode;
            }
            set {
                if (SetProperty(ref _selectionMode, value, nameof(SelectionMode)))
                {
                    OnPropertyChanged(nameof(IsImageMode));
                    OnPropertyChanged(nameof(IsVideoMode));
                    OnPropertyChanged(nameof(IsVideoModeOnly));
                    OnPropertyChanged(nameof(IsAllInOneMode));
                }
            }
        }

        public bool IsVideoMode {
            get {
                return _selectionMode.HasFlag(SelectionWindowMode.Video);
            }
        }

        /// <summary>
        /// An exact comparison, unlike the HasFlag checks. With Video combined with Image,
        /// IsVideoMode and IsAllInOneMode are true but this is false. With the default Video alone,
        /// only this and IsVideoMode are true.
        /// </summary>
        public bool IsVideoModeOnly {
            get {
                return _selectionMode == SelectionWindowMode.Video;
            }
        }

        public bool IsImageMode { 
            get {
                return _selectionMode.HasFlag(SelectionWindowMode.Image);
            } 
        }

        public bool IsAllInOneMode {
            get {
                return _selectionMode.HasFlag(SelectionWindowMode.Image) && _selectionMode.HasFlag(SelectionWindowMode.Video);
            }
        }

        // Whether the guidelines are enabled or disabled
        private bool _isGuidelinesEnabled = false;
        public bool IsGuidelinesEnabled
        {
            get
            {
                return _isGuidelinesEnabled;
            }
            set
            {
                SetProperty(ref _isGuidelinesEnabled, value, nameof(IsGuidelinesEnabled));
            }
        }

        // A command to toggle the guidelines on/off
        private ICommand _toggleGuidelinesCommand = null;
        public ICommand ToggleGuidelinesCommand
        {
            get
            {
                return _toggleGuidelinesCommand;
            }
            set
            {
                SetProperty(ref _toggleGuidelinesCommand, value, nameof(ToggleGuidelinesCommand));
            }
        }

        /// <summary>
        /// Defaults to true, as does IsRegionSelectionAllowed, while the other flags start false.
        /// </summary>
        private bool _isHelpAllowed = true;
        public bool IsHelpAllowed
        {
            get
            {
                return _isHelpAllowed;
            }
            set
            {
                SetProperty(ref _isHelpAllowed, value, nameof(IsHelpAllowed));
            }
        }

        private bool _isHelpExpanded = false;
        public bool IsHelpExpanded
        {
            get
            {
                return _isHelpExpanded;
            }
            set
            {
                SetProperty(ref _isHelpExpanded, value, nameof(IsHelpExpanded));
            }
        }

        // A command to toggle the help expanded on/off
        private ICommand _toggleHelpExpandedCommand = null;
        public ICommand ToggleHelpExpandedCommand
        {
            get
            {
                return _toggleHelpExpandedCommand;
            }
            set
            {
                SetProperty(ref _toggleHelpExpandedCommand, value, nameof(ToggleHelpExpandedCommand));
            }
        }
        private bool _isRegionSelectionAllowed = true;
        public bool IsRegionSelectionAllowed
        {
            get
            {
                return _isRegionSelectionAllowed;
            }
            set
            {
                SetProperty(ref _isRegionSelectionAllowed, value, nameof(IsRegionSelectionAllowed));
            }
        }
    }
}
