// Stand-in for the maker's MonitorAware library: the DPI of a monitor.
namespace MonitorAware.Models
{
    public struct Dpi
    {
        public Dpi(uint x, uint y)
        {
            X = x;
            Y = y;
        }

        public uint X { get; }

        public uint Y { get; }
    }
}
