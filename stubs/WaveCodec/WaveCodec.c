/*
 * WaveCodec.c - a small working replacement for the maker's native WaveCodec.dll, which is not
 * part of this code base. It exports the C entry points the Codecs classes of
 * BraraTiaSoundFoundation P/Invoke as [DllImport("WaveCodec.dll")]; built as libWaveCodec.so and
 * placed beside the calling assembly, Mono finds it under that name without any configuration.
 *
 * Written from the callers' signatures and from what they do with the results:
 *  - samples between the filters are signed 16-bit little-endian ("normalized"), mono after
 *    DevideChannel; a frame count is a sample count there;
 *  - C# bool marshals as a 4-byte Win32 BOOL, enums as int;
 *  - DSP ADPCM: 8-byte frames of 14 samples, a header byte (predictor index << 4 | scale) and
 *    7 bytes of signed 4-bit samples, high nibble first; 8 coefficient pairs in 4.11 fixed point;
 *  - IMA ADPCM: standard 4-bit IMA with the 89-entry step table, low nibble first, starting
 *    from sample 0 and table index 0.
 */
#include <math.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))
typedef int BOOL;

/* Order of the WaveCodecEncoding enum in Codecs (PCM8, PCM16_LE, PCM16_BE, DSP_ADPCM, IMA_ADPCM). */
enum { PCM8, PCM16_LE, PCM16_BE, DSP_ADPCM, IMA_ADPCM };

static int16_t clamp16(int64_t v)
{
    return (int16_t)(v < -32768 ? -32768 : v > 32767 ? 32767 : v);
}

static int16_t get16(const void *p, int i)
{
    const uint8_t *b = (const uint8_t *)p + 2 * i;
    return (int16_t)(b[0] | b[1] << 8);
}

static void put16(void *p, int i, int v)
{
    uint8_t *b = (uint8_t *)p + 2 * i;
    b[0] = (uint8_t)v;
    b[1] = (uint8_t)(v >> 8);
}

/* ---- normalization: any 1..4 byte PCM to signed 16-bit LE, keeping the upper 16 bits ---- */

EXPORT int GetBufferSizeForNormalize(int length, int sampleLength)
{
    return sampleLength > 0 ? length / sampleLength * 2 : 0;
}

EXPORT BOOL Normalize(void *output, const void *input, int length, int sampleLength, BOOL isLittleEndian, BOOL isSigned)
{
    const uint8_t *in = (const uint8_t *)input;
    int i, n;
    if (sampleLength < 1 || sampleLength > 4 || length < 0) return 0;
    n = length / sampleLength;
    for (i = 0; i < n; i++) {
        const uint8_t *p = in + i * sampleLength;
        int hi = isLittleEndian ? p[sampleLength - 1] : p[0];
        int lo = sampleLength < 2 ? 0 : isLittleEndian ? p[sampleLength - 2] : p[1];
        int v = hi << 8 | lo;
        if (!isSigned) v ^= 0x8000;
        put16(output, i, v); /* output never runs ahead of input, so in-place use is safe */
    }
    return 1;
}

/* ---- channel division: one channel of interleaved 16-bit samples ---- */

EXPORT int GetBufferSizeForDevideChannel(int sampleCount, int channelCount)
{
    return channelCount > 0 ? sampleCount / channelCount * 2 : 0;
}

EXPORT BOOL DevideChannel(void *output, const void *input, int sampleCount, int channel, int channelCount)
{
    int i, n;
    if (channelCount < 1 || channel < 0 || channel >= channelCount) return 0;
    n = sampleCount / channelCount;
    for (i = 0; i < n; i++) put16(output, i, get16(input, i * channelCount + channel));
    return 1;
}

/* ---- linear PCM from normalized samples ---- */

EXPORT BOOL EncodePcm8(void *output, const void *input, int frameCount)
{
    int i;
    for (i = 0; i < frameCount; i++) ((int8_t *)output)[i] = (int8_t)(get16(input, i) >> 8);
    return 1;
}

