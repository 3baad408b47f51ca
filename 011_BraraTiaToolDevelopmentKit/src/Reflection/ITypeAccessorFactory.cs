/*
 * Declares a factory that turns reflected member info into a member accessor, using binding flags
 * that callers can set.
 */
using System.Reflection;

namespace BraraTia.ToolDevelopmentKit.Reflection
{
    public interface ITypeAccessorFactory
    {
        BindingFlags BindingFlags { get; set; }

        IMemberAccessor CreateAccessor(
            ITypeAccessorManager accessorManager ,
            MemberInfo info
        );
    }
}
