/*
 * Writes the binary reference fields for one DOM property: an optional element-type tag, an offset
 * slot and a size slot. The offset and size slots are written as placeholders and registered with
 * the ReferenceResolver, which fills them in once the addresses are known. An offset is measured
 * against an origin object. The origin is found by first looking up OriginTag in the resolver,
 * falling back to the current element, and then following OriginPath from there.
 * ObjectReferenceAttribute creates and configures it for a property.
 */
using System;
using System.Diagnostics;
using BraraTia.SoundFoundation.Core;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Binarization
{
    internal class DomObjectReferenceWriter : IDomObjectProcessor
    {
        public string OriginTag
        {
            get { return this.originTag; }
            set
            {
                Ensure.Argument.NotNull(value);
                this.originTag = value;
            }
        }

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
        /// Output order is fixed: type, then offset, then size. Only the enabled parts are written,
        /// and at least one of offset or size must be enabled.
        /// </summary>
        public void Run(DomObject domObject, IDomContext context)
        {
            if (this.HasOffset == false && this.HasSize == false)
            {
                throw new ArgumentException("Offset or Size must be Included.");
            }

            DomWriterContext writerContext = context as DomWriterContext;
            if (writerContext == null)
            {
                throw new ArgumentException("objectProcessor must be DomWriterContext.");
            }

            if (writerContext.CurrentElement == null)
            {
                throw new ArgumentException("internal error.");
            }

            // The origin is resolved up front, even when only the type or size is written.
            DomObject origin = this.GetOriginReference(writerContext);

            if (this.HasType)
            {
                // write type.
                writerContext.Writer.Write(this.GetElementType(domObject));
                writerContext.Writer.Write((ushort)0);
            }

            if (this.HasOffset)
            {
                object o = domObject.Value;
                object originObj = null;
                if (origin != null)
                {
                    originObj = origin.Value;
                }

                // Both the target and the origin are mapped to ObjectReferences. A null value, or
                // a missing origin, leaves that reference unset, so the address writer sees
                // ObjectReference.Null.
                var writer = this.CreateObjectWriter(o, originObj, writerContext.ReferenceResolver);
                // The placeholder is written now. The resolver keeps the writer so that it can
                // Commit the real value after the referenced objects have been laid out.
                writer.Reserve(writerContext);
                writerContext.ReferenceResolver.RegisterAddressCommiter(writer);
            }

            if (this.HasSize)
            {
                var sizeWriter = this.CreateObjectWriter(domObject.Value, writerContext.ReferenceResolver);
                sizeWriter.Reserve(writerContext);
                writerContext.ReferenceResolver.RegisterAddressCommiter(sizeWriter);
            }
        }

        /// <summary>
        /// Uses the tagged object as the starting point when the tag lookup finds one, and
        /// otherwise the element being written. OriginPath is then applied relative to that
        /// starting point.
        /// </summary>
        private DomObject GetOriginReference(DomWriterContext context)
        {
            var obj = this.SearchTagReference(context);
            return this.GetOriginReference(
                    (obj != null) ? obj : context.CurrentElement);
        }

        /// <summary>
        /// An empty OriginTag turns off tag lookup. The setter forbids null, so Length is safe to
        /// read here.
        /// </summary>
        private DomObject SearchTagReference(DomWriterContext writerContext)
        {
            if (this.originTag.Length == 0)
            {
                return null;
            }

            return writerContext.ReferenceResolver.GetDomObject(this.originTag);
        }

        /// <summary>
        /// With an empty path the start object is the origin itself. Otherwise the path is traced
        /// with '/' separators, and a result that is not a DomObject becomes null.
        /// </summary>
        private DomObject GetOriginReference(DomObject rootElement)
        {
            if (this.originPath.Length == 0)
            {
                return rootElement;
            }
            return new TreeTracer('/').Trace(rootElement, this.originPath) as DomObject;
        }

        /// <summary>
        /// Returns 0 when the value is null or its runtime type has no ElementTypeAttribute.
        /// Inherited attributes are not searched, and only the first attribute found is used.
        /// </summary>
        private ushort GetElementType(DomObject domObject)
        {
            if (domObject.Value == null)
            {
                return 0;
            }

            var attrs = domObject.Value.GetType().GetCustomAttributes(typeof(ElementTypeAttribute), false);
            if (attrs.Length == 0)
            {
                return 0;
            }

            return (attrs[0] as ElementTypeAttribute).Value;
        }

        /// <summary>
        /// This overload builds the offset writer and takes an origin. The two-argument overload
        /// below builds the size writer.
        /// </summary>
        private AddressWriter CreateObjectWriter(
                object obj,
                object origin,
                ObjectReferenceResolver refResolver)
        {
            return new DomObjectAddressWriter
            {
                Reference       = (obj      == null) ? null : refResolver.GetObjectReference(obj),
                OriginReference = (origin   == null) ? null : refResolver.GetObjectReference(origin)
            };
        }

        private AddressWriter CreateObjectWriter(object obj, ObjectReferenceResolver refResolver)
        {
            return new DomObjectSizeWriter
            {
                Reference     = (obj == null) ? null : refResolver.GetObjectReference(obj),
                SizeType      = this.SizeType,
                SizeValueType = this.SizeValueType
            };
        }

        /// <summary>
        /// An empty tag and an empty path mean no tag lookup and no path tracing. Both flags start
        /// off, so Run throws unless HasOffset or HasSize is set.
        /// </summary>
        private string    originTag     = string.Empty;
        private string    originPath    = string.Empty;
        private bool      hasType       = false;
        private bool      hasOffset     = false;
        private bool      hasSize       = false;
        private SizeType  sizeType      = 0;
        private Type      sizeValueType = null;
    }
}
