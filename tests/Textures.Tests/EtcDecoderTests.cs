using System.Drawing;
using Xunit;

public class EtcDecoderTests
{
    // ETC1 with 4-bit alpha, one 4x4 block: alpha nibbles column by column (low nibble = upper row), then an
    // individual-mode block with red on the left half, blue on the right, table 0, pixel (0,0) at index "-8".
    [Fact]
    public void Etc1A4BlockDecodesToItsColoursAndAlpha()
    {
        byte[] data = new byte[64];
        new byte[] { 0x5F, 0xA0, 0x03, 0, 0, 0, 0, 0, 0x01, 0, 0x01, 0, 0x00, 0x0F, 0x00, 0xF0 }.CopyTo(data, 0);
        TileBitmaps result = EtcDecoder.DecodeEtc2Rgba(new Size(4, 4), data, 1, true);
        Bitmap color = result.ColorBitmaps[0], alpha = result.AlphaBitmaps[0];
        Assert.Equal(Color.FromArgb(247, 0, 0).ToArgb(), color.GetPixel(0, 0).ToArgb());
        Assert.Equal(Color.FromArgb(255, 2, 2).ToArgb(), color.GetPixel(1, 0).ToArgb());
        Assert.Equal(Color.FromArgb(2, 2, 255).ToArgb(), color.GetPixel(2, 0).ToArgb());
        Assert.Equal(Color.FromArgb(2, 2, 255).ToArgb(), color.GetPixel(3, 3).ToArgb());
        Assert.Equal(new byte[] { 0xFF, 0x55, 0x00, 0xAA, 0x33 },
            new[] { alpha.GetPixel(0, 0).R, alpha.GetPixel(0, 1).R, alpha.GetPixel(0, 2).R, alpha.GetPixel(0, 3).R, alpha.GetPixel(1, 0).R });
    }

    // Differential mode, flipped (top/bottom halves): base (16,0,31), delta (-1,+3,0), tables 1 and 0.
    [Fact]
    public void Etc1DifferentialFlippedBlockUsesSignedDeltaAndBothTables()
    {
        byte[] data = new byte[32];
        new byte[] { 0, 0, 0, 0, 0x23, 0xF8, 0x03, 0x87 }.CopyTo(data, 0);
        Bitmap color = EtcDecoder.DecodeEtc2Rgba(new Size(4, 4), data, 1, false).ColorBitmaps[0];
        Assert.Equal(Color.FromArgb(137, 5, 255).ToArgb(), color.GetPixel(3, 1).ToArgb());
        Assert.Equal(Color.FromArgb(125, 26, 255).ToArgb(), color.GetPixel(0, 2).ToArgb());
    }

    // Uncompressed texels follow the 8x8 tile Z-order; the next mip level follows in the data, and
    // ComposeBitmaps stacks the levels below each other, clearing the unused width.
    [Fact]
    public void TiledTexelsAndMipLevelsComposeIntoOneBitmap()
    {
        byte[] data = new byte[384];
        for (int i = 0; i < 64; i++) { data[i * 3] = (byte)i; data[192 + i * 3 + 1] = 200; }
        TileBitmaps result = EtcDecoder.DecodeRgb888Tiles(new Size(8, 8), data, 2);
        Bitmap all = EtcDecoder.ComposeBitmaps(result.ColorBitmaps);
        Assert.Equal(new Size(8, 12), all.Size);
        Assert.Equal(new[] { 0, 2, 16, 63 }, new int[] { all.GetPixel(0, 0).B, all.GetPixel(0, 1).B, all.GetPixel(4, 0).B, all.GetPixel(7, 7).B });
        Assert.Equal(Color.FromArgb(0, 200, 0).ToArgb(), all.GetPixel(3, 11).ToArgb());
        Assert.Equal(0, all.GetPixel(5, 9).A);
    }
}
