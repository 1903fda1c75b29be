/*
 * Places a magnifier, its dimensions label and a help text block around the crosshairs so they
 * stay on the monitor and, where it can, off the area being selected. GetMagnifierPosition first
 * finds which side of the crosshairs the anchor point is on. It then sums the stacked sizes into
 * one bounding box and tests four candidate layouts against the monitor bounds. A fixed order of
 * preference, adjusted by the anchor side, picks one layout, and that branch fills all five out
 * values. The last branch is taken whenever no earlier one is chosen, even if it does not fit.
 */
using System;
using System.Linq;
using System.Windows;

namespace Selection.UI
{
    /// <summary>
    /// Holds no state, so one instance can serve every call.
    /// </summary>
    public class MagnifierPositioner
    {
        /// <summary>
        /// Every rectangle comes from the crosshairs point and the passed sizes alone, and each of
        /// the four branches assigns all five out parameters.
        /// </summary>
        public void GetMagnifierPosition(
            Point crosshairsPoint,
            Point crosshairsAnchorPoint,
            Size magnifierSize,
            Size magnifierPadding,
            Size helpTextSize,
            Size helpPadding,
            Size magnifierTextSize,
            double magnifierTextContainerHeight,
            Rect monitorBoundsRect,
            out MagnifierOrientation outOrientation,
            out Rect outMagnifierUnderlayRect,
            out Rect outMagnifierRect,
            out Rect outHelpTextRect,
            out Rect outDimensionsTextRect)
        {
            // Whether the crosshairs anchor point is in the top-left, bottom-left, top-right, bottom-right or no quadrant at all (all Infinites)
            PositioningQuadrant startingQuadrant = PositioningQuadrant.NoQuadrant;
            // A positive-infinity X or Y means there is no anchor and leaves NoQuadrant. None of
            // the preference checks below skips a layout for that value.
            if (!double.IsPositiveInfinity(crosshairsAnchorPoint.X) && !double.IsPositiveInfinity(crosshairsAnchorPoint.Y))
            {
                // The stored value names the corner where the anchor sits relative to the
                // crosshairs: crosshairs right of and below the anchor leave the anchor at their
                // top left. A zero difference counts as right or below.
                if (crosshairsPoint.X - crosshairsAnchorPoint.X >= 0) // Point is to the right of the anchor point
                {
                    if (crosshairsPoint.Y - crosshairsAnchorPoint.Y >= 0) // Point is to the bottom of the anchor point
                    {
                        startingQuadrant = PositioningQuadrant.TopLeft; // Bottom-right quadrant
                    }
                    else // Point is to the top of the anchor point
                    {
                        startingQuadrant = PositioningQuadrant.BottomLeft; // Top-right quadrant
                    }
                }
                else // Point is to the left of the anchor point
                {
                    if (crosshairsPoint.Y - crosshairsAnchorPoint.Y >= 0) // Point is to the bottom of the anchor point
                    {
                        startingQuadrant = PositioningQuadrant.TopRight; // Bottom-left quadrant
                    }
                    else // Point is to the top of the anchor point
                    {
                        startingQuadrant = PositioningQuadrant.BottomRight; // Top-left quadrant
                    }
                }
            }

            // Width is the wider of magnifier plus padding and help text plus its padding, since
            // they share one column; height stacks all five parts. Example: magnifier 100x100,
            // padding 10x10, help 150x20, help padding 5x5 and container 20 give max(110, 155) =
            // 155 wide and 100+10+20+20+5 = 155 high.
            Size totalMagnifierSize = magnifierSize;
            totalMagnifierSize.Width = totalMagnifierSize.Width + magnifierPadding.Width;
            totalMagnifierSize.Width = Math.Max(helpTextSize.Width + helpPadding.Width, totalMagnifierSize.Width);
            totalMagnifierSize.Height = totalMagnifierSize.Height + magnifierPadding.Height;
            totalMagnifierSize.Height = totalMagnifierSize.Height + magnifierTextContainerHeight;

            // Add the help text size
            totalMagnifierSize.Height = totalMagnifierSize.Height + helpTextSize.Height + helpPadding.Height;

            // Each flag records whether the whole box fits on one horizontal and one vertical side
            // of the crosshairs, matching where the branches below place it: TopLeft is left and
            // below, TopRight is right and below, BottomRight is right and above, BottomLeft is
            // left and above.
            Boolean shouldPositionOnTopLeft = false;
            Boolean shouldPositionOnTopRight = false;
            Boolean shouldPositionOnBottomLeft = false;
            Boolean shouldPositionOnBottomRight = false;

            // Check to see which layouts will fit
            if (monitorBoundsRect.Left + totalMagnifierSize.Width <= crosshairsPoint.X &&
                monitorBoundsRect.Bottom - totalMagnifierSize.Height >= crosshairsPoint.Y)
            {
                // With the example box on a 1920x1080 monitor at the origin and crosshairs at
                // (100, 500), the left test fails (0 + 155 > 100). This flag and BottomLeft stay
                // false, while TopRight and BottomRight are set.
                shouldPositionOnTopLeft = true;
            }
            if (monitorBoundsRect.Right - totalMagnifierSize.Width >= crosshairsPoint.X &&
                monitorBoundsRect.Top + totalMagnifierSize.Height <= crosshairsPoint.Y)
            {
                shouldPositionOnBottomRight = true;
            }
            if (monitorBoundsRect.Left + totalMagnifierSize.Width <= crosshairsPoint.X &&
                monitorBoundsRect.Top + totalMagnifierSize.Height <= crosshairsPoint.Y)
            {
                shouldPositionOnBottomLeft = true;
            }
            if (monitorBoundsRect.Right - totalMagnifierSize.Width >= crosshairsPoint.X &&
                monitorBoundsRect.Bottom - totalMagnifierSize.Height >= crosshairsPoint.Y)
            {
                shouldPositionOnTopRight = true;
            }

            ///// Positions below the crosshairs point (help text on top)
            ///// The cursor is in the right side of the monitor and far enough from the bottom,
            ///// and the anchor point is not on the bottom left
            if (shouldPositionOnTopLeft && (startingQuadrant != PositioningQuadrant.BottomLeft ||
                !(shouldPositionOnBottomRight || shouldPositionOnBottomLeft || shouldPositionOnTopRight)))
            {
                // Taken when left-and-below fits, unless the anchor is below-left of the
                // crosshairs (where the selection lies) and some other layout also fits. The
                // magnifier sits under the help text, its right edge magnifierPadding.Width left
                // of the crosshairs.
                outMagnifierRect = new Rect(
                    crosshairsPoint.X - magnifierPadding.Width - magnifierSize.Width,
                    crosshairsPoint.Y + helpTextSize.Height + helpPadding.Height + magnifierPadding.Height,
                    magnifierSize.Width,
                    magnifierSize.Height);
                // The underlay starts at the magnifier's vertical middle and runs half its height
                // plus the container, backing the lower half and the label strip under it.
                outMagnifierUnderlayRect = new Rect(
                    crosshairsPoint.X - magnifierPadding.Width - magnifierSize.Width,
                    crosshairsPoint.Y + helpTextSize.Height + helpPadding.Height + magnifierPadding.Height + magnifierSize.Height / 2,
                    magnifierSize.Width,
                    magnifierSize.Height / 2 + magnifierTextContainerHeight);
                // The label is centred across the magnifier width and within the strip below it.
                // With the example sizes and a 60x16 label, the offsets are (100 - 60) / 2 = 20
                // and (20 - 16) / 2 = 2.
                outDimensionsTextRect = new Rect(
                    crosshairsPoint.X - magnifierPadding.Width - magnifierSize.Width + (magnifierSize.Width - magnifierTextSize.Width) / 2,
                    crosshairsPoint.Y + helpTextSize.Height + helpPadding.Height + magnifierPadding.Height + magnifierSize.Height + (magnifierTextContainerHeight - magnifierTextSize.Height) / 2,
                    magnifierTextSize.Width,
                    magnifierTextSize.Height);
                outOrientation = MagnifierOrientation.TopDown;

                // The help text sits just below the crosshairs, between them and the magnifier.
                outHelpTextRect = new Rect(
                    crosshairsPoint.X - helpTextSize.Width - helpPadding.Width,
                    crosshairsPoint.Y + helpPadding.Height,
                    helpTextSize.Width,
                    helpTextSize.Height);
            }
            ///// Positions below the crosshairs point (help text on top)
            ///// The cursor is in the left side of the monitor and far enough from the right edge,
            ///// and the anchor point is not on the bottom right
            else if (shouldPositionOnTopRight && (startingQuadrant != PositioningQuadrant.BottomRight ||
                    !(shouldPositionOnBottomLeft || shouldPositionOnBottomRight)))
            {
                // Mirror of the first layout on the right side. It is skipped when the anchor is
                // below-right and either layout above also fits. In the (100, 500) example with no
                // anchor, this branch wins.
                outMagnifierRect = new Rect(
                    crosshairsPoint.X + magnifierPadding.Width,
                    crosshairsPoint.Y + helpTextSize.Height + helpPadding.Height + magnifierPadding.Height,
                    magnifierSize.Width,
                    magnifierSize.Height);
                outMagnifierUnderlayRect = new Rect(
                    crosshairsPoint.X + magnifierPadding.Width,
                    crosshairsPoint.Y + helpTextSize.Height + helpPadding.Height + magnifierPadding.Height + magnifierSize.Height / 2,
                    magnifierSize.Width,
                    magnifierSize.Height / 2 + magnifierTextContainerHeight);
                outDimensionsTextRect = new Rect(
                    crosshairsPoint.X + magnifierPadding.Width + (magnifierSize.Width - magnifierTextSize.Width) / 2,
                    crosshairsPoint.Y + helpTextSize.Height + helpPadding.Height + magnifierPadding.Height + magnifierSize.Height + (magnifierTextContainerHeight - magnifierTextSize.Height) / 2,
                    magnifierTextSize.Width,
                    magnifierTextSize.Height);
                outOrientation = MagnifierOrientation.TopDown;

                outHelpTextRect = new Rect(
                    crosshairsPoint.X + helpPadding.Width,
                    crosshairsPoint.Y + helpPadding.Height,
                    helpTextSize.Width + helpPadding.Width,
                    helpTextSize.Height);
            }
            ///// Positions over the crosshairs point (help text below)
            ///// The cursor is in the right side of the monitor and far enough from the top,
            ///// and the anchor point is not on the top left
            else if (shouldPositionOnBottomRight &&
                !(startingQuadrant == PositioningQuadrant.TopRight && shouldPositionOnBottomLeft))
            {
                // Right of and above the crosshairs, stacked bottom-up: help text just above the
                // crosshairs, then padding, then the magnifier. It gives way to the fallback only
                // when the anchor is above-right and the above-left layout fits.
                outMagnifierRect = new Rect(
                    crosshairsPoint.X + magnifierPadding.Width,
                    crosshairsPoint.Y - helpTextSize.Height - helpPadding.Height - magnifierPadding.Height - magnifierSize.Height,
                    magnifierSize.Width,
                    magnifierSize.Height);
                // Here the label strip is above the magnifier. The underlay begins
                // magnifierTextContainerHeight above the magnifier's top and covers the strip plus
                // the magnifier's upper half.
                outMagnifierUnderlayRect = new Rect(
                    crosshairsPoint.X + magnifierPadding.Width,
                    crosshairsPoint.Y - helpTextSize.Height - helpPadding.Height - magnifierPadding.Height - magnifierSize.Height - magnifierTextContainerHeight,
                    magnifierSize.Width,
                    magnifierSize.Height / 2 + magnifierTextContainerHeight);
                outDimensionsTextRect = new Rect(
                    crosshairsPoint.X + magnifierPadding.Width + (magnifierSize.Width - magnifierTextSize.Width) / 2,
                    crosshairsPoint.Y - helpTextSize.Height - helpPadding.Height - magnifierPadding.Height - magnifierSize.Height - magnifierTextContainerHeight + (magnifierTextContainerHeight - magnifierTextSize.Height) / 2,
                    magnifierTextSize.Width,
                    magnifierTextSize.Height);
                outOrientation = MagnifierOrientation.BottomUp;

                outHelpTextRect = new Rect(
                    crosshairsPoint.X + helpPadding.Width,
                    crosshairsPoint.Y - helpTextSize.Height - helpPadding.Height,
                    helpTextSize.Width,
                    helpTextSize.Height);
            }
            ///// Positions over the crosshairs point (help text below)
            ///// No more space, so default to top-left
            else
            {
                // Left of and above the crosshairs. This branch is used both when it fits and when
                // no layout fits, so its rectangles can extend past the monitor bounds.
                outMagnifierRect = new Rect(
                    crosshairsPoint.X - magnifierPadding.Width - magnifierSize.Width,
                    crosshairsPoint.Y - helpTextSize.Height - helpPadding.Height - magnifierPadding.Height - magnifierSize.Height,
                    magnifierSize.Width,
                    magnifierSize.Height);
                outMagnifierUnderlayRect = new Rect(
                    crosshairsPoint.X - magnifierPadding.Width - magnifierSize.Width,
                    crosshairsPoint.Y - helpTextSize.Height - helpPadding.Height - magnifierPadding.Height - magnifierSize.Height - magnifierTextContainerHeight,
                    magnifierSize.Width,
                    magnifierSize.Height / 2 + magnifierTextContainerHeight);
                outDimensionsTextRect = new Rect(
                    crosshairsPoint.X - magnifierPadding.Width - magnifierSize.Width + (magnifierSize.Width - magnifierTextSize.Width) / 2,
                    crosshairsPoint.Y - helpTextSize.Height - helpPadding.Height - magnifierPadding.Height - magnifierSize.Height - magnifierTextContainerHeight + (magnifierTextContainerHeight - magnifierTextSize.Height) / 2,
                    magnifierTextSize.Width,
                    magnifierTextSize.Height);
                outOrientation = MagnifierOrientation.BottomUp;

                outHelpTextRect = new Rect(
                    crosshairsPoint.X - helpTextSize.Width - helpPadding.Width,
                    crosshairsPoint.Y - helpTextSize.Height - helpPadding.Height,
                    helpTextSize.Width,
                    helpTextSize.Height);
            }
        }
    }
}
