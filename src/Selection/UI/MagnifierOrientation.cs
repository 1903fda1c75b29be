namespace Selection.UI
{
    /// <summary>
    /// Same value as TopDown, so a switch cannot list both.
    /// </summary>
    public enum MagnifierOrientation
    {
        // The magnifier sits above its text underlay
        TopDown,
        Above = TopDown,
        BottomUp
    }
}
