/*
 * Bit flags, so Both equals Horizontal combined with Vertical.
 */
using System;

namespace Selection.UI
{
    [Flags]
    public enum ScrollDirections
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2,
        Both = Horizontal | Vertical
    }
}
