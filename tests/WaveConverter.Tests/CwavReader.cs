/*
 * Parses a converter output in memory: the constructor checks the file header and the INFO and
 * DATA block references, then reads the format fields and turns each channel's relative offsets
 * into absolute positions in Bytes. Decode dispatches on the encoding byte to a plain PCM loop or
 * to the DSP or IMA decoders, which use those positions.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace WaveConverter.Tests
{
    /// <summary>
    /// Reads a binary wave file (CWAV) written by the converter, checking the header and block
    /// references on the way, and decodes its channels back to 16-bit samples.
    /// </summary>
    internal class CwavReader
    {
        public byte[] Bytes;
        public int Encoding, SampleRate, LoopStart, LoopEnd;
        public bool IsLoop;
        /// <summary>
        /// Absolute byte positions per channel: channel info, first sample, and ADPCM info, which
        /// is -1 for PCM.
        /// </summary>
        public int[] ChannelInfo, Samples, Adpcm, AdpcmType;

        public CwavReader(string path)
        {
            Bytes = File.ReadAllBytes(path);
            Assert.Equal("CWAV", Text(0));
            // The byte-order mark reads as 0xFEFF only if the file is little-endian, as every read
            // here assumes.
            Assert.Equal(0xFEFF, U16(4));
            Assert.Equal(0x40, U16(6));
            Assert.Equal(0x02010000, I32(8));
            Assert.Equal(Bytes.Length, I32(0x0C));
            Assert.Equal(2, U16(0x10));
            Assert.Equal(0x7000, U16(0x14));
            Assert.Equal(0x7001, U16(0x20));
            int info = I32(0x18), data = I32(0x24);
            Assert.Equal(0x40, info);
            Assert.Equal("INFO", Text(info));
            Assert.Equal("DATA", Text(data));
            // Each reference size must equal the block's own size field; DATA must follow INFO
            // directly and start on a 32-byte boundary.
            Assert.Equal(I32(0x1C), I32(info + 4));
            Assert.Equal(I32(0x28), I32(data + 4));
            Assert.Equal(data, info + I32(info + 4));
            Assert.Equal(0, data % 0x20);

            Encoding = Bytes[info + 8];
            IsLoop = Bytes[info + 9] != 0;
            SampleRate = I32(info + 0x0C);
            LoopStart = I32(info + 0x10);
            LoopEnd = I32(info + 0x14);
            // The channel table is a count followed by 8-byte references: type 0x7100, then an
            // offset from the table start.
            int table = info + 0x1C, count = I32(table);
            ChannelInfo = new int[count];
            Samples = new int[count];
            Adpcm = new int[count];
            AdpcmType = new int[count];
            for (int ch = 0; ch < count; ch++)
            {
                Assert.Equal(0x7100, U16(table + 4 + ch * 8));
                int ci = ChannelInfo[ch] = table + I32(table + 8 + ch * 8);
                Assert.Equal(0x1F00, U16(ci));
                // Sample offsets count from the DATA body, 8 bytes past its header; the ADPCM info
                // offset counts from the channel info.
                Samples[ch] = data + 8 + I32(ci + 4);
                Assert.Equal(0, Samples[ch] % 0x20);
                AdpcmType[ch] = U16(ci + 8);
                Adpcm[ch] = AdpcmType[ch] == 0 ? -1 : ci + I32(ci + 0x0C);
            }
        }

        public string Text(int at) { return System.Text.Encoding.ASCII.GetString(Bytes, at, 4); }
        public int U16(int at) { return BitConverter.ToUInt16(Bytes, at); }
        public short S16(int at) { return BitConverter.ToInt16(Bytes, at); }
        public int I32(int at) { return BitConverter.ToInt32(Bytes, at); }

        /// <summary>Decodes <paramref name="frames"/> samples of one channel.</summary>
        public short[] Decode(int ch, int frames)
        {
            var result = new short[frames];
            int at = Samples[ch];
            switch (Encoding)
            {
                case 0:
                    // PCM8 bytes are signed; moving them into the high byte restores the 16-bit
                    // scale.
                    for (int i = 0; i < frames; i++) result[i] = (short)((sbyte)Bytes[at + i] << 8);
                    break;
                case 1:
                    for (int i = 0; i < frames; i++) result[i] = S16(at + 2 * i);
                    break;
                case 2:
                    DecodeDsp(at, Adpcm[ch], result);
                    break;
                case 3:
                    // The IMA info starts with the initial 16-bit predictor and then the step
                    // index byte.
                    DecodeIma(at, S16(Adpcm[ch]), Bytes[Adpcm[ch] + 2], result);
                    break;
            }
            return result;
        }

        /// <summary>
        /// DSP ADPCM: 8-byte frames of 14 samples; a header byte (coefficient pair index, scale
        /// exponent) and 4-bit signed samples, high nibble first.
        /// </summary>
        private void DecodeDsp(int at, int info, short[] result)
        {
            int h1 = 0, h2 = 0;
            Assert.Equal(Bytes[at], U16(info + 0x20));
            for (int i = 0; i < result.Length; i++)
            {
                int frame = at + i / 14 * 8, ps = Bytes[frame], n = i % 14;
                int b = Bytes[frame + 1 + n / 2];
                // XOR 8 then subtracting 8 sign-extends the nibble: 0xF becomes 7, then -1.
                int nib = ((n % 2 == 0 ? b >> 4 : b) & 15) ^ 8;
                // The header's high nibble picks a 4-byte coefficient pair at the start of the
                // ADPCM info.
                int c1 = S16(info + (ps >> 4) * 4), c2 = S16(info + (ps >> 4) * 4 + 2);
                // Coefficients carry 11 fraction bits: the nibble scaled by 2 to the power of the
                // header's low nibble plus the weighted history, rounded by adding 1024 before
                // shifting right 11.
                long v = ((long)(nib - 8) * (1 << (ps & 15)) * 2048 + (long)c1 * h1 + (long)c2 * h2 + 1024) >> 11;
                result[i] = (short)Math.Max(-32768, Math.Min(32767, v));
                h2 = h1;
                h1 = result[i];
            }
        }

        /// <summary>
        /// ImaSteps has 89 entries, matching the 0 to 88 clamp on the index.
        /// </summary>
        private static readonly int[] ImaIndex = { -1, -1, -1, -1, 2, 4, 6, 8 };
        private static readonly int[] ImaSteps = {
            7, 8, 9, 10, 11, 12, 13, 14, 16, 17, 19, 21, 23, 25, 28, 31, 34, 37, 41, 45, 50, 55, 60, 66,
            73, 80, 88, 97, 107, 118, 130, 143, 157, 173, 190, 209, 230, 253, 279, 307, 337, 371, 408,
            449, 494, 544, 598, 658, 724, 796, 876, 963, 1060, 1166, 1282, 1411, 1552, 1707, 1878, 2066,
            2272, 2499, 2749, 3024, 3327, 3660, 4026, 4428, 4871, 5358, 5894, 6484, 7132, 7845, 8630,
            9493, 10442, 11487, 12635, 13899, 15289, 16818, 18500, 20350, 22385, 24623, 27086, 29794, 32767 };

        /// <summary>IMA ADPCM, low nibble first. ImaStates[i] is the (sample, index) before sample i.</summary>
        public int[][] ImaStates;
        private void DecodeIma(int at, int pred, int index, short[] result)
        {
            ImaStates = new int[result.Length][];
            for (int i = 0; i < result.Length; i++)
            {
                // Stored before the update, so ImaStates[i] is the state needed to resume decoding
                // at sample i.
                ImaStates[i] = new[] { pred, index };
                int code = (i % 2 == 0 ? Bytes[at + i / 2] : Bytes[at + i / 2] >> 4) & 15;
                // The delta starts at step / 8 and bits 2, 1, 0 add step, step / 2, step / 4; with
                // step 16 and code 5 it is 2 + 16 + 4 = 22, added since bit 3 is clear.
                int step = ImaSteps[index], delta = step >> 3;
                if ((code & 4) != 0) delta += step;
                if ((code & 2) != 0) delta += step >> 1;
                if ((code & 1) != 0) delta += step >> 2;
                pred = Math.Max(-32768, Math.Min(32767, (code & 8) != 0 ? pred - delta : pred + delta));
                index = Math.Max(0, Math.Min(88, index + ImaIndex[code & 7]));
                result[i] = (short)pred;
            }
        }
    }
}
