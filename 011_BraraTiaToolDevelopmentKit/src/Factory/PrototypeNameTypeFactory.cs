/*
 * Keeps each prototype under both a name and a Type, in two dictionaries that a subclass fills
 * through BuildDictionary during construction. Each Create overload looks up its own key and
 * returns a Clone of the match. Enumeration walks only the name dictionary.
 */
using System;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Factory
{

public abstract class PrototypeNameTypeFactory<TPrototype> : IPrototypeNameTypeFactory<TPrototype> where TPrototype : ICloneable
{
    private readonly IDictionary<string, TPrototype> nameDictionary = new Dictionary<string, TPrototype>();
    private readonly IDictionary<Type, TPrototype> typeDictionary = new Dictionary<Type, TPrototype>();
    
    public PrototypeNameTypeFactory()
    {
        // This runs before the subclass constructor body, so BuildDictionary cannot rely on fields
        // that body sets.
        BuildDictionary(nameDictionary, typeDictionary);
    }
    protected abstract void BuildDictionary(IDictionary<string, TPrototype> nameDictionary, IDictionary<Type, TPrototype> typeDictionary);
    
    public TPrototype Create(string name)
    {
        TPrototype value;
        Ensure.Argument.True(this.nameDictionary.TryGetValue(name, out value));
        return (TPrototype)value.Clone();
    }
    object INameFactory.Create(string name)
    {
        return Create(name);
    }

    public TPrototype Create(Type type)
    {
        TPrototype value;
        // The Type key must match exactly, so a derived type finds nothing unless it was
        // registered itself.
        Ensure.Argument.True(this.typeDictionary.TryGetValue(type, out value));
        return (TPrototype)value.Clone();
    }
    object ITypeFactory.Create(Type type)
    {
        return Create(type);
    }
    
    public IEnumerator<TPrototype> GetEnumerator()
    {
        foreach (var kv in nameDictionary)
        {
            yield return kv.Value;
        }
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
    /// <summary>
    /// Adds the same instance under both keys, name first. Dictionary.Add throws on a duplicate
    /// name or a duplicate type.
    /// </summary>
    protected virtual void Register(IDictionary<string, TPrototype> nameDictionary, IDictionary<Type, TPrototype> typeDictionary, string name, Type type, TPrototype item)
    {
        nameDictionary.Add(name, item);
        typeDictionary.Add(type, item);
    }
}

}
