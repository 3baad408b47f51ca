/*
 * Maps each Type to a parameterless CreateMethod delegate that a subclass registers in
 * BuildDictionary. Create invokes the delegate for the given Type, so whether each result is new
 * or shared depends entirely on that delegate.
 */
using System;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Factory
{

public abstract class TypeFactory<TObject> : ITypeFactory<TObject>
{
    protected delegate TObject CreateMethod();

    private readonly IDictionary<Type, CreateMethod> dictionary = new Dictionary<Type, CreateMethod>();

    public TypeFactory()
    {
        BuildDictionary(dictionary);
    }
    protected abstract void BuildDictionary(IDictionary<Type, CreateMethod> dictionary);

    public TObject Create(Type type)
    {
        CreateMethod method;
        Ensure.Argument.True(this.dictionary.TryGetValue(type, out method));
        return method();
    }
    object ITypeFactory.Create(Type type)
    {
        return Create(type);
    }
}

}
