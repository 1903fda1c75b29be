// Stand-in for the maker's ObsaDex.Win32 library: the Win32 structures and constants that its callers use.
using System.Runtime.InteropServices;

namespace ObsaDex.Win32
{
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }

    public enum SystemMetric
    {
        SM_CYCAPTION = 4
    }

    public enum RegionType
    {
        ERROR = 0,
        NULLREGION = 1
    }

    public enum WindowLongIndex
    {
        Style = -16
    }

    public enum WindowStyle
    {
        SystemMenu = 0x00080000
    }

    public enum WindowMessage
    {
        DESTROY = 0x0002
    }
}
