using System;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Binarization
{
    /// <summary>
    /// Where a processor attribute fires: Field = on the element of its class (before/after the
    /// element), FieldValues = on a field (or each item of a collection field), Depended = on a
    /// field that holds an element (custom processors only).
    /// </summary>
    [Flags]
    public enum DomAttributeTarget
    {
        Field = 0x1,
        FieldValues = 0x2,
        Depended = 0x4,
    }

    /// <summary>
    /// What a size slot measures: the object itself (start to end) or up to the next object (its
    /// padding included).
    /// </summary>
    public enum SizeType
    {
        Self = 0,
        Next,
    }

    /// <summary>
    /// Gives the dom name of a field: a fixed name, or empty for the child index.
    /// </summary>
    public class FieldNameProvider
    {
        public FieldNameProvider(string name)
        {
            Ensure.Argument.NotNull(name);
            this.Name = name;
        }

        public string Name { get; private set; }

        public virtual string GetNameFromValue(DomElement parent, object value)
        {
            return this.Name;
        }
    }

    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public abstract class FieldBaseAttribute : Attribute
    {
        protected FieldBaseAttribute(string name)
        {
            this.FieldNameProvider = new FieldNameProvider(name);
        }

        /// <summary>
        /// An optional field whose value is null is left out; otherwise null is an error.
        /// </summary>
        public bool IsOptional { get; set; }

        public FieldNameProvider FieldNameProvider { get; protected set; }
    }

    /// <summary>
    /// Names a property's field (for OriginPath) and can make it optional.
    /// </summary>
    public class FieldAttribute : FieldBaseAttribute
    {
        public FieldAttribute()
            : this(string.Empty)
        {
        }

        public FieldAttribute(string name)
            : base(name)
        {
        }
    }

    /// <summary>
    /// The same for the items of a collection property.
    /// </summary>
    public class EnumeratedFieldAttribute : FieldBaseAttribute
    {
        public EnumeratedFieldAttribute()
            : this(string.Empty)
        {
        }

        public EnumeratedFieldAttribute(string name)
            : base(name)
        {
        }
    }

    /// <summary>
    /// A public property that is not written.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class IgnoreFieldAttribute : Attribute
    {
    }

    /// <summary>
    /// Tags of an element class, for ObjectReference OriginTag.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = true)]
    public class ElementAttribute : Attribute
    {
        public ElementAttribute(params string[] tags)
        {
            this.Tags = tags;
        }

        public string[] Tags { get; private set; }
    }

    /// <summary>
    /// The type ID that an ObjectReference with HasType writes before the offset.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = false)]
    public class ElementTypeAttribute : Attribute
    {
        public ElementTypeAttribute(ushort value)
        {
            this.Value = value;
        }

        public ushort Value { get; private set; }
    }

    /// <summary>
    /// Binds a processor to a default processor type (DomProcessor runs it only when walking with
    /// exactly that type) and to the targets it fires at.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property,
        AllowMultiple = true, Inherited = true)]
    public abstract class ProcessorAttribute : Attribute
    {
        protected ProcessorAttribute(Type processorType)
        {
            Ensure.Argument.NotNull(processorType);

            this.ProcessorType = processorType;
            this.Target = DomAttributeTarget.Field | DomAttributeTarget.FieldValues;
        }

        public Type ProcessorType { get; private set; }

        public DomAttributeTarget Target { get; set; }

        /// <summary>
        /// A new processor each time.
        /// </summary>
        public IDomObjectProcessor CustomProcessor
        {
            get { return this.CreateCustomProcessor(); }
        }

        protected abstract IDomObjectProcessor CreateCustomProcessor();
    }

    /// <summary>
    /// Runs in place of the default processor.
    /// </summary>
    public abstract class CustomProcessorAttribute : ProcessorAttribute
    {
        protected CustomProcessorAttribute(Type processorType)
            : base(processorType)
        {
        }
    }

    /// <summary>
    /// Runs before the field or element.
    /// </summary>
    public abstract class PreProcessorAttribute : ProcessorAttribute
    {
        protected PreProcessorAttribute(Type processorType)
            : base(processorType)
        {
        }
    }

    /// <summary>
    /// Runs after the field or element.
    /// </summary>
    public abstract class PostProcessorAttribute : ProcessorAttribute
    {
        protected PostProcessorAttribute(Type processorType)
            : base(processorType)
        {
        }
    }

    /// <summary>
    /// Pads with zeros to a multiple of Alignment (from the file start) before the field or element.
    /// </summary>
    public class AlignmentAttribute : PreProcessorAttribute
    {
        public AlignmentAttribute(int alignment)
            : base(typeof(DomObjectWriter))
        {
            this.Alignment = alignment;
        }

        public int Alignment { get; private set; }

        protected override IDomObjectProcessor CreateCustomProcessor()
        {
            return new AlignmentWriter(this.Alignment);
        }
    }

    /// <summary>
    /// Pads with zeros to a multiple of Alignment after the field or element (SizeType.Next counts
    /// this padding, SizeType.Self does not).
    /// </summary>
    public class PostAlignmentAttribute : PostProcessorAttribute
    {
        public PostAlignmentAttribute(int alignment)
            : base(typeof(DomObjectWriter))
        {
            this.Alignment = alignment;
        }

        public int Alignment { get; private set; }

        protected override IDomObjectProcessor CreateCustomProcessor()
        {
            return new AlignmentWriter(this.Alignment);
        }
    }

    internal class AlignmentWriter : IDomObjectProcessor
    {
        private readonly int alignment;

        public AlignmentWriter(int alignment)
        {
            this.alignment = alignment;
        }

        public void Run(DomObject domObject, IDomContext context)
        {
            DomWriterContext writerContext = context as DomWriterContext;
            if (writerContext == null)
            {
                throw new ArgumentException("context must be DomWriterContext.");
            }

            writerContext.Writer.Align(this.alignment);
        }
    }
}
