using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BraraTia.SoundFoundation.Binarization;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary
{
    // The parts every binary file of the sound archive is made of. Offsets are written relative
    // to the element that holds the reference, those of a table relative to the table (its count).

    public enum ItemType : byte
    {
        Sound = 1,
        SoundGroup = 2,
        Bank = 3,
        SoundSetBank = Bank,
        Player = 4,
        WaveArchive = 5,
        Group = 6,
    }

    /// <summary>
    /// ID of a sound archive item: the item type in the top byte, the index in the lower 24 bits.
    /// </summary>
    public struct ItemID
    {
        public static readonly ItemID InvalidValue = new ItemID(uint.MaxValue);

        public ItemID(ItemType type, uint index)
            : this(((uint)type << 24) | (index & 0x00FFFFFF))
        {
        }

        public ItemID(uint value)
            : this()
        {
            this.Value = value;
        }

        public uint Value { get; private set; }

        public static explicit operator uint(ItemID id)
        {
            return id.Value;
        }

        public static explicit operator ItemID(uint value)
        {
            return new ItemID(value);
        }
    }

    /// <summary>
    /// A wave of a wave archive: the archive ID and the index of the wave in it.
    /// </summary>
    public class WaveID
    {
        public ItemID WaveArchiveID { get; set; }
        public uint WaveIndex { get; set; }
    }

    [ElementType(0x1F01)]
    public class NullTerminateString
    {
        public NullTerminateString(string value)
        {
            this.Value = value;
        }

        public string Value { get; private set; }

        public byte Terminator
        {
            get { return 0; }
        }
    }

    /// <summary>
    /// A binary file: the header, then its blocks.
    /// </summary>
    public abstract class BinaryFile
    {
        protected BinaryFile(string signature, byte major, byte minor, byte micro, byte release)
        {
            this.Header = new BinaryFileHeader(this, signature, new BinaryVersion(major, minor, micro, release));
        }

        public BinaryFileHeader Header { get; private set; }

        /// <summary>
        /// The blocks in file order; null ones are left out of the file.
        /// </summary>
        internal abstract IEnumerable<object> Blocks { get; }
    }

    /// <summary>
    /// Signature, byte order mark, header size, version, file size, block count, then a sized
    /// reference (type, offset from the file start, size) per block; padded to 0x20.
    /// </summary>
    [PostAlignment(0x20)]
    public class BinaryFileHeader
    {
        private readonly BinaryFile file;

        internal BinaryFileHeader(BinaryFile file, string signature, BinaryVersion version)
        {
            this.file = file;
            this.Signature = signature;
            this.Version = version.Value;
        }

        public string Signature { get; private set; }

        public ushort ByteOrderMark
        {
            get { return 0xFEFF; }
        }

        [ObjectReference(HasSize = true, SizeType = SizeType.Next, SizeValueType = typeof(ushort))]
        public BinaryFileHeader HeaderSize
        {
            get { return this; }
        }

        public uint Version { get; private set; }

        [ObjectReference(HasSize = true)]
        public BinaryFile FileSize
        {
            get { return this.file; }
        }

        public ushort BlockCount
        {
            get { return (ushort)this.Blocks.Count; }
        }

        public ushort Reserved
        {
            get { return 0; }
        }

        [ObjectReference(HasType = true, HasOffset = true, HasSize = true, SizeType = SizeType.Next, OriginPath = "..")]
        public IList<object> Blocks
        {
            get { return this.file.Blocks.Where(block => block != null).ToList(); }
        }
    }

    /// <summary>
    /// A block: signature and size (padding to 0x20 included), then the body.
    /// </summary>
    [PostAlignment(0x20)]
    public abstract class Block<TBody> where TBody : new()
    {
        protected Block(string signature)
        {
            this.Signature = signature;
            this.Body = new TBody();
        }

        public string Signature { get; private set; }

        [ObjectReference(HasSize = true, SizeType = SizeType.Next)]
        public Block<TBody> Size
        {
            get { return this; }
        }

        [Field("Body")]
        public TBody Body { get; private set; }
    }

    /// <summary>
    /// The count, then the items.
    /// </summary>
    [PostAlignment(4)]
    public class Table<T>
    {
        public Table()
        {
            this.Items = new List<T>();
        }

        public uint Count
        {
            get { return (uint)this.Items.Count; }
        }

        public IList<T> Items { get; private set; }
    }

    /// <summary>
    /// The count, a reference (type, offset from the count) per item, then the items.
    /// </summary>
    public class ReferenceTable<T>
    {
        public ReferenceTable()
        {
            this.Items = new List<T>();
        }

        public uint Count
        {
            get { return (uint)this.Items.Count; }
        }

        [ObjectReference(HasType = true, HasOffset = true, OriginPath = "..")]
        public IList<T> Items { get; private set; }

        public IList<T> Values
        {
            get { return this.Items; }
        }
    }

    /// <summary>
    /// Optional parameters: a bit per parameter property (declaration order) that is set, then the
    /// parameters that are set.
    /// </summary>
    public abstract class ParameterSet
    {
        public uint Flags
        {
            get
            {
                uint flags = 0;
                PropertyInfo[] properties = this.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                for (int i = 0; i < properties.Length; i++)
                {
                    if (properties[i].GetValue(this, null) != null)
                    {
                        flags |= 1u << i;
                    }
                }
                return flags;
            }
        }
    }

    [PostAlignment(4)]
    public abstract class Parameter
    {
    }

    public class ParameterUInt32 : Parameter
    {
        public uint Value { get; set; }
    }

    public class ParameterSingle : Parameter
    {
        public float Value { get; set; }
    }

    public class ParameterPan : Parameter
    {
        public byte Pan { get; set; }
        public byte SurroundPan { get; set; }
    }

    public class ParameterSends : Parameter
    {
        public byte MainSend { get; set; }
        public byte[] FxSends { get; set; }
    }

    public class ParameterEnvelope : Parameter
    {
        public ParameterAdshrEnvelope Data { get; set; }
    }

    public class ParameterAdshrEnvelope : Parameter
    {
        public byte Attack { get; set; }
        public byte Decay { get; set; }
        public byte Sustain { get; set; }
        public byte Hold { get; set; }
        public byte Release { get; set; }
    }

    public class ParameterKey : Parameter
    {
        public byte OriginalKey { get; set; }
    }

    public class ParameterVolume : Parameter
    {
        public byte Volume { get; set; }
    }

    public class ParameterInstrumentNoteParam : Parameter
    {
        public bool IsIgnoreNoteOff { get; set; }
        public byte KeyGroup { get; set; }
        public byte InterpolationType { get; set; }
    }

    public class ParameterSoundPriority : Parameter
    {
        public byte ChannelPriority { get; set; }
        public byte ReleasePriorityFixed { get; set; }
    }

    public class ParameterPlayerParam : Parameter
    {
        public byte PlayerPriority { get; set; }
        public byte ActoryPlayerID { get; set; }
    }

    public class ParameterPanParam : Parameter
    {
        [IgnoreField]
        public PanMode PanMode { get; set; }
        [IgnoreField]
        public PanCurve PanCurve { get; set; }

        public byte PanModeValue
        {
            get { return (byte)this.PanMode; }
        }

        public byte PanCurveValue
        {
            get { return (byte)this.PanCurve; }
        }
    }

    public class ParameterSound3D : Parameter
    {
        public float DecayRatio { get; set; }
        [IgnoreField]
        public DecayCurve3D DecayCurveType { get; set; }

        public byte DecayCurveTypeValue
        {
            get { return (byte)this.DecayCurveType; }
        }

        public byte DopplerFactor { get; set; }
        public bool Volume3D { get; set; }
        public bool Priority3D { get; set; }
        public bool Pan3D { get; set; }
        public bool SPan3D { get; set; }
        public bool Filter3D { get; set; }
    }
}
