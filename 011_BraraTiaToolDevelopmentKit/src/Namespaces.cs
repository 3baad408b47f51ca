// Namespaces other parts import from this library but take no type from; one internal type
// each keeps the namespace present in the assembly.
namespace BraraTia.ToolDevelopmentKit.Core.ComponentModel
{
    internal static class NamespaceDoc { }
}

namespace BraraTia.ToolDevelopmentKit.Concurrency
{
    internal static class NamespaceDoc { }
}
