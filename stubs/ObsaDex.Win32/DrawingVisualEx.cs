// Stand-in for the maker's ObsaDex.Win32 library: a DrawingVisual whose render options can be set from outside.
using System.Windows.Media;

namespace ObsaDex.Win32
{
    public class DrawingVisualEx : DrawingVisual
    {
        public EdgeMode EdgeMode
        {
            get { return VisualEdgeMode; }
            set { VisualEdgeMode = value; }
        }

        public BitmapScalingMode BitmapScalingMode
        {
            get { return VisualBitmapScalingMode; }
            set { VisualBitmapScalingMode = value; }
        }

        public TextRenderingMode TextRenderingMode
        {
            get { return VisualTextRenderingMode; }
            set { VisualTextRenderingMode = value; }
        }

        // Removes everything drawn into the visual
        public void Clear()
        {
            RenderOpen().Close();
        }
    }
}
