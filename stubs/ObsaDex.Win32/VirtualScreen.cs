// Stand-in for the maker's ObsaDex.Win32 library: the size of the virtual screen (all monitors) in points.
using System.Windows.Forms;

namespace ObsaDex.Win32
{
    public static class VirtualScreen
    {
        public static double Width => ScaleUI.ConvertPixelToPointX(SystemInformation.VirtualScreen.Width);

        public static double Height => ScaleUI.ConvertPixelToPointY(SystemInformation.VirtualScreen.Height);
    }
}