EXPORT BOOL EncodePcm16LE(void *output, const void *input, int frameCount)
{
    if (frameCount > 0) memmove(output, input, (size_t)frameCount * 2);
    return 1;
}

EXPORT BOOL EncodePcm16BE(void *output, const void *input, int frameCount)
{
    int i;
    for (i = 0; i < frameCount; i++) {
        int v = get16(input, i);
        ((uint8_t *)output)[2 * i] = (uint8_t)(v >> 8);
        ((uint8_t *)output)[2 * i + 1] = (uint8_t)v;
    }
    return 1;
}

/* ---- DSP ADPCM ---- */

/* Same layout as WaveCodecDspAdpcmData (46 bytes, all 16-bit fields). */
typedef struct {
    int16_t coef[16];
    uint16_t gain, pred_scale;
    int16_t yn1, yn2;
    uint16_t loop_pred_scale;
    int16_t loop_yn1, loop_yn2;
} DspAdpcmData;

/* Second-order prediction statistics of one frame; the squared prediction error of any
 * coefficient pair follows from them, and the best pair solves a 2x2 system. */
typedef struct { double r11, r12, r22, r1, r2, e; } Stats;

static void add_stats(Stats *a, const Stats *b)
{
    a->r11 += b->r11; a->r12 += b->r12; a->r22 += b->r22;
    a->r1 += b->r1; a->r2 += b->r2; a->e += b->e;
}

static double cost(const Stats *s, const double *c)
{
    return s->e - 2 * (c[0] * s->r1 + c[1] * s->r2)
        + c[0] * c[0] * s->r11 + 2 * c[0] * c[1] * s->r12 + c[1] * c[1] * s->r22;
}

/* Best pair for the statistics, kept in a range that stays representable and sane,
 * then rounded to the 4.11 grid the decoder uses. */
static void solve(const Stats *s, double *c)
{
    double r11 = s->r11 * (1 + 1e-9) + 1e-3, r22 = s->r22 * (1 + 1e-9) + 1e-3;
    double det = r11 * r22 - s->r12 * s->r12;
    int k;
    c[0] = det > 0 ? (s->r1 * r22 - s->r2 * s->r12) / det : s->r1 / r11;
    c[1] = det > 0 ? (s->r2 * r11 - s->r1 * s->r12) / det : 0;
    for (k = 0; k < 2; k++) {
        if (!(c[k] > -8)) c[k] = c[k] > 0 ? 8 : -8; /* also catches NaN */
        if (c[k] > 8) c[k] = 8;
        c[k] = floor(c[k] * 2048 + 0.5) / 2048;
    }
}

/* Chooses 8 coefficient pairs from the samples: splits clusters of frames from 1 to 8 (the new
 * pair is the own best pair of the frame its cluster predicts worst), then refines by assigning
 * every frame to its cheapest pair and re-solving each pair over its frames. */
static void choose_coefs(const int16_t *x, int n, double cb[8][2])
{
    int nf = (n + 13) / 14, f, i, k, m, it;
    Stats total = {0}, *st = (Stats *)calloc((size_t)nf, sizeof(Stats));
    if (st == NULL) return;
    for (f = 0; f < nf; f++) {
        Stats *s = &st[f];
        for (i = f * 14; i < f * 14 + 14 && i < n; i++) {
            double x0 = x[i], x1 = i > 0 ? x[i - 1] : 0, x2 = i > 1 ? x[i - 2] : 0;
            s->r11 += x1 * x1; s->r12 += x1 * x2; s->r22 += x2 * x2;
            s->r1 += x0 * x1; s->r2 += x0 * x2; s->e += x0 * x0;
        }
        add_stats(&total, s);
    }
    solve(&total, cb[0]);
    for (m = 1; m < 8; m *= 2) {
        for (k = 0; k < m; k++) {
            int worst = -1;
            double wc = -1;
            for (f = 0; f < nf; f++) {
                double best = 1e300; int bk = 0, j;
                for (j = 0; j < m; j++) {
                    double c = cost(&st[f], cb[j]);
                    if (c < best) { best = c; bk = j; }
                }
                if (bk == k && best > wc) { wc = best; worst = f; }
            }
            if (worst >= 0) solve(&st[worst], cb[m + k]);
            else { cb[m + k][0] = cb[k][0]; cb[m + k][1] = cb[k][1]; }
        }
        for (it = 0; it < 8; it++) {
            Stats acc[8];
            int used[8] = {0};
            memset(acc, 0, sizeof acc);
            for (f = 0; f < nf; f++) {
                double best = 1e300; int bk = 0;
                for (k = 0; k < 2 * m; k++) {
                    double c = cost(&st[f], cb[k]);
                    if (c < best) { best = c; bk = k; }
                }
                add_stats(&acc[bk], &st[f]);
                used[bk] = 1;
            }
            for (k = 0; k < 2 * m; k++)
                if (used[k]) solve(&acc[k], cb[k]);
        }
    }
    free(st);
}

