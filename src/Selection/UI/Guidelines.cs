using System;
using System.Windows;
using System.Collections.Generic;

namespace Selection.UI
{
	/// <summary>
	/// Known capture resolutions. Both lookups return the first match in list order, so entries
	/// within each aspect ratio must stay sorted from smallest to largest.
	/// </summary>
	public class Guidelines
	{
		private List<GuidelineResolution> _resolutions = new List<GuidelineResolution>();

		public Guidelines()
		{
			_resolutions.Add(new GuidelineResolution(320, 240, AspectRatio.AspectRatio4x3));
			_resolutions.Add(new GuidelineResolution(640, 480, AspectRatio.AspectRatio4x3));

			_resolutions.Add(new GuidelineResolution(1280, 720, AspectRatio.AspectRatio16x9));
			_resolutions.Add(new GuidelineResolution(1920, 1080, AspectRatio.AspectRatio16x9));
			_resolutions.Add(new GuidelineResolution(3840, 2160, AspectRatio.AspectRatio16x9));
		}

		// Selects the closest resolution that fits within percentage of guideline resolution. Used when not locking
		// to a resolution.
		// E.g. selection within 8% of guideline resolution will get locked, 8% is distancePercent
		public GuidelineResolution FindClosestResolutionByDistance(Size selectionSize, double distancePercent)
		{
			foreach (GuidelineResolution resolution in _resolutions)
			{
				// calculate distance between selection and known resolution
				double widthDistance = Math.Abs(resolution.Size.Width - selectionSize.Width);
				double heightDistance = Math.Abs(resolution.Size.Height - selectionSize.Height);

				// calculate percentage distance of distance
				double percentW = widthDistance / resolution.Size.Width;
				double percentH = heightDistance / resolution.Size.Height;

				// distancePercent is a fraction, not 0–100. E.g. a 1300x730 selection against
				// 1280x720 gives 20/1280 ≈ 0.016 and 10/720 ≈ 0.014, so it locks when
				// distancePercent is 0.08.
				if (percentW <= distancePercent && percentH <= distancePercent)
					return resolution;
			}

			return null;
		}

		/// <summary>
		/// Returns the smallest resolution of the given ratio that is strictly larger than the
		/// selection minus lockPadding on both axes. Returns null if the ratio has no entries or
		/// the selection exceeds them all.
		/// </summary>
		public GuidelineResolution FindClosestResolutionForLockedAspectRatio(Size selectionSize, AspectRatio ratio, int lockPadding)
		{
			foreach (GuidelineResolution resolution in _resolutions)
			{
				if (resolution.AspectRatio == ratio)
				{
					// E.g. a 1290x730 selection with padding 20 compares as 1270x710, so 1280x720
					// is chosen.
					if (resolution.Size.Width > (selectionSize.Width - lockPadding)
						&& resolution.Size.Height > (selectionSize.Height - lockPadding))
					{
						return resolution;
					}
				}
			}

			return null;
		}
	}
}
