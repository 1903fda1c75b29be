/*
 * Checks how Guidelines matches a selection size to a listed screen resolution, either the nearest
 * one close enough in both width and height or the first one of a locked aspect ratio that is
 * large enough. It also checks what GuidelineResolution and the AspectRatio extensions report.
 * Each test passes fixed sizes and compares the returned Size, or expects null when nothing
 * qualifies.
 */
using System.Windows;
using Selection.UI;
using Xunit;

namespace Selection.Tests
{
    public class GuidelinesTests
    {
        /// <summary>
        /// xUnit makes a new object of the test class for every test, so each test gets its own
        /// Guidelines.
        /// </summary>
        private readonly Guidelines _guidelines = new Guidelines();

        [Fact]
        public void FindClosestResolutionByDistance_PicksAResolutionWithinThePercentageInBothWidthAndHeight()
        {
            // 1800x1000 falls 120 short of 1920 and 80 short of 1080, both within 8%, so 1920x1080
            // is found.
            Assert.Equal(new Size(1920, 1080), _guidelines.FindClosestResolutionByDistance(new Size(1800, 1000), 0.08).Size);

            // Within the percentage in width only, or in height only
            Assert.Null(_guidelines.FindClosestResolutionByDistance(new Size(1920, 900), 0.08));
            // 1700 misses 1920 by 220, over 11%, so an exact match in height does not help.
            Assert.Null(_guidelines.FindClosestResolutionByDistance(new Size(1700, 1080), 0.08));
            // Even a 20% allowance finds no resolution that fits both sides of 1000x600.
            Assert.Null(_guidelines.FindClosestResolutionByDistance(new Size(1000, 600), 0.2));
        }

        [Fact]
        public void FindClosestResolutionForLockedAspectRatio_PicksTheFirstLargerResolutionOfTheRatio()
        {
            // 1000x500 fits inside 1280x720, which the test expects as the first 16:9 resolution
            // that qualifies with no padding.
            Assert.Equal(new Size(1280, 720), _guidelines.FindClosestResolutionForLockedAspectRatio(new Size(1000, 500), AspectRatio.AspectRatio16x9, 0).Size);

            // Once locked, the padding keeps a selection a little larger than the resolution on it
            Assert.Equal(new Size(1920, 1080), _guidelines.FindClosestResolutionForLockedAspectRatio(new Size(1290, 730), AspectRatio.AspectRatio16x9, 0).Size);
            // The 1290x730 selection is 10 larger than 1280x720 each way; a padding of 20 lets
            // that resolution still be chosen, while a padding of 0 moves on to 1920x1080.
            Assert.Equal(new Size(1280, 720), _guidelines.FindClosestResolutionForLockedAspectRatio(new Size(1290, 730), AspectRatio.AspectRatio16x9, 20).Size);

            // With no padding no 16:9 resolution qualifies for 3840x2160, and the result is null.
            Assert.Null(_guidelines.FindClosestResolutionForLockedAspectRatio(new Size(3840, 2160), AspectRatio.AspectRatio16x9, 0));
        }

        [Fact]
        public void GuidelineResolution_GivesTheSnapDistanceAndTheLabel()
        {
            GuidelineResolution resolution = new GuidelineResolution(1920, 1080, AspectRatio.AspectRatio16x9);

            // The distance is the sum of the differences on each side: |1920 - 1900| + |1080 -
            // 1090| = 20 + 10 = 30.
            Assert.Equal(30.0, resolution.DistanceFrom(new Size(1900, 1090)));
            // ToString gives the width and height joined by an x.
            Assert.Equal("1920x1080", resolution.ToString());
        }

        [Fact]
        public void AspectRatioExtensions_GiveTheRatioAndItsName()
        {
            // Ratio is width over height, and 0 for AspectRatioNone.
            Assert.Equal(16.0 / 9.0, AspectRatio.AspectRatio16x9.Ratio());
            Assert.Equal(0.0, AspectRatio.AspectRatioNone.Ratio());

            // GetString writes the ratio as width:height, with 0:0 for AspectRatioNone.
            Assert.Equal("16:9", AspectRatio.AspectRatio16x9.GetString());
            Assert.Equal("4:3", AspectRatio.AspectRatio4x3.GetString());
            Assert.Equal("1:1", AspectRatio.AspectRatio1x1.GetString());
            Assert.Equal("0:0", AspectRatio.AspectRatioNone.GetString());
        }
    }
}
