using System.IO;
using BraraTia.SoundFoundation.Binarization;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary
{
    /// <summary>
    /// Bytes written as they are, from the stream's current position to its end.
    /// </summary>
    [ElementType(0x1F00)]
    public class ByteStream
    {
        public ByteStream(Stream stream)
        {
            Ensure.Argument.NotNull(stream);
            this.Stream = stream;
        }

        public ByteStream(byte[] data)
            : this(new MemoryStream(data))
        {
        }

        public Stream Stream { get; private set; }
    }
}
