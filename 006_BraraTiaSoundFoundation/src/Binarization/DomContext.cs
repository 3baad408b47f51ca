using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Binarization
{
    /// <summary>
    /// Where DomProcessor is in the dom while it walks.
    /// </summary>
    public interface IDomContext
    {
        /// <summary>The first element pushed; it stays after the walk.</summary>
        DomElement RootElement { get; }

        /// <summary>The innermost element on the path, or null.</summary>
        DomElement CurrentElement { get; }

        /// <summary>The innermost object (element or field) on the path, or null.</summary>
        DomObject CurrentObject { get; }
    }

    /// <summary>
    /// Runs on one DomObject. DomProcessor calls the default processor for leaf fields, custom
    /// processors (attributes) in its place, and pre-/post-processors around fields and elements.
    /// </summary>
    public interface IDomObjectProcessor
    {
        void Run(DomObject domObject, IDomContext context);
    }

    public class DomContext : IDomContext
    {
        private readonly List<DomObject> path = new List<DomObject>();

        public DomElement RootElement { get; private set; }

        public DomElement CurrentElement
        {
            get { return this.path.OfType<DomElement>().LastOrDefault(); }
        }

        public DomObject CurrentObject
        {
            get { return this.path.Count == 0 ? null : this.path[this.path.Count - 1]; }
        }

        protected int Depth
        {
            get { return this.path.Count; }
        }

        public virtual void Push(DomObject obj)
        {
            Ensure.Argument.NotNull(obj);

            if (this.RootElement == null && obj is DomElement)
            {
                this.RootElement = (DomElement)obj;
            }

            this.path.Add(obj);
        }

        public virtual void Pop()
        {
            this.path.RemoveAt(this.path.Count - 1);
        }
    }

    /// <summary>
    /// Context of DomWriter: the writer, and the references that record where each value was
    /// written (start on push, end on pop, next = the start of whatever is pushed next). When the
    /// root is popped, the reserved offset and size slots are committed.
    /// </summary>
    internal class DomWriterContext : DomContext
    {
        private readonly List<ObjectReference> waitingForNext = new List<ObjectReference>();

        public DomWriterContext(BinaryWriter writer)
        {
            Ensure.Argument.NotNull(writer);

            this.Writer = new ObjectWriter(writer);
            this.ReferenceResolver = new ObjectReferenceResolver();
        }

        public ObjectWriter Writer { get; private set; }

        public ObjectReferenceResolver ReferenceResolver { get; private set; }

        public Address CreateAddress(ulong value)
        {
            return new Address(value);
        }

        public override void Push(DomObject obj)
        {
            base.Push(obj);

            ulong position = (ulong)this.Writer.Position;
            this.SetNextAddress(position);

            var element = obj as DomElement;
            if (element != null)
            {
                foreach (string tag in element.Tags)
                {
                    this.ReferenceResolver.RegisterDomObject(tag, element);
                }
            }

            ObjectReference reference = this.GetWrittenReference(obj);
            if (reference != null)
            {
                reference.StartAddress = position;
            }
        }

        public override void Pop()
        {
            DomObject obj = this.CurrentObject;
            base.Pop();

            ulong position = (ulong)this.Writer.Position;
            ObjectReference reference = this.GetWrittenReference(obj);
            if (reference != null)
            {
                reference.EndAddress = position;
                this.waitingForNext.Add(reference);
            }

            if (this.Depth == 0)
            {
                this.SetNextAddress(position);
                this.ReferenceResolver.Commit(this);
            }
        }

        /// <summary>
        /// A reference field holds the object it points at, not one written here, so it records
        /// nothing.
        /// </summary>
        private ObjectReference GetWrittenReference(DomObject obj)
        {
            if (obj.Value == null || obj.GetAttributes<ObjectReferenceAttribute>().Any())
            {
                return null;
            }

            return this.ReferenceResolver.GetObjectReference(obj.Value);
        }

        private void SetNextAddress(ulong position)
        {
            foreach (ObjectReference reference in this.waitingForNext)
            {
                reference.NextAddress = position;
            }

            this.waitingForNext.Clear();
        }
    }

    /// <summary>
    /// The default processor of DomWriter: writes the value of a leaf field through ObjectWriter;
    /// an enum is written as its underlying type.
    /// </summary>
    internal class DomObjectWriter : IDomObjectProcessor
    {
        public void Run(DomObject domObject, IDomContext context)
        {
            Ensure.Argument.NotNull(domObject);

            DomWriterContext writerContext = context as DomWriterContext;
            if (writerContext == null)
            {
                throw new ArgumentException("context must be DomWriterContext.");
            }

            object value = domObject.Value;
            if (value is Enum)
            {
                value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
            }

            writerContext.Writer.Write(value);
        }
    }
}
