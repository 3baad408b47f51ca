/*
 * Decodes tiled, mip-mapped pixel data from one byte array into GDI+ bitmaps, giving one color
 * bitmap and one alpha bitmap per level, and can stack a level chain into one 32-bit ARGB image.
 * Each public Decode method builds a TileLayout of 8x8 tiles. For each level it locks new bitmaps
 * through BitmapLock, walks the tiles row by row, places each of a tile's 64 texels, drops those
 * outside the image, and moves one running offset, so levels are read back to back before Advance
 * halves the sizes. ETC data goes through DecodeEtcTile, DecodeEtc1Block and FillSubBlock.
 * ComposeBitmaps checks a chain and hands it to one Copy*Rows routine.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

/// <summary>
/// Every decoder keeps its layout, bitmaps and read offset in locals, and the static tables are
/// only read, so separate calls share no changing data.
/// </summary>
public static class EtcDecoder {
    /// <summary>
    /// Tracks the current level's image size, that size rounded up to whole blocks, and the number
    /// of blocks across and down. Advance moves all three to the next, half-sized level in place.
    /// </summary>
    private sealed class TileLayout {
        /// <summary>
        /// Fixed for all levels; only the sizes derived from it change.
        /// </summary>
        private readonly Size blockSize;

        /// <summary>
        /// These are mutable Size structs because Advance rewrites their fields in place for each
        /// new level.
        /// </summary>
        private Size imageSize, paddedSize, tileCount;

        public TileLayout(Size imageSize, Size blockSize) {
            this.blockSize = blockSize;
            this.imageSize = imageSize;
            // Example: a 100x60 image with 8x8 blocks pads to 104x64, which gives 13x8 tiles on
            // the next line.
            this.paddedSize = PadToBlocks(imageSize, blockSize);
            this.tileCount = new Size(this.paddedSize.Width / blockSize.Width, this.paddedSize.Height / blockSize.Height);
        }

        public int BlockWidth() => this.blockSize.Width;

        public int BlockHeight() => this.blockSize.Height;

        public int ImageWidth() => imageSize.Width;

        public int ImageHeight() => imageSize.Height;

        public int PaddedWidth() => this.paddedSize.Width;

        public int PaddedHeight() => this.paddedSize.Height;

        public int TileColumns() => this.tileCount.Width;

        public int TileRows() => this.tileCount.Height;

        /// <summary>
        /// Decoders call this after they finish a level, so level 0 uses the constructor's values.
        /// Each size is halved with integer division, so odd sizes round down: 5x3 becomes 2x1.
        /// </summary>
        public void Advance() {
            imageSize.Width = imageSize.Width / 2;
            imageSize.Height = imageSize.Height / 2;
            this.paddedSize.Width = this.paddedSize.Width / 2;
            this.paddedSize.Height = this.paddedSize.Height / 2;
            this.tileCount.Width /= 2;
            this.tileCount.Height /= 2;
            // The floor of one tile keeps small levels decodable. For a 64x16 image the tiles go
            // 8x2, 4x1, then 2x1 and 1x1 after this floor, so the 8x2 level still reads one full
            // 64-texel tile although only 16 texels fall inside it.
            if (this.tileCount.Height == 0) {
                this.tileCount.Height = 1;
            }
            if (this.tileCount.Width == 0) {
                this.tileCount.Width = 1;
            }
        }

        /// <summary>
        /// (n + b - 1) / b * b rounds up to a multiple of b: 100 with block 8 gives 107 / 8 * 8 =
        /// 104, an exact multiple stays the same, and 0 stays 0.
        /// </summary>
        private static Size PadToBlocks(Size size, Size block) {
            return new Size {
                Width = (size.Width + (block.Width - 1)) / block.Width * block.Width,
                Height = (size.Height + (block.Height - 1)) / block.Height * block.Height
            };
        }
    }

    /// <summary>
    /// With TileOrderY, this gives the in-tile x offset of the i-th stored texel of an 8x8 tile.
    /// Texels fill 2x2 quads, quads fill 4x4 quarters, and quarters fill the tile, so bits 0, 2 and
    /// 4 of i build x and bits 1, 3 and 5 build y. For i = 45 (binary 101101), x = 1 + 2 = 3 and y
    /// = 2 + 4 = 6.
    /// </summary>
    private static int[] TileOrderX = new int[] {
        0, 1, 0, 1, 2, 3, 2, 3, 0, 1, 0, 1, 2, 3, 2, 3,
        4, 5, 4, 5, 6, 7, 6, 7, 4, 5, 4, 5, 6, 7, 6, 7,
        0, 1, 0, 1, 2, 3, 2, 3, 0, 1, 0, 1, 2, 3, 2, 3,
        4, 5, 4, 5, 6, 7, 6, 7, 4, 5, 4, 5, 6, 7, 6, 7
    };

    /// <summary>
    /// Indexed like TileOrderX. TileOrderX[i] has the same parity as i, and the nibble decoders
    /// rely on this to pack texels i and i + 1 into one byte.
    /// </summary>
    private static int[] TileOrderY = new int[] {
        0, 0, 1, 1, 0, 0, 1, 1, 2, 2, 3, 3, 2, 2, 3, 3,
        0, 0, 1, 1, 0, 0, 1, 1, 2, 2, 3, 3, 2, 2, 3, 3,
        4, 4, 5, 5, 4, 4, 5, 5, 6, 6, 7, 7, 6, 6, 7, 7,
        4, 4, 5, 5, 4, 4, 5, 5, 6, 6, 7, 7, 6, 6, 7, 7
    };

    /// <summary>
    /// Rows are the ETC1 intensity modifier sets, each stored twice, with columns running from the
    /// largest negative value to the largest positive one. DecodeEtc1Block doubles its 3-bit
    /// codeword, so it reads only even rows: codeword 5 gives row 10, {-80, -24, 24, 80}.
    /// </summary>
    private static int[,] ModifierTable = new int[,] {
        { -8, -2, 2, 8 }, { -8, -2, 2, 8 },
        { -17, -5, 5, 17 }, { -17, -5, 5, 17 },
        { -29, -9, 9, 29 }, { -29, -9, 9, 29 },
        { -42, -13, 13, 42 }, { -42, -13, 13, 42 },
        { -60, -18, 18, 60 }, { -60, -18, 18, 60 },
        { -80, -24, 24, 80 }, { -80, -24, 24, 80 },
        { -106, -33, 33, 106 }, { -106, -33, 33, 106 },
        { -183, -47, 47, 183 }, { -183, -47, 47, 183 }
    };

    /// <summary>
    /// Maps the 2-bit texel index (msb &lt;&lt; 1 | lsb) to a ModifierTable column: 0 gives the
    /// small positive value, 1 the large positive, 2 the small negative and 3 the large negative.
    /// </summary>
    private static int[] ModifierIndexMap = new int[] { 2, 3, 1, 0 };

    /// <summary>
    /// Locks the whole bitmap for reading and writing in its own pixel format and unlocks it in
    /// Dispose. Every caller wraps it in a using block, so the bits are released even if decoding
    /// throws, and every Scan0 pointer taken from it is used only inside that block.
    /// </summary>
    private sealed class BitmapLock : IDisposable {
        private readonly Bitmap bitmap;

        private readonly BitmapData data;

        public BitmapLock(Bitmap bitmap) {
            this.bitmap = bitmap;
            // Because the bitmap is locked in its own format, rows have that format's layout.
            // Stride is the real row length in bytes, padding included, which is why every pixel
            // offset below multiplies by Stride rather than by the width.
            this.data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, bitmap.PixelFormat);
        }

        public BitmapData GetLockedData() => this.data;

        public void Dispose() {
            this.bitmap.UnlockBits(this.data);
        }
    }

    /// <summary>
    /// Pairs two Color arrays of equal length, both sized by the entry count given to the
    /// constructor.
    /// </summary>
    private sealed class PaletteBuffers {
        public readonly int EntryCount;

        public readonly Color[] Primary;

        public readonly Color[] Secondary;

        public PaletteBuffers(int entryCount) {
            EntryCount = entryCount;
            this.Primary = new Color[entryCount];
            this.Secondary = new Color[entryCount];
        }
    }

    /// <summary>
    /// Reads count bits ending at bit position of a 64-bit block whose upper 32 bits are in word,
    /// so position runs from 32 to 63. For count 4 at position 63 the shift is 63 - 32 - 4 + 1 =
    /// 28, which returns bits 60 to 63. count must stay below 32, because C# masks shift amounts
    /// and 1u &lt;&lt; 32 equals 1.
    /// </summary>
    private static int GetHighBits(uint word, int count, int position) {
        int shift = position - 32 - count + 1;
        uint mask = (1u << count) - 1;
        return (int)((word >> shift) & mask);
    }

    /// <summary>
    /// Does the same extraction for the lower 32 bits, where position is the bit number inside
    /// word. Count 16 at position 31 shifts by 16 and returns the upper half; at position 15 it
    /// returns the lower half.
    /// </summary>
    private static uint GetLowBits(uint word, int count, int position) {
        int shift = position - count + 1;
        uint mask = (1u << count) - 1;
        return (word >> shift) & mask;
    }

    /// <summary>
    /// Takes min first and max last, with the value in between. FillSubBlock uses it to keep color
    /// plus modifier in 0 to 255, so 250 + 42 gives 255 and 10 - 60 gives 0.
    /// </summary>
    private static int Clamp(int min, int value, int max) {
        if (value > max) {
            return max;
        }
        if (value < min) {
            return min;
        }
        return value;
    }

    /// <summary>
    /// Writes one ETC1 sub-block into the row-major RGB buffer. For each texel it takes bit n of
    /// msb and bit n of lsb, maps the pair through ModifierIndexMap, and adds that modifier from
    /// row table to all three channels of color. Index bits are numbered column by column, four per
    /// column, so a loop with columns outside and rows inside can simply count bit up. columnSkip
    /// jumps over the bits of rows in that column that belong to the other sub-block.
    /// </summary>
    private static void FillSubBlock(byte[] pixels, int stride, byte[] color, int table, uint msb, uint lsb, int bit, int left, int right, int top, int bottom, int columnSkip) {
        for (int column = left; column < right; column++) {
            for (int row = top; row < bottom; row++) {
                // Example: msb bit 1 and lsb bit 0 give index 2, which maps to column 1, the
                // smaller negative modifier.
                int index = (int)((msb >> bit) & 1) << 1;
                index |= (int)((lsb >> bit) & 1);
                bit++;
                index = ModifierIndexMap[index];
                // stride is the buffer width in texels and each texel takes 3 bytes. With stride
                // 4, the texel at column 2, row 1 starts at 3 * (1 * 4 + 2) = 18.
                int position = 3 * (row * stride + column);
                pixels[position] = (byte)Clamp(0, color[0] + ModifierTable[table, index], 255);
                pixels[position + 1] = (byte)Clamp(0, color[1] + ModifierTable[table, index], 255);
                pixels[position + 2] = (byte)Clamp(0, color[2] + ModifierTable[table, index], 255);
            }
            // In flipped mode a sub-block covers only two rows of each column. Adding 2 moves bit
            // past the other sub-block's two rows, so column 0 uses bits 0 and 1 and column 1
            // starts at bit 4.
            bit += columnSkip;
        }
    }

    /// <summary>
    /// Decodes one 64-bit ETC1 block, given as its upper and lower 32-bit halves, into a 48-byte
    /// row-major RGB buffer of 4x4 texels. Bit 33 picks individual or differential color coding and
    /// bit 32 picks side-by-side or stacked sub-blocks; the lower half holds the per-texel index
    /// bits. Each sub-block gets a base color and a 3-bit codeword and is filled by FillSubBlock,
    /// with width acting as the buffer stride and x, y as the texel origin.
    /// </summary>
    private static byte[] DecodeEtc1Block(uint high, uint low, int width, int height, int x, int y) {
        byte[] pixels = new byte[48];
        byte[] color = new byte[3];
        // Keeps the 5-bit differential base after color has been widened, because the second
        // sub-block's color is the base plus a delta.
        byte[] baseColor = new byte[3];
        byte[] secondColor = new byte[3];
        sbyte[] delta = new sbyte[3];
        int differential = GetHighBits(high, 1, 33);
        int flipped = GetHighBits(high, 1, 32);
        // The 32 index bits split into msb (the upper 16) and lsb (the lower 16); texel n uses bit
        // n of each.
        uint msb = GetLowBits(low, 16, 31);
        uint lsb = GetLowBits(low, 16, 15);
        int table;

        // Individual mode: the first sub-block's 4-bit channels sit at bits 60-63, 52-55 and
        // 44-47. Each is widened to 8 bits by copying the nibble into both halves, so 0xA becomes
        // 0xAA (170).
        if (differential == 0) {
            color[0] = (byte)GetHighBits(high, 4, 63);
            color[1] = (byte)GetHighBits(high, 4, 55);
            color[2] = (byte)GetHighBits(high, 4, 47);
            color[0] |= (byte)(color[0] << 4);
            color[1] |= (byte)(color[1] << 4);
            color[2] |= (byte)(color[2] << 4);
        }
        else {
            // Differential mode: 5-bit base channels sit at bits 59-63, 51-55 and 43-47. Each is
            // widened by (v << 3) | (v >> 2), which repeats its top 3 bits below, so 22 (10110b)
            // becomes 176 | 5 = 181 and 31 becomes 255.
            baseColor[0] = (byte)GetHighBits(high, 5, 63);
            baseColor[1] = (byte)GetHighBits(high, 5, 55);
            baseColor[2] = (byte)GetHighBits(high, 5, 47);
            color[0] = (byte)((baseColor[0] << 3) | (baseColor[0] >> 2));
            color[1] = (byte)((baseColor[1] << 3) | (baseColor[1] >> 2));
            color[2] = (byte)((baseColor[2] << 3) | (baseColor[2] >> 2));
        }
        // Codeword 1 sits at bits 37-39; shifting it left by one picks its even ModifierTable row.
        table = GetHighBits(high, 3, 39) << 1;
        // Unflipped, sub-block 1 is the left two columns and uses index bits 0-7. Flipped, it is
        // the top two rows and uses bits 0-1, 4-5, 8-9 and 12-13.
        if (flipped == 0) {
            FillSubBlock(pixels, width, color, table, msb, lsb, 0, x, x + 2, y, y + 4, 0);
        }
        else {
            FillSubBlock(pixels, width, color, table, msb, lsb, 0, x, x + 4, y, y + 2, 2);
        }

        // The second sub-block's individual 4-bit channels sit at bits 56-59, 48-51 and 40-43, and
        // are widened the same way.
        if (differential == 0) {
            color[0] = (byte)GetHighBits(high, 4, 59);
            color[1] = (byte)GetHighBits(high, 4, 51);
            color[2] = (byte)GetHighBits(high, 4, 43);
            color[0] |= (byte)(color[0] << 4);
            color[1] |= (byte)(color[1] << 4);
            color[2] |= (byte)(color[2] << 4);
        }
        else {
            // Differential deltas are 3-bit two's-complement values at bits 56-58, 48-50 and
            // 40-42. Shifting left by 5 moves the delta's sign bit into the sbyte sign bit, and
            // the arithmetic right shift by 5 spreads it. So raw 110b becomes -64 and then -2,
            // while 011b stays 3.
            delta[0] = (sbyte)GetHighBits(high, 3, 58);
            delta[1] = (sbyte)GetHighBits(high, 3, 50);
            delta[2] = (sbyte)GetHighBits(high, 3, 42);
            delta[0] = (sbyte)(delta[0] << 5);
            delta[1] = (sbyte)(delta[1] << 5);
            delta[2] = (sbyte)(delta[2] << 5);
            delta[0] = (sbyte)(delta[0] >> 5);
            delta[1] = (sbyte)(delta[1] >> 5);
            delta[2] = (sbyte)(delta[2] >> 5);
            // The delta is added to the 5-bit base before widening. Example: base 22 with delta -2
            // gives 20, which widens to 160 | 5 = 165.
            secondColor[0] = (byte)(baseColor[0] + delta[0]);
            secondColor[1] = (byte)(baseColor[1] + delta[1]);
            secondColor[2] = (byte)(baseColor[2] + delta[2]);
            color[0] = (byte)((secondColor[0] << 3) | (secondColor[0] >> 2));
            color[1] = (byte)((secondColor[1] << 3) | (secondColor[1] >> 2));
            color[2] = (byte)((secondColor[2] << 3) | (secondColor[2] >> 2));
        }
        // Codeword 2 sits at bits 34-36.
        table = GetHighBits(high, 3, 36) << 1;
        // Unflipped, sub-block 2 is the right two columns and starts at bit 8. Flipped, it is the
        // bottom two rows and starts at bit 2, with the same skip of 2.
        if (flipped == 0) {
            FillSubBlock(pixels, width, color, table, msb, lsb, 8, x + 2, x + 4, y, y + 4, 0);
        }
        else {
            FillSubBlock(pixels, width, color, table, msb, lsb, 2, x, x + 4, y + 2, y + 4, 2);
        }
        return pixels;
    }

    /// <summary>
    /// Decodes one 8x8 tile, stored as four consecutive 4x4 blocks, into 256 bytes: four 64-byte
    /// block images, each holding 16 texels of R, G, B, A in row-major order. With hasAlpha each
    /// block is 8 alpha bytes followed by an 8-byte ETC1 color block; otherwise only the color
    /// block is present and alpha is fixed at 255. offset is a local copy, so the caller must move
    /// its own offset by the same 32 or 64 bytes.
    /// </summary>
    private static byte[] DecodeEtcTile(byte[] data, int offset, bool hasAlpha) {
        byte[] tile = new byte[256];
        int blockOffset = 0;
        for (int block = 0; block < 4; block++) {
            if (hasAlpha) {
                // Alpha is stored column by column, two bytes per column and one nibble per texel:
                // byte 0's low nibble is row 0 and its high nibble row 1, and byte 1 holds rows 2
                // and 3. Row r of column c goes to r * 16 + c * 4 + 3 inside the block image.
                for (int column = 0; column < 4; column++) {
                    byte row1 = (byte)(data[offset] >> 4);
                    byte row0 = (byte)(data[offset] & 15);
                    byte row3 = (byte)(data[offset + 1] >> 4);
                    byte row2 = (byte)(data[offset + 1] & 15);
                    // (n << 4) | n widens a 4-bit alpha to 8 bits, so 0x7 becomes 0x77 (119).
                    tile[blockOffset + 16 + column * 4 + 3] = (byte)((row1 << 4) | row1);
                    tile[blockOffset + column * 4 + 3] = (byte)((row0 << 4) | row0);
                    tile[blockOffset + 48 + column * 4 + 3] = (byte)((row3 << 4) | row3);
                    tile[blockOffset + 32 + column * 4 + 3] = (byte)((row2 << 4) | row2);
                    offset += 2;
                }
            }
            else {
                for (int i = 0; i < 16; i++) {
                    tile[blockOffset + i * 4 + 3] = 255;
                }
            }
            // After any alpha bytes, offset points at the color block, read as a little-endian
            // 64-bit value. Bytes 4-7 form the upper half (mode bits, colors, codewords) and bytes
            // 0-3 the lower half (texel index bits).
            uint high = data[offset + 4] | (uint)data[offset + 5] << 8 | (uint)data[offset + 6] << 16 | (uint)data[offset + 7] << 24;
            uint low = data[offset] | (uint)data[offset + 1] << 8 | (uint)data[offset + 2] << 16 | (uint)data[offset + 3] << 24;
            // Each block is decoded into its own 4x4 buffer at origin 0, 0, and its RGB triples
            // are then interleaved with the alpha bytes already in place.
            byte[] rgb = DecodeEtc1Block(high, low, 4, 4, 0, 0);
            for (int i = 0; i < 16; i++) {
                tile[blockOffset + i * 4] = rgb[i * 3];
                tile[blockOffset + i * 4 + 1] = rgb[i * 3 + 1];
                tile[blockOffset + i * 4 + 2] = rgb[i * 3 + 2];
            }
            offset += 8;
            blockOffset += 64;
        }
        return tile;
    }

    /// <summary>
    /// Decodes levels of ETC tiles into a 24-bit color bitmap and a 256-gray alpha bitmap per
    /// level. In the 256-byte tile buffer, texel i belongs to block i / 16; the blocks go top-left,
    /// top-right, bottom-left, bottom-right, and each block is row-major. Channels are written as
    /// B, G, R because that is the memory order of Format24bppRgb.
    /// </summary>
    public static unsafe TileBitmaps DecodeEtc2Rgba(Size size, byte[] data, int levels, bool hasAlpha) {
        TileLayout layout = new TileLayout(size, new Size(8, 8));
        List<Bitmap> colors = new List<Bitmap>();
        List<Bitmap> alphas = new List<Bitmap>();
        // One offset runs through all tiles of all levels, so the levels must follow each other in
        // data with nothing between them.
        int offset = 0;
        for (int level = 0; level < levels; level++) {
            Bitmap color = new Bitmap(layout.ImageWidth(), layout.ImageHeight(), PixelFormat.Format24bppRgb);
            Bitmap alpha = CreateGrayscaleBitmap(layout.ImageWidth(), layout.ImageHeight(), 256);
            // Both bitmaps stay locked for the whole level, and the using blocks release them in
            // reverse order.
            using (BitmapLock colorLock = new BitmapLock(color))
            using (BitmapLock alphaLock = new BitmapLock(alpha)) {
                byte* colorPtr = (byte*)colorLock.GetLockedData().Scan0;
                byte* alphaPtr = (byte*)alphaLock.GetLockedData().Scan0;
                int colorStride = colorLock.GetLockedData().Stride;
                int alphaStride = alphaLock.GetLockedData().Stride;
                for (int tileY = 0; tileY < layout.TileRows(); tileY++) {
                    for (int tileX = 0; tileX < layout.TileColumns(); tileX++) {
                        byte[] tile = DecodeEtcTile(data, offset, hasAlpha);
                        // A tile takes 32 bytes of color (four 8-byte blocks), plus 32 bytes of
                        // alpha when hasAlpha is set, matching what DecodeEtcTile read.
                        offset += 32;
                        if (hasAlpha) {
                            offset += 32;
                        }
                        int pixel = 0;
                        for (int i = 0; i < 64; i++) {
                            // Trace: i = 37 is block 2, texel 5 (row 1, column 1), so x = tileX *
                            // 8 + 0 + 1 and y = tileY * 8 + 4 + 1.
                            int x = tileX * layout.BlockWidth() + i / 16 % 2 * 4 + i % 4;
                            int y = tileY * layout.BlockHeight() + i / 32 * 4 + i / 4 % 4;
                            // Texels in the padding past the image edge are decoded but dropped.
                            // Their bytes were still consumed, so the offset stays aligned for the
                            // next tile and level.
                            if (x < layout.ImageWidth() && y < layout.ImageHeight()) {
                                alphaPtr[alphaStride * y + x] = tile[pixel + 3];
                                colorPtr[colorStride * y + x * 3] = tile[pixel + 2];
                                colorPtr[colorStride * y + x * 3 + 1] = tile[pixel + 1];
                                colorPtr[colorStride * y + x * 3 + 2] = tile[pixel];
                            }
                            pixel += 4;
                        }
                    }
                }
            }
            // Bitmaps are added in level order, so index 0 of each array is the full-size level.
            colors.Add(color);
            alphas.Add(alpha);
            // Advance runs after the level is stored, so the next pass allocates half-size bitmaps
            // and reads the bytes that follow this level.
            layout.Advance();
        }
        TileBitmaps result = new TileBitmaps();
        result.ColorBitmaps = colors.ToArray();
        result.AlphaBitmaps = alphas.ToArray();
        return result;
    }

    /// <summary>
    /// Reads two bytes per texel in the TileOrderX/TileOrderY order. The second byte becomes the
    /// alpha value and also the blue and red channels, and the first byte becomes green. Every tile
    /// takes 128 bytes whether or not its texels are drawn.
    /// </summary>
    public static unsafe TileBitmaps DecodeAlphaGrayscale(Size size, byte[] data, int levels) {
        TileLayout layout = new TileLayout(size, new Size(8, 8));
        List<Bitmap> colors = new List<Bitmap>();
        List<Bitmap> alphas = new List<Bitmap>();
        int offset = 0;
        for (int level = 0; level < levels; level++) {
            Bitmap color = new Bitmap(layout.ImageWidth(), layout.ImageHeight(), PixelFormat.Format24bppRgb);
            Bitmap alpha = CreateGrayscaleBitmap(layout.ImageWidth(), layout.ImageHeight(), 256);
            using (BitmapLock colorLock = new BitmapLock(color))
            using (BitmapLock alphaLock = new BitmapLock(alpha)) {
                byte* colorPtr = (byte*)colorLock.GetLockedData().Scan0;
                byte* alphaPtr = (byte*)alphaLock.GetLockedData().Scan0;
                int colorStride = colorLock.GetLockedData().Stride;
                int alphaStride = alphaLock.GetLockedData().Stride;
                for (int tileY = 0; tileY < layout.TileRows(); tileY++) {
                    for (int tileX = 0; tileX < layout.TileColumns(); tileX++) {
                        for (int i = 0; i < 64; i++) {
                            // The tables give the texel's place inside its 8x8 tile; adding the
                            // tile corner gives image coordinates.
                            int x = tileX * layout.BlockWidth() + TileOrderX[i];
                            int y = tileY * layout.BlockHeight() + TileOrderY[i];
                            if (x < layout.ImageWidth() && y < layout.ImageHeight()) {
                                byte value = data[offset + 1];
                                alphaPtr[alphaStride * y + x] = value;
                                colorPtr[colorStride * y + x * 3] = value;
                                colorPtr[colorStride * y + x * 3 + 1] = data[offset];
                                colorPtr[colorStride * y + x * 3 + 2] = value;
                            }
                            offset += 2;
                        }
                    }
                }
            }
            colors.Add(color);
            alphas.Add(alpha);
            layout.Advance();
        }
        TileBitmaps result = new TileBitmaps();
        result.ColorBitmaps = colors.ToArray();
        result.AlphaBitmaps = alphas.ToArray();
        return result;
    }

    /// <summary>
    /// Reads one byte per texel into a 256-level gray alpha bitmap, so a tile takes 64 bytes. Each
    /// level's color bitmap comes from CreateBlackBitmap, and this method writes none of its
    /// pixels.
    /// </summary>
    public static unsafe TileBitmaps DecodeGray8Plane(Size size, byte[] data, int levels) {
        TileLayout layout = new TileLayout(size, new Size(8, 8));
        List<Bitmap> colors = new List<Bitmap>();
        List<Bitmap> alphas = new List<Bitmap>();
        int offset = 0;
        for (int level = 0; level < levels; level++) {
            Bitmap alpha = CreateGrayscaleBitmap(layout.ImageWidth(), layout.ImageHeight(), 256);
            using (BitmapLock alphaLock = new BitmapLock(alpha)) {
                byte* alphaPtr = (byte*)alphaLock.GetLockedData().Scan0;
                int alphaStride = alphaLock.GetLockedData().Stride;
                for (int tileY = 0; tileY < layout.TileRows(); tileY++) {
                    for (int tileX = 0; tileX < layout.TileColumns(); tileX++) {
                        for (int i = 0; i < 64; i++) {
                            int x = tileX * layout.BlockWidth() + TileOrderX[i];
                            int y = tileY * layout.BlockHeight() + TileOrderY[i];
                            if (x < layout.ImageWidth() && y < layout.ImageHeight()) {
                                alphaPtr[alphaStride * y + x] = data[offset];
                            }
                            offset++;
                        }
                    }
                }
            }
            Bitmap color = CreateBlackBitmap(layout.ImageWidth(), layout.ImageHeight());
            colors.Add(color);
            alphas.Add(alpha);
            layout.Advance();
        }
        TileBitmaps result = new TileBitmaps();
        result.ColorBitmaps = colors.ToArray();
        result.AlphaBitmaps = alphas.ToArray();
        return result;
    }

    /// <summary>
    /// Reads one byte per texel into a 256-level gray color bitmap and pairs each level with a
    /// CreateWhiteBitmap alpha bitmap; a tile takes 64 bytes.
    /// </summary>
    public static unsafe TileBitmaps DecodeGray16Plane(Size size, byte[] data, int levels) {
        TileLayout layout = new TileLayout(size, new Size(8, 8));
        List<Bitmap> colors = new List<Bitmap>();
        List<Bitmap> alphas = new List<Bitmap>();
        int offset = 0;
        for (int level = 0; level < levels; level++) {
            Bitmap color = CreateGrayscaleBitmap(layout.ImageWidth(), layout.ImageHeight(), 256);
            using (BitmapLock colorLock = new BitmapLock(color)) {
                byte* colorPtr = (byte*)colorLock.GetLockedData().Scan0;
                int colorStride = colorLock.GetLockedData().Stride;
                for (int tileY = 0; tileY < layout.TileRows(); tileY++) {
                    for (int tileX = 0; tileX < layout.TileColumns(); tileX++) {
                        for (int i = 0; i < 64; i++) {
                            int x = tileX * layout.BlockWidth() + TileOrderX[i];
                            int y = tileY * layout.BlockHeight() + TileOrderY[i];
                            if (x < layout.ImageWidth() && y < layout.ImageHeight()) {
                                colorPtr[colorStride * y + x] = data[offset];
                            }
                            offset++;
                        }
                    }
                }
            }
            Bitmap alpha = CreateWhiteBitmap(layout.ImageWidth(), layout.ImageHeight());
            colors.Add(color);
            alphas.Add(alpha);
            layout.Advance();
        }
        TileBitmaps result = new TileBitmaps();
        result.ColorBitmaps = colors.ToArray();
        result.AlphaBitmaps = alphas.ToArray();
        return result;
    }

    /// <summary>
    /// Reads one byte per texel: the low nibble becomes alpha and the high nibble color. Both are
    /// stored as raw 0-15 indices into 16-entry gray palettes, so nibble 9 shows as gray 153 (9 *
    /// 17).
    /// </summary>
    public static unsafe TileBitmaps DecodeEtcRgbAlpha4(Size size, byte[] data, int levels) {
        TileLayout layout = new TileLayout(size, new Size(8, 8));
        List<Bitmap> colors = new List<Bitmap>();
        List<Bitmap> alphas = new List<Bitmap>();
        int offset = 0;
        for (int level = 0; level < levels; level++) {
            Bitmap color = CreateGrayscaleBitmap(layout.ImageWidth(), layout.ImageHeight(), 16);
            Bitmap alpha = CreateGrayscaleBitmap(layout.ImageWidth(), layout.ImageHeight(), 16);
            using (BitmapLock colorLock = new BitmapLock(color))
            using (BitmapLock alphaLock = new BitmapLock(alpha)) {
                byte* colorPtr = (byte*)colorLock.GetLockedData().Scan0;
                byte* alphaPtr = (byte*)alphaLock.GetLockedData().Scan0;
                int colorStride = colorLock.GetLockedData().Stride;
                int alphaStride = alphaLock.GetLockedData().Stride;
                for (int tileY = 0; tileY < layout.TileRows(); tileY++) {
                    for (int tileX = 0; tileX < layout.TileColumns(); tileX++) {
                        for (int i = 0; i < 64; i++) {
                            int x = tileX * layout.BlockWidth() + TileOrderX[i];
                            int y = tileY * layout.BlockHeight() + TileOrderY[i];
                            if (x < layout.ImageWidth() && y < layout.ImageHeight()) {
                                alphaPtr[alphaStride * y + x] = (byte)(data[offset] & 15);
                                colorPtr[colorStride * y + x] = (byte)((data[offset] >> 4) & 15);
                            }
                            offset++;
                        }
                    }
                }
            }
            colors.Add(color);
            alphas.Add(alpha);
            layout.Advance();
        }
        TileBitmaps result = new TileBitmaps();
        result.ColorBitmaps = colors.ToArray();
        result.AlphaBitmaps = alphas.ToArray();
        return result;
    }

    /// <summary>
    /// Reads two bytes per texel: the first is the alpha index and the second the color index, both
    /// into 256-level gray palettes where index n shows gray n.
    /// </summary>
    public static unsafe TileBitmaps DecodeEtcRgbAlpha8(Size size, byte[] data, int levels) {
        TileLayout layout = new TileLayout(size, new Size(8, 8));
        List<Bitmap> colors = new List<Bitmap>();
        List<Bitmap> alphas = new List<Bitmap>();
        int offset = 0;
        for (int level = 0; level < levels; level++) {
            Bitmap color = CreateGrayscaleBitmap(layout.ImageWidth(), layout.ImageHeight(), 256);
            Bitmap alpha = CreateGrayscaleBitmap(layout.ImageWidth(), layout.ImageHeight(), 256);
            using (BitmapLock colorLock = new BitmapLock(color))
            using (BitmapLock alphaLock = new BitmapLock(alpha)) {
                byte* colorPtr = (byte*)colorLock.GetLockedData().Scan0;
                byte* alphaPtr = (byte*)alphaLock.GetLockedData().Scan0;
                int colorStride = colorLock.GetLockedData().Stride;
                int alphaStride = alphaLock.GetLockedData().Stride;
                for (int tileY = 0; tileY < layout.TileRows(); tileY++) {
                    for (int tileX = 0; tileX < layout.TileColumns(); tileX++) {
                        for (int i = 0; i < 64; i++) {
                            int x = tileX * layout.BlockWidth() + TileOrderX[i];
                            int y = tileY * layout.BlockHeight() + TileOrderY[i];
                            if (x < layout.ImageWidth() && y < layout.ImageHeight()) {
                                alphaPtr[alphaStride * y + x] = data[offset];
                                colorPtr[colorStride * y + x] = data[offset + 1];
                            }
                            offset += 2;
                        }
                    }
                }
            }
            colors.Add(color);
            alphas.Add(alpha);
            layout.Advance();
        }
        TileBitmaps result = new TileBitmaps();
        result.ColorBitmaps = colors.ToArray();
        result.AlphaBitmaps = alphas.ToArray();
        return result;
    }

    /// <summary>
    /// Reads four bits per texel into a 16-level gray color bitmap, with alpha from
    /// CreateWhiteBitmap. Tile corners are multiples of 8 and TileOrderX[i] has the parity of i, so
    /// texels come in pairs, even x then odd x, that share one byte. Even x takes the low nibble
    /// and odd x the high nibble, and a tile takes 32 bytes.
    /// </summary>
    public static unsafe TileBitmaps DecodeNibbleIndexedBitmapB(Size size, byte[] data, int levels) {
        TileLayout layout = new TileLayout(size, new Size(8, 8));
        List<Bitmap> colors = new List<Bitmap>();
        List<Bitmap> alphas = new List<Bitmap>();
        int offset = 0;
        for (int level = 0; level < levels; level++) {
            Bitmap color = CreateGrayscaleBitmap(layout.ImageWidth(), layout.ImageHeight(), 16);
            using (BitmapLock colorLock = new BitmapLock(color)) {
                byte* colorPtr = (byte*)colorLock.GetLockedData().Scan0;
                int colorStride = colorLock.GetLockedData().Stride;
                for (int tileY = 0; tileY < layout.TileRows(); tileY++) {
                    for (int tileX = 0; tileX < layout.TileColumns(); tileX++) {
                        for (int i = 0; i < 64; i++) {
                            int x = tileX * layout.BlockWidth() + TileOrderX[i];
                            int y = tileY * layout.BlockHeight() + TileOrderY[i];
                            if (x < layout.ImageWidth() && y < layout.ImageHeight()) {
                                byte lowNibble = (byte)(data[offset] & 15);
                                byte highNibble = (byte)((data[offset] >> 4) & 15);
                                colorPtr[colorStride * y + x] = (x & 1) != 0 ? highNibble : lowNibble;
                            }
                            // x is computed for texels outside the image too, so padding pairs
                            // still move the offset after their odd texel.
                            offset += (x & 1) == 0 ? 0 : 1;
                        }
                    }
                }
            }
            Bitmap alpha = CreateWhiteBitmap(layout.ImageWidth(), layout.ImageHeight());
            colors.Add(color);
            alphas.Add(alpha);
            layout.Advance();
        }
        TileBitmaps result = new TileBitmaps();
        result.ColorBitmaps = colors.ToArray();
        result.AlphaBitmaps = alphas.ToArray();
        return result;
    }

    /// <summary>
    /// Uses the same nibble pairing as DecodeNibbleIndexedBitmapB but writes the indices to a
    /// 16-level alpha bitmap; color comes from CreateBlackBitmap.
    /// </summary>
    public static unsafe TileBitmaps DecodeNibbleIndexedBitmapA(Size size, byte[] data, int levels) {
        TileLayout layout = new TileLayout(size, new Size(8, 8));
        List<Bitmap> colors = new List<Bitmap>();
        List<Bitmap> alphas = new List<Bitmap>();
        int offset = 0;
        for (int level = 0; level < levels; level++) {
            Bitmap alpha = CreateGrayscaleBitmap(layout.ImageWidth(), layout.ImageHeight(), 16);
            using (BitmapLock alphaLock = new BitmapLock(alpha)) {
                byte* alphaPtr = (byte*)alphaLock.GetLockedData().Scan0;
                int alphaStride = alphaLock.GetLockedData().Stride;
                for (int tileY = 0; tileY < layout.TileRows(); tileY++) {
                    for (int tileX = 0; tileX < layout.TileColumns(); tileX++) {
                        for (int i = 0; i < 64; i++) {
                            int x = tileX * layout.BlockWidth() + TileOrderX[i];
                            int y = tileY * layout.BlockHeight() + TileOrderY[i];
                            if (x < layout.ImageWidth() && y < layout.ImageHeight()) {
                                byte lowNibble = (byte)(data[offset] & 15);
                                byte highNibble = (byte)((data[offset] >> 4) & 15);
                                alphaPtr[alphaStride * y + x] = (x & 1) != 0 ? highNibble : lowNibble;
                            }
                            offset += (x & 1) == 0 ? 0 : 1;
                        }
                    }
                }
            }
            Bitmap color = CreateBlackBitmap(layout.ImageWidth(), layout.ImageHeight());
            colors.Add(color);
            alphas.Add(alpha);
            layout.Advance();
        }
        TileBitmaps result = new TileBitmaps();
        result.ColorBitmaps = colors.ToArray();
        result.AlphaBitmaps = alphas.ToArray();
        return result;
    }

    /// <summary>
    /// Reads a little-endian 16-bit word per texel. Bit 0 goes to a two-level alpha bitmap (0
    /// black, 1 white), and the other 15 bits, shifted down, are stored as a Format16bppRgb555
    /// pixel; word 0xFFFF gives alpha 1 and pixel 0x7FFF.
    /// </summary>
    public static unsafe TileBitmaps DecodeRgb555Tiles(Size size, byte[] data, int levels) {
        TileLayout layout = new TileLayout(size, new Size(8, 8));
        List<Bitmap> colors = new List<Bitmap>();
        List<Bitmap> alphas = new List<Bitmap>();
        int offset = 0;
        for (int level = 0; level < levels; level++) {
            Bitmap color = new Bitmap(layout.ImageWidth(), layout.ImageHeight(), PixelFormat.Format16bppRgb555);
            Bitmap alpha = CreateGrayscaleBitmap(layout.ImageWidth(), layout.ImageHeight(), 2);
            using (BitmapLock colorLock = new BitmapLock(color))
            using (BitmapLock alphaLock = new BitmapLock(alpha)) {
                ushort* colorPtr = (ushort*)colorLock.GetLockedData().Scan0;
                byte* alphaPtr = (byte*)alphaLock.GetLockedData().Scan0;
                int colorStride = colorLock.GetLockedData().Stride;
                int alphaStride = alphaLock.GetLockedData().Stride;
                for (int tileY = 0; tileY < layout.TileRows(); tileY++) {
                    for (int tileX = 0; tileX < layout.TileColumns(); tileX++) {
                        for (int i = 0; i < 64; i++) {
                            int x = tileX * layout.BlockWidth() + TileOrderX[i];
                            int y = tileY * layout.BlockHeight() + TileOrderY[i];
                            if (x < layout.ImageWidth() && y < layout.ImageHeight()) {
                                ushort value = (ushort)(data[offset] | data[offset + 1] << 8);
                                alphaPtr[alphaStride * y + x] = (byte)(value & 1);
                                value >>= 1;
                                // colorPtr indexes 16-bit pixels, so the byte stride is halved to
                                // get pixels per row.
                                colorPtr[colorStride / 2 * y + x] = value;
                            }
                            offset += 2;
                        }
                    }
                }
            }
            colors.Add(color);
            alphas.Add(alpha);
            layout.Advance();
        }
        TileBitmaps result = new TileBitmaps();
        result.ColorBitmaps = colors.ToArray();
        result.AlphaBitmaps = alphas.ToArray();
        return result;
    }

    /// <summary>
    /// Reads two bytes per texel. The first byte's low nibble is alpha, kept as a 16-level palette
    /// index, and its high nibble is blue; the second byte's low nibble is green and its high
    /// nibble red.
    /// </summary>
    public static unsafe TileBitmaps DecodeRgb444Tiles(Size size, byte[] data, int levels) {
        TileLayout layout = new TileLayout(size, new Size(8, 8));
        List<Bitmap> colors = new List<Bitmap>();
        List<Bitmap> alphas = new List<Bitmap>();
        int offset = 0;
        for (int level = 0; level < levels; level++) {
            Bitmap color = new Bitmap(layout.ImageWidth(), layout.ImageHeight(), PixelFormat.Format24bppRgb);
            Bitmap alpha = CreateGrayscaleBitmap(layout.ImageWidth(), layout.ImageHeight(), 16);
            using (BitmapLock colorLock = new BitmapLock(color))
            using (BitmapLock alphaLock = new BitmapLock(alpha)) {
                byte* colorPtr = (byte*)colorLock.GetLockedData().Scan0;
                byte* alphaPtr = (byte*)alphaLock.GetLockedData().Scan0;
                int colorStride = colorLock.GetLockedData().Stride;
                int alphaStride = alphaLock.GetLockedData().Stride;
                for (int tileY = 0; tileY < layout.TileRows(); tileY++) {
                    for (int tileX = 0; tileX < layout.TileColumns(); tileX++) {
                        for (int i = 0; i < 64; i++) {
                            int x = tileX * layout.BlockWidth() + TileOrderX[i];
                            int y = tileY * layout.BlockHeight() + TileOrderY[i];
                            if (x < layout.ImageWidth() && y < layout.ImageHeight()) {
                                byte value = data[offset];
                                alphaPtr[alphaStride * y + x] = (byte)(value & 15);
                                int blue = (value & 240) >> 4;
                                value = data[offset + 1];
                                int green = value & 15;
                                int red = (value & 240) >> 4;
                                // Multiplying by 17 maps 0-15 exactly onto 0-255: 8 gives 136 and
                                // 15 gives 255.
                                float scale = 17f;
                                colorPtr[colorStride * y + x * 3] = (byte)(blue * scale);
                                colorPtr[colorStride * y + x * 3 + 1] = (byte)(green * scale);
                                colorPtr[colorStride * y + x * 3 + 2] = (byte)(red * scale);
                            }
                            offset += 2;
                        }
                    }
                }
            }
            colors.Add(color);
            alphas.Add(alpha);
            layout.Advance();
        }
        TileBitmaps result = new TileBitmaps();
        result.ColorBitmaps = colors.ToArray();
        result.AlphaBitmaps = alphas.ToArray();
        return result;
    }

    /// <summary>
    /// Reads four bytes per texel. The first is alpha; the next three are written in Format24bppRgb
    /// memory order B, G, R, so byte 1 is blue and byte 3 red.
    /// </summary>
    public static unsafe TileBitmaps DecodeRgba8888Tiles(Size size, byte[] data, int levels) {
        TileLayout layout = new TileLayout(size, new Size(8, 8));
        List<Bitmap> colors = new List<Bitmap>();
        List<Bitmap> alphas = new List<Bitmap>();
        int offset = 0;
        for (int level = 0; level < levels; level++) {
            Bitmap color = new Bitmap(layout.ImageWidth(), layout.ImageHeight(), PixelFormat.Format24bppRgb);
            Bitmap alpha = CreateGrayscaleBitmap(layout.ImageWidth(), layout.ImageHeight(), 256);
            using (BitmapLock colorLock = new BitmapLock(color))
            using (BitmapLock alphaLock = new BitmapLock(alpha)) {
                byte* colorPtr = (byte*)colorLock.GetLockedData().Scan0;
                byte* alphaPtr = (byte*)alphaLock.GetLockedData().Scan0;
                int colorStride = colorLock.GetLockedData().Stride;
                int alphaStride = alphaLock.GetLockedData().Stride;
                for (int tileY = 0; tileY < layout.TileRows(); tileY++) {
                    for (int tileX = 0; tileX < layout.TileColumns(); tileX++) {
                        for (int i = 0; i < 64; i++) {
                            int x = tileX * layout.BlockWidth() + TileOrderX[i];
                            int y = tileY * layout.BlockHeight() + TileOrderY[i];
                            if (x < layout.ImageWidth() && y < layout.ImageHeight()) {
                                alphaPtr[alphaStride * y + x] = data[offset];
                                colorPtr[colorStride * y + x * 3] = data[offset + 1];
                                colorPtr[colorStride * y + x * 3 + 1] = data[offset + 2];
                                colorPtr[colorStride * y + x * 3 + 2] = data[offset + 3];
                            }
                            offset += 4;
                        }
                    }
                }
            }
            colors.Add(color);
            alphas.Add(alpha);
            layout.Advance();
        }
        TileBitmaps result = new TileBitmaps();
        result.ColorBitmaps = colors.ToArray();
        result.AlphaBitmaps = alphas.ToArray();
        return result;
    }

    /// <summary>
    /// Copies three bytes per texel straight into B, G, R memory order, so a tile takes 192 bytes;
    /// alpha comes from CreateWhiteBitmap.
    /// </summary>
    public static unsafe TileBitmaps DecodeRgb888Tiles(Size size, byte[] data, int levels) {
        TileLayout layout = new TileLayout(size, new Size(8, 8));
        List<Bitmap> colors = new List<Bitmap>();
        List<Bitmap> alphas = new List<Bitmap>();
        int offset = 0;
        for (int level = 0; level < levels; level++) {
            Bitmap color = new Bitmap(layout.ImageWidth(), layout.ImageHeight(), PixelFormat.Format24bppRgb);
            using (BitmapLock colorLock = new BitmapLock(color)) {
                byte* colorPtr = (byte*)colorLock.GetLockedData().Scan0;
                int colorStride = colorLock.GetLockedData().Stride;
                for (int tileY = 0; tileY < layout.TileRows(); tileY++) {
                    for (int tileX = 0; tileX < layout.TileColumns(); tileX++) {
                        for (int i = 0; i < 64; i++) {
                            int x = tileX * layout.BlockWidth() + TileOrderX[i];
                            int y = tileY * layout.BlockHeight() + TileOrderY[i];
                            if (x < layout.ImageWidth() && y < layout.ImageHeight()) {
                                colorPtr[colorStride * y + x * 3] = data[offset];
                                colorPtr[colorStride * y + x * 3 + 1] = data[offset + 1];
                                colorPtr[colorStride * y + x * 3 + 2] = data[offset + 2];
                            }
                            offset += 3;
                        }
                    }
                }
            }
            Bitmap alpha = CreateWhiteBitmap(layout.ImageWidth(), layout.ImageHeight());
            colors.Add(color);
            alphas.Add(alpha);
            layout.Advance();
        }
        TileBitmaps result = new TileBitmaps();
        result.ColorBitmaps = colors.ToArray();
        result.AlphaBitmaps = alphas.ToArray();
        return result;
    }

    /// <summary>
    /// Stores each little-endian 16-bit word unchanged as a Format16bppRgb565 pixel, so a tile
    /// takes 128 bytes; alpha comes from CreateWhiteBitmap.
    /// </summary>
    public static unsafe TileBitmaps DecodeRgb565Tiles(Size size, byte[] data, int levels) {
        TileLayout layout = new TileLayout(size, new Size(8, 8));
        List<Bitmap> colors = new List<Bitmap>();
        List<Bitmap> alphas = new List<Bitmap>();
        int offset = 0;
        for (int level = 0; level < levels; level++) {
            Bitmap color = new Bitmap(layout.ImageWidth(), layout.ImageHeight(), PixelFormat.Format16bppRgb565);
            using (BitmapLock colorLock = new BitmapLock(color)) {
                ushort* colorPtr = (ushort*)colorLock.GetLockedData().Scan0;
                int colorStride = colorLock.GetLockedData().Stride;
                for (int tileY = 0; tileY < layout.TileRows(); tileY++) {
                    for (int tileX = 0; tileX < layout.TileColumns(); tileX++) {
                        for (int i = 0; i < 64; i++) {
                            int x = tileX * layout.BlockWidth() + TileOrderX[i];
                            int y = tileY * layout.BlockHeight() + TileOrderY[i];
                            if (x < layout.ImageWidth() && y < layout.ImageHeight()) {
                                colorPtr[colorStride / 2 * y + x] = (ushort)(data[offset] | data[offset + 1] << 8);
                            }
                            offset += 2;
                        }
                    }
                }
            }
            Bitmap alpha = CreateWhiteBitmap(layout.ImageWidth(), layout.ImageHeight());
            colors.Add(color);
            alphas.Add(alpha);
            layout.Advance();
        }
        TileBitmaps result = new TileBitmaps();
        result.ColorBitmaps = colors.ToArray();
        result.AlphaBitmaps = alphas.ToArray();
        return result;
    }

    /// <summary>
    /// Creates an 8-bit indexed bitmap whose palette is a gray ramp of levels steps. Bitmap.Palette
    /// returns a copy, so the edited palette takes effect only once it is assigned back.
    /// </summary>
    private static Bitmap CreateGrayscaleBitmap(int width, int height, int levels) {
        Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
        ColorPalette palette = bitmap.Palette;
        FillGrayscalePalette(palette, levels);
        bitmap.Palette = palette;
        return bitmap;
    }

    /// <summary>
    /// Writes levels - 1 evenly spaced grays starting at 0, then makes the last ramp entry and
    /// every entry after it white (255). With 16 levels the step is 17, so entries 0-14 are 0, 17,
    /// ..., 238 and entries from 15 on are white. With 2 levels, entry 0 is black and the rest
    /// white; with 1, every entry is white.
    /// </summary>
    private static void FillGrayscalePalette(ColorPalette palette, int levels) {
        double step = 255d / (levels - 1);
        for (int i = 0; i < levels - 1; i++) {
            int value = (int)Math.Round(i * step);
            palette.Entries[i] = Color.FromArgb(value, value, value);
        }
        for (int i = levels - 1; i < palette.Entries.Length; i++) {
            palette.Entries[i] = Color.White;
        }
    }

    /// <summary>
    /// Only palette entry 0 is set, to white, so the bitmap shows white wherever its pixels hold
    /// index 0; this method writes no pixel data.
    /// </summary>
    private static Bitmap CreateWhiteBitmap(int width, int height) {
        Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
        ColorPalette palette = bitmap.Palette;
        palette.Entries[0] = Color.White;
        bitmap.Palette = palette;
        return bitmap;
    }

    /// <summary>
    /// Mirrors CreateWhiteBitmap with entry 0 set to black.
    /// </summary>
    private static Bitmap CreateBlackBitmap(int width, int height) {
        Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
        ColorPalette palette = bitmap.Palette;
        palette.Entries[0] = Color.Black;
        bitmap.Palette = palette;
        return bitmap;
    }

    /// <summary>
    /// Stacks a level chain vertically into one 32-bit ARGB bitmap as wide as the first level and
    /// as tall as all levels together: 64x32, 32x16 and 16x8 give 64x56. It returns null for an
    /// unlisted pixel format, a level that is not the integer half of the one before, or mixed
    /// formats. The array must hold at least one bitmap, because bitmaps[0] is read first.
    /// </summary>
    public static Bitmap ComposeBitmaps(Bitmap[] bitmaps) {
        if (bitmaps.Length == 1) {
            // A single bitmap skips every check and comes back as a clone in its own format, not
            // converted to ARGB.
            return (Bitmap)bitmaps[0].Clone();
        }
        PixelFormat pixelFormat = bitmaps[0].PixelFormat;
        if (pixelFormat != PixelFormat.Format16bppRgb555
            && pixelFormat != PixelFormat.Format16bppRgb565
            && pixelFormat != PixelFormat.Format24bppRgb
            && pixelFormat != PixelFormat.Format8bppIndexed) {
            return null;
        }
        Size size = bitmaps[0].Size;
        Size level = size;
        for (int i = 1; i < bitmaps.Length; i++) {
            // Integer halving matches TileLayout.Advance, so level chains made by the decoders
            // pass this size check.
            level = new Size(level.Width / 2, level.Height / 2);
            if (bitmaps[i].Size != level) {
                return null;
            }
            if (bitmaps[i].PixelFormat != pixelFormat) {
                return null;
            }
            size.Height += level.Height;
        }
        // The target is always 32bpp ARGB, and each Copy*Rows routine converts its source format
        // into B, G, R, A bytes.
        Bitmap bitmap = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
        switch (pixelFormat) {
            case PixelFormat.Format16bppRgb555:
                CopyRgb555Rows(bitmap, bitmaps);
                break;
            case PixelFormat.Format16bppRgb565:
                CopyRgb565Rows(bitmap, bitmaps);
                break;
            case PixelFormat.Format24bppRgb:
                CopyRgb24Rows(bitmap, bitmaps);
                break;
            case PixelFormat.Format8bppIndexed:
                CopyIndexedRows(bitmap, bitmaps);
                break;
        }
        return bitmap;
    }

    /// <summary>
    /// Copies each level's rows below the previous level's, with top adding up the heights. Each
    /// index is looked up in that level's own palette and written as an opaque pixel.
    /// </summary>
    private static unsafe void CopyIndexedRows(Bitmap target, Bitmap[] sources) {
        int top = 0;
        using (BitmapLock targetLock = new BitmapLock(target)) {
            byte* targetPtr = (byte*)targetLock.GetLockedData().Scan0;
            int stride = targetLock.GetLockedData().Stride;
            for (int i = 0; i < sources.Length; i++) {
                Bitmap bitmap = sources[i];
                Color[] entries = bitmap.Palette.Entries;
                using (BitmapLock sourceLock = new BitmapLock(bitmap)) {
                    byte* sourcePtr = (byte*)sourceLock.GetLockedData().Scan0;
                    int sourceStride = sourceLock.GetLockedData().Stride;
                    byte index = 0;
                    for (int j = 0; j < bitmap.Height; j++) {
                        for (int k = 0; k < bitmap.Width; k++) {
                            index = sourcePtr[sourceStride * j + k];
                            targetPtr[stride * (top + j) + k * 4] = entries[index].B;
                            targetPtr[stride * (top + j) + k * 4 + 1] = entries[index].G;
                            targetPtr[stride * (top + j) + k * 4 + 2] = entries[index].R;
                            targetPtr[stride * (top + j) + k * 4 + 3] = byte.MaxValue;
                        }
                        // The part of a target row right of a narrower level is set to transparent
                        // zero bytes, so every target byte is written.
                        for (int l = bitmap.Width; l < target.Width; l++) {
                            targetPtr[stride * (top + j) + l * 4] = 0;
                            targetPtr[stride * (top + j) + l * 4 + 1] = 0;
                            targetPtr[stride * (top + j) + l * 4 + 2] = 0;
                            targetPtr[stride * (top + j) + l * 4 + 3] = 0;
                        }
                    }
                }
                top += bitmap.Height;
            }
        }
    }

    /// <summary>
    /// Stacks rows the same way as CopyIndexedRows for 16-bit RGB555 sources. Each 5-bit channel is
    /// widened by (v &lt;&lt; 3) | (v &gt;&gt; 2), so 31 becomes 255 and 16 becomes 132.
    /// </summary>
    private static unsafe void CopyRgb555Rows(Bitmap target, Bitmap[] sources) {
        int top = 0;
        using (BitmapLock targetLock = new BitmapLock(target)) {
            byte* targetPtr = (byte*)targetLock.GetLockedData().Scan0;
            int stride = targetLock.GetLockedData().Stride;
            for (int i = 0; i < sources.Length; i++) {
                Bitmap bitmap = sources[i];
                using (BitmapLock sourceLock = new BitmapLock(bitmap)) {
                    ushort* sourcePtr = (ushort*)sourceLock.GetLockedData().Scan0;
                    // sourcePtr indexes 16-bit pixels, so the stride is counted in pixels, not
                    // bytes.
                    int sourceStride = sourceLock.GetLockedData().Stride / 2;
                    ushort pixel = 0;
                    for (int j = 0; j < bitmap.Height; j++) {
                        for (int k = 0; k < bitmap.Width; k++) {
                            pixel = sourcePtr[sourceStride * j + k];
                            // Blue is bits 0-4; masking with 0x1C and shifting right by 2 takes
                            // its top 3 bits as the low fill. Green (bits 5-9) and red (bits
                            // 10-14) use the same pattern below.
                            targetPtr[stride * (top + j) + k * 4] = (byte)(((pixel & 31) << 3) | ((pixel & 0x1C) >> 2));
                            targetPtr[stride * (top + j) + k * 4 + 1] = (byte)(((pixel & 0x3E0) >> 2) | ((pixel & 0x380) >> 7));
                            targetPtr[stride * (top + j) + k * 4 + 2] = (byte)(((pixel & 0x7C00) >> 7) | ((pixel & 0x7000) >> 12));
                            targetPtr[stride * (top + j) + k * 4 + 3] = byte.MaxValue;
                        }
                        for (int l = bitmap.Width; l < target.Width; l++) {
                            targetPtr[stride * (top + j) + l * 4] = 0;
                            targetPtr[stride * (top + j) + l * 4 + 1] = 0;
                            targetPtr[stride * (top + j) + l * 4 + 2] = 0;
                            targetPtr[stride * (top + j) + l * 4 + 3] = 0;
                        }
                    }
                }
                top += bitmap.Height;
            }
        }
    }

    /// <summary>
    /// Works like CopyRgb555Rows, but green is 6 bits at bits 5-10, widened by (g &lt;&lt; 2) | (g
    /// &gt;&gt; 4) so that 63 becomes 255 and 32 becomes 130, and red is bits 11-15.
    /// </summary>
    private static unsafe void CopyRgb565Rows(Bitmap target, Bitmap[] sources) {
        int top = 0;
        using (BitmapLock targetLock = new BitmapLock(target)) {
            byte* targetPtr = (byte*)targetLock.GetLockedData().Scan0;
            int stride = targetLock.GetLockedData().Stride;
            for (int i = 0; i < sources.Length; i++) {
                Bitmap bitmap = sources[i];
                using (BitmapLock sourceLock = new BitmapLock(bitmap)) {
                    ushort* sourcePtr = (ushort*)sourceLock.GetLockedData().Scan0;
                    int sourceStride = sourceLock.GetLockedData().Stride / 2;
                    ushort pixel = 0;
                    for (int j = 0; j < bitmap.Height; j++) {
                        for (int k = 0; k < bitmap.Width; k++) {
                            pixel = sourcePtr[sourceStride * j + k];
                            targetPtr[stride * (top + j) + k * 4] = (byte)(((pixel & 31) << 3) | ((pixel & 0x1C) >> 2));
                            targetPtr[stride * (top + j) + k * 4 + 1] = (byte)(((pixel & 0x7E0) >> 3) | ((pixel & 0x600) >> 9));
                            targetPtr[stride * (top + j) + k * 4 + 2] = (byte)(((pixel & 0xF800) >> 8) | ((pixel & 0xE000) >> 13));
                            targetPtr[stride * (top + j) + k * 4 + 3] = byte.MaxValue;
                        }
                        for (int l = bitmap.Width; l < target.Width; l++) {
                            targetPtr[stride * (top + j) + l * 4] = 0;
                            targetPtr[stride * (top + j) + l * 4 + 1] = 0;
                            targetPtr[stride * (top + j) + l * 4 + 2] = 0;
                            targetPtr[stride * (top + j) + l * 4 + 3] = 0;
                        }
                    }
                }
                top += bitmap.Height;
            }
        }
    }

    /// <summary>
    /// Copies the B, G, R bytes of each 3-byte source pixel unchanged into a 4-byte target pixel
    /// and sets alpha to 255. Target columns past a level's width are cleared to transparent.
    /// </summary>
    private static unsafe void CopyRgb24Rows(Bitmap target, Bitmap[] sources) {
        int top = 0;
        using (BitmapLock targetLock = new BitmapLock(target)) {
            byte* targetPtr = (byte*)targetLock.GetLockedData().Scan0;
            int stride = targetLock.GetLockedData().Stride;
            for (int i = 0; i < sources.Length; i++) {
                Bitmap bitmap = sources[i];
                using (BitmapLock sourceLock = new BitmapLock(bitmap)) {
                    byte* sourcePtr = (byte*)sourceLock.GetLockedData().Scan0;
                    int sourceStride = sourceLock.GetLockedData().Stride;
                    for (int j = 0; j < bitmap.Height; j++) {
                        for (int k = 0; k < bitmap.Width; k++) {
                            targetPtr[stride * (top + j) + k * 4] = sourcePtr[sourceStride * j + k * 3];
                            targetPtr[stride * (top + j) + k * 4 + 1] = sourcePtr[sourceStride * j + k * 3 + 1];
                            targetPtr[stride * (top + j) + k * 4 + 2] = sourcePtr[sourceStride * j + k * 3 + 2];
                            targetPtr[stride * (top + j) + k * 4 + 3] = byte.MaxValue;
                        }
                        for (int l = bitmap.Width; l < target.Width; l++) {
                            targetPtr[stride * (top + j) + l * 4] = 0;
                            targetPtr[stride * (top + j) + l * 4 + 1] = 0;
                            targetPtr[stride * (top + j) + l * 4 + 2] = 0;
                            targetPtr[stride * (top + j) + l * 4 + 3] = 0;
                        }
                    }
                }
                top += bitmap.Height;
            }
        }
    }
}
