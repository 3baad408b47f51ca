using System.IO;

namespace BraraTia.SoundFoundation.Core.IO
{
    public static class BinaryWriterEx
    {
        /// <summary>
        /// Writes zero bytes until the stream position is a multiple of alignment.
        /// </summary>
        public static void Align(BinaryWriter writer, int alignment)
        {
            while (writer.BaseStream.Position % alignment != 0)
            {
                writer.Write((byte)0);
            }
        }
    }
}
