namespace BraraTia.SoundFoundation.Binarization
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using BraraTia.SoundFoundation.Core.Reflection;
    using BraraTia.ToolDevelopmentKit;
    using BraraTia.ToolDevelopmentKit.Reflection;

    /// <summary>
    /// Represent a dom-builder who will convert class instance into dom.
    /// </summary>
    internal class DomBuilder
    {
        /// <summary>
        /// Null when the parameterless constructor was used. Build then creates a default manager
        /// and keeps it for later builds.
        /// </summary>
        private AccessorManager accessorManager;
        /// <summary>
        /// Holds the class instances on the current recursion path. It exists only during Build and
        /// is null otherwise.
        /// </summary>
        private HashSet<object> stackObjects;

        /// <summary>
        /// Initializes a new instance of the <see cref="DomBuilder" /> class.
        /// </summary>
        public DomBuilder()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DomBuilder" /> class.
        /// </summary>
        /// <param name="accessorManager">
        /// The accessor manager to use for reflection lookups.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Occurs when the parameter <paramref name="accessorManager" /> is <c>null</c>.
        /// </exception>
        public DomBuilder(AccessorManager accessorManager)
        {
            Ensure.Argument.NotNull(accessorManager);

            this.accessorManager = accessorManager;
        }

        /// <summary>
        /// Builds a dom from an object
        /// </summary>
        /// <param name="obj">
        /// The source object to extract into a dom.
        /// </param>
        /// <returns>
        /// Returns structure data.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// Occurs when the parameter <paramref name="obj" /> is <c>null</c>.
        /// </exception>
        public DomElement Build(object obj)
        {
            Ensure.Argument.NotNull(obj);

            // The parameterless constructor leaves the manager unset, so a default one is created
            // here on first use.
            if (this.accessorManager == null)
            {
                this.accessorManager = new AccessorManager();
            }

            DomElement result;
            try
            {
                // The filter is attached only for one build, so the manager is not left filtering
                // afterwards. The finally block detaches it even if parsing throws.
                this.accessorManager.TypeFilter += this.accessorManager_TypeFilter;
                // A fresh set for each build. It is cleared to null in finally so it keeps no
                // parsed objects alive.
                this.stackObjects = new HashSet<object>();

                result = this.Parse(obj);
            }
            finally
            {
                this.accessorManager.TypeFilter -= this.accessorManager_TypeFilter;
                this.stackObjects = null;
            }

            return result;
        }

        /// <summary>
        /// Builds one element in this order: base-class members, then own members, then the
        /// accessor's attributes. Returns null for types that are neither class nor struct, and
        /// throws on unsupported types and reference cycles.
        /// </summary>
        private DomElement Parse(object obj)
        {
            var objAccessor = this.accessorManager.CreateMemberObject(obj);
            if (objAccessor == null)
            {
                throw new Exception("unsupported class type.");
            }

            // No element is built here, so ParseElement falls back to storing the raw value.
            if (objAccessor.Accessor.Info.IsClass == false &&
                Core.Reflection.TypeEx.IsStruct(objAccessor.Accessor.Info) == false)
            {
                return null;
            }

            // Only class instances are checked. An instance already on the path means a reference
            // cycle that would otherwise recurse without end. HashSet uses Equals/GetHashCode, so
            // a distinct but equal instance also counts.
            if (objAccessor.Accessor.Info.IsClass && this.stackObjects.Contains(obj))
            {
                throw new Exception("internal error : obj exist in stackObjects.");
            }

            this.stackObjects.Add(obj);

            DomElement root = new DomElement(obj);

            this.ParseBaseElement(root, objAccessor);

            // 参照クラスを解消したら削除
            this.stackObjects.Remove(obj);

            // Runs after the object has left the path, so the attributes are copied even for
            // objects reached again elsewhere in the tree.
            this.ParseAttributes(root, objAccessor);
            return root;
        }

        /// <summary>
        /// Parses the base element of the specified element.
        /// </summary>
        /// <param name="parentElement"> The parent element. </param>
        /// <param name="classObject"> The class object. </param>
        private void ParseBaseElement(DomElement parentElement, ClassObject classObject)
        {
            // The base chain is walked first, so base members come first in Children and get the
            // lower index names. A derived ElementAttribute is assigned later, so its Tags replace
            // the base's.
            if (classObject.Base != null)
            {
                this.ParseBaseElement(parentElement, classObject.Base);
            }

            ElementAttribute elementAttr = classObject.Accessor.GetAttribute<ElementAttribute>();
            if (elementAttr != null)
            {
                parentElement.Tags = elementAttr.Tags;
            }

            this.ParseMemberObjects(parentElement, classObject);
        }

        /// <param name="parentElement">
        /// The parent element.
        /// </param>
        /// <param name="classObject">
        /// The class object.
        /// </param>
        private void ParseMemberObjects(DomElement parentElement, ClassObject classObject)
        {
            // Only properties are emitted. Properties flagged as overrides or marked IgnoreField
            // are skipped.
            foreach (MemberObject member in classObject.MemberObjects)
            {
                PropertyObject property = member as PropertyObject;

                if (property == null)
                {
                    continue;
                }

                if (property.Accessor.IsOverride)
                {
                    continue;
                }

                if (property.Accessor.HasAttribute<IgnoreFieldAttribute>())
                {
                    continue;
                }

                FieldAttribute fieldAttribute = property.Accessor.GetAttribute<FieldAttribute>();
                DomElementField childFields = null;

                // An enumerable property becomes a single field. That field's element holds one
                // child per non-null item.
                if (property.Accessor.IsEnumerable)
                {
                    childFields = this.ParseFieldForArrays(property);
                }
                else
                {
                    childFields = this.ParseField(fieldAttribute, property);
                }

                // Null means an optional property whose value was null, so the property is
                // dropped.
                if (childFields == null)
                {
                    continue;
                }

                // The name is taken before Add, so the index fallback matches this child's
                // position. For example, an unnamed third child becomes "2".
                childFields.Name = this.GetDomFieldName(parentElement, fieldAttribute);
                parentElement.Children.Add(childFields);
            }
        }

        private DomElementField ParseField(
            FieldBaseAttribute attr,
            PropertyObject prop)
        {
            return this.ParseField(attr, prop, this.GetValue(prop));
        }

        private DomElementField ParseField(
            FieldBaseAttribute attr,
            PropertyObject prop,
            object value)
        {
            DomElementField element = this.ParseElement(attr, prop, value);
            if (element == null)
            {
                return null;
            }

            // Copies the property's attributes onto the field. For enumerables this also happens
            // once per item.
            this.ParseAttributes(element, prop);
            return element;
        }

        private DomElementField ParseFieldForArrays(PropertyObject prop)
        {
            // The array field is kept even when every item is skipped, so an empty collection
            // still produces a field.
            var parentElement = new DomElementField(this.ParseElementForArrays(prop));
            this.ParseAttributes(parentElement, prop);
            return parentElement;
        }

        private DomElement ParseElementForArrays(PropertyObject prop)
        {
            EnumeratedFieldAttribute enumeratedFieldAttr = prop.Accessor.GetAttribute<EnumeratedFieldAttribute>();

            // The array element wraps the collection object itself, and ExtractValues supplies its
            // items.
            var arrayElement = new DomElement(this.GetValue(prop));

            foreach (var item in ((ValuedMemberObject)prop).ExtractValues())
            {
                var value = item;
                // Null items are skipped and take no index. The next item's fallback name is the
                // count of children emitted so far.
                if (value == null)
                {
                    continue;
                }

                var childField = this.ParseField(enumeratedFieldAttr, prop, value);
                if (childField == null)
                {
                    continue;
                }

                childField.Name = this.GetDomFieldName(arrayElement, enumeratedFieldAttr, value);
                arrayElement.Children.Add(childField);
            }

            return arrayElement;
        }

        private DomElementField ParseElement(
            FieldBaseAttribute attr,
            PropertyObject prop,
            object value)
        {
            // An ObjectReference property is stored as its raw value, even when null, and is never
            // recursed into. The null check below therefore does not apply to it.
            if (this.IsTerminator(prop))
            {
                return new DomElementField(value);
            }

            if (value == null)
            {
                // Null is an error unless the attribute marks the field optional. An optional null
                // returns null and the field is dropped.
                if (attr == null || attr.IsOptional == false)
                {
                    throw new ArgumentException(string.Format(
                        "{0}.Value must not be null.",
                        prop.Accessor.Name));
                }

                return null;
            }

            // A null from Parse, for a type that is neither class nor struct, falls through to
            // storing the raw value.
            if (this.IsReference(prop, value))
            {
                DomElement parsetedObj = this.Parse(value);
                if (parsetedObj != null)
                {
                    return new DomElementField(parsetedObj);
                }
            }

            return new DomElementField(value);
        }

        /// <summary>
        /// Determines whether the property is reference.
        /// </summary>
        /// <param name="propObj">Object property.</param>
        /// <param name="value">The property value.</param>
        /// <returns>If property is reference, return true.</returns>
        private bool IsReference(PropertyObject propObj, object value)
        {
            // Strings and streams are classes but are kept as leaf values. These two checks use
            // the runtime value; the checks below use the declared element type.
            if (value is string)
            {
                return false;
            }

            if (value is Stream)
            {
                return false;
            }

            if (propObj.Accessor.ElementValueType.IsClass)
            {
                return true;
            }

            if (Core.Reflection.TypeEx.IsStruct(propObj.Accessor.ElementValueType))
            {
                return true;
            }

            return propObj.Accessor.ElementValueType.IsInterface;
        }

        /// <summary>
        /// Copies the member information.
        /// </summary>
        /// <param name="domObject"> The copied element. </param>
        /// <param name="member">The member information. </param>
        private void ParseAttributes(DomObject domObject, MemberObject member)
        {
            // Appends without clearing, so a second call on the same object duplicates the
            // attributes.
            foreach (Attribute attribute in member.Accessor.Attributes)
            {
                domObject.Attributes.Add(attribute);
            }
        }

        /// <summary>Determines whether the property is terminator.</summary>
        /// <param name="propObj">Object property.</param>
        /// <returns>If property is terminator, return true.</returns>
        private bool IsTerminator(PropertyObject propObj)
        {
            // The referenced object is not expanded, so the cycle check in Parse never sees it.
            return propObj.Accessor.HasAttribute<ObjectReferenceAttribute>();
        }

        /// <summary>
        /// Gets the name of the dom field.
        /// </summary>
        /// <param name="attr">The property.</param>
        /// <returns>
        /// This method returns the dom field name.
        /// </returns>
        private string GetDomFieldName(DomElement parent, FieldAttribute attr)
        {
            // The explicit provider name is used when it is non-empty. Otherwise the child index
            // is used: "0", "1", and so on.
            if (attr == null)
            {
                return parent.Children.Count.ToString();
            }

            if (attr.FieldNameProvider.Name.Length == 0)
            {
                return parent.Children.Count.ToString();
            }

            return attr.FieldNameProvider.Name;
        }

        /// <summary>
        /// Gets the name of the dom field.
        /// </summary>
        /// <param name="attr">The property.</param>
        /// <returns>
        /// This method returns the dom field name.
        /// </returns>
        private string GetDomFieldName(DomElement parent, EnumeratedFieldAttribute attr, object value)
        {
            if (attr == null)
            {
                return parent.Children.Count.ToString();
            }

            // A per-item name is taken from the value. An empty name falls back to the child
            // index.
            string name = attr.FieldNameProvider.GetNameFromValue(parent, value);
            if (name.Length == 0)
            {
                return parent.Children.Count.ToString();
            }

            return name;
        }

        /// <summary>
        /// Rethrows the getter's own exception, so callers see that exception type rather than
        /// TargetInvocationException.
        /// </summary>
        private object GetValue(PropertyObject prop)
        {
            try
            {
                return prop.Value;
            }
            catch (TargetInvocationException ex)
            {
                if (ex.InnerException != null)
                {
                    throw ex.InnerException;
                }

                throw ex;
            }
        }

        /// <summary>
        /// Called when the target type of a class object member is filtered.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event parameter.
        /// </param>
        private void accessorManager_TypeFilter(object sender, TypeFilterEventArgs e)
        {
            Ensure.Argument.NotNull(sender);
            Ensure.Argument.NotNull(e);

            // ignore default classes of the .NET Framework.
            if (e.TargetType.FullName.StartsWith("System."))
            {
                // The prefix test excludes every type whose full name starts with "System.", not
                // only core types.
                e.Cancel = true;
            }
        }
    }
}
