/*
 * Describes a stream sound file as blocks for the attribute-driven writer. INFO carries the stream
 * format, the block layout and the track and channel tables; SEEK carries raw seek bytes; DATA
 * carries the samples. StreamSoundInfo.Data locates the samples by an offset from the DATA block
 * body. Each channel's codec reference points at an object the caller places in
 * InfoBlockBody.CodecInformations.
 */
using System.Collections.Generic;
using BraraTia.SoundFoundation.Binarization;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.StreamSoundElements;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary
{
    /// <summary>
    /// A stream sound file: INFO (stream format, tracks, channels), SEEK (ADPCM only) and DATA.
    /// </summary>
    public class StreamSoundBinary : BinaryFile
    {
        public StreamSoundBinary(string signature, byte major, byte minor, byte micro, byte release)
            : base(signature, major, minor, micro, release)
        {
            this.InfoBlock = new InfoBlock();
            // SEEK starts present. The setter lets a caller set it to null for a stream without
            // ADPCM; the optional field then writes nothing, and Blocks holds null in its second
            // slot.
            this.SeekBlock = new SeekBlock();
            this.DataBlock = new DataBlock();
        }

        public InfoBlock InfoBlock { get; private set; }
        [Field(IsOptional = true)]
        public SeekBlock SeekBlock { get; set; }
        /// <summary>
        /// This name matches the "/DataBlock/Body" origin path of StreamSoundInfo.Data, so keep the
        /// two in step.
        /// </summary>
        [Field("DataBlock")]
        public DataBlock DataBlock { get; private set; }

        internal override IEnumerable<object> Blocks
        {
            get { return new object[] { this.InfoBlock, this.SeekBlock, this.DataBlock }; }
        }
    }
}

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.StreamSoundElements
{
    [ElementType(0x4000)]
    public class InfoBlock : Block<InfoBlockBody>
    {
        public InfoBlock() : base("INFO") { }
    }

    [ElementType(0x4001)]
    public class SeekBlock : Block<SeekBlockBody>
    {
        public SeekBlock() : base("SEEK") { }
    }

    [ElementType(0x4002)]
    public class DataBlock : Block<DataBlockBody>
    {
        public DataBlock() : base("DATA") { }
    }

    /// <summary>
    /// References (from the body) to the stream information, the track table and the channel
    /// table, then those, then the ADPCM information the channels refer to.
    /// </summary>
    public class InfoBlockBody
    {
        public InfoBlockBody()
        {
            // The tables and the codec list start empty, but StreamSoundInformation is not
            // created, so it must be set before writing or its reference has no target.
            this.TrackInformationTable = new ReferenceTable<TrackInfo>();
            this.ChannelInformationTable = new ReferenceTable<ChannelInfo>();
            this.CodecInformations = new List<object>();
        }

        [ObjectReference(HasType = true, HasOffset = true)]
        public StreamSoundInfo StreamSoundInformationReference
        {
            get { return this.StreamSoundInformation; }
        }

        [ObjectReference(HasType = true, HasOffset = true)]
        public ReferenceTable<TrackInfo> TrackInformationTableReference
        {
            get { return this.TrackInformationTable; }
        }

        [ObjectReference(HasType = true, HasOffset = true)]
        public ReferenceTable<ChannelInfo> ChannelInformationTableReference
        {
            get { return this.ChannelInformationTable; }
        }

        public StreamSoundInfo StreamSoundInformation { get; set; }
        public ReferenceTable<TrackInfo> TrackInformationTable { get; private set; }
        public ReferenceTable<ChannelInfo> ChannelInformationTable { get; private set; }
        /// <summary>
        /// Holds the ADPCM information objects that ChannelInfo.CodecInformation refers to; they
        /// are written after the tables.
        /// </summary>
        public IList<object> CodecInformations { get; private set; }
    }

    /// <summary>
    /// The stream format and block layout; Data refers to the samples in the DATA block body.
    /// </summary>
    [ElementType(0x4100)]
    public class StreamSoundInfo
    {
        [IgnoreField]
        public WaveEncoding Encoding { get; set; }

        /// <summary>
        /// PCM8 0, PCM16 1, DSP ADPCM 2, IMA ADPCM 3, as in the wave file.
        /// </summary>
        public byte EncodingValue
        {
            get
            {
                // Any encoding other than Pcm8, Pcm16 and Adpcm falls to the default and is
                // written as 3. For example, Pcm16 gives 1.
                switch (this.Encoding)
                {
                    case WaveEncoding.Pcm8: return 0;
                    case WaveEncoding.Pcm16: return 1;
                    case WaveEncoding.Adpcm: return 2;
                    default: return 3;
                }
            }
        }

        public bool IsLoop { get; set; }
        /// <summary>
        /// Pads after ChannelCount so SamplingRate and the 32-bit fields after it start on a 4-byte
        /// boundary.
        /// </summary>
        [PostAlignment(4)]
        public byte ChannelCount { get; set; }
        public uint SamplingRate { get; set; }
        public uint LoopStart { get; set; }
        public uint LoopEnd { get; set; }
        public uint BlockCount { get; set; }
        public uint BlockSize { get; set; }
        public uint SampleCountPerBlock { get; set; }
        public uint LastBlockSize { get; set; }
        public uint LastBlockSampleCount { get; set; }
        public uint LastBlockPaddedLength { get; set; }
        public uint SeekInformationSize { get; set; }
        public uint SeekInformationIntervalSampleCount { get; set; }

        /// <summary>
        /// The offset counts from the DATA block body, which this path names through the
        /// "DataBlock" field name, not from this info.
        /// </summary>
        [ObjectReference(HasType = true, HasOffset = true, OriginPath = "/DataBlock/Body")]
        public ByteStream Data { get; set; }
    }

    [ElementType(0x4101)]
    public class TrackInfo
    {
        public TrackInfo()
        {
            this.GlobalChannelIndexTable = new Table<byte>();
        }

        public byte Volume { get; set; }
        /// <summary>
        /// Pads after Pan so the channel index table starts on a 4-byte boundary.
        /// </summary>
        [PostAlignment(4)]
        public byte Pan { get; set; }
        public Table<byte> GlobalChannelIndexTable { get; private set; }
    }

    /// <summary>
    /// The reference to the channel's ADPCM information (type 0, offset -1 for PCM).
    /// </summary>
    [ElementType(0x4102)]
    public class ChannelInfo
    {
        /// <summary>
        /// For an ADPCM channel, set to an object in InfoBlockBody.CodecInformations; for a PCM
        /// channel, left null.
        /// </summary>
        [ObjectReference(HasType = true, HasOffset = true)]
        public object CodecInformation { get; set; }
    }

    public class SeekBlockBody
    {
        public ByteStream Data { get; set; }
    }

    public class DataBlockBody
    {
        /// <summary>
        /// Starts the sample bytes on a 0x20-byte (32-byte) boundary.
        /// </summary>
        [Alignment(0x20)]
        public ByteStream Data { get; set; }
    }
}
