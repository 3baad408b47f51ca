/*
 * Builds and caches one class accessor per Type, using a factory it was given or a default one.
 * Before any lookup, the TypeFilter event can veto a type; a vetoed type makes GetAccessor and
 * CreateMemberObject return null. The cache is filled lazily on first request and never emptied.
 */
using System;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Reflection
{
    public class AccessorManager : ITypeAccessorManager
    {
        // Constructors ///////////////////////////////////////////////

        public AccessorManager() : this((ITypeAccessorFactory)null)
        {
        }

        public AccessorManager(System.Reflection.BindingFlags bindingFlags)
            : this(new TypeAccessorFactory() { BindingFlags = bindingFlags })
        {
        }

        /// <summary>
        /// A null factory falls back to a default TypeAccessorFactory, so m_AccessorFactory is
        /// never null afterwards.
        /// </summary>
        public AccessorManager(ITypeAccessorFactory accessorFactory)
        {
            m_AccessorFactory = accessorFactory;
            if (m_AccessorFactory == null)
            {
                m_AccessorFactory = new TypeAccessorFactory();
            }
        }

        // Fields /////////////////////////////////////////////////////

        private ITypeAccessorFactory m_AccessorFactory;
        private event EventHandler<TypeFilterEventArgs> m_TypeFilter;
        private Dictionary<Type, IClassAccessor> m_Accessors = new Dictionary<Type, IClassAccessor>();

        // Events /////////////////////////////////////////////////////

        public event EventHandler<TypeFilterEventArgs> TypeFilter
        {
            add { m_TypeFilter += value; }
            remove { m_TypeFilter -= value; }
        }

        // Methods ////////////////////////////////////////////////////

        public IClassAccessor GetAccessor(Type type)
        {
            Ensure.Argument.NotNull(type);

            // The filter runs on every call, before the cache is checked, so a type that is
            // already cached can still be rejected later.
            if (filterType(type) == false)
            {
                return null;
            }

            if (m_Accessors.ContainsKey(type) == true)
            {
                return m_Accessors[type];
            }

            return createAccessor(type);
        }

        public ClassObject CreateMemberObject(object obj)
        {
            Ensure.Argument.NotNull(obj);

            // Uses the object's runtime type, so a derived instance gets the derived type's
            // accessor, not the declared type's.
            return CreateMemberObject(obj, obj.GetType());
        }

        public ClassObject CreateMemberObject(object obj, Type type)
        {
            Ensure.Argument.NotNull(obj);
            Ensure.Argument.NotNull(type);

            IClassAccessor accessor;
            if (filterType(type) == false)
            {
                return null;
            }
            else
            {
                if (m_Accessors.ContainsKey(type) == true)
                {
                    accessor = m_Accessors[type];
                }
                else
                {
                    accessor = createAccessor(type);
                }
            }

            // The object and the accessor are paired without checking that obj is an instance of
            // type.
            return new ClassObject(obj, accessor);
        }

        protected virtual void OnTypeFilter(TypeFilterEventArgs e)
        {
            Ensure.Argument.NotNull(e);

            if (m_TypeFilter != null)
            {
                m_TypeFilter(this, e);
            }
        }

        private bool filterType(Type type)
        {
            var e = new TypeFilterEventArgs(type);
            // Handlers reject a type by setting Cancel; with no handlers attached, every type
            // passes.
            this.OnTypeFilter(e);

            return !e.Cancel;
        }

        private IClassAccessor createAccessor(Type type)
        {
            // Both callers check the cache before calling here, so this throws only if
            // createAccessor is called on a type that is already cached.
            if (m_Accessors.ContainsKey(type) == true)
            {
                throw new ArgumentException(string.Format("Type \"{0}\" already exists.", type.Name));
            }

            IClassAccessor accessor = m_AccessorFactory.CreateAccessor(this, type) as IClassAccessor;
            m_Accessors[type] = accessor;
            return accessor;
        }
    }
}
