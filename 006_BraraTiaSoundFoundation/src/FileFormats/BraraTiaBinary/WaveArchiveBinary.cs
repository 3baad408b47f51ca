using System.Collections.Generic;
using BraraTia.SoundFoundation.Binarization;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary
{
    /// <summary>
    /// A wave archive: the INFO block lists a sized reference per wave (offset from the list),
    /// the FILE block holds the wave files, each aligned to 0x20.
    /// </summary>
    public class WaveArchiveBinary : BinaryFile
    {
        public WaveArchiveBinary(string signature, byte major, byte minor, byte micro, byte release)
            : base(signature, major, minor, micro, release)
        {
            this.InfoBlock = new WaveArchiveInfoBlock();
            this.FileBlock = new WaveArchiveFileBlock();
        }

        public WaveArchiveInfoBlock InfoBlock { get; private set; }
        public WaveArchiveFileBlock FileBlock { get; private set; }

        internal override IEnumerable<object> Blocks
        {
            get { return new object[] { this.InfoBlock, this.FileBlock }; }
        }

        public void AddItem(ByteStream item)
        {
            this.InfoBlock.Body.Items.Add(item);
            this.FileBlock.Body.Items.Add(item);
        }
    }

    [ElementType(0x6800)]
    public class WaveArchiveInfoBlock : Block<WaveArchiveInfoBlockBody>
    {
        public WaveArchiveInfoBlock() : base("INFO") { }
    }

    public class WaveArchiveInfoBlockBody
    {
        public WaveArchiveInfoBlockBody()
        {
            this.Items = new List<ByteStream>();
        }

        public uint Count
        {
            get { return (uint)this.Items.Count; }
        }

        [ObjectReference(HasType = true, HasOffset = true, HasSize = true, OriginPath = "..")]
        public IList<ByteStream> Items { get; private set; }
    }

    [ElementType(0x6801)]
    public class WaveArchiveFileBlock : Block<FileBlockItems>
    {
        public WaveArchiveFileBlock() : base("FILE") { }
    }

    /// <summary>
    /// Files (ByteStream, or binary files of this kind) each aligned to 0x20.
    /// </summary>
    public class FileBlockItems
    {
        public FileBlockItems()
        {
            this.Items = new List<object>();
        }

        [Alignment(0x20)]
        public IList<object> Items { get; private set; }
    }
}
