namespace BraraTia.ToolDevelopmentKit.Animation.Member
{
    /// <summary>
    /// The base class for the enum filter.
    /// </summary>
    public abstract class EnumFilter<TEnum> : ValueFilter<TEnum>
        where TEnum : struct
    {
        /// <summary>
        /// The static constructor is empty and has no effect.
        /// </summary>
        static EnumFilter()
        {
        }
    }
}
