/*
 * Models a wave sound set as objects for the binarization layer, with a single INFO block as its
 * only block. The INFO body holds a table of wave IDs and a reference table of per-sound metadata.
 * Each sound's metadata points to a track list, whose tracks hold note events, and to a note info
 * list. Each note event picks its note info by index, and each note info carries a wave ID index.
 */
using System.Collections.Generic;
using BraraTia.SoundFoundation.Binarization;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.WaveSoundElements;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary
{
    /// <summary>
    /// A wave sound set file: one INFO block with the wave ID table and a sound per wave sound.
    /// </summary>
    public class WaveSoundBinary : BinaryFile
    {
        public WaveSoundBinary(string signature, byte major, byte minor, byte micro, byte release)
            : base(signature, major, minor, micro, release)
        {
            this.InfoBlock = new InfoBlock();
        }

        public InfoBlock InfoBlock { get; private set; }

        internal override IEnumerable<object> Blocks
        {
            // Only the INFO block is listed, so the file gets no FILE or DATA block.
            get { return new object[] { this.InfoBlock }; }
        }
    }
}

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.WaveSoundElements
{
    [ElementType(0x6800)]
    public class InfoBlock : Block<InfoBlockBody>
    {
        public InfoBlock() : base("INFO") { }
    }

    public class InfoBlockBody
    {
        public InfoBlockBody()
        {
            this.WaveIDTable = new Table<WaveID>();
            this.WaveSoundTable = new ReferenceTable<WaveSoundMetaData>();
        }

        public Table<WaveID> WaveIDTable { get; private set; }
        public ReferenceTable<WaveSoundMetaData> WaveSoundTable { get; private set; }

        /// <summary>
        /// This is only a shortcut to the table's list. IgnoreField keeps it from being written a
        /// second time next to WaveSoundTable.
        /// </summary>
        [IgnoreField]
        public IList<WaveSoundMetaData> Items
        {
            get { return this.WaveSoundTable.Items; }
        }
    }

    [ElementType(0x4900)]
    public class WaveSoundMetaData
    {
        public WaveSoundInfo WaveSoundInfo { get; set; }
        public TrackInfoList TrackInfos { get; set; }
        public NoteInfoList NoteInfos { get; set; }
    }

    public class WaveSoundInfo
    {
        public WaveSoundInfo()
        {
            this.Parameters = new WaveSoundParameters();
        }

        public WaveSoundParameters Parameters { get; private set; }
    }

    /// <summary>
    /// All four parameters are optional fields, so a sound sets only the ones it uses.
    /// </summary>
    public class WaveSoundParameters : ParameterSet
    {
        [Field(IsOptional = true)] public ParameterPan Pan { get; set; }
        [Field(IsOptional = true)] public ParameterSingle Pitch { get; set; }
        [Field(IsOptional = true)] public ParameterSends Sends { get; set; }
        [Field(IsOptional = true)] public ParameterEnvelope Envelope { get; set; }
    }

    /// <summary>
    /// These subclasses add no members; they give the track list and the note list names of their
    /// own.
    /// </summary>
    public class TrackInfoList : ReferenceTable<TrackInfo>
    {
    }

    [ElementType(0x4904)]
    public class TrackInfo
    {
        public TrackInfo()
        {
            this.NoteEvents = new ReferenceTable<NoteEvent>();
        }

        public ReferenceTable<NoteEvent> NoteEvents { get; private set; }
    }

    /// <summary>
    /// A note event: start, length (in seconds) and the note info it plays; a wave sound's one
    /// event plays note 0 from the start.
    /// </summary>
    [ElementType(0x4906)]
    public class NoteEvent
    {
        public float Position { get; set; }
        public float Length { get; set; }
        /// <summary>
        /// This indexes the sound's NoteInfos list; a single-event sound uses 0.
        /// </summary>
        public uint NoteInfoIndex { get; set; }
    }

    public class NoteInfoList : ReferenceTable<NoteInfo>
    {
    }

    [ElementType(0x4905)]
    public class NoteInfo
    {
        public uint WaveIDIndex { get; set; }
    }
}
