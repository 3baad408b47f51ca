/*
 * Combines the name and type factory contracts into one interface, and adds prototype variants
 * that can also be enumerated as TPrototype items.
 */
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Factory
{
    public interface INameTypeFactory<TObject> : INameFactory<TObject>, ITypeFactory<TObject> { }

    public interface IPrototypeNameFactory<TPrototype> : INameFactory<TPrototype>, IEnumerable<TPrototype> { }

    public interface IPrototypeTypeFactory<TPrototype> : ITypeFactory<TPrototype>, IEnumerable<TPrototype> { }

    public interface IPrototypeNameTypeFactory<TPrototype> : INameTypeFactory<TPrototype>, IEnumerable<TPrototype> { }
}
