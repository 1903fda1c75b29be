/*
 * Flags, so Image | Video (3) asks for both.
 */
using System;

namespace Selection.UI
{
    [Flags]
    public enum SelectionWindowMode
    {
        Image = 1,
        Video = 2
    }
}
