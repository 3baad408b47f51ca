/*
 * Checks the bytes produced when DomBuilder turns an object into a DOM and DomWriter writes it
 * out. The fixture classes use properties and attributes to exercise field order, alignment and
 * padding, and references, and each test compares the output bytes. Write runs that whole path
 * into memory. Multi-byte values come out little-endian, as BinaryWriter writes them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundFoundation.Binarization;
using Xunit;

namespace SoundConversion.Tests
{
    public class DomWriterTests
    {
        public enum Kind : ushort { A = 1, B = 0x0302 }

        public class Base { public uint First { get { return 0x11223344; } } }

        public class Leaves : Base
        {
            public byte B { get { return 5; } }
            public Kind K { get { return Kind.B; } }
            public string S { get { return "AB"; } }
            [IgnoreField] public uint Hidden { get { return 9; } }
            [Field(IsOptional = true)] public string Missing { get { return null; } }
            public List<ushort> Items { get { return new List<ushort> { 7, 8 }; } }
        }

        public class Required { public string Missing { get { return null; } } }

        public class Aligned
        {
            public byte B { get { return 1; } }
            [Alignment(4)] public uint U { get { return 2; } }
            [Alignment(4)] public List<byte> Items { get { return new List<byte> { 3, 4 }; } }
            public Padded P { get; } = new Padded();
            public byte After { get { return 0xEE; } }
        }

        [PostAlignment(8)]
        public class Padded { public byte V { get { return 0xAA; } } }

        [ElementType(0x2100)]
        public class Blob { public uint A { get; set; } public ushort B { get; set; } }

        [Element("BlockTag")]
        public class Block { public uint Lead { get { return 0x55; } } public Blob Inner { get; } = new Blob { A = 1, B = 2 }; }

        public class Refs
        {
            public Refs() { this.Target = new Blob { A = 0xA, B = 0xB }; }
            public uint Head { get { return 0xCAFE; } }
            [ObjectReference(HasType = true, HasOffset = true, HasSize = true, SizeValueType = typeof(uint))]
            public Blob Ref { get { return this.Target; } }
            [ObjectReference(HasOffset = true)] public Blob NullRef { get { return null; } }
            [ObjectReference(HasOffset = true, HasSize = true, SizeType = SizeType.Next, SizeValueType = typeof(ushort))]
            public Padded PaddedRef { get { return this.Pad; } }
            [Field("Blk")] public Block Blk { get; } = new Block();
            [ObjectReference(HasOffset = true, OriginPath = "Blk")] public Blob InnerRef { get { return this.Blk.Inner; } }
            [ObjectReference(HasOffset = true, OriginTag = "BlockTag")] public Blob TagRef { get { return this.Blk.Inner; } }
            public Blob Target { get; private set; }
            [Alignment(8)] public Padded Pad { get; } = new Padded();
            public byte Tail { get { return 0x77; } }
        }

        /// <summary>
        /// Build runs as an argument before Run, so a build error throws here before any byte is
        /// written.
        /// </summary>
        private static byte[] Write(object obj)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            new DomWriter(writer).Run(new DomObjectWriter(), new DomBuilder().Build(obj));
            // Flushes the writer so every byte it took is in the stream before ToArray copies it
            // out.
            writer.Flush();
            return stream.ToArray();
        }

        private static string Hex(byte[] bytes) { return BitConverter.ToString(bytes); }

        [Fact]
        public void FieldsAreWrittenInDeclarationOrderBaseFirst()
        {
            // base uint, byte, enum as ushort, string chars, items; ignored and optional null left out
            Assert.Equal("44-33-22-11-05-02-03-41-42-07-00-08-00", Hex(Write(new Leaves())));
            // Required has a null string without IsOptional, which DomBuilder rejects while
            // building, before any writing.
            Assert.Throws<ArgumentException>(() => new DomBuilder().Build(new Required()));
        }

        [Fact]
        public void AlignmentPadsBeforeFieldsAndItemsAndAfterPaddedElements()
        {
            // Trace: B=01 at 0. U is aligned to 4, so three zero bytes follow and 02 starts at 4.
            // Items starts at 8 and each item is aligned on its own: 03 at 8, three zeros, then 04
            // at 12. P writes AA at 13, and PostAlignment(8) pads to 16. After is EE at 16.
            Assert.Equal(
                "01-00-00-00-02-00-00-00-03-00-00-00-04-AA-00-00-EE",
                Hex(Write(new Aligned())));
        }

        [Fact]
        public void ReferencesWriteTypeOffsetAndSizeRelativeToTheirElement()
        {
            // Layout traced from the reads: Head 0-3, Ref 4-15, NullRef 16-19, PaddedRef 20-25,
            // Blk 26-35, InnerRef 36-39, TagRef 40-43, then Target, Pad and Tail as plain fields.
            byte[] b = Write(new Refs());
            var r = new BinaryReader(new MemoryStream(b));
            Assert.Equal(0xCAFEu, r.ReadUInt32());
            Assert.Equal(0x2100, r.ReadUInt16());    // type
            Assert.Equal(0, r.ReadUInt16());
            uint targetOffset = r.ReadUInt32();
            Assert.Equal(6u, r.ReadUInt32());        // size of Blob
            Assert.Equal(0xFFFFFFFFu, r.ReadUInt32()); // null reference
            uint padOffset = r.ReadUInt32();
            Assert.Equal(8, r.ReadUInt16());         // Next: 1 byte + padding to 8
            r.ReadBytes(10);                          // Blk: Lead, Inner
            Assert.Equal(4u, r.ReadUInt32());         // Inner, relative to OriginPath Blk
            Assert.Equal(4u, r.ReadUInt32());         // and to OriginTag BlockTag
            // Without OriginPath or OriginTag the offset indexes the whole output, since the root
            // Refs starts at byte 0.
            Assert.Equal(0xAu, BitConverter.ToUInt32(b, (int)targetOffset));
            Assert.Equal(0xAA, b[padOffset]);
            // Target spans 44-49, so Pad's Alignment(8) moves it from 50 to 56.
            Assert.Equal(0u, padOffset % 8);
            // Tail being the final byte means nothing is appended after the last field.
            Assert.Equal(0x77, b[b.Length - 1]);
        }
    }
}
