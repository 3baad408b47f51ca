/*
 * An attribute holding an inclusive minimum and maximum, boxed as either int or float depending on
 * the constructor used. Both constructors reject a minimum above the maximum.
 */
using System;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Core.Parameters
{
    public class ValueRangeAttribute : Attribute
    {
        #region field

        private object _min;
        private object _max;

        #endregion

        public ValueRangeAttribute(int min, int max)
        {
            // Equal values pass this check; for example, (3, 3) is accepted.
            Ensure.Argument.True(min <= max);

            _min = min;
            _max = max;
        }

        public ValueRangeAttribute(float min, float max)
        {
            Ensure.Argument.True(min <= max);

            _min = min;
            _max = max;
        }

        /// <summary>
        /// 最小値。
        /// </summary>
        public object Mininum
        {
            get { return _min; }
        }

        /// <summary>
        /// 最大値。
        /// </summary>
        public object Maximum
        {
            get { return _max; }
        }
    }

}
