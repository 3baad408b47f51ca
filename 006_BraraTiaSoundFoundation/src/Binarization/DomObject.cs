using System;
using System.Collections.Generic;
using System.Linq;
using BraraTia.SoundFoundation.Core;

namespace BraraTia.SoundFoundation.Binarization
{
    /// <summary>
    /// A node of the dom that DomBuilder makes from a class instance: the value, its name and the
    /// attributes copied from its class or property. Nodes form a named tree (element, field,
    /// element ...), so OriginPath can be traced with TreeTracer.
    /// </summary>
    public abstract class DomObject : INamedTreeObject
    {
        private readonly List<Attribute> attributes = new List<Attribute>();

        protected DomObject(object value)
        {
            this.Value = value;
            this.Name = string.Empty;
        }

        public string Name { get; set; }

        public object Value { get; set; }

        public IList<Attribute> Attributes
        {
            get { return this.attributes; }
        }

        /// <summary>
        /// True for a field that holds an element of its own.
        /// </summary>
        public virtual bool IsDepended
        {
            get { return false; }
        }

        public ITreeObject Parent { get; set; }

        ITreeObjectCollection ITreeObject.Children
        {
            get { return this.TreeChildren; }
        }

        protected abstract ITreeObjectCollection TreeChildren { get; }

        public IEnumerable<TAttribute> GetAttributes<TAttribute>()
            where TAttribute : Attribute
        {
            return this.attributes.OfType<TAttribute>();
        }
    }

    /// <summary>
    /// A class or struct instance, or a collection; its children are its fields in write order.
    /// </summary>
    public class DomElement : DomObject
    {
        private readonly DomElementFieldCollection children;

        public DomElement(object value)
            : base(value)
        {
            this.children = new DomElementFieldCollection(this);
            this.Tags = new string[0];
        }

        public DomElementFieldCollection Children
        {
            get { return this.children; }
        }

        /// <summary>
        /// Tags of the class's ElementAttribute; ObjectReference OriginTag looks them up.
        /// </summary>
        public string[] Tags { get; set; }

        protected override ITreeObjectCollection TreeChildren
        {
            get { return this.children; }
        }
    }

    /// <summary>
    /// One property (or one item of a collection property). It holds either a leaf value or, when
    /// IsDepended, an element; then Value is the element's value.
    /// </summary>
    public class DomElementField : DomObject
    {
        private static readonly DomElementFieldCollection emptyChildren = new DomElementFieldCollection(null);

        public DomElementField(object value)
            : base(value)
        {
        }

        public DomElementField(DomElement element)
            : base(element == null ? null : element.Value)
        {
            this.DependedObject = element;
        }

        public DomElement DependedObject { get; private set; }

        public override bool IsDepended
        {
            get { return this.DependedObject != null; }
        }

        /// <summary>
        /// A path goes from a field straight on to the fields of its element, and ".." from an
        /// element to the element that holds it.
        /// </summary>
        protected override ITreeObjectCollection TreeChildren
        {
            get { return this.IsDepended ? this.DependedObject.Children : emptyChildren; }
        }
    }

    public class DomElementFieldCollection : TreeObjectCollectionBase<DomElementField>
    {
        private readonly List<DomElementField> items = new List<DomElementField>();

        public DomElementFieldCollection(DomElement owner)
            : base(null)
        {
            this.Element = owner;
        }

        public DomElement Element { get; private set; }

        protected override IList<DomElementField> InnerCollection
        {
            get { return this.items; }
        }

        /// <summary>
        /// Sets the parents: the field's is this element, its element's is this element too.
        /// </summary>
        public new void Add(DomElementField field)
        {
            field.Parent = this.Element;
            if (field.IsDepended)
            {
                field.DependedObject.Parent = this.Element;
            }

            base.Add(field);
        }
    }
}
