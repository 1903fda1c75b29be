// Stand-in for the maker's WPFCommonControls library: a rectangle that views bind to.
using System.Windows;

namespace WPFCommonControls.ViewModels
{
    public class RectangleViewModel
    {
        public RectangleViewModel(Rect rect)
        {
            Rect = rect;
        }

        public RectangleViewModel(double x, double y, double width, double height)
            : this(new Rect(x, y, width, height))
        {
        }

        public Rect Rect { get; }
    }
}
