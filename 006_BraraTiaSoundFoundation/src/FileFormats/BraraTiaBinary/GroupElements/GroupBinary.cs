using System.Collections.Generic;
using BraraTia.SoundFoundation.Binarization;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.GroupElements;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary
{
    /// <summary>
    /// A group file: the INFO block lists the group's items (file ID, and the embedded file, if
    /// any), the FILE block holds the embedded files.
    /// </summary>
    public class GroupBinary : BinaryFile
    {
        public GroupBinary(string signature, byte major, byte minor, byte micro, byte release)
            : base(signature, major, minor, micro, release)
        {
            this.InfoBlock = new InfoBlock();
            this.FileBlock = new FileBlock();
        }

        public InfoBlock InfoBlock { get; private set; }
        public FileBlock FileBlock { get; private set; }

        internal override IEnumerable<object> Blocks
        {
            get { return new object[] { this.InfoBlock, this.FileBlock }; }
        }
    }
}

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.GroupElements
{
    [ElementType(0x7800)]
    public class InfoBlock : Block<InfoBlockBody>
    {
        public InfoBlock() : base("INFO") { }
    }

    public class InfoBlockBody : ReferenceTable<GroupItemInfo>
    {
    }

    [ElementType(0x7801)]
    public class FileBlock : Block<FileBlockBody>
    {
        public FileBlock() : base("FILE") { }
    }

    public class FileBlockBody : FileBlockItems
    {
    }

    /// <summary>
    /// The item's file ID, and a sized reference (from this item) to its file in the FILE block;
    /// -1 when the group only links its items.
    /// </summary>
    [ElementType(0x7900)]
    public class GroupItemInfo
    {
        public uint FileID { get; set; }

        [ObjectReference(HasOffset = true, HasSize = true)]
        public object File { get; set; }
    }
}
