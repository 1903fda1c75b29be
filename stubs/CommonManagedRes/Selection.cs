// Stand-in for the maker's CommonManagedRes resources: the selection window's strings.
namespace CommonManagedRes
{
    public static class Selection
    {
        public static string MagnifierHelpText => "M: hide magnifier   H: help";
    }
}
