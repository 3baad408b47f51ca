using System;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    /// Primitiveな型をStuctとして扱う場合に指定する属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct,
        Inherited = true)]
    public class BinaryAsStructAttribute : Attribute
    {
    }
}
