/*
 * Declares the DWM calls the library uses and wraps them in a check for cloaked windows.
 */
using System;
using System.Runtime.InteropServices;
using ObsaDex.Win32;

namespace Selection
{
	internal static class NativeMethods
	{
		private const uint DWMWA_CLOAKED = 14;

		[DllImport("dwmapi.dll")]
		internal static extern int DwmIsCompositionEnabled([MarshalAs(UnmanagedType.Bool)] out bool pfEnabled);

		[DllImport("dwmapi.dll")]
		internal static extern IntPtr DwmGetWindowAttribute(IntPtr hwnd, uint dwAttribute, out RECT pvAttribute, uint cbAttribute);

		[DllImport("dwmapi.dll")]
		private static extern int DwmGetWindowAttribute(IntPtr hwnd, uint dwAttribute, out int pvAttribute, uint cbAttribute);

		// Whether the window is hidden by DWM, such as the windows of another virtual desktop
		internal static bool IsWindowCloaked(IntPtr hWnd)
		{
			// DWM returns 0 on success, so a failing call counts as not cloaked instead of
			// trusting the out value.
			return DwmGetWindowAttribute(hWnd, DWMWA_CLOAKED, out int cloaked, sizeof(int)) == 0 && cloaked != 0;
		}
	}
}
