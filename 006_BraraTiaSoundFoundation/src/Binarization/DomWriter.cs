/*
 * A DomProcessor whose context is a DomWriterContext built around the given BinaryWriter.
 * Processors run by it can therefore write binary output.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using BraraTia.SoundFoundation.Core;

namespace BraraTia.SoundFoundation.Binarization
{
    internal class DomWriter : DomProcessor
    {
        public DomWriter(BinaryWriter writer)
            : base(new DomWriterContext(writer))
        {
        }

        /// <summary>
        /// Hides the base Context so callers get the writer context without casting.
        /// </summary>
        public new DomWriterContext Context
        {
            get { return base.Context as DomWriterContext; }
        }
    }
}
