/*
 * Models a wave file as objects for the binarization layer, which writes them in declared field
 * order. WaveBinary owns one header, one INFO block and one DATA block. The header and each block
 * describe their sizes and locations through properties that return the objects themselves, under
 * ObjectReference attributes. AddChannel is the only way channels enter the file. It appends to
 * the channel table, the codec list and the sample list together, so these three stay in step.
 */
using System.Collections.Generic;
using BraraTia.SoundFoundation.Binarization;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.WaveElements
{
    /// <summary>
    /// A binary wave file: the 0x40-byte header, the INFO block (format, loop, channel table,
    /// ADPCM information) and the DATA block (each channel's samples, aligned to 0x20).
    /// </summary>
    public class WaveBinary
    {
        public WaveBinary(string signature, byte major, byte minor, byte micro, byte release)
        {
            this.InfoBlock = new WaveInfoBlock();
            this.DataBlock = new WaveDataBlock();
            this.Header = new WaveFileHeader(this, signature, new BinaryVersion(major, minor, micro, release));
        }

        public WaveFileHeader Header { get; private set; }
        public WaveInfoBlock InfoBlock { get; private set; }
        [Field("DataBlock")]
        public WaveDataBlock DataBlock { get; private set; }

        /// <summary>
        /// Channels keep the order they are added in, in the table and in the DATA block.
        /// </summary>
        public void AddChannel(ChannelInfo channelInfo)
        {
            // The table entry's Data is the same stream object that goes into Samples below. This
            // lets the channel's reference point at where that stream lands in the DATA body.
            this.InfoBlock.Body.ChannelInfoTable.Items.Add(channelInfo);
            // PCM channels carry no codec information, so the codec list can be shorter than the
            // channel table and its positions need not match channel indexes.
            if (channelInfo.CodecInformation != null)
            {
                this.InfoBlock.Body.CodecInformations.Add(channelInfo.CodecInformation);
            }
            this.DataBlock.Body.Samples.Add(channelInfo.Data);
        }
    }

    [PostAlignment(0x20)]
    public class WaveFileHeader
    {
        /// <summary>
        /// The header keeps its owning file so the reference properties below can read the current
        /// blocks whenever they are queried.
        /// </summary>
        private WaveBinary file;

        public WaveFileHeader(WaveBinary file, string signature, BinaryVersion version)
        {
            this.file = file;
            this.Signature = signature;
            this.Version = version.Value;
        }

        public string Signature { get; private set; }

        public ushort ByteOrderMark
        {
            // 0xFEFF is the Unicode byte order mark; the order its two bytes land in shows the
            // reader the file's byte order.
            get { return 0xFEFF; }
        }

        public ushort HeaderSize
        {
            get { return 0x40; }
        }

        public uint Version { get; private set; }

        /// <summary>
        /// Returns the whole file object, so the size recorded here covers the entire file rather
        /// than the header.
        /// </summary>
        [ObjectReference(HasSize = true)]
        public WaveBinary FileSize
        {
            get { return this.file; }
        }

        public ushort BlockCount
        {
            // Two block references follow, one for INFO and one for DATA; this must change if a
            // block is added.
            get { return 2; }
        }

        public ushort Reserved
        {
            get { return 0; }
        }

        [ObjectReference(HasType = true, HasOffset = true, HasSize = true, SizeType = SizeType.Next)]
        public WaveInfoBlock InfoBlockReference
        {
            get { return this.file.InfoBlock; }
        }

        [ObjectReference(HasType = true, HasOffset = true, HasSize = true, SizeType = SizeType.Next)]
        public WaveDataBlock DataBlockReference
        {
            get { return this.file.DataBlock; }
        }
    }

    [ElementType(0x7000)]
    [PostAlignment(0x20)]
    public class WaveInfoBlock
    {
        public WaveInfoBlock()
        {
            this.Body = new WaveInfoBlockBody();
        }

        public string Signature
        {
            get { return "INFO"; }
        }

        [ObjectReference(HasSize = true, SizeType = SizeType.Next)]
        public WaveInfoBlock Size
        {
            // Returning the block itself makes the recorded size that of this whole block.
            get { return this; }
        }

        public WaveInfoBlockBody Body { get; private set; }
    }

    public class WaveInfoBlockBody
    {
        public WaveInfoBlockBody()
        {
            this.ChannelInfoTable = new ChannelInfoTable();
            // Stays empty for PCM-only files, because AddChannel only adds non-null codec
            // information.
            this.CodecInformations = new List<object>();
        }

        [IgnoreField]
        public WaveEncoding Encoding { get; set; }

        /// <summary>
        /// The encoding as the file numbers it: PCM8 0, PCM16 1, DSP ADPCM 2, IMA ADPCM 3.
        /// </summary>
        public byte EncodingValue
        {
            get
            {
                // Any encoding other than the three listed falls to 3. For example, Pcm16 gives 1
                // and Adpcm gives 2.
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

        public ushort Padding
        {
            get { return 0; }
        }

        public uint SamplingRate { get; set; }
        public uint LoopStart { get; set; }
        public uint LoopEnd { get; set; }

        public uint Reserved
        {
            get { return 0; }
        }

        public ChannelInfoTable ChannelInfoTable { get; private set; }

        public IList<ChannelInfo> ChannelInfos
        {
            get { return this.ChannelInfoTable.Items; }
        }

        public IList<object> CodecInformations { get; private set; }
    }

    /// <summary>
    /// The count, then one reference per channel, measured from the count.
    /// </summary>
    [Element("WaveChannelInfoTable")]
    public class ChannelInfoTable
    {
        public ChannelInfoTable()
        {
            this.Items = new List<ChannelInfo>();
        }

        public uint Count
        {
            // Computed from Items, so the written count always matches the number of references
            // that follow.
            get { return (uint)this.Items.Count; }
        }

        /// <summary>
        /// The origin tag is the Element name on this class, which is why the offsets are measured
        /// from the table's start, where the count sits.
        /// </summary>
        [ObjectReference(HasType = true, HasOffset = true, OriginTag = "WaveChannelInfoTable")]
        public IList<ChannelInfo> Items { get; private set; }
    }

    /// <summary>
    /// The reference to the channel's samples, measured from the DATA block body, and the
    /// reference to its ADPCM information, measured from this channel information (type 0 and
    /// offset -1 for PCM).
    /// </summary>
    [ElementType(0x7100)]
    public class ChannelInfo
    {
        /// <summary>
        /// The path steps are the field names DataBlock and Body given by the Field attributes on
        /// WaveBinary and WaveDataBlock. Those names must stay in step with this path.
        /// </summary>
        [ObjectReference(HasType = true, HasOffset = true, OriginPath = "/DataBlock/Body")]
        public ByteStream Data { get; set; }

        [ObjectReference(HasType = true, HasOffset = true)]
        public object CodecInformation { get; set; }

        public uint Reserved
        {
            get { return 0; }
        }
    }

    [ElementType(0x7001)]
    [PostAlignment(0x20)]
    public class WaveDataBlock
    {
        public WaveDataBlock()
        {
            this.Body = new WaveDataBlockBody();
        }

        public string Signature
        {
            get { return "DATA"; }
        }

        [ObjectReference(HasSize = true, SizeType = SizeType.Next)]
        public WaveDataBlock Size
        {
            // As with the INFO block, the size recorded is that of this block itself.
            get { return this; }
        }

        [Field("Body")]
        public WaveDataBlockBody Body { get; private set; }
    }

    public class WaveDataBlockBody
    {
        public WaveDataBlockBody()
        {
            this.Samples = new List<ByteStream>();
        }

        /// <summary>
        /// Alignment applies to each stream in the list, so every channel's samples start on a 0x20
        /// boundary.
        /// </summary>
        [Alignment(0x20)]
        public IList<ByteStream> Samples { get; private set; }
    }
}
