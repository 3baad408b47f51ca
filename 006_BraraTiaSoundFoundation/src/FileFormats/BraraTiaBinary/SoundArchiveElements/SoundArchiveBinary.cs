/*
 * Describes the object graph of a sound archive binary for the attribute-driven writer. The
 * archive owns its three blocks, each block body holds its tables and sections, and items point to
 * one another through properties marked as references. Each single reference property returns the
 * object held by a sibling property, so the reference and its target are one instance. Callers
 * fill the tables and set the kind-specific and optional parts before writing. Patricia tree nodes
 * are written through PatriciaTreeNodeBinary, which derives flags, bit and child indices from a
 * PatriciaTree node.
 */
using System.Collections.Generic;
using BraraTia.SoundFoundation.Binarization;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.SoundArchiveElements;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary
{
    /// <summary>
    /// The sound archive: STRG (names: string table and patricia tree; left out when
    /// ExcludeStringBlock), INFO (an info section per kind of item) and FILE (the embedded files).
    /// </summary>
    public class SoundArchiveBinary : BinaryFile
    {
        /// <summary>
        /// All three blocks are created here, including STRG, which exists and can be filled even
        /// when ExcludeStringBlock later keeps it out of the output.
        /// </summary>
        public SoundArchiveBinary(string signature, byte major, byte minor, byte micro, byte release)
            : base(signature, major, minor, micro, release)
        {
            this.StringBlock = new StringBlock();
            this.InfoBlock = new InfoBlock();
            this.FileBlock = new FileBlock();
        }

        /// <summary>
        /// Only WrittenStringBlock and Blocks read this flag, on each access; StringBlock itself is
        /// untouched, so the flag can change at any point before writing.
        /// </summary>
        [IgnoreField]
        public bool ExcludeStringBlock { get; set; }

        [IgnoreField]
        public StringBlock StringBlock { get; private set; }

        [Field(IsOptional = true)]
        public StringBlock WrittenStringBlock
        {
            // Null when excluded, and the optional field then has nothing to write.
            get { return this.ExcludeStringBlock ? null : this.StringBlock; }
        }

        public InfoBlock InfoBlock { get; private set; }
        /// <summary>
        /// This name matches the "/FileBlock/Body" origin path of InternalFileInfo.File, so keep
        /// the two in step.
        /// </summary>
        [Field("FileBlock")]
        public FileBlock FileBlock { get; private set; }

        internal override IEnumerable<object> Blocks
        {
            // Blocks follow the order STRG, INFO, FILE. The array reads WrittenStringBlock rather
            // than StringBlock, so when the string block is excluded its first slot is null.
            get { return new object[] { this.WrittenStringBlock, this.InfoBlock, this.FileBlock }; }
        }
    }
}

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.SoundArchiveElements
{
    [ElementType(0x2000)]
    public class StringBlock : Block<StringBlockBody>
    {
        public StringBlock() : base("STRG") { }
    }

    [ElementType(0x2001)]
    public class InfoBlock : Block<InfoBlockBody>
    {
        public InfoBlock() : base("INFO") { }
    }

    [ElementType(0x2002)]
    public class FileBlock : Block<FileBlockBody>
    {
        public FileBlock() : base("FILE") { }
    }

    public class FileBlockBody : FileBlockItems
    {
    }

    /// <summary>
    /// References (from the body) to the string table and the patricia tree, then both.
    /// </summary>
    public class StringBlockBody
    {
        public StringBlockBody()
        {
            // Both parts exist from construction, so neither reference property below returns
            // null.
            this.StringTable = new StringTable();
            this.PatriciaTree = new PatriciaTreeBinary();
        }

        /// <summary>
        /// Returns the StringTable instance itself, so the reference written here and the table
        /// written after it are the same object.
        /// </summary>
        [ObjectReference(HasType = true, HasOffset = true)]
        public StringTable StringTableReference
        {
            get { return this.StringTable; }
        }

        [ObjectReference(HasType = true, HasOffset = true)]
        public PatriciaTreeBinary PatriciaTreeReference
        {
            get { return this.PatriciaTree; }
        }

        public StringTable StringTable { get; private set; }
        public PatriciaTreeBinary PatriciaTree { get; private set; }
    }

    /// <summary>
    /// The count, a sized reference (from the count) per string, then the strings; the string ID
    /// of an item is its index here.
    /// </summary>
    [ElementType(0x2400)]
    public class StringTable
    {
        public StringTable()
        {
            this.Items = new List<NullTerminateString>();
        }

        /// <summary>
        /// Derived from Items, so the count cannot drift from the number of references and strings.
        /// </summary>
        public uint Count
        {
            get { return (uint)this.Items.Count; }
        }

        /// <summary>
        /// One reference per string. Values returns this same list, so the strings follow the
        /// references in the same order, and a string's index here is its string ID.
        /// </summary>
        [ObjectReference(HasType = true, HasOffset = true, HasSize = true, OriginPath = "..")]
        public IList<NullTerminateString> Items { get; private set; }

        /// <summary>
        /// Pads after the last string to a 4-byte boundary, since strings can have any length.
        /// </summary>
        [PostAlignment(4)]
        public IList<NullTerminateString> Values
        {
            get { return this.Items; }
        }
    }

    /// <summary>
    /// The index of the root node (-1 for an empty tree), the node count, then the nodes.
    /// </summary>
    [ElementType(0x2401)]
    public class PatriciaTreeBinary
    {
        public PatriciaTreeBinary()
        {
            // uint.MaxValue is the -1 root index of an empty tree; a caller that fills Nodes must
            // set this to the root node's Index.
            this.RootIndex = uint.MaxValue;
            this.Nodes = new List<PatriciaTreeNodeBinary>();
        }

        public uint RootIndex { get; set; }

        public uint Count
        {
            get { return (uint)this.Nodes.Count; }
        }

        /// <summary>
        /// Nodes must sit in the order of their Index, as PatriciaTree.Nodes yields them, because
        /// child links are written as indices into this list.
        /// </summary>
        public IList<PatriciaTreeNodeBinary> Nodes { get; set; }
    }

    /// <summary>
    /// A node: flags (1 = leaf), the bit it tests (byte index * 8 + bit from the top), the left
    /// (bit 0) and right (bit 1) node indices, then the string ID and item ID of a leaf (-1 on
    /// inner nodes).
    /// </summary>
    public class PatriciaTreeNodeBinary
    {
        [IgnoreField]
        public PatriciaTree.INode Node { get; set; }

        public ushort Flags
        {
            get { return (ushort)(this.Node is PatriciaTree.ILeaf ? 1 : 0); }
        }

        public ushort Bit
        {
            // A leaf's Bit of -1 becomes 0xFFFF through the ushort cast.
            get { return (ushort)this.Node.Bit; }
        }

        public uint LeftIndex
        {
            // A leaf's children are null, so both of its indices come out as uint.MaxValue, that
            // is -1.
            get { return this.Node.Left == null ? uint.MaxValue : (uint)this.Node.Left.Index; }
        }

        public uint RightIndex
        {
            get { return this.Node.Right == null ? uint.MaxValue : (uint)this.Node.Right.Index; }
        }

        /// <summary>
        /// Set by the caller; the tree node itself carries no string or item ID.
        /// </summary>
        public uint StringID { get; set; }
        public ItemID ItemID { get; set; }
    }

    /// <summary>
    /// References (from the body) to the info sections, then the sections.
    /// </summary>
    public class InfoBlockBody
    {
        public InfoBlockBody()
        {
            this.SoundInfoSection = new SoundInfoSection();
            this.SoundGroupInfoSection = new SoundGroupInfoSection();
            this.BankInfoSection = new BankInfoSection();
            this.WaveArchiveInfoSection = new WaveArchiveInfoSection();
            this.GroupInfoSection = new GroupInfoSection();
            this.PlayerInfoSection = new PlayerInfoSection();
            this.FileInfoSection = new FileInfoSection();
            this.SoundArchivePlayerInfoSection = new SoundArchivePlayerInfo();
        }

        /// <summary>
        /// Builds a new array on each read, but it holds the same section instances in a fixed
        /// order: sound, sound group, bank, wave archive, group, player, file, then the player
        /// limits.
        /// </summary>
        [ObjectReference(HasType = true, HasOffset = true, OriginPath = "..")]
        public IList<object> Sections
        {
            get
            {
                return new object[]
                {
                    this.SoundInfoSection, this.SoundGroupInfoSection, this.BankInfoSection, this.WaveArchiveInfoSection,
                    this.GroupInfoSection, this.PlayerInfoSection, this.FileInfoSection, this.SoundArchivePlayerInfoSection,
                };
            }
        }

        public SoundInfoSection SoundInfoSection { get; private set; }
        public SoundGroupInfoSection SoundGroupInfoSection { get; private set; }
        public BankInfoSection BankInfoSection { get; private set; }
        public WaveArchiveInfoSection WaveArchiveInfoSection { get; private set; }
        public GroupInfoSection GroupInfoSection { get; private set; }
        public PlayerInfoSection PlayerInfoSection { get; private set; }
        public FileInfoSection FileInfoSection { get; private set; }
        public SoundArchivePlayerInfo SoundArchivePlayerInfoSection { get; private set; }
    }

    [ElementType(0x2100)] public class SoundInfoSection : ReferenceTable<SoundInfo> { }
    [ElementType(0x2104)] public class SoundGroupInfoSection : ReferenceTable<SoundGroupInfo> { }
    [ElementType(0x2101)] public class BankInfoSection : ReferenceTable<BankInfo> { }
    [ElementType(0x2103)] public class WaveArchiveInfoSection : ReferenceTable<WaveArchiveInfo> { }
    [ElementType(0x2105)] public class GroupInfoSection : ReferenceTable<GroupInfo> { }
    [ElementType(0x2102)] public class PlayerInfoSection : ReferenceTable<PlayerInfo> { }
    [ElementType(0x2106)] public class FileInfoSection : ReferenceTable<FileInfo> { }

    /// <summary>
    /// A sound: file, player, volume, a reference (from here) to the kind's own information, the
    /// optional parameters, then that information.
    /// </summary>
    [ElementType(0x2200)]
    public class SoundInfo
    {
        public SoundInfo()
        {
            this.Parameters = new SoundInfoParameters();
        }

        public uint FileID { get; set; }
        public ItemID PlayerID { get; set; }
        /// <summary>
        /// Pads after the one-byte Volume so the reference that follows starts on a 4-byte
        /// boundary.
        /// </summary>
        [PostAlignment(4)]
        public byte Volume { get; set; }

        /// <summary>
        /// Returns TypeDependentInfo, which the caller sets to the kind's own information;
        /// Parameters is written between this reference and its target.
        /// </summary>
        [ObjectReference(HasType = true, HasOffset = true)]
        public object TypeDependentInfoReference
        {
            get { return this.TypeDependentInfo; }
        }

        public SoundInfoParameters Parameters { get; private set; }
        public object TypeDependentInfo { get; set; }
    }

    public class SoundInfoParameters : ParameterSet
    {
        /// <summary>
        /// Every parameter in the set is optional, so one left null is not written.
        /// </summary>
        [Field(IsOptional = true)] public ParameterUInt32 StringID { get; set; }
        [Field(IsOptional = true)] public ParameterPanParam PanParam { get; set; }
        [Field(IsOptional = true)] public ParameterPlayerParam PlayerParam { get; set; }
        [Field(IsOptional = true)] public ParameterSound3D Sound3D { get; set; }
        [Field(IsOptional = true)] public ParameterUInt32 CTRParam { get; set; }
        [Field(IsOptional = true)] public ParameterUInt32 UserParam { get; set; }
    }

    [ElementType(0x2201)]
    public class StreamSoundInfo
    {
        public ushort TrackAllocationFlags { get; set; }
        public ushort TotalChannelCount { get; set; }
    }

    [ElementType(0x2202)]
    public class WaveSoundInfo
    {
        public WaveSoundInfo()
        {
            this.Parameters = new WaveSoundInfoParameters();
        }

        public uint Index { get; set; }
        public uint AllocateTrackFlags { get; set; }
        public WaveSoundInfoParameters Parameters { get; private set; }
    }

    public class WaveSoundInfoParameters : ParameterSet
    {
        [Field(IsOptional = true)] public ParameterSends Sends { get; set; }
        [Field(IsOptional = true)] public ParameterSoundPriority Priority { get; set; }
    }

    [ElementType(0x2203)]
    public class SequenceSoundInfo
    {
        public SequenceSoundInfo()
        {
            this.BankIDTable = new Table<ItemID>();
            this.Parameters = new SequenceSoundInfoParameters();
        }

        public Table<ItemID> BankIDTable { get; private set; }
        public uint AllocateTrackFlags { get; set; }
        public SequenceSoundInfoParameters Parameters { get; private set; }
    }

    public class SequenceSoundInfoParameters : ParameterSet
    {
        [Field(IsOptional = true)] public ParameterUInt32 StartOffset { get; set; }
        [Field(IsOptional = true)] public ParameterSoundPriority Priority { get; set; }
    }

    public class StringIDParameters : ParameterSet
    {
        [Field(IsOptional = true)] public ParameterUInt32 StringID { get; set; }
    }

    [ElementType(0x2204)]
    public class SoundGroupInfo
    {
        public SoundGroupInfo()
        {
            // Both ends of the sound range start as the invalid ID and keep it unless the caller
            // sets them.
            this.SoundIDFirst = ItemID.InvalidValue;
            this.SoundIDLast = ItemID.InvalidValue;
            this.FileIDTable = new Table<uint>();
            this.Parameters = new StringIDParameters();
        }

        public ItemID SoundIDFirst { get; set; }
        public ItemID SoundIDLast { get; set; }
        public Table<uint> FileIDTable { get; private set; }

        [ObjectReference(HasType = true, HasOffset = true)]
        public object TypeDependentInfoReference
        {
            get { return this.TypeDependentInfo; }
        }

        public StringIDParameters Parameters { get; private set; }
        /// <summary>
        /// Optional, so a sound group without kind-specific information can leave this null, and
        /// the reference above then has no target.
        /// </summary>
        [Field(IsOptional = true)]
        public object TypeDependentInfo { get; set; }
    }

    [ElementType(0x2205)]
    public class WaveSoundGroupInfo
    {
        public WaveSoundGroupInfo()
        {
            this.WaveArchiveIDTable = new Table<uint>();
        }

        public Table<uint> WaveArchiveIDTable { get; private set; }
    }

    [ElementType(0x2206)]
    public class BankInfo
    {
        public BankInfo()
        {
            this.WaveArchiveIDTable = new Table<uint>();
            this.Parameters = new StringIDParameters();
        }

        public uint FileID { get; set; }
        public Table<uint> WaveArchiveIDTable { get; private set; }
        public StringIDParameters Parameters { get; private set; }
    }

    [ElementType(0x2207)]
    public class WaveArchiveInfo
    {
        public WaveArchiveInfo()
        {
            this.Parameters = new WaveArchiveInfoParameters();
        }

        public uint FileID { get; set; }
        /// <summary>
        /// Pads after the bool so Parameters starts on a 4-byte boundary.
        /// </summary>
        [PostAlignment(4)]
        public bool IsLoadTypeIndividual { get; set; }
        public WaveArchiveInfoParameters Parameters { get; private set; }
    }

    public class WaveArchiveInfoParameters : ParameterSet
    {
        [Field(IsOptional = true)] public ParameterUInt32 StringID { get; set; }
        [Field(IsOptional = true)] public ParameterUInt32 WaveCount { get; set; }
    }

    [ElementType(0x2208)]
    public class GroupInfo
    {
        public GroupInfo()
        {
            this.Parameters = new StringIDParameters();
        }

        public uint FileID { get; set; }
        public StringIDParameters Parameters { get; private set; }
    }

    [ElementType(0x2209)]
    public class PlayerInfo
    {
        public PlayerInfo()
        {
            this.Parameters = new PlayerInfoParameters();
        }

        public uint PlayableSoundMax { get; set; }
        public PlayerInfoParameters Parameters { get; private set; }
    }

    public class PlayerInfoParameters : ParameterSet
    {
        [Field(IsOptional = true)] public ParameterUInt32 StringID { get; set; }
        [Field(IsOptional = true)] public ParameterUInt32 HeapSize { get; set; }
    }

    /// <summary>
    /// A file: a reference (from here) to where it is, then that information (none for a file
    /// without output).
    /// </summary>
    [ElementType(0x220A)]
    public class FileInfo
    {
        /// <summary>
        /// Returns OriginalFileInfo itself: the location information, such as InternalFileInfo or
        /// ExternalFileInfo, or null for a file without output.
        /// </summary>
        [ObjectReference(HasType = true, HasOffset = true)]
        public object OriginalFileInfoReference
        {
            get { return this.OriginalFileInfo; }
        }

        [Field(IsOptional = true)]
        public object OriginalFileInfo { get; set; }
    }

    /// <summary>
    /// A file in the FILE block: a sized reference from the FILE block body.
    /// </summary>
    [ElementType(0x220C)]
    public class InternalFileInfo
    {
        /// <summary>
        /// Offset and size count from the FILE block body, which this path names through the
        /// archive's "FileBlock" field name, not from this info.
        /// </summary>
        [ObjectReference(HasOffset = true, HasSize = true, OriginPath = "/FileBlock/Body")]
        public object File { get; set; }
    }

    /// <summary>
    /// A file outside the archive: its path.
    /// </summary>
    [ElementType(0x220D)]
    [PostAlignment(4)]
    public class ExternalFileInfo
    {
        /// <summary>
        /// The class-level PostAlignment pads after this string so the next element starts on a
        /// 4-byte boundary.
        /// </summary>
        public NullTerminateString FilePath { get; set; }
    }

    [ElementType(0x220B)]
    public class SoundArchivePlayerInfo
    {
        public ushort SequenceSoundMax { get; set; }
        public ushort SequenceTrackMax { get; set; }
        public ushort StreamSoundMax { get; set; }
        public ushort StreamTrackMax { get; set; }
        public ushort StreamChannelMax { get; set; }
        public ushort WaveSoundMax { get; set; }
        public ushort WaveTrackMax { get; set; }
        /// <summary>
        /// Always 0. With it, the seven ushort limits (14 bytes) grow to 16 bytes, a multiple of 4.
        /// </summary>
        public ushort Padding
        {
            get { return 0; }
        }
    }
}
