/*
 * Models a WAV file as its format and sampler chunks, and answers the WaveFile properties by
 * forwarding to them. WaveFileWavReader fills both chunks through their Read methods and sets
 * FrameCount itself from the data chunk size, because no chunk here stores it. Changing channels,
 * bit depth or rate through the format chunk setters recomputes the derived block alignment and
 * byte rate. Loop points come only from the first loop in the sampler chunk.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.IO;

namespace BraraTia.SoundFoundation.FileFormats.Wave
{
    public class WaveFileWav : WaveFile
    {
        #region 列挙型

        /// <summary>
        /// Read casts the raw tag value into this enum, so values not listed here are kept as plain
        /// numbers.
        /// </summary>
        private enum FormatTag : short
        {
            //! 未定義
            Unknown = 0,
            //! PCM
            Pcm = 1,
            //! ADPCM
            Adpcm = 2,
            //! IEEEフォーマット
            IeeeFloat = 3,
        }

        #endregion

        #region クラス

        #region WavFormatChunk クラス

        /// <summary>
        /// Defaults describe 16-bit mono at 32000 Hz, with the derived fields already consistent: 2
        /// bytes per block and 64000 bytes per second.
        /// </summary>
        public class WavFormatChunk
        {
            private FormatTag m_FormatTag = FormatTag.Pcm;
            private UInt16 m_ChannelCount = 1;
            private UInt64 m_SampleRate = 32000;
            private UInt64 m_AverageBytesPerSecond = 64000;
            private UInt16 m_BlockAlign = 2;
            private UInt16 m_SampleBit = 16;

            /// <summary>
            /// Each of these setters calls Complement, so the block alignment and byte rate always
            /// follow the last change.
            /// </summary>
            public UInt16 ChannelCount
            {
                get { return this.m_ChannelCount; }
                set
                {
                    this.m_ChannelCount = value;
                    this.Complement();
                }
            }

            public UInt16 SampleBit
            {
                get { return this.m_SampleBit; }
                set
                {
                    this.m_SampleBit = value;
                    this.Complement();
                }
            }            

            public UInt64 SampleRate
            {
                get { return this.m_SampleRate; }
                set
                {
                    this.m_SampleRate = value;
                    this.Complement();
                }
            }

            /// <summary>
            /// Fields are read in file order, using the byte order of the reader it is given.
            /// Complement is not called, so inconsistent values in the file are kept as they are.
            /// Bytes past these 16 are skipped by the caller's chunk positioning.
            /// </summary>
            public void Read(BinaryReader reader)
            {
                this.m_FormatTag = (FormatTag)reader.ReadInt16();
                this.m_ChannelCount = reader.ReadUInt16();
                this.m_SampleRate = reader.ReadUInt32();
                this.m_AverageBytesPerSecond = reader.ReadUInt32();
                this.m_BlockAlign = reader.ReadUInt16();
                this.m_SampleBit = reader.ReadUInt16();
            }

            /// <summary>
            /// Bytes per sample are rounded up from bits. For example, 2 channels at 24 bits give a
            /// block align of 2*3 = 6, and at 44100 Hz that is 264600 bytes per second.
            /// </summary>
            private void Complement()
            {
                this.m_BlockAlign = (UInt16)(this.m_ChannelCount * ((this.m_SampleBit + 7) / 8));
                this.m_AverageBytesPerSecond = this.m_BlockAlign * this.m_SampleRate;
            }
        }

        #endregion

        #region SampleLoop クラス

        /// <summary>
        /// One loop record of six Int32 values, 24 bytes in all. Only start and end are exposed.
        /// </summary>
        public class SampleLoop
        {
            // パラメータは以下のとおり。
            // 0.Cue        Identifierと対応する再生ポイント。
            // 1.Type       Loopの種類。0：Forwardループ。その他未定義
            // 2.Start      Identifierに対応するCruePos（再生ポイント）同士が関連して動作させるためのパラメーター
            // 3.End        ∥
            // 4.Fraction   再生できる超サンプリング値。
            // 5.Count      ループ回数。ループ回数が未定義の場合は0になる。
            private Int32 m_Cue;
            private Int32 m_Type;
            private Int32 m_Start;
            private Int32 m_End;
            private Int32 m_Fraction;
            private Int32 m_Count;

            public Int32 StartFrame
            {
                get { return this.m_Start; }
                set { this.m_Start = value; }
            }

            public Int32 EndFrame
            {
                get { return this.m_End; }
                set { this.m_End = value; }
            }

            /// <summary>
            /// Reads the six values in the order listed above.
            /// </summary>
            public void Read(BinaryReader reader)
            {
                this.m_Cue = reader.ReadInt32();
                this.m_Type = reader.ReadInt32();
                this.m_Start = reader.ReadInt32();
                this.m_End = reader.ReadInt32();
                this.m_Fraction = reader.ReadInt32();
                this.m_Count = reader.ReadInt32();
            }
        }

        #endregion

        #region WavSamplerChunk クラス

        /// <summary>
        /// Holds the sampler chunk header and its loop records. The loop properties use only the
        /// first record.
        /// </summary>
        public class WavSamplerChunk
        {
            private Int32 m_Manufacturer;    // 制作会社
            private Int32 m_Product;         // プロダクト情報(不明)            
            private Int32 m_SamplePeriod;    // 1000000000÷サンプリングレート
            private Int32 m_PitchFraction;   // 超サンプリング値(BasePitchから100セント単位で数値が入る)
            private Int32 m_Gain;
            private Int32 m_Loop;
            private Int32 m_SamplerData;     // サンプラーで使用するデータサイズ。
            
            /// <summary>
            /// An empty array means no loop until Read or a loop setter fills it.
            /// </summary>
            private SampleLoop[] m_sampleLoops = new SampleLoop[0];

            public Boolean IsLoop
            {
                get { return (this.m_sampleLoops.Length > 0); }
            }

            /// <summary>
            /// Returns -1 when there is no loop. The setter creates a single loop when none exists,
            /// and truncates the value to Int32.
            /// </summary>
            public Int64 LoopStartFrame
            {
                get
                {
                    if (this.m_sampleLoops.Length == 0)
                    {
                        return -1;
                    }
                    return this.m_sampleLoops[0].StartFrame;
                }
                set
                {
                    if (this.m_sampleLoops.Length == 0)
                    {
                        this.m_sampleLoops = new SampleLoop[] { new SampleLoop() };
                    }
                    this.m_sampleLoops[0].StartFrame = (Int32)value;
                }
            }

            public Int64 LoopEndFrame
            {
                get
                {
                    if (this.m_sampleLoops.Length == 0)
                    {
                        return -1;
                    }
                    // The stored end is reported plus one, so a stored 999 appears as 1000 and the
                    // setter turns 1000 back into 999.
                    return this.m_sampleLoops[0].EndFrame + 1;// loop_endではなくstart_lengthを保存しているみたいです。
                }
                set
                {
                    if (this.m_sampleLoops.Length == 0)
                    {
                        this.m_sampleLoops = new SampleLoop[] { new SampleLoop() };
                    }
                    this.m_sampleLoops[0].EndFrame = (Int32)(value - 1); // loop_endではなくstart_lengthを保存しているみたいです。
                }
            }

            /// <summary>
            /// 60 is the key reported when no sampler chunk has been read; Read replaces it with
            /// the fourth Int32 of the chunk.
            /// </summary>
            private Int32 m_OriginalKey = 60;
            public Int32 OriginalKey
            {
                get { return this.m_OriginalKey; }
                set { this.m_OriginalKey = value; }
            }

            /// <summary>
            /// The header is nine Int32 values (36 bytes), and the loop count is the eighth.
            /// </summary>
            public void Read(BinaryReader reader)
            {
                this.m_Manufacturer    = reader.ReadInt32();
                this.m_Product         = reader.ReadInt32();
                this.m_SamplePeriod    = reader.ReadInt32();
                this.m_OriginalKey     = reader.ReadInt32();
                this.m_PitchFraction   = reader.ReadInt32();
                this.m_Gain            = reader.ReadInt32();
                this.m_Loop            = reader.ReadInt32();
                Int32 aNumLoop         = reader.ReadInt32();
                this.m_SamplerData     = reader.ReadInt32();

                // ループデータ1件は Int32 × 6 = 24 バイト
                Stream stream = reader.BaseStream;
                // Each loop needs 24 bytes, so with 100 bytes left at most 4 loops are accepted. A
                // negative count, or one too large for a seekable stream, is rejected before the
                // array is allocated. Non-seekable streams only get the negative check.
                if (aNumLoop < 0 ||
                    (stream.CanSeek && aNumLoop > (stream.Length - stream.Position) / 24))
                {
                    throw new WaveFileReaderException("Invalid format");
                }

                // ループデータの読み込み
                SampleLoop[] values = new SampleLoop[aNumLoop];
                // The array is installed before it is filled, so a read that throws midway leaves
                // the later entries null.
                this.m_sampleLoops = values;

                for (Int32 i = 0; i < aNumLoop; i++)
                {
                    SampleLoop aValue = new SampleLoop();
                    aValue.Read(reader);
                    values[i] = aValue;
                }
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Both chunks start with defaults, so a WaveFile created without a reader still reports a
        /// usable format and no loop.
        /// </summary>
        private WavFormatChunk m_FormatChunk = new WavFormatChunk();
        private WavSamplerChunk m_SamplerChunk = new WavSamplerChunk();

        public WavFormatChunk FormatChunk
        {
            get { return this.m_FormatChunk; }
            set { this.m_FormatChunk = value; }
        }

        public WavSamplerChunk SamplerChunk
        {
            get { return this.m_SamplerChunk; }
            set { this.m_SamplerChunk = value; }
        }

        #region NativeFileFormat

        public override Boolean IsLoop
        {
            get { return this.m_SamplerChunk.IsLoop; }
        }
        public override Int64 LoopStartFrame
        {
            get { return this.m_SamplerChunk.LoopStartFrame; }
            set { this.m_SamplerChunk.LoopStartFrame = value; }
        }
        public override Int64 LoopEndFrame
        {
            get { return this.m_SamplerChunk.LoopEndFrame; }
            set { this.m_SamplerChunk.LoopEndFrame = value; }
        }
        /// <summary>
        /// The setter casts to UInt16, so a negative count wraps to a large value.
        /// </summary>
        public override Int32 ChannelCount
        {
            get { return this.m_FormatChunk.ChannelCount; }
            set { this.m_FormatChunk.ChannelCount = (UInt16)value; }
        }
        /// <summary>
        /// Set by the reader from the data size rather than derived here, and 0 until then.
        /// </summary>
        private Int64 m_FrameCount=0;
        public override Int64 FrameCount 
        {
            get { return this.m_FrameCount; }
            set { this.m_FrameCount = value; }
        }        
        public override Int32 SampleBit
        {
            get { return this.m_FormatChunk.SampleBit; }
            set { this.m_FormatChunk.SampleBit = (UInt16)value; }
        }
        /// <summary>
        /// The rate is stored as UInt64 but exposed as Int32, and is cast in both directions.
        /// </summary>
        public override Int32 SampleRate
        {
            get { return (Int32)this.m_FormatChunk.SampleRate; }
            set { this.m_FormatChunk.SampleRate = (UInt64)value; }
        }
        public override Int32 OriginalKey 
        {
            get { return this.m_SamplerChunk.OriginalKey; }
            set { this.m_SamplerChunk.OriginalKey = value; }
        }

        #endregion
    }
}
