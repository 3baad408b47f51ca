/*
 * Models an AIFF file as four chunk objects (common, instrument, sound data and marker) and maps
 * them onto the container-neutral WaveFile properties. Each chunk's Read consumes its fields from
 * a BinaryReader in a fixed order, starting at the reader's current position. Loop points are
 * indirect: the sustain loop stores marker ids, and the loop properties resolve those ids through
 * the marker chunk to get frame positions. Every chunk starts with defaults, so the properties
 * work before anything is read.
 */
using System.IO;
using System.Collections;
using System;

namespace BraraTia.SoundFoundation.FileFormats.Wave
{
    public class WaveFileAiff : WaveFile
    {
        #region Public Property

        /// <summary>
        /// The chunk setters replace the objects the overrides read from. Assigning null makes any
        /// property that uses that chunk throw NullReferenceException.
        /// </summary>
        public AiffCommonChunk CommonChunk
        {
            get { return _commonChunk; }
            set { _commonChunk = value; }
        }

       public AiffInstChunk InstChunk
       {
           get { return _instChunk; }
           set { _instChunk = value; }
       }

       public AiffSoundDataChunk SoundDataChunk
       {
           get { return _soundDataChunk; }
           set { _soundDataChunk = value; }
       }

        public AiffMarkerChunk MarkerChunk
        {
            get { return _markerChunk; }
            set { _markerChunk = value; }
        }

