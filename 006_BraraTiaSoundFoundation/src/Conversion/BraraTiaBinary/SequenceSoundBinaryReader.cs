using System.Collections.Generic;
using System.IO;
using System.Text;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    /// <summary>
    /// Reads the start labels of a sequence binary (the output of the sequence converter): the
    /// file header lists the blocks (type, offset, size); the LABL block (0x5001) holds the count,
    /// then per label its offset in the DATA block body (0x5000), its track allocation flags, the
    /// name length and the name, padded to 4 bytes.
    /// </summary>
    internal class SequenceSoundBinaryReader
    {
        private long dataBlockBody = -1;
        private long labelBlockBody = -1;

        public struct StartPositionInfo
        {
            public long OffsetFromDataBlockBody;
            public uint AllocateTrackFlags;
        }

        public void Parse(BinaryReader reader)
        {
            reader.BaseStream.Position = 0x10;
            int blockCount = reader.ReadUInt16();
            reader.ReadUInt16();

            for (int i = 0; i < blockCount; i++)
            {
                ushort type = reader.ReadUInt16();
                reader.ReadUInt16();
                long offset = reader.ReadUInt32();
                reader.ReadUInt32();

                // the body follows the block signature and size
                if (type == 0x5000) { this.dataBlockBody = offset + 8; }
                if (type == 0x5001) { this.labelBlockBody = offset + 8; }
            }

            if (this.dataBlockBody < 0 || this.labelBlockBody < 0)
            {
                throw new InvalidDataException("invalid sequence binary.");
            }
        }

        /// <summary>
        /// No label (an empty start position) starts at the top of the data with track 0.
        /// </summary>
        /// <exception cref="KeyNotFoundException">The label is not in the binary.</exception>
        public StartPositionInfo GetStartPositionInfo(BinaryReader reader, string label)
        {
            if (string.IsNullOrEmpty(label))
            {
                return new StartPositionInfo { AllocateTrackFlags = 1 };
            }

            reader.BaseStream.Position = this.labelBlockBody;
            uint count = reader.ReadUInt32();

            for (uint i = 0; i < count; i++)
            {
                var info = new StartPositionInfo
                {
                    OffsetFromDataBlockBody = reader.ReadUInt32(),
                    AllocateTrackFlags = reader.ReadUInt32(),
                };
                int length = (int)reader.ReadUInt32();
                string name = Encoding.ASCII.GetString(reader.ReadBytes(length));
                reader.ReadBytes((4 - length % 4) % 4);

                if (name == label)
                {
                    return info;
                }
            }

            throw new KeyNotFoundException(label);
        }
    }
}
