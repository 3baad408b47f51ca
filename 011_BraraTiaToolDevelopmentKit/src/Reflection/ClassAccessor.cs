using System;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Reflection
{
    /// <summary>
    /// Represents a collection of member accessors for a type.
    /// </summary>
    /// <remarks>
    /// This class encapsulates the structure of a type.
    /// </remarks>
    /// <see cref="IClassAccessor"/>
    public class ClassAccessor : MemberAccessor, IClassAccessor
    {
        // Constructors ///////////////////////////////////////////////////////

        /// <summary>
        /// Creates an instance of the <see cref="ClassAccessor"/> class with the type and member accessors.
        /// </summary>
        public ClassAccessor(Type type, IMemberAccessorList members) : base(type)
        {
            // The list is required and kept by reference, so later changes to it show up in every
            // member sequence below.
            Ensure.Argument.NotNull(members);

            m_Members = members;
        }

        // Fields /////////////////////////////////////////////////////////////

        private readonly IMemberAccessorList m_Members;

        // Properties /////////////////////////////////////////////////////////

        /// <summary>
        /// Gets or sets the accessor manager.
        /// </summary>
        public ITypeAccessorManager AccessorManager { get; set; }

        /// <summary>
        /// Gets the type.
        /// </summary>
        public new Type Info
        {
            // This yields null if the base member's Info is not a Type.
            get { return base.Info as Type; }
        }

        /// <summary>
        /// Gets the base-class accessor.
        /// </summary>
        /// <exception cref="System.Exception">AccessorManager is not set.</exception>
        public IClassAccessor Base
        {
            get
            {
                // Object and interfaces have no base type, so this returns null without needing a
                // manager.
                if (this.Info.BaseType == null)
                {
                    return null;
                }

                // The manager is only used when a base type exists, so an unset manager fails here
                // only for types that have a base.
                if (this.AccessorManager == null)
                {
                    throw new Exception("AccessorManager is not set.");
                }

                // With AccessorManager, this is null when a TypeFilter handler cancels the base
                // type.
                return this.AccessorManager.GetAccessor(this.Info.BaseType);
            }
        }

        /// <summary>
        /// Gets the members.
        /// </summary>
        public IEnumerable<IMemberAccessor> Members
        {
            get { return m_Members; }
        }

        /// <summary>
        /// Gets the members that are valued.
        /// </summary>
        public IEnumerable<IValuedMemberAccessor> ValuedMembers
        {
            // This runs lazily and rescans the list on each enumeration, keeping the list's order.
            get
            {
                foreach (var member in m_Members)
                {
                    // A member that implements several accessor interfaces appears in each
                    // matching sequence.
                    if (member is IValuedMemberAccessor)
                    {
                        yield return member as IValuedMemberAccessor;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the fields.
        /// </summary>
        public IEnumerable<IFieldAccessor> Fields
        {
            get
            {
                foreach (var member in m_Members)
                {
                    if (member is IFieldAccessor)
                    {
                        yield return member as IFieldAccessor;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        public IEnumerable<IPropertyAccessor> Properties
        {
            get
            {
                foreach (var member in m_Members)
                {
                    if (member is IPropertyAccessor)
                    {
                        yield return member as IPropertyAccessor;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the methods.
        /// </summary>
        public IEnumerable<IMethodAccessor> Methods
        {
            get
            {
                foreach (var member in m_Members)
                {
                    if (member is IMethodAccessor)
                    {
                        yield return member as IMethodAccessor;
                    }
                }
            }
        }

        // Methods ////////////////////////////////////////////////////////////

        /// <param name="index">The index to get.</param>
        /// <returns>The member accessor that specified with an index.</returns>
        public IMemberAccessor GetMember(int index)
        {
            // The list decides what happens for an out-of-range index.
            return m_Members[index];
        }

        /// <param name="name">The name to search.</param>
        /// <returns>The member accessors whose name is specified.</returns>
        public HashSet<IMemberAccessor> GetMembers(string name)
        {
            // One name can map to several accessors, such as overloaded methods, so a set is
            // returned.
            return m_Members.GetValues(name);
        }
    }
}
