namespace BraraTia.ToolDevelopmentKit
{
    public static class IntUtility
    {
        /// <summary>
        /// 符号付整数 <paramref name="number"/> が偶数の場合、 true を返します。
        /// 偶数以外(奇数)の場合、false を返します。
        /// </summary>
        /// <param name="number">符号付整数</param>
        /// <returns>偶数の場合、trueを返します。</returns>
        public static bool IsEven(int number)
        {
            // Negative odd numbers give a remainder of -1, which is still not 0, so they correctly
            // return false.
            return number % 2 == 0;
        }


        /// <summary>
        /// 指定した値を、ある範囲内 にクランプします。
        /// </summary>
        /// <param name="value">クランプする値を指定します。</param>
        /// <param name="min">範囲の最小値を指定します。</param>
        /// <param name="max">範囲の最大値を指定します。</param>
        public static int Clamp(int value, int min, int max)
        {
            // An inverted range throws InvalidOperationException instead of ArgumentException.
            Ensure.Operation.True(min <= max);

            if (value < min)
            {
                return min;
            }
            else if (value > max)
            {
                return max;
            }
            else
            {
                return value;
            }
        }


        /// <summary>
        /// 指定した値が、ある範囲内であるかをチェックします。
        /// </summary>
        /// <param name="value">チェックする値を指定します。</param>
        /// <param name="min">範囲の最小値を指定します。</param>
        /// <param name="max">範囲の最大値を指定します。</param>
        public static bool Contains(this int value, int min, int max)
        {
            // Both bounds are inclusive, so for min 1 and max 3 the values 1 and 3 both return
            // true.
            Ensure.Operation.True(min <= max);

            if (value < min)
            {
                return false;
            }
            else if (value > max)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
