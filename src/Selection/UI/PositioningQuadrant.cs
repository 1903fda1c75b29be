/*
 * Four corners, plus NoQuadrant when no corner applies.
 */
namespace Selection.UI
{
    public enum PositioningQuadrant
    {
        NoQuadrant,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
