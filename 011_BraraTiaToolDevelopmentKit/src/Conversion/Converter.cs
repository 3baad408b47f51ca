/*
 * Converts objects into objects of another type by looking up a handler registered for a (source
 * type, result type) pair, or else by falling back to default handlers for primitives, lists and
 * classes. Convert chooses the handler, records the source's reflected named properties in a
 * shared list, and invokes the handler with this converter so the handler can recurse. It then
 * links source and result through ICoupledInstanceType and, if enabled, caches the result by
 * reference identity. CreateInstance also registers the named properties of each object it builds,
 * so handlers can reach those values by name.
 */
using BraraTia.ToolDevelopmentKit.Collections;
using BraraTia.ToolDevelopmentKit.Logs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BraraTia.ToolDevelopmentKit.Conversion
{
    /// <summary>
    /// Binds a name to property metadata and to the most recently scanned object that carries it;
    /// TargetObject is replaced whenever another object exposing the same name is scanned.
    /// </summary>
    public class NamedProperty
    {
        private readonly string mName;

        private object mTargetObject;
        private PropertyInfo mPropertyInfo;
        private object mExtraData;

        public NamedProperty(string name, PropertyInfo propertyInfo)
        {
            mName = name;
            mPropertyInfo = propertyInfo;
        }

        public string Name
        {
            get { return mName; }
        }

        public object TargetObject
        {
            get { return mTargetObject; }
            set { mTargetObject = value; }
        }

        public PropertyInfo PropertyInfo
        {
            get { return mPropertyInfo; }
            set { mPropertyInfo = value; }
        }

        /// <summary>
        /// Read live through reflection, so the value reflects TargetObject at the moment of
        /// reading, not at registration; Ensure fails if either PropertyInfo or TargetObject is
        /// unset.
        /// </summary>
        public object PropertyValue
        {
            get 
            {
                Ensure.Operation.ObjectNotNull(PropertyInfo);
                Ensure.Operation.ObjectNotNull(TargetObject);

                return PropertyInfo.GetValue(TargetObject, null);
            }
        }

        public object ExtraData
        {
            get { return mExtraData; }
            set { mExtraData = value; }
        }
    }

    public sealed class Converter
    {
        private IList<NamedProperty> mNamedProperties;
        private IDictionary<TypeCouple, ConvertHandler> mTypeConverters;
        private IDictionary<object, object> mConvertedCache;
        private bool mUseConvertedCache;
        private ILogger mLogger;

        public Converter()
        {
            NamedProperties = new List<NamedProperty>();
            TypeConverters = new Dictionary<TypeCouple, ConvertHandler>(
                new TypeCouple.TypeCoupleComparer());

            // Keyed by reference identity, so two equal but distinct sources are converted
            // separately, while one shared source maps to a single result.
            mConvertedCache = new Dictionary<object, object>(
                new ReferenceEqualityComparer<object>());
            mUseConvertedCache = false;

            Logger = new NullLogger();
        }

        public IDictionary<TypeCouple, ConvertHandler> TypeConverters
        {
            get { return mTypeConverters; }
            set 
            {
                Ensure.Argument.NotNull(value);
                mTypeConverters = value; 
            }
        }

        public IList<NamedProperty> NamedProperties
        {
            get { return mNamedProperties; }
            set 
            {
                Ensure.Argument.NotNull(value);
                mNamedProperties = value;
            }
        }

        public IDictionary<object, object> ConvertedCache
        {
            get { return mConvertedCache; }
            set
            {
                Ensure.Argument.NotNull(value);
                mConvertedCache = value;
            }
        }

        public bool UseConvertedCache
        {
            get { return mUseConvertedCache; }
            set { mUseConvertedCache = value; }
        }

        public ILogger Logger
        {
            get { return mLogger; }
            set { mLogger = value; }
        }

        /// <summary>
        /// Adds only when caching is on, both objects are non-null and src is not yet present, so
        /// the first result recorded for a source is kept and later ones are ignored.
        /// </summary>
        public void TouchToConvertedCache(object src, object result)
        {
            if (src != null
                && result != null
                && UseConvertedCache
                && !ConvertedCache.ContainsKey(src))
            {
                ConvertedCache.Add(src, result);
            }
        }

        public object Convert(object src, Type dstType)
        {
            if (UseConvertedCache && ConvertedCache.ContainsKey(src))
            {
                return ConvertedCache[src];
            }

            // A source already linked to a counterpart, for example by an earlier conversion,
            // returns that counterpart without consulting dstType or any handler.
            var asCoupled = src as ICoupledInstanceType;
            if (asCoupled != null && asCoupled.CoupledInstance != null)
            {
                return asCoupled.CoupledInstance;
            }

            var t = src.GetType();
            ConvertHandler converter = null;
            Type resultType = null;
            var resultTypes = FindConvertionResultTypes(t);

            if (dstType != null)
            {
                // Picks the first registered result type assignable to dstType, in key enumeration
                // order; with pairs (A→B) and (A→C) where both derive from D, asking for D yields
                // whichever pair the dictionary enumerates first.
                Predicate<Type> pred = (type) => dstType.IsAssignableFrom(type);

                resultType = System.Array.Find(resultTypes, pred);

                if (resultType != null)
                {
                    TypeConverters.TryGetValue(new TypeCouple(t, resultType), out converter);
                }
                else
                {
                    // No registered pair fits, so dstType itself becomes the result type and a
                    // default handler is used.
                    resultType = dstType;
                    converter = FindDefaultTypeConverter(src.GetType(), dstType);
                }
            }
            else if (resultTypes.Length > 0)
            {
                // Without a requested type, the first registered result type for this exact source
                // type is used.
                resultType = resultTypes[0];

                TypeConverters.TryGetValue(new TypeCouple(t, resultType), out converter);
            }

            // Reached only when dstType is null and no pair is registered for the source type.
            if (converter == null)
            {
                return null;
            }

            // Find named properties via reflection.
            this.FindNamedPropertiesInObject(src);

            // Call converter.
            var dstResult = converter.Invoke(src, resultType, this);

            // The result receives a back-reference if it supports one; otherwise the source
            // receives a forward reference, which makes a later Convert of the same source return
            // this result early.
            if (dstResult is ICoupledInstanceType)
            {
                (dstResult as ICoupledInstanceType).CoupledInstance = src;
            }
            else if (src is ICoupledInstanceType)
            {
                (src as ICoupledInstanceType).CoupledInstance = dstResult;
            }

            TouchToConvertedCache(src, dstResult);
            return dstResult;
        }

        /// <summary>
        /// Needs a public parameterless constructor; any failure is rethrown as
        /// InvalidOperationException naming the type. The new instance's named properties are
        /// registered so later handlers can find them.
        /// </summary>
        public object CreateInstance(Type type)
        {
            try
            {
                var instance = Activator.CreateInstance(type);

                this.FindNamedPropertiesInObject(instance);

                return instance;
            }
            catch (Exception err)
            {
                string message = string.Format("Converter : Can't constract a instance of [{0}].", type.Name);

                var exceptionToThrow = new InvalidOperationException(message, err);

                throw exceptionToThrow;
            }
        }

        public TInstanceType CreateInstance<TInstanceType>() where TInstanceType : class
        {
            return this.CreateInstance(typeof(TInstanceType)) as TInstanceType;
        }

        /// <summary>
        /// Looks only at registered pairs, so this returns false even when Convert with an explicit
        /// dstType could succeed through a default handler.
        /// </summary>
        public bool HasConverterFor(Type srcType)
        {
            var resultType = FindConvertionResultTypes(srcType);

            return resultType.Length > 0;
        }

        /// <summary>
        /// Order matters: the primitive handler applies only when both types are equal, lists are
        /// checked before the class fallback, and ConvertClass is the catch-all, so the result is
        /// never null.
        /// </summary>
        public ConvertHandler FindDefaultTypeConverter(Type srcType, Type dstType)
        {
            Ensure.Argument.NotNull(srcType);
            Ensure.Argument.NotNull(dstType);

            if (ConverterUtil.IsPrimitiveType(srcType) && dstType == srcType)
            {
                return DefaultConverters.ConvertPrimitive;
            }
            
            if (ConverterUtil.CheckTypeImplementsList(srcType))
            {
                return DefaultConverters.ConvertList;
            }

            return DefaultConverters.ConvertClass;
        }

        /// <summary>
        /// Matches the source type exactly; pairs registered for a base class or interface are not
        /// returned.
        /// </summary>
        public Type[] FindConvertionResultTypes(Type srcType)
        {
            List<Type> resultTypes = new List<Type>();

            foreach (var couple in this.TypeConverters.Keys)
            {
                if (couple.SrcType == srcType)
                {
                    resultTypes.Add(couple.DstType);
                }
            }

            return resultTypes.ToArray();
        }

        /// <summary>
        /// Linear search returning the first entry with that name.
        /// </summary>
        public NamedProperty FindNamedPropaerty(string name)
        {
            if (name == null)
            {
                return null;
            }

            return ListUtility.Find(this.NamedProperties, prop => prop.Name == name);
        }

        private void FindNamedPropertiesInObject(object obj)
        {
            Ensure.Argument.NotNull(obj);

            foreach (var prop in ConverterUtil.EnumerateProperties(obj))
            {
                this.TouchNamedPropaerty(prop, obj);
            }
        }

        /// <summary>
        /// Properties without a named-property name are skipped. An existing entry keeps its
        /// original PropertyInfo but is redirected to the latest object, so the most recently
        /// scanned object wins.
        /// </summary>
        private void TouchNamedPropaerty(PropertyInfo info, object obj)
        {
            string propertyName = ConverterUtil.GetNamedPropaertyName(info);

            if (propertyName == null)
            {
                return;
            }

            var prop = FindNamedPropaerty(propertyName);

            if (prop == null)
            {
                prop = new NamedProperty(propertyName, info);

                prop.TargetObject = obj;

                this.NamedProperties.Add(prop);
            }
            else
            {
                prop.TargetObject = obj;
            }
        }
    }
}
