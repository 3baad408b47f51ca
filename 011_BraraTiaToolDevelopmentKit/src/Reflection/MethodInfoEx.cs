/*
 * Extension method that reports a method as an override when its base definition is declared by a
 * type other than its own.
 */
using System.Reflection;

namespace BraraTia.ToolDevelopmentKit.Reflection
{
    internal static class MethodInfoEx
    {
        public static bool IsOverride(this MethodInfo methodInfo)
        {
            Ensure.Argument.NotNull(methodInfo);
            return methodInfo.GetBaseDefinition().DeclaringType != methodInfo.DeclaringType;
        }
    }
}