static int dsp_decode(int nib, int scale, int c1, int c2, int h1, int h2)
{
    return clamp16(((int64_t)nib * (1 << scale) * 2048 + (int64_t)c1 * h1 + (int64_t)c2 * h2 + 1024) >> 11);
}

/* Encodes up to 14 samples with one predictor and scale; returns the squared error. */
static double dsp_frame(const int16_t *x, int cnt, int c1, int c2, int scale, int h1, int h2, int8_t *nibs, int16_t *dec)
{
    double err = 0;
    int i;
    for (i = 0; i < cnt; i++) {
        int64_t pred = ((int64_t)c1 * h1 + (int64_t)c2 * h2 + 1024) >> 11;
        double q = (x[i] - pred) / (double)(1 << scale);
        int nib = (int)floor(q + 0.5), bestNib = 0, bestV = 0, d, bestD = 1 << 30;
        for (d = nib - 1; d <= nib + 1; d++) {
            int t = d < -8 ? -8 : d > 7 ? 7 : d;
            int v = dsp_decode(t, scale, c1, c2, h1, h2);
            int e = v > x[i] ? v - x[i] : x[i] - v;
            if (e < bestD) { bestD = e; bestNib = t; bestV = v; }
        }
        nibs[i] = (int8_t)bestNib;
        dec[i] = (int16_t)bestV;
        err += (double)bestD * bestD;
        h2 = h1;
        h1 = bestV;
    }
    return err;
}

EXPORT int GetBufferSizeForEncodeDspAdpcm(int frameCount)
{
    return (frameCount + 13) / 14 * 8;
}

