// Stand-in for the maker's MonitorAware library: how much larger a monitor draws than the system DPI.
namespace MonitorAware.MonitorAware.Models
{
    public class Scale
    {
        public Scale()
            : this(1.0, 1.0)
        {
        }

        public Scale(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }

        public static bool operator ==(Scale left, Scale right)
        {
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
            {
                return ReferenceEquals(left, right);
            }

            return left.X == right.X && left.Y == right.Y;
        }

        public static bool operator !=(Scale left, Scale right)
        {
            return !(left == right);
        }
    }
}
