using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Controls.Primitives;
using MonitorAware;
using MonitorAware.Models;

namespace Selection.UI
{
	/// <summary>
	/// Places a ToolTip centred above its target and sizes it to match the DPI of the target's
	/// monitor.
	/// </summary>
	public class ScrollingToolTipBehavior : Behavior<ToolTip>
	{
		private bool _popupNeedsRefresh = false;
		protected override void OnAttached()
		{
			AssociatedObject.CustomPopupPlacementCallback += placePopup;
			// Only Custom placement makes WPF call placePopup.
			AssociatedObject.Placement = PlacementMode.Custom;

			// Carries out the refresh that placePopup defers.
			AssociatedObject.LayoutUpdated += OnLayoutUpdated;
		}

		private void OnLayoutUpdated(object sender, EventArgs e)
		{
			if (AssociatedObject.IsOpen)
			{
				if (_popupNeedsRefresh)
				{
					// Layout updates happen just before rendering to the screen, so immediately forcing
					// a refresh before the new layout information updates is safe and better than doing
					// a bunch of events after we detect a DPI change
					AssociatedObject.IsOpen = false;
					// Closing and reopening makes WPF place the popup again, which runs placePopup
					// with the new DPI.
					AssociatedObject.IsOpen = true;
					_popupNeedsRefresh = false;
				}
			}
		}

		// Adjusts the popup to render centered and above the target
		public CustomPopupPlacement[] placePopup(Size popupSize, Size targetSize, Point offset)
		{
			if (PopupInDifferentDpiThanTarget() == true)
			{
				// We defer refresh of the popup to the next layout pass since this callback is happening
				// in the middle of the current layout pass and forcing a refresh while measuring or arranging
				// the popup is going to throw exceptions
				_popupNeedsRefresh = true;
			}
			else
			{
				// The popup's DPI matches the target's unscaled DPI so try to correct the font size using this
				// other means
				// Multiply the popup's scale by the ratio between dpi's and the native/base font size dpi
				double scaleToTargetScale = GetPopupScaleToTargetScaleConversion();
				SetChildScaleTransform(new ScaleTransform(scaleToTargetScale, scaleToTargetScale));
			}

			// E.g. a 100-wide target and a 60x20 popup give (20, -20): horizontally centred, with
			// the popup's bottom edge on the target's top.
			Point relativeLocation = new Point((targetSize.Width - popupSize.Width) / 2, -popupSize.Height);
			return new CustomPopupPlacement[]
				{
					new CustomPopupPlacement(relativeLocation, PopupPrimaryAxis.Horizontal),
				};
		}

		public void SetChildScaleTransform(Transform newTransform)
		{
			// Only the ToolTip's first visual child is scaled. If it is missing or not a
			// FrameworkElement, nothing changes.
			FrameworkElement child = VisualTreeHelper.GetChild(AssociatedObject, 0) as FrameworkElement;
			if (child != null)
			{
				child.LayoutTransform = newTransform;
			}
		}

		// Similar to how ToolTip sets up its popup. Popups automatically get scaled based on their parent's DPI,
		// however ToolTips are parented to the application's main window, which is typically in 96dpi while the
		// application that's being recorded is not, meaning it scales improperly.
		// This function retrieves the ToolTip's target's DPI and sets a scale on it so it sizes the same as it'd
		// appear on the target ToolTip's monitor
		private double GetPopupScaleToTargetScaleConversion()
		{
			FrameworkElement parent = AssociatedObject.PlacementTarget as FrameworkElement;
			Dpi? scaledScreenDpi = MonitorAware.Models.DpiChecker.GetDpiFromElementOnScreen(parent);
			if (scaledScreenDpi.HasValue)
			{
				// Scale the rendering upwards to counter this so it's rendered the same
				double mainWindowScale = PresentationSource.FromVisual(AssociatedObject).CompositionTarget.TransformToDevice.M11;

				// Divide the screen DPI we want to scale to against 96,
				// which is the production (100%) DPI setting - what the UI is normally designed for
				double scale = ((double)scaledScreenDpi.Value.X / 96);
				// E.g. a target at 144 dpi gives 1.5. Divided by a main window M11 of 1.25, that
				// gives 1.2.
				double scaleToTargetScale = scale / mainWindowScale;

				return scaleToTargetScale;
			}

			// Unknown target DPI leaves the popup unscaled.
			return 1.0F;
		}

		// Checks if two dependency objects are in monitors with the same DPI scale
		private bool PopupInDifferentDpiThanTarget()
		{
			FrameworkElement parent = AssociatedObject.PlacementTarget as FrameworkElement;

			Dpi? parentScreenDpi = MonitorAware.Models.DpiChecker.GetDpiFromElementOnScreen(parent);
			Dpi? popupScreenDpi = MonitorAware.Models.DpiChecker.GetDpiFromElementOnScreen(AssociatedObject);

			if(parentScreenDpi.HasValue && popupScreenDpi.HasValue)
			{
				// Only horizontal DPI is compared. When either DPI is unknown, the two are treated
				// as the same.
				return popupScreenDpi.Value.X != parentScreenDpi.Value.X;
			}

			// Default to rendering it properly since more users will be running in the same DPI as the target
			return false;
		}
	}
}
