/*
 * Lists the ratios a region can be locked to and, for each one, gives its width term, its height
 * term, a "w:h" label and the width-to-height ratio. AspectRatioNone, None and AspectRatioFreeform
 * are all the value 0, and every helper returns zero for that value.
 */
namespace Selection.UI
{
    public enum AspectRatio
    {
        AspectRatioNone = 0,
        None = AspectRatioNone,
        AspectRatioFreeform = AspectRatioNone,
        AspectRatio1x1 = 1,
        AspectRatio4x3 = 2,
        AspectRatio16x9 = 3
    }

    public static class AspectRatioExtensions
    {        
        public static int X(this AspectRatio enumValue)
        {
            switch (enumValue)
            {
                case AspectRatio.AspectRatio1x1:
                    return 1;
                case AspectRatio.AspectRatio4x3:
                    return 4;
                case AspectRatio.AspectRatio16x9:
                    return 16;
                default:
                    // The default branch covers 0 and any value cast in from outside the named
                    // members.
                    return 0;
            }
        }


        public static int Y(this AspectRatio enumValue)
        {
            switch (enumValue)
            {
                case AspectRatio.AspectRatio1x1:
                    return 1;
                case AspectRatio.AspectRatio4x3:
                    return 3;
                case AspectRatio.AspectRatio16x9:
                    return 9;
                default:
                    return 0;
            }
        }

        public static string GetString(this AspectRatio enumValue)
        {
            var x = X(enumValue);
            var y = Y(enumValue);
            // Example: AspectRatio4x3 gives "4:3", and freeform gives "0:0".
            return string.Format("{0}:{1}", x, y);            
        }

        public static double Ratio(this AspectRatio enumValue)
        {
            switch (enumValue)
            {
                case AspectRatio.AspectRatio1x1:
                case AspectRatio.AspectRatio4x3:
                case AspectRatio.AspectRatio16x9:
                    // The cast to double comes before the division, so 16x9 gives about 1.778
                    // instead of the integer result 1.
                    return ((double)X(enumValue) / Y(enumValue));
                default:
                    // A zero ratio would break any division, so callers check for freeform before
                    // using it.
                    return 0.0;
            }
        }
    }
}
