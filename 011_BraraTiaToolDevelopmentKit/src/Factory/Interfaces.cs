/*
 * Factory contracts that create objects from a name or a Type; each generic form hides the
 * object-returning Create with a typed one.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.Factory
{
    public interface INameFactory
    {
        object Create(string name);
    }

    public interface INameFactory<TObject> : INameFactory
    {
        new TObject Create(string name);
    }

    public interface ITypeFactory
    {
        object Create(Type type);
    }

    public interface ITypeFactory<TObject> : ITypeFactory
    {
        new TObject Create(Type type);
    }
}
