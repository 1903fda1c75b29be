using System.Windows;
using Selection.UI;
using Xunit;

namespace Selection.Tests
{
    public class MagnifierPositionerTests
    {
        /// <summary>
        /// An anchor at infinity stands for no region being dragged.
        /// </summary>
        private static readonly Point NoAnchor = new Point(double.PositiveInfinity, double.PositiveInfinity);

        // A 100 x 100 magnifier 10 away from the point, an 80 x 20 help line 10 away, on a 1000 x 800 monitor
        private static void Position(Point point, Point anchor, out MagnifierOrientation orientation, out Rect underlay, out Rect magnifier, out Rect help, out Rect dimensions)
        {
            // The 25 is the strip that the underlay adds past the magnifier, and the dimensions
            // label is centred in it.
            new MagnifierPositioner().GetMagnifierPosition(point, anchor, new Size(100, 100), new Size(10, 10), new Size(80, 20), new Size(10, 10),
                new Size(40, 12), 25, new Rect(0, 0, 1000, 800), out orientation, out underlay, out magnifier, out help, out dimensions);
        }

        [Fact]
        public void GetMagnifierPosition_PlacesTheMagnifierWhereTheMonitorHasRoom()
        {
            // Left of and below the point, help line above the magnifier
            Position(new Point(500, 400), NoAnchor, out MagnifierOrientation orientation, out Rect underlay, out Rect magnifier, out Rect help, out Rect dimensions);
            Assert.Equal(MagnifierOrientation.TopDown, orientation);
            // x = 500 - 10 - 100; y = 400 + 10 + 20 + 10, which leaves room above for the help
            // line and its gap.
            Assert.Equal(new Rect(390, 440, 100, 100), magnifier);
            // The underlay starts at the magnifier's middle (440 + 50) and runs 25 past its
            // bottom: 50 + 25 = 75.
            Assert.Equal(new Rect(390, 490, 100, 75), underlay);
            // The help line's right edge lines up with the magnifier's: 390 + 100 - 80 = 410.
            Assert.Equal(new Point(410, 410), help.Location);
            // Centred in the strip below: x = 390 + (100 - 40) / 2, y = 540 + (25 - 12) / 2.
            Assert.Equal(new Rect(420, 546.5, 40, 12), dimensions);

            // Near the left edge: right of and below the point
            Position(new Point(50, 400), NoAnchor, out orientation, out underlay, out magnifier, out help, out dimensions);
            Assert.Equal(MagnifierOrientation.TopDown, orientation);
            Assert.Equal(new Rect(60, 440, 100, 100), magnifier);
            // On the right, the help line lines up with the magnifier's left edge instead, at 60 =
            // 50 + 10.
            Assert.Equal(new Point(60, 410), help.Location);
            Assert.Equal(new Rect(90, 546.5, 40, 12), dimensions);

            // Near the bottom-left corner: right of and above the point
            Position(new Point(50, 700), NoAnchor, out orientation, out underlay, out magnifier, out help, out dimensions);
            Assert.Equal(MagnifierOrientation.BottomUp, orientation);
            // Above: 700 - 10 - 20 - 10 - 100 = 560, with the help line between the magnifier and
            // the point at 670.
            Assert.Equal(new Rect(60, 560, 100, 100), magnifier);
            // Bottom-up, the underlay runs from 25 above the magnifier (535) down to its middle
            // (610).
            Assert.Equal(new Rect(60, 535, 100, 75), underlay);
            Assert.Equal(new Point(60, 670), help.Location);
            // y = 535 + (25 - 12) / 2, in the strip above the magnifier.
            Assert.Equal(new Rect(90, 541.5, 40, 12), dimensions);

            // Near the bottom-right corner, where nothing else fits: left of and above the point
            Position(new Point(990, 790), NoAnchor, out orientation, out underlay, out magnifier, out help, out dimensions);
            Assert.Equal(MagnifierOrientation.BottomUp, orientation);
            Assert.Equal(new Rect(880, 650, 100, 100), magnifier);
            Assert.Equal(new Point(900, 760), help.Location);
            Assert.Equal(new Rect(910, 631.5, 40, 12), dimensions);
        }

        [Fact]
        public void GetMagnifierPosition_KeepsTheMagnifierOffTheRegionBeingDragged()
        {
            // Dragged up and to the right of the anchor, the region lies left of and below the point: the magnifier goes right
            Position(new Point(500, 400), new Point(400, 500), out MagnifierOrientation orientation, out Rect underlay, out Rect magnifier, out Rect help, out Rect dimensions);
            Assert.Equal(MagnifierOrientation.TopDown, orientation);
            // 510 = 500 + 10, right of the point and so clear of the region that stretches left to
            // 400.
            Assert.Equal(new Rect(510, 440, 100, 100), magnifier);
        }
    }
}
