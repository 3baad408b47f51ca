/*
 * Reserves a slot in the output stream, writes a placeholder there, and later seeks back to
 * overwrite it with the final value. Reserve must run before Commit, because Commit needs the
 * recorded position. Subclasses supply both values from the Reference and OriginReference they
 * carry.
 */
using System;
namespace BraraTia.SoundFoundation.Binarization
{
    internal abstract class AddressWriter
    {
        public long Position
        {
            get { return this.position; }
        }

        /// <summary>
        /// Returns the shared ObjectReference.Null when nothing is set, so subclasses can read
        /// Address or Size without a null check.
        /// </summary>
        public ObjectReference Reference
        {
            get
            {
                if (this.reference == null)
                {
                    return ObjectReference.Null;
                }
                return this.reference;
            }

            set { this.reference = value; }
        }

        public ObjectReference OriginReference
        {
            get
            {
                if (this.originReference == null)
                {
                    return ObjectReference.Null;
                }
                return this.originReference;
            }

            set { this.originReference = value; }
        }

        /// <summary>
        /// Records the current stream position before writing the placeholder, so Commit knows
        /// where to overwrite it later.
        /// </summary>
        public void Reserve(DomWriterContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            this.position = context.Writer.Position;
            context.Writer.Write(this.GetInitialValue(context));
        }

        /// <summary>
        /// Throws if Reserve never ran, because the position is still -1. It jumps back to the
        /// reserved slot, writes the final value, then restores the writer position so later output
        /// continues where it left off.
        /// </summary>
        public void Commit(DomWriterContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (this.position < 0L)
            {
                throw new ArgumentOutOfRangeException("position");
            }

            long last = context.Writer.Position;
            context.Writer.Position = this.position;
            context.Writer.Write(this.GetValue(context));
            context.Writer.Position = last;
        }

        protected abstract object GetInitialValue(DomWriterContext context);
        protected abstract object GetValue(DomWriterContext context);

        private ObjectReference reference;
        private ObjectReference originReference;
        /// <summary>
        /// -1 marks that no slot has been reserved yet.
        /// </summary>
        long position = -1L;
    }
}
