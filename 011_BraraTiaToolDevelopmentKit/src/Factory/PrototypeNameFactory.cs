/*
 * Hands out copies of named prototypes: a subclass fills the dictionary once through
 * BuildDictionary, and Create returns a Clone of the entry stored under a name, so the stored
 * instance stays untouched.
 */
using System;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Factory
{

public abstract class PrototypeNameFactory<TPrototype> : IPrototypeNameFactory<TPrototype> where TPrototype : ICloneable
{
    private readonly IDictionary<string, TPrototype> dictionary = new Dictionary<string, TPrototype>();

    public PrototypeNameFactory()
    {
        // This runs before the subclass constructor body, so BuildDictionary cannot rely on fields
        // that body sets.
        BuildDictionary(dictionary);
    }
    protected abstract void BuildDictionary(IDictionary<string, TPrototype> dictionary);

    public TPrototype Create(string name)
    {
        TPrototype prototype;
        Ensure.Argument.True(this.dictionary.TryGetValue(name, out prototype));
        return (TPrototype)prototype.Clone();
    }
    object INameFactory.Create(string name)
    {
        return Create(name);
    }
    
    /// <summary>
    /// Yields the stored prototypes themselves rather than clones, so changing one changes every
    /// later clone made from it.
    /// </summary>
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