        /// <summary>
        /// Returns true only when the sustain loop's mode is not NoLoop and both its begin and end
        /// marker ids resolve to markers. An unknown id makes GetMarker return null, so the result
        /// is false.
        /// </summary>
        public override bool IsLoop
        {
            get
            {
                if (_instChunk.SustainLoop.PlayMode == AiffLoop.Mode.NoLoop)
                    return false;

                AiffMarker beginLoopMarker = _markerChunk.GetMarker(_instChunk.SustainLoop.BeginLoop);
                if (beginLoopMarker == null)
                    return false;

                AiffMarker endLoopMarker = _markerChunk.GetMarker(_instChunk.SustainLoop.EndLoop);
                if (endLoopMarker == null)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Returns the begin marker's position, or 0 when there is no loop. A missing marker is not
        /// checked for and throws NullReferenceException, so check IsLoop first.
        /// </summary>
        public override long LoopStartFrame
        {
            get
            {
                if (_instChunk.SustainLoop.PlayMode == AiffLoop.Mode.NoLoop)
                    return 0;

                short markerId = _instChunk.SustainLoop.BeginLoop;
                AiffMarker beginLoopMarker = _markerChunk.GetMarker(markerId);

                return beginLoopMarker.Position;
            }

            // Writes into the marker object held by the marker chunk, so later reads return the
            // new value. The value is dropped when the mode is NoLoop. The uint cast keeps only
            // the low 32 bits in an unchecked context, so -1 becomes 4294967295.
            set
            {
                if (_instChunk.SustainLoop.PlayMode == AiffLoop.Mode.NoLoop)
                    return;

                short markerId = _instChunk.SustainLoop.BeginLoop;
                AiffMarker beginLoopMarker = _markerChunk.GetMarker(markerId);

                beginLoopMarker.Position = (uint) value;
            }
        }

        /// <summary>
        /// Uses the same lookup, results and IsLoop precondition as LoopStartFrame, but through the
        /// sustain loop's end marker id.
        /// </summary>
        public override long LoopEndFrame
        {
            get
            {
                if (_instChunk.SustainLoop.PlayMode == AiffLoop.Mode.NoLoop)
                    return 0;

                short markerId = _instChunk.SustainLoop.EndLoop;
                AiffMarker beginLoopMarker = _markerChunk.GetMarker(markerId);

                return beginLoopMarker.Position;
            }

            // Ignored when the mode is NoLoop. Otherwise it truncates the value to uint, as the
            // start setter does.
            set
            {
                if (_instChunk.SustainLoop.PlayMode == AiffLoop.Mode.NoLoop)
                    return;

                short markerId = _instChunk.SustainLoop.EndLoop;
                AiffMarker beginLoopMarker = _markerChunk.GetMarker(markerId);

                beginLoopMarker.Position = (uint) value;
            }
        }

        public override int ChannelCount
        {
            get { return _commonChunk.NumChannels; }
            set { _commonChunk.NumChannels = (short) value; }
        }

        public override long FrameCount
        {
            get { return _commonChunk.NumSampleFrames; }
            set { _commonChunk.NumSampleFrames = (uint) value; }
        }

        public override int SampleBit
        {
            get { return _commonChunk.SampleSize; }
            set { _commonChunk.SampleSize = (short) value; }
        }

        public override int SampleRate
        {
            // The rate is stored as a double, so this getter truncates it: 22050.5 reads back as
            // 22050.
            get { return (int) _commonChunk.SampleRate; }
            set { _commonChunk.SampleRate = value; }
        }

        public override int OriginalKey
        {
            get { return _instChunk.BaseNote; }
            // Narrows the value to a byte: 60 stays 60, but 300 keeps only its low 8 bits and
            // becomes 44 in an unchecked context.
            set { _instChunk.BaseNote = (byte) value; }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Before any Read, the defaults describe a mono, 16-bit, 32000 Hz file with zero frames
        /// and no loop.
        /// </summary>
        private AiffCommonChunk _commonChunk = new AiffCommonChunk();
        private AiffInstChunk _instChunk = new AiffInstChunk();
        private AiffSoundDataChunk _soundDataChunk = new AiffSoundDataChunk();
        private AiffMarkerChunk _markerChunk = new AiffMarkerChunk();

        #endregion

        #region Nested Type

        public class AiffCommonChunk
        {
            #region Private fields

            private short _numChannels = 1;
            private uint _numSampleFrames;
            private short _sampleSize = 16;
            private double _sampleRate = 32000;

            #endregion

            #region Internal methods

            /// <summary>
            /// Reads 18 bytes: channel count, frame count and sample size, then the sample rate as
            /// an 80-bit extended float. The float is split into a 16-bit sign and exponent field
            /// and two 32-bit mantissa halves.
            /// </summary>
            public void Read(BinaryReader reader)
            {
                _numChannels = reader.ReadInt16();
                _numSampleFrames = reader.ReadUInt32();
                _sampleSize = reader.ReadInt16();

                var sampleRateExponent = reader.ReadUInt16();

                var hiManti = reader.ReadUInt32();
                var loManti = reader.ReadUInt32();
                // IeeeExtended rebuilds the value. For 44100, the exponent field is 0x400E and the
                // high mantissa is 0xAC440000, so e = 0x400E - 0x3FFF - 31 = -16, and 0xAC440000 *
                // 2^-16 = 44100. An exponent field of 0x7FFF gives double.MaxValue.
                var ieeee = new IeeeExtended(sampleRateExponent, hiManti, loManti);
                _sampleRate = ieeee.ToDouble();
            }

            #endregion
            
            #region Public Property

            public short NumChannels
            {
                get { return _numChannels; }
                set { _numChannels = value; }
            }

            public uint NumSampleFrames
            {
                get { return _numSampleFrames; }
                set { _numSampleFrames = value; }
            }

            public short SampleSize
            {
                get { return _sampleSize; }
                set { _sampleSize = value; }
            }

            public double SampleRate
            {
                get { return _sampleRate; }
                set { _sampleRate = value; }
            }

            #endregion
        }

        public class AiffInstChunk
        {
            #region Private Fields

            /// <summary>
            /// The defaults are base note 60, full 0 to 127 note and velocity ranges, and NoLoop
            /// for both loops.
            /// </summary>
            private byte _baseNote = 60;
            private byte _detune;
            private byte _lowNote;
            private byte _highNote = 127;
            private byte _lowVelocity;
            private byte _highVelocity = 127;
            private short _gain;
            private AiffLoop _sustainLoop = new AiffLoop();
            private AiffLoop _releaseLoop = new AiffLoop();

            #endregion

            #region Internal methods

            /// <summary>
            /// Reads 20 bytes: six single-byte fields, the 16-bit gain, then the sustain loop and
            /// the release loop in that order, six bytes each.
            /// </summary>
            public void Read(BinaryReader reader)
            {
                _baseNote = reader.ReadByte();
                _detune = reader.ReadByte();
                _lowNote = reader.ReadByte();
                _highNote = reader.ReadByte();
                _lowVelocity = reader.ReadByte();
                _highVelocity = reader.ReadByte();
                _gain = reader.ReadInt16();
                _sustainLoop.Read(reader);
                _releaseLoop.Read(reader);
            }

            #endregion

            #region Property

            public byte BaseNote
            {
                get { return _baseNote; }
                set { _baseNote = value; }
            }

            public byte Detune
            {
                get { return _detune; }
                set { _detune = value; }
            }

            public byte LowNote
            {
                get { return _lowNote; }
                set { _lowNote = value; }
            }

            public byte HighNote
            {
                get { return _highNote; }
                set { _highNote = value; }
            }

            public byte LowVelocity
            {
                get { return _lowVelocity; }
                set { _lowVelocity = value; }
            }

            public byte HighVelocity
            {
                get { return _highVelocity; }
                set { _highVelocity = value; }
            }

            public short Gain
            {
                get { return _gain; }
                set { _gain = value; }
            }

            public AiffLoop SustainLoop
            {
                get { return _sustainLoop; }
                set { _sustainLoop = value; }
            }

            public AiffLoop ReleaseLoop
            {
                get { return _releaseLoop; }
                set { _releaseLoop = value; }
            }

            #endregion
        }

        public class AiffSoundDataChunk
        {
            #region Private fields

            private uint _dataOffset;
            private uint _dataBlockSize;

            #endregion

            #region Internal methods

            /// <summary>
            /// Reads 8 bytes: the data offset, then the block size.
            /// </summary>
            public void Read(BinaryReader reader)
            {
                _dataOffset = reader.ReadUInt32();
                _dataBlockSize = reader.ReadUInt32();
            }

            #endregion

            #region Public Property

            public uint DataOffset
            {
                get { return _dataOffset; }

                set { _dataOffset = value; }
            }

            public uint DataBlockSize
            {
                get { return _dataBlockSize; }

                set { _dataBlockSize = value; }
            }

            #endregion
        }

        public class AiffLoop
        {
            /// <summary>
            /// Backed by short, so a ReadInt16 value casts straight in. An undefined value such as
            /// 5 is kept as is and, since it is not NoLoop, counts as a loop for IsLoop.
            /// </summary>
            public enum Mode : short
            {
                NoLoop = 0,
                Forward = 1,
                ForwardBackward = 2
            }

            #region Private fields

            private Mode _playMode = Mode.NoLoop;
            /// <summary>
            /// The begin and end values are marker ids, not frame positions. WaveFileAiff resolves
            /// them through AiffMarkerChunk.GetMarker.
            /// </summary>
            private short _beginLoop;
            private short _endLoop;

            #endregion

            #region Internal method

            public void Read(BinaryReader reader)
            {
                _playMode = (Mode) reader.ReadInt16();
                _beginLoop = reader.ReadInt16();
                _endLoop = reader.ReadInt16();
            }

            #endregion

            #region Public Property

            public Mode PlayMode
            {
                get { return _playMode; }
                set { _playMode = value; }
            }

            public short BeginLoop
            {
                get { return _beginLoop; }
                set { _beginLoop = value; }
            }

            public short EndLoop
            {
                get { return _endLoop; }
                set { _endLoop = value; }
            }

            #endregion
        }

        /// <summary>
        /// A named position, whose Position is what the loop frame properties return.
        /// </summary>
        public class AiffMarker
        {
            private uint _position;
            private string _name;

            public uint Position
            {
                get { return _position; }
                set { _position = value; }
            }

            public string Name
            {
                get { return _name; }
                set { _name = value; }
            }
        }

        public class AiffMarkerChunk
        {
            #region Private fields

            /// <summary>
            /// Keys are boxed short ids, kept sorted. The default comparer for short compares only
            /// with another short, so lookups must pass a short, which GetMarker's parameter
            /// ensures.
            /// </summary>
            private readonly SortedList _markers = new SortedList();

            #endregion

            #region Public methods

            /// <summary>
            /// Returns null for an id with no marker, because the non-generic SortedList indexer
            /// does that for a missing key.
            /// </summary>
            public AiffMarker GetMarker(short id)
            {
                return (AiffMarker) _markers[id];
            }

            #endregion
            
            #region Internal methods

            /// <summary>
            /// Replaces all markers with the ones read: a 16-bit count, then for each marker a
            /// 16-bit id, a 32-bit position, a length byte and the name characters. Each entry is
            /// padded to an even offset, so offset 13 moves to 14 and 14 stays. The padding sets
            /// BaseStream.Position, so the stream must be seekable. A repeated id makes
            /// SortedList.Add throw ArgumentException.
            /// </summary>
            public void Read(BinaryReader reader)
            {
                // Clears all markers
                _markers.Clear();

                // Gets mark count
                ushort numComments = reader.ReadUInt16();

                // Gets markers
                for (int i = 0; i < numComments; i++)
                {
                    // Gets marker ID
                    short id = reader.ReadInt16();

                    // Gets position
                    uint position = reader.ReadUInt32();

                    // Gets character count
                    byte count = reader.ReadByte();

                    // Creates marker
                    AiffMarker marker = new AiffMarker();
                    marker.Position = position;
                    // The length is a single byte, so a name holds at most 255 characters.
                    marker.Name = new string(reader.ReadChars(count));

                    // Adds to the dictionary
                    _markers.Add(id, marker);

                    // Even address adjustment
                    reader.BaseStream.Position = (reader.BaseStream.Position + 1) & ~1;
                }
            }

            #endregion
        }

        #endregion
    }
}