EXPORT void EncodeDspAdpcm(void *output, DspAdpcmData *data, const void *input, int loopStartFrame, int frameCount)
{
    const int16_t *x = (const int16_t *)input; /* pinned byte[] of a little-endian host */
    uint8_t *out = (uint8_t *)output;
    double cb[8][2];
    int c[16], k, f, i, h1 = 0, h2 = 0;
    int frames = frameCount > 0 ? (frameCount + 13) / 14 : 0;

    memset(data, 0, sizeof *data);
    memset(cb, 0, sizeof cb);
    if (frames > 0) choose_coefs(x, frameCount, cb);
    for (k = 0; k < 8; k++) {
        c[2 * k] = data->coef[2 * k] = clamp16((int64_t)floor(cb[k][0] * 2048 + 0.5));
        c[2 * k + 1] = data->coef[2 * k + 1] = clamp16((int64_t)floor(cb[k][1] * 2048 + 0.5));
    }

    for (f = 0; f < frames; f++) {
        const int16_t *fx = x + f * 14;
        int cnt = frameCount - f * 14 < 14 ? frameCount - f * 14 : 14;
        double best = 1e300;
        int bp = 0, bs = 0, p;
        int8_t nibs[14] = {0}, tn[14];
        int16_t dec[14] = {0}, td[14];
        uint8_t *o = out + f * 8;
        for (p = 0; p < 8; p++) {
            int s, s0 = 0, lo = 0, hi = 0, e1 = h1, e2 = h2;
            /* The scale that fits the open-loop residual, then its neighbours closed-loop. */
            for (i = 0; i < cnt; i++) {
                int r = fx[i] - (int)(((int64_t)c[2 * p] * e1 + (int64_t)c[2 * p + 1] * e2 + 1024) >> 11);
                if (r > hi) hi = r;
                if (r < lo) lo = r;
                e2 = e1;
                e1 = fx[i];
            }
            while (s0 < 12 && (hi > 7 << s0 || lo < -(8 << s0))) s0++;
            for (s = s0 > 0 ? s0 - 1 : 0; s <= s0 + 1 && s <= 12; s++) {
                double e = dsp_frame(fx, cnt, c[2 * p], c[2 * p + 1], s, h1, h2, tn, td);
                if (e < best) {
                    best = e; bp = p; bs = s;
                    memcpy(nibs, tn, sizeof tn);
                    memcpy(dec, td, sizeof td);
                }
            }
        }
        o[0] = (uint8_t)(bp << 4 | bs);
        for (i = 0; i < 7; i++) o[1 + i] = (uint8_t)((nibs[2 * i] & 15) << 4 | (nibs[2 * i + 1] & 15));
        if (f == 0) data->pred_scale = o[0];
        /* Loop context: the header of the frame holding the loop start and the decoder's history there. */
        if (f == loopStartFrame / 14) data->loop_pred_scale = o[0];
        for (i = 0; i < cnt; i++) {
            int idx = f * 14 + i;
            if (idx == loopStartFrame - 1) data->loop_yn1 = dec[i];
            if (idx == loopStartFrame - 2) data->loop_yn2 = dec[i];
        }
        if (cnt == 14) { /* only the last frame is shorter */
            h1 = dec[13];
            h2 = dec[12];
        }
    }
}

/* ---- IMA ADPCM ---- */

static const int16_t imaStep[89] = {
    7, 8, 9, 10, 11, 12, 13, 14, 16, 17, 19, 21, 23, 25, 28, 31, 34, 37, 41, 45, 50, 55, 60, 66,
    73, 80, 88, 97, 107, 118, 130, 143, 157, 173, 190, 209, 230, 253, 279, 307, 337, 371, 408,
    449, 494, 544, 598, 658, 724, 796, 876, 963, 1060, 1166, 1282, 1411, 1552, 1707, 1878, 2066,
    2272, 2499, 2749, 3024, 3327, 3660, 4026, 4428, 4871, 5358, 5894, 6484, 7132, 7845, 8630,
    9493, 10442, 11487, 12635, 13899, 15289, 16818, 18500, 20350, 22385, 24623, 27086, 29794, 32767
};
static const int8_t imaIndex[8] = { -1, -1, -1, -1, 2, 4, 6, 8 };

EXPORT int GetBufferSizeForEncodeImaAdpcm(int frameCount)
{
    return (frameCount + 1) / 2;
}

EXPORT void EncodeImaAdpcm(void *output, int16_t *prevSample, uint8_t *prevTableIndex, const void *input,
                           int frameCount, int loopStartFrame, int16_t *loopPrevSample, uint8_t *loopPrevTableIndex)
{
    uint8_t *out = (uint8_t *)output;
    int i, pred = 0, index = 0;
    *prevSample = 0;
    *prevTableIndex = 0;
    *loopPrevSample = 0;
    *loopPrevTableIndex = 0;
    for (i = 0; i < frameCount; i++) {
        int step = imaStep[index], diff = get16(input, i) - pred, code = 0, delta = step >> 3;
        if (i == loopStartFrame) {
            *loopPrevSample = (int16_t)pred;
            *loopPrevTableIndex = (uint8_t)index;
        }
        if (diff < 0) { code = 8; diff = -diff; }
        if (diff >= step) { code |= 4; diff -= step; delta += step; }
        step >>= 1;
        if (diff >= step) { code |= 2; diff -= step; delta += step; }
        step >>= 1;
        if (diff >= step) { code |= 1; delta += step; }
        pred = clamp16(code & 8 ? pred - delta : pred + delta);
        index += imaIndex[code & 7];
        index = index < 0 ? 0 : index > 88 ? 88 : index;
        if (i & 1) out[i / 2] |= (uint8_t)(code << 4);
        else out[i / 2] = (uint8_t)code;
    }
}

