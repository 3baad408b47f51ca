/*
 * Checks the tool kit's binary output by reading fields back by hand: bit packing of quantized
 * keys, a quantized Hermite curve decoded back to its keys, and a Patricia dictionary walked bit
 * by bit. It also checks the flags of a member animation with missing and constant channels, and
 * curve evaluation past the ends of a scaled segment. Bits and Signed pull little-endian fields
 * and two's-complement numbers out of the written bytes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BraraTia.ToolDevelopmentKit;
using BraraTia.ToolDevelopmentKit.Animation.AnimationObject;
using BraraTia.ToolDevelopmentKit.Animation.Curve;
using BraraTia.ToolDevelopmentKit.Animation.Primitive;
using BraraTia.ToolDevelopmentKit.Binary;
using BraraTia.ToolDevelopmentKit.ObjectBinarization;
using Xunit;

public class BinaryTests
{
    /// <summary>
    /// Builds a little-endian integer of count bytes (at most 8) by reading from the last byte
    /// down, so b[at] ends up in the lowest bits. For example, the bytes 0x0A 0x41 give 0x410A.
    /// </summary>
    static ulong Bits(byte[] b, int at, int count)
    {
        ulong v = 0;
        for (int i = count - 1; i >= 0; i--) v = (v << 8) | b[at + i];
        return v;
    }

    /// <summary>
    /// Masks v to the given width, then subtracts 2^bits when the top bit is set. For example, with
    /// 12 bits 0xFD0 (4048) gives 4048 - 4096 = -48.
    /// </summary>
    static int Signed(ulong v, int bits)
    {
        var x = (int)(v & ((1UL << bits) - 1));
        return x >= 1 << (bits - 1) ? x - (1 << bits) : x;
    }

    [Fact]
    public void QuantizedKeysRoundAndPackTheirFields()
    {
        var stream = new ReferencedStream();
        // The frame is rounded to 12, and Write stores it less the 2f passed in (12 - 2 = 10). The
        // value 40000.6 becomes 40001, the in-slope -1.5 * 32 becomes -48, and the out-slope 2.03
        // * 32 = 64.96 becomes 65, read back as 65 / 32 = 2.03125.
        var h48 = new Hermite48FloatKey(new HermiteFloatKey(12.4f, 0, -1.5f, 2.03f)) { Value = 40000.6f };
        h48.Write(stream, 2f);
        // Frame (3.52 - 1) * 32 = 80.64 rounds to 81; slope -0.25 * 256 = -64.
        new UnifiedHermite48FloatKey(new HermiteFloatKey(3.52f, 0, -0.25f, -0.25f)) { Value = 7 }.Write(stream, 1f);
        // Frame 4095 and value 0xFFFFF fill their 12 and 20 bits, so the whole key reads
        // 0xFFFFFFFF.
        new StepLinear32FloatKey(new StepFloatKey(4095f, 0)) { Value = 0xFFFFF }.Write(stream, 0f);
        var b = stream.ToArray();
        // Two 6-byte keys plus one 4-byte key.
        Assert.Equal(16, b.Length);

        // Hermite48: frame 8 | value 16 | in 12 | out 12, slopes in 1/32 steps.
        Assert.Equal(12f, h48.Frame);
        Assert.Equal(2.03125f, h48.OutSlope);
        var k = Bits(b, 0, 6);
        Assert.Equal(10UL, k & 0xFF);
        Assert.Equal(40001UL, (k >> 8) & 0xFFFF);
        Assert.Equal(-48, Signed(k >> 24, 12));
        Assert.Equal(65, Signed(k >> 36, 12));

        // UnifiedHermite48: frame 16 in 1/32 steps | value 16 | slope 16 in 1/256 steps.
        k = Bits(b, 6, 6);
        Assert.Equal(81UL, k & 0xFFFF);
        Assert.Equal(7UL, (k >> 16) & 0xFFFF);
        Assert.Equal(-64, Signed(k >> 32, 16));

        // StepLinear32: frame 12 | value 20.
        Assert.Equal(0xFFFFFFFFUL, Bits(b, 12, 4));
        // Frame 4096 needs a 13th bit, so writing it must fail.
        Assert.ThrowsAny<Exception>(() => new StepLinear32FloatKey(new StepFloatKey(4096f, 0)).Write(stream, 0f));
    }

    [Fact]
    public void QuantizedCurveBinaryDecodesBackToItsKeys()
    {
        var segment = new HermiteFloatSegment();
        segment.Keys.Add(new HermiteFloatKey(3, 1.3f, 0, 0));
        segment.Keys.Add(new HermiteFloatKey(10, -2.2f, 0.3f, 0.3f));
        segment.Keys.Add(new HermiteFloatKey(18, 5.7f, 0, 0));
        var curve = new SegmentsFloatCurve();
        curve.Segments.Add(segment);
        var quantized = new Quantizer().Quantize(curve,
            Quantizer.Tolerance.ForScaleTranslate(7, AnimationDccToolExportOption.AnimationBakeOption.FramePrecisionType._1_1));

        var exporter = new BinaryExporter();
        ToolDevelopmentKitBinarizerBuilder.Setup(exporter);
        var b = exporter.Binarizer.ToBytes(quantized);

        // Curve header (12 bytes), flags, segment count, relative reference to the segment.
        Assert.Equal(4, BitConverter.ToInt32(b, 12));
        Assert.Equal(1, BitConverter.ToInt32(b, 16));
        // The segment reference is relative to its own field at byte 20.
        int at = 20 + BitConverter.ToInt32(b, 20);
        // The segment starts with start frame, scale and offset, then the key count, the
        // quantization type, one more byte, and the 4-byte keys from +16.
        float start = BitConverter.ToSingle(b, at), scale = BitConverter.ToSingle(b, at + 4), offset = BitConverter.ToSingle(b, at + 8);
        Assert.Equal(3, BitConverter.ToUInt16(b, at + 12));
        Assert.Equal((byte)FloatSegmentBinaryWriter.QuantizationType.UnifiedHermite32, b[at + 14]);
        Assert.Equal(2, b[at + 15]);

        for (int i = 0; i < 3; i++)
        {
            var k = Bits(b, at + 16 + 4 * i, 4);
            var key = (IHermiteFloatKey)segment.Keys[i];
            // Each key's frame is stored as 8 bits added to the start frame, its value as 12 bits
            // times scale plus offset, and its slope as a signed 12-bit count of 1/32 steps.
            Assert.Equal(key.Frame, start + (k & 0xFF));
            // Values may be off by up to one scale step; slopes by up to half a 1/32 step.
            Assert.InRange(((k >> 8) & 0xFFF) * scale + offset - key.Value, -scale, scale);
            Assert.InRange(Signed(k >> 20, 12) / 32f - key.InSlope, -1 / 64f, 1 / 64f);
        }
    }

    [Fact]
    public void PatriciaDictionaryFindsEveryKey()
    {
        // "A" is a prefix of "Arm", which is a prefix of "Arms", and "Head"/"Hand" share a first
        // letter, so the trie must split on deep bits.
        var keys = new[] { "Arm", "Leg", "Head", "Hand", "A", "Arms" };
        var dict = new DictionaryContainer();
        foreach (var key in keys) dict.Add(key, new object());

        var stream = new ReferencedStream();
        new PatriciaDictionarizer().WriteBinary(dict, stream);
        var values = new Dictionary<int, string>();
        // Records where each key's value slot starts, marks that spot as the target of the key's
        // entry and writes 4 bytes, so every target has its own position. The string pool and
        // reference resolution then fill in the relative name and data offsets.
        foreach (var key in keys) { values[(int)stream.Position] = key; stream.PutTarget(dict[key]); stream.WriteInt(0); }
        stream.DumpStringPool();
        stream.ResolveReference();
        var b = stream.ToArray();

        Assert.Equal(keys.Length, BitConverter.ToInt32(b, 0));
        // Nodes are 16 bytes after the 4-byte count: +0 bit index, +4 and +6 left and right child,
        // +8 name offset, +12 data offset. Node 0 is the root whose left child starts the search.
        Func<int, int, int> field = (node, offset) => 4 + 16 * node + offset;
        foreach (var key in keys)
        {
            var bytes = Encoding.UTF8.GetBytes(key);
            // Bits are numbered from the most significant bit of the first byte; bits past the end
            // of the key read as 0.
            Func<int, int> bit = i => i / 8 < bytes.Length ? (bytes[i / 8] >> (7 - i % 8)) & 1 : 0;
            int parent = 0, child = BitConverter.ToUInt16(b, field(0, 4));
            // Descent stops when the child's bit index does not exceed the parent's, which marks a
            // link back up to the node that holds the key.
            while (BitConverter.ToInt32(b, field(child, 0)) > BitConverter.ToInt32(b, field(parent, 0)))
            {
                parent = child;
                child = BitConverter.ToUInt16(b, field(child, bit(BitConverter.ToInt32(b, field(child, 0))) == 0 ? 4 : 6));
            }

            int name = field(child, 8) + BitConverter.ToInt32(b, field(child, 8));
            Assert.Equal(key, Encoding.UTF8.GetString(b, name, Array.IndexOf(b, (byte)0, name) - name));
            Assert.Equal(key, values[field(child, 12) + BitConverter.ToInt32(b, field(child, 12))]);
        }
    }

    [Fact]
    public void MemberAnimationFlagsMarkMissingAndConstantChannels()
    {
        var constant = new SegmentsFloatCurve();
        constant.Segments.Add(new LinearFloatSegment());
        constant.Segments[0].Keys.Add(new LinearFloatKey(0, 2.5f));
        var member = new MemberAnimationDataBinary
        {
            OwnerAnimation = new AnimationDataBinary { TargetAnimationGroupName = "CameraAnimation" },
            Path = "Camera.Position",
            Animation = new Vector3Animation { XCurve = null, YCurve = constant, ZCurve = null },
        };
        var exporter = new BinaryExporter();
        ToolDevelopmentKitBinarizerBuilder.Setup(exporter);
        var b = exporter.Binarizer.ToBytes(member);

        // Flags: NotExistX (bit 3), ConstantY (bit 1), NotExistZ (bit 5); then path, target and
        // channel names, the Vector3Animation type number and the three channel slots.
        Assert.Equal(0x2Au, BitConverter.ToUInt32(b, 0));
        Assert.Equal(0, BitConverter.ToInt32(b, 8));
        Assert.Equal(4u, BitConverter.ToUInt32(b, 16));
        // The constant Y channel stores its value 2.5 directly in its slot.
        Assert.Equal(2.5f, BitConverter.ToSingle(b, 24));
    }

    [Fact]
    public void CurveEndsUseTheSegmentScaleAndOffset()
    {
        var segment = new LinearFloatSegment { Scale = 2, Offset = 1 };
        segment.Keys.Add(new LinearFloatKey(0, 0));
        segment.Keys.Add(new LinearFloatKey(10, 3));
        var curve = new SegmentsFloatCurve();
        curve.Segments.Add(segment);
        // Inside the keys: 1.5 * 2 + 1 = 4. Past the end the last key's 3 is used (3 * 2 + 1 = 7),
        // and before the start the first key's 0 is used (0 * 2 + 1 = 1).
        Assert.Equal(4f, curve.Evaluate(5));
        Assert.Equal(7f, curve.Evaluate(15));
        Assert.Equal(1f, curve.Evaluate(-5));
    }
}
