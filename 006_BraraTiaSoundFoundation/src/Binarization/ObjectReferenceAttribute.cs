/*
 * Marks a property for serialization as a reference instead of inline data. The settings choose
 * the origin by tag and/or path, whether a type tag, offset and size are written, and how the size
 * is encoded. The base constructor is given DomObjectWriter. When asked for its custom processor,
 * the attribute copies every setting into a new DomObjectReferenceWriter. HasOffset and HasSize
 * both default to false, and that processor throws unless at least one of them is set.
 */
using System;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Binarization
{
    /// <summary>
    /// The attribute is allowed only on properties, and Inherited is false, so it is not looked up
    /// on overriding properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false)]
    public class ObjectReferenceAttribute : CustomProcessorAttribute
    {
        public ObjectReferenceAttribute()
            : base(typeof(DomObjectWriter))
        {
        }

        /// <summary>
        /// Null is rejected because the reference writer reads the tag's Length, and an empty
        /// string already means "no tag".
        /// </summary>
        public string OriginTag
        {
            get { return this.originTag; }
            set
            {
                Ensure.Argument.NotNull(value);
                this.originTag = value;
            }
        }

        /// <summary>
        /// The path is relative to the tagged object or the current element, uses '/' separators,
        /// and an empty path means that object itself.
        /// </summary>
        public string OriginPath
        {
            get { return this.originPath; }
            set
            {
                Ensure.Argument.NotNull(value);
                this.originPath = value;
            }
        }

        public bool HasType
        {
            get { return this.hasType; }
            set { this.hasType = value; }
        }

        public bool HasOffset
        {
            get { return this.hasOffset; }
            set { this.hasOffset = value; }
        }

        public bool HasSize
        {
            get { return this.hasSize; }
            set { this.hasSize = value; }
        }

        /// <summary>
        /// Passed through unchanged to the size writer, together with SizeValueType.
        /// </summary>
        public SizeType SizeType
        {
            get { return this.sizeType; }
            set { this.sizeType = value; }
        }

        public Type SizeValueType
        {
            get { return this.sizeValueType; }
            set { this.sizeValueType = value; }
        }

        /// <summary>
        /// Each call builds a fresh writer from the current property values. Settings changed on
        /// the attribute afterwards do not affect writers already created.
        /// </summary>
        protected override IDomObjectProcessor CreateCustomProcessor()
        {
            return new DomObjectReferenceWriter
            {
                OriginTag     = this.originTag,
                OriginPath    = this.originPath,
                HasType       = this.hasType,
                HasOffset     = this.hasOffset,
                HasSize       = this.hasSize,
                SizeType      = this.sizeType,
                SizeValueType = this.sizeValueType
            };
        }

        private string    originTag      = string.Empty;
        private string    originPath     = string.Empty;
        private bool      hasType        = false;
        private bool      hasOffset      = false;
        private bool      hasSize        = false;
        private SizeType  sizeType       = 0;
        private Type      sizeValueType  = null;
    }
}
