// Stand-in for the maker's ObsaDex.Win32 library: P/Invoke declarations of gdi32.dll.
using System;
using System.Runtime.InteropServices;

namespace ObsaDex.Win32
{
    public static class GDI32
    {
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);

        [DllImport("gdi32.dll")]
        public static extern int OffsetRgn(IntPtr hrgn, int nXOffset, int nYOffset);

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool PtInRegion(IntPtr hrgn, int X, int Y);

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DeleteObject(IntPtr hObject);
    }
}
