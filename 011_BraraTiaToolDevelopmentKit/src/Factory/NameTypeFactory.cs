/*
 * Base for factories that make TObject instances from either a string name or a Type. A derived
 * class fills both lookup tables once in BuildDictionary, which this constructor calls, usually
 * through Register so that one creation delegate serves both keys. Create then looks up the
 * delegate and invokes it on each call.
 */
using System;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Factory
{
    public abstract class NameTypeFactory<TObject> : INameTypeFactory<TObject>
    {
        protected delegate TObject CreateMethod();

        protected abstract void BuildDictionary(
            IDictionary<string, CreateMethod> nameDictionary,
            IDictionary<Type, CreateMethod> typeDictionary);

        private readonly IDictionary<string, CreateMethod> nameDictionary = new Dictionary<string, CreateMethod>();
        private readonly IDictionary<Type, CreateMethod> typeDictionary = new Dictionary<Type, CreateMethod>();

        public NameTypeFactory()
        {
            // This virtual call runs before any derived constructor body, so an override must not
            // rely on state that body would set.
            BuildDictionary(nameDictionary, typeDictionary);
        }

        public TObject Create(string name)
        {
            // An unknown name fails the argument check instead of returning a default; a null name
            // makes TryGetValue throw.
            Ensure.Argument.True(nameDictionary.TryGetValue(name, out CreateMethod createMethod));
            return createMethod();
        }

        object INameFactory.Create(string name)
        {
            return Create(name);
        }

        public TObject Create(Type type)
        {
            Ensure.Argument.True(typeDictionary.TryGetValue(type, out CreateMethod createMethod));
            return createMethod();
        }

        object ITypeFactory.Create(Type type)
        {
            return Create(type);
        }

        protected virtual void Register(
            IDictionary<string, CreateMethod> nameDictionary, IDictionary<Type, CreateMethod> typeDictionary,
            string name, Type type, CreateMethod createMethod)
        {
            // Both Add calls throw on an existing key; if the name is new but the type is not, the
            // name entry stays added when the type Add throws.
            nameDictionary.Add(name, createMethod);
            typeDictionary.Add(type, createMethod);
        }
    }
}