/* ---- resampling (windowed sinc) ---- */

/* The ratio is outputFrameCount / inputFrameCount. Input frame loopStartFrame lands exactly on
 * output frame round(loopStartFrame * ratio), so the loop start sample is kept; reads past the
 * end wrap into the loop, reads before 0 are silence. The sampling rate is not needed. */
EXPORT void Resample(void *output, int outputFrameCount, int *resultOutputFrames, int *resultInputFrames,
                     const void *input, int inputFrameCount, int loopStartFrame, int samplingRate)
{
    double r, fc, anchor, outAnchor;
    int j, half, loop = loopStartFrame >= 0 && loopStartFrame < inputFrameCount;
    (void)samplingRate;
    *resultOutputFrames = outputFrameCount > 0 ? outputFrameCount : 0;
    *resultInputFrames = inputFrameCount > 0 ? inputFrameCount : 0;
    if (outputFrameCount <= 0) return;
    if (inputFrameCount <= 0) {
        memset(output, 0, (size_t)outputFrameCount * 2);
        return;
    }
    r = (double)outputFrameCount / inputFrameCount;
    fc = r < 1 ? r : 1; /* low-pass below the lower of the two Nyquist rates */
    half = (int)ceil(16 / fc);
    anchor = loop ? loopStartFrame : 0;
    outAnchor = floor(anchor * r + 0.5);
    for (j = 0; j < outputFrameCount; j++) {
        double x = anchor + (j - outAnchor) / r, sum = 0;
        int k, i0 = (int)floor(x);
        for (k = i0 - half + 1; k <= i0 + half; k++) {
            double t = x - k, w, a = fc * t * M_PI;
            int idx = k;
            if (fabs(t) >= half) continue;
            w = (a == 0 ? fc : fc * sin(a) / a) * (0.42 + 0.5 * cos(M_PI * t / half) + 0.08 * cos(2 * M_PI * t / half));
            if (idx >= inputFrameCount)
                idx = loop ? loopStartFrame + (idx - inputFrameCount) % (inputFrameCount - loopStartFrame) : -1;
            if (idx >= 0) sum += w * get16(input, idx);
        }
        put16(output, j, clamp16((int64_t)floor(sum + 0.5)));
    }
}

/* ---- stream blocks ---- */

/* Same layout as StreamBlockInformation. */
typedef struct {
    int blockSamples, blockCount, blockByte;
    int lastBlockSamples, lastBlockByte, lastBlockPaddedByte;
} StreamBlockInformation;

static int bytes_for(int samples, int encoding)
{
    switch (encoding) {
    case PCM8: return samples;
    case DSP_ADPCM: return (samples + 13) / 14 * 8;
    case IMA_ADPCM: return (samples + 1) / 2;
    default: return samples * 2;
    }
}

/* Blocks of blockSize bytes; the last holds the rest, padded to 32 bytes as the mixer pads it. */
EXPORT void CalcStreamBlockInfo(StreamBlockInformation *block, int blockSize, int waveFrameLength, int encoding)
{
    int per;
    switch (encoding) {
    case PCM8: per = blockSize; break;
    case DSP_ADPCM: per = blockSize / 8 * 14; break;
    case IMA_ADPCM: per = blockSize * 2; break;
    default: per = blockSize / 2; break;
    }
    if (per < 1) per = 1;
    block->blockSamples = per;
    block->blockByte = blockSize;
    block->blockCount = waveFrameLength > 0 ? (waveFrameLength + per - 1) / per : 1;
    block->lastBlockSamples = waveFrameLength > 0 ? waveFrameLength - per * (block->blockCount - 1) : 0;
    block->lastBlockByte = bytes_for(block->lastBlockSamples, encoding);
    block->lastBlockPaddedByte = (block->lastBlockByte + 31) / 32 * 32;
}
