/*
 * Picks a grid spacing that shrinks as the scale grows: the scale is split into a power of ten and
 * a mantissa in [1, 10), and the mantissa chooses 50, 20 or 10.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    internal class GraphGridMath
    {
        public static int Log10AsInt(Double value)
        {
            var log = Math.Log10(value);
            var rem = Math.Floor(log);
            return (int)rem;
        }

        public static Double NormalizeValueInRange1To10(Double value)
        {
            var rem = Log10AsInt(value);
            var ret = value * Math.Pow(10, -rem);
            return Math.Round(ret, 8);
        }

        /// <summary>
        /// Example: scale 350 gives mantissa 3.5 and exponent 2, so the result is 20 × 10^-2 = 0.2;
        /// scale 0.03 gives mantissa 3 and exponent -2, so the result is 2000.
        /// </summary>
        public static Single GetGridWidth1DInWorld(Single scale)
        {
            var valueInRange1To10 = (Single)NormalizeValueInRange1To10(scale);
            var valueLog10Int = Log10AsInt(scale);

            Single ret;
            if (valueInRange1To10 <= 2.5f)
            {
                ret = 50;
            }
            else if (valueInRange1To10 <= 5)
            {
                ret = 20;
            }
            else
            {
                ret = 10;
            }

            return (Single)(ret * Math.Pow(10, -valueLog10Int));
        }
    }
}
