/*
 * Clamps a uint into [min, max]: Clamp(12, 0, 10) gives 10.
 */
namespace BraraTia.ToolDevelopmentKit
{
    public static class UIntUtility
    {
        public static uint Clamp(uint value, uint min, uint max)
        {
            Ensure.Operation.True(min <= max);
            return value < min ? min : (value > max ? max : value);
        }
    }
}
