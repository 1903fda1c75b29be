/*
 * Holds the nearest guideline resolution and its rectangle for binding. Visibility follows whether
 * a resolution is set, and IsLocked reads true only while it is visible.
 */
using System;
using WPFCommonViewModel.ViewModel;
using WPFCommonControls.ViewModels;

namespace Selection.UI
{
	public class GuidelinesViewModel : ViewModelBase
	{
		private RectangleViewModel _closestResolutionRect;
		private GuidelineResolution _closestResolution;
		private Boolean _isLocked;

		public RectangleViewModel ClosestResolutionRect
		{
			get { return _closestResolutionRect; }
			set { SetProperty(ref _closestResolutionRect, value); }
		}

		public GuidelineResolution ClosestResolution
		{
			get { return _closestResolution; }
			set {
				// SetProperty returns true only on an actual change, and only then are the
				// dependent IsVisible and IsLocked re-raised.
				if(SetProperty(ref _closestResolution, value))
				{
					OnPropertyChanged("IsVisible");
					OnPropertyChanged("IsLocked");
				}
			}
		}

		public Boolean IsLocked
		{
			// The stored lock flag is kept but reads as false while no resolution exists.
			get { return _isLocked && IsVisible; }
			set
			{
				SetProperty(ref _isLocked, value);
			}
		}

		public Boolean IsVisible
		{
			get
			{
				return _closestResolution != null;
			}
		}
	}
}
