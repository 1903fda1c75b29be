/*
 * Flags the caller passes to RegionSelectionProvider; every one is true unless set false.
 */
namespace Selection
{
	public class SelectionWindowSettings
	{
		public bool IsFullscreenAllowed { get; set; } = true;

		public bool IsRegionSelectionAllowed { get; set; } = true;

		public bool IsScrollingSelectionAllowed { get; set; } = true;

		public bool IsGuidelinesAllowed { get; set; } = true;
	}
}
