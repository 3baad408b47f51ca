/*
 * Declares a member accessor for a method, which exposes its reflection info and its abstract,
 * virtual and override flags.
 */
using System.Reflection;

namespace BraraTia.ToolDevelopmentKit.Reflection
{
    public interface IMethodAccessor : IMemberAccessor
    {
        MethodInfo Info { get; }

        bool IsAbstract { get; }
        bool IsVirtual { get; }
        bool IsOverride { get; }
    }
}
