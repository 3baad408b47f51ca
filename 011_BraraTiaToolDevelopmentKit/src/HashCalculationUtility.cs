namespace BraraTia.ToolDevelopmentKit
{
    public static class HashCalculationUtility
    {
        /// <summary>
        /// A null object hashes to 0.
        /// </summary>
        public static int TryGetHashCode(this object value)
        {
            return value == null ? 0 : value.GetHashCode();
        }
    }
}
