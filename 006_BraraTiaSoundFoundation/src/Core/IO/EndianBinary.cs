/*
 * Lets callers pick the byte order by type. BinaryReader and BinaryWriter already read and write
 * numbers little-endian, so the little-endian classes only add factories. The big-endian factories
 * return private subclasses that byte-swap each 16-, 32- and 64-bit integer, float and double
 * around the base call, using EndianSwap. Bytes, chars and strings pass through unchanged and
 * follow the encoding given to Create.
 */
using System;
using System.IO;
using System.Text;

namespace BraraTia.SoundFoundation.Core.IO
{
    /// <summary>リトルエンディアンで読み込みます。</summary>
    public class LittleEndianBinaryReader : BinaryReader
    {
        protected LittleEndianBinaryReader(Stream input, Encoding encoding) : base(input, encoding) { }

        /// <summary>
        /// Every one-argument Create here falls back to new UTF8Encoding(), which affects only char
        /// and string handling.
        /// </summary>
        public static LittleEndianBinaryReader Create(Stream input) { return Create(input, new UTF8Encoding()); }

        public static LittleEndianBinaryReader Create(Stream input, Encoding encoding)
        {
            return new LittleEndianBinaryReader(input, encoding);
        }
    }

    /// <summary>ビッグエンディアンで読み込みます。</summary>
    public class BigEndianBinaryReader : BinaryReader
    {
        protected BigEndianBinaryReader(Stream input, Encoding encoding) : base(input, encoding) { }

        public static BigEndianBinaryReader Create(Stream input) { return Create(input, new UTF8Encoding()); }

        public static BigEndianBinaryReader Create(Stream input, Encoding encoding)
        {
            // Returns the swapping subclass, because a plain BigEndianBinaryReader would read
            // little-endian like its base.
            return new SwappedReader(input, encoding);
        }

        private class SwappedReader : BigEndianBinaryReader
        {
            public SwappedReader(Stream input, Encoding encoding) : base(input, encoding) { }

            /// <summary>
            /// The base reads the two bytes little-endian and Swap reverses them: bytes 12 34 read
            /// as 0x3412, and Swap gives 0x1234, the big-endian value.
            /// </summary>
            public override short ReadInt16() { return (short)EndianSwap.Swap((ushort)base.ReadInt16()); }
            public override ushort ReadUInt16() { return EndianSwap.Swap(base.ReadUInt16()); }
            public override int ReadInt32() { return (int)EndianSwap.Swap((uint)base.ReadInt32()); }
            public override uint ReadUInt32() { return EndianSwap.Swap(base.ReadUInt32()); }
            public override long ReadInt64() { return (long)EndianSwap.Swap((ulong)base.ReadInt64()); }
            public override ulong ReadUInt64() { return EndianSwap.Swap(base.ReadUInt64()); }
            /// <summary>
            /// Reads through the overridden ReadUInt32, so the bit pattern is already swapped;
            /// GetBytes and ToSingle then reinterpret it in one and the same machine byte order.
            /// </summary>
            public override float ReadSingle() { return BitConverter.ToSingle(BitConverter.GetBytes(ReadUInt32()), 0); }
            public override double ReadDouble() { return BitConverter.Int64BitsToDouble(ReadInt64()); }
        }
    }

    /// <summary>リトルエンディアンで書き込みます。</summary>
    public class LittleEndianBinaryWriter : BinaryWriter
    {
        protected LittleEndianBinaryWriter(Stream output, Encoding encoding) : base(output, encoding) { }

        public static LittleEndianBinaryWriter Create(Stream output) { return Create(output, new UTF8Encoding()); }

        public static LittleEndianBinaryWriter Create(Stream output, Encoding encoding)
        {
            return new LittleEndianBinaryWriter(output, encoding);
        }
    }

    /// <summary>ビッグエンディアンで書き込みます。</summary>
    public class BigEndianBinaryWriter : BinaryWriter
    {
        protected BigEndianBinaryWriter(Stream output, Encoding encoding) : base(output, encoding) { }

        public static BigEndianBinaryWriter Create(Stream output) { return Create(output, new UTF8Encoding()); }

        public static BigEndianBinaryWriter Create(Stream output, Encoding encoding)
        {
            return new SwappedWriter(output, encoding);
        }

        private class SwappedWriter : BigEndianBinaryWriter
        {
            public SwappedWriter(Stream output, Encoding encoding) : base(output, encoding) { }

            /// <summary>
            /// base.Write calls BinaryWriter.Write(ushort) non-virtually, so the swapped value is
            /// written once; an unqualified Write would reach the override again and swap back.
            /// </summary>
            public override void Write(short value) { base.Write(EndianSwap.Swap((ushort)value)); }
            public override void Write(ushort value) { base.Write(EndianSwap.Swap(value)); }
            public override void Write(int value) { base.Write(EndianSwap.Swap((uint)value)); }
            public override void Write(uint value) { base.Write(EndianSwap.Swap(value)); }
            public override void Write(long value) { base.Write(EndianSwap.Swap((ulong)value)); }
            public override void Write(ulong value) { base.Write(EndianSwap.Swap(value)); }
            /// <summary>
            /// The float and double overloads call the virtual Write, so the swapping integer
            /// override does the byte reversal.
            /// </summary>
            public override void Write(float value) { Write(BitConverter.ToUInt32(BitConverter.GetBytes(value), 0)); }
            public override void Write(double value) { Write(BitConverter.DoubleToInt64Bits(value)); }
        }
    }

    internal static class EndianSwap
    {
        public static ushort Swap(ushort v) { return (ushort)((v >> 8) | (v << 8)); }
        /// <summary>
        /// Mirrors the bytes: 0x11223344 gives 0x44332211 (0x11 from v &gt;&gt; 24, then 0x2200,
        /// 0x330000 and 0x44000000).
        /// </summary>
        public static uint Swap(uint v) { return (v >> 24) | ((v >> 8) & 0xFF00) | ((v << 8) & 0xFF0000) | (v << 24); }
        /// <summary>
        /// Swaps each 32-bit half and exchanges the halves, so the low word's bytes end up highest.
        /// </summary>
        public static ulong Swap(ulong v) { return ((ulong)Swap((uint)v) << 32) | Swap((uint)(v >> 32)); }
    }
}
