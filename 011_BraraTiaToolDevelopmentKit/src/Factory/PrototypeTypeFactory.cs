/*
 * Hands out copies of prototypes keyed by Type: a subclass registers them in BuildDictionary
 * during construction, and Create clones the prototype stored under exactly the given Type.
 * Enumeration returns the stored prototypes, not clones.
 */
using System;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Factory
{

public abstract class PrototypeTypeFactory<TPrototype> : IPrototypeTypeFactory<TPrototype> where TPrototype : ICloneable
{
    private readonly IDictionary<Type, TPrototype> dictionary = new Dictionary<Type, TPrototype>();

    public PrototypeTypeFactory()
    {
        // This runs before the subclass constructor body, so BuildDictionary cannot rely on fields
        // that body sets.
        BuildDictionary(dictionary);
    }
    protected abstract void BuildDictionary(IDictionary<Type, TPrototype> dictionary);

    public TPrototype Create(Type type)
    {
        TPrototype prototype;
        // Lookup is by exact Type, so a derived type misses unless it was registered itself.
        Ensure.Argument.True(this.dictionary.TryGetValue(type, out prototype));
        return (TPrototype)prototype.Clone();
    }
    object ITypeFactory.Create(Type type)
    {
        return Create(type);
    }
    
    public IEnumerator<TPrototype> GetEnumerator()
    {
        foreach (var kv in dictionary)
        {
            yield return kv.Value;
        }
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}

}
