/*
 * Models a bank binary file as an object tree for the binarization attributes. The file has one
 * INFO block. Its body holds a table of wave IDs and a reference table of instruments. Each
 * instrument holds a reference table of key regions, each key region a reference table of velocity
 * regions, and each velocity region a set of optional parameters.
 */
using System.Collections.Generic;
using BraraTia.SoundFoundation.Binarization;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.BankElements;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary
{
    /// <summary>
    /// A bank file: one INFO block with the wave ID table and the instruments.
    /// </summary>
    public class BankBinary : BinaryFile
    {
        public BankBinary(string signature, byte major, byte minor, byte micro, byte release)
            : base(signature, major, minor, micro, release)
        {
            this.InfoBlock = new InfoBlock();
        }

        public InfoBlock InfoBlock { get; private set; }

        internal override IEnumerable<object> Blocks
        {
            // The only block; BinaryFileHeader drops null entries from this sequence, so
            // BlockCount is 1 while InfoBlock is set.
            get { return new object[] { this.InfoBlock }; }
        }
    }
}

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.BankElements
{
    [ElementType(0x5800)]
    public class InfoBlock : Block<InfoBlockBody>
    {
        public InfoBlock() : base("INFO") { }
    }

    public class InfoBlockBody
    {
        public InfoBlockBody()
        {
            this.WaveIDTable = new Table<WaveID>();
            // Both tables start empty and have private setters; content is added through their
            // Items lists.
            this.InstrumentSet = new ReferenceTable<InstrumentInfo>();
        }

        public Table<WaveID> WaveIDTable { get; private set; }
        public ReferenceTable<InstrumentInfo> InstrumentSet { get; private set; }
    }

    /// <summary>
    /// An instrument: program number, enabled flag, then its key regions.
    /// </summary>
    [ElementType(0x5900)]
    public class InstrumentInfo
    {
        public InstrumentInfo()
        {
            this.KeyRegionTable = new ReferenceTable<KeyRegionInfo>();
        }

        public int ProgramNo { get; set; }
        [IgnoreField]
        public string Name { get; set; }
        [PostAlignment(4)]
        public bool IsEnabled { get; set; }
        public ReferenceTable<KeyRegionInfo> KeyRegionTable { get; private set; }

        [IgnoreField]
        public IList<KeyRegionInfo> Items
        {
            // Returns the table's own list, not a copy, so adding a key region here adds it to
            // KeyRegionTable.
            get { return this.KeyRegionTable.Items; }
        }
    }

    [ElementType(0x5901)]
    public class KeyRegionInfo
    {
        public KeyRegionInfo()
        {
            this.VelocityRegionTable = new ReferenceTable<VelocityRegionInfo>();
        }

        public byte RangeMin { get; set; }
        [PostAlignment(4)]
        public byte RangeMax { get; set; }
        public ReferenceTable<VelocityRegionInfo> VelocityRegionTable { get; private set; }

        [IgnoreField]
        public IList<VelocityRegionInfo> Items
        {
            get { return this.VelocityRegionTable.Items; }
        }
    }

    [ElementType(0x5902)]
    public class VelocityRegionInfo
    {
        public VelocityRegionInfo()
        {
            this.Parameters = new VelocityRegionParameters();
        }

        public byte RangeMin { get; set; }
        [PostAlignment(4)]
        public byte RangeMax { get; set; }
        public uint WaveIDIndex { get; set; }
        public VelocityRegionParameters Parameters { get; private set; }
    }

    public class VelocityRegionParameters : ParameterSet
    {
        /// <summary>
        /// ParameterSet.Flags sets one bit for each non-null property here, by its index in the
        /// reflection result. If that index follows declaration order, setting only Volume and Pan
        /// gives 0b110 = 6.
        /// </summary>
        [Field(IsOptional = true)] public ParameterKey Key { get; set; }
        [Field(IsOptional = true)] public ParameterVolume Volume { get; set; }
        [Field(IsOptional = true)] public ParameterPan Pan { get; set; }
        [Field(IsOptional = true)] public ParameterSingle Pitch { get; set; }
        [Field(IsOptional = true)] public ParameterInstrumentNoteParam InstrumentNoteParam { get; set; }
        [Field(IsOptional = true)] public ParameterEnvelope Envelope { get; set; }
    }
}
