/*
 * Names clamp filters fixed to float and int values, adding no members.
 */
namespace BraraTia.ToolDevelopmentKit.Animation.Member
{
    public interface IClampFloatFilter : IClampValueFilter<float>
    {
    }

    public interface IClampIntFilter : IClampValueFilter<int>
    {
    }
}
