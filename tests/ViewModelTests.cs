/*
 * Checks that ScrollingViewModel and GuidelinesViewModel keep their derived properties in step
 * with the value set, and that PropertyChanged is raised for the set property and then for each
 * derived one in a fixed order. Each test records the raised names in a list and compares them
 * with the expected sequence, clearing the list between steps.
 */
using System.Collections.Generic;
using Selection.UI;
using Xunit;

namespace Selection.Tests
{
    public class ViewModelTests
    {
        [Fact]
        public void ScrollingViewModel_BestAvailableScrollDirectionPrefersBothThenVertical()
        {
            ScrollingViewModel scrolling = new ScrollingViewModel();
            // A new ScrollingViewModel is not scrollable in any direction, so the best direction
            // is None.
            Assert.Equal(ScrollDirections.None, scrolling.BestAvailableScrollDirection);

            scrolling.Scrollable = ScrollDirections.Horizontal;
            Assert.Equal(ScrollDirections.Horizontal, scrolling.BestAvailableScrollDirection);

            scrolling.Scrollable = ScrollDirections.Vertical;
            Assert.Equal(ScrollDirections.Vertical, scrolling.BestAvailableScrollDirection);

            // With both directions scrollable, Both wins over either single direction.
            scrolling.Scrollable = ScrollDirections.Both;
            Assert.Equal(ScrollDirections.Both, scrolling.BestAvailableScrollDirection);
        }

        [Fact]
        public void ScrollingViewModel_NotifiesTheDerivedPropertiesOnlyOnAChange()
        {
            ScrollingViewModel scrolling = new ScrollingViewModel();
            List<string> changed = new List<string>();
            // The handler records names in the order they are raised, so the assertions below
            // check order as well as membership.
            scrolling.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            scrolling.Scrollable = ScrollDirections.Vertical;
            // Setting Scrollable raises its own name first, then each of the four derived flags in
            // this order.
            Assert.Equal(new[] { "Scrollable", "IsVerticalScrollable", "IsBothScrollable", "IsHorizontalScrollable", "IsScrollable" }, changed);
            Assert.True(scrolling.IsScrollable);

            changed.Clear();
            scrolling.Scrollable = ScrollDirections.Vertical;
            // Assigning the value Scrollable already holds raises nothing.
            Assert.Empty(changed);

            scrolling.HighlightingScrollDirections = ScrollDirections.Horizontal;
            // HighlightingScrollDirections follows the same pattern with its own three derived
            // flags; Horizontal leaves IsNotHighlightingScrollDirection false.
            Assert.Equal(new[] { "HighlightingScrollDirections", "IsHighlightingVerticalScrollDirection", "IsHighlightingHorizontalScrollDirection", "IsNotHighlightingScrollDirection" }, changed);
            Assert.True(scrolling.IsHighlightingHorizontalScrollDirection);
            Assert.False(scrolling.IsNotHighlightingScrollDirection);
        }

        [Fact]
        public void GuidelinesViewModel_IsLockedOnlyWhileAResolutionIsShown()
        {
            GuidelinesViewModel guidelines = new GuidelinesViewModel();
            List<string> changed = new List<string>();
            guidelines.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            guidelines.IsLocked = true;
            // Locking has no visible effect while ClosestResolution is null.
            Assert.False(guidelines.IsLocked);

            guidelines.ClosestResolution = new GuidelineResolution(1280, 720, AspectRatio.AspectRatio16x9);
            Assert.True(guidelines.IsVisible);
            // Once a resolution is set, IsLocked reads true without being set again.
            Assert.True(guidelines.IsLocked);

            changed.Clear();
            guidelines.ClosestResolution = null;
            Assert.False(guidelines.IsLocked);
            // Clearing the resolution hides and unlocks the guidelines, raising the three names in
            // this order.
            Assert.Equal(new[] { "ClosestResolution", "IsVisible", "IsLocked" }, changed);
        }
    }
}
