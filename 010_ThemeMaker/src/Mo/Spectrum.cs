/*
 * Computes a radix-2 FFT of one real frame, its magnitude spectrum in decibels, the real cepstrum,
 * and from the cepstrum a pitch estimate with a voiced or unvoiced decision. Initialize sizes
 * every buffer from fft_size and has to run first. The transform length is twice fft_size, and
 * only the first fft_size bins are kept as the spectrum. The working order is Fft, then
 * ConvCepstrum, then EstimatePitch: Fft fills m_Real/m_Imag and m_SpecLevel, ConvCepstrum replaces
 * m_Real/m_Imag with the cepstrum through Ifft, and EstimatePitch reads the cepstrum and
 * m_SpecLevel. All arrays are instance state, so each call overwrites the previous frame's
 * results.
 */
using System;

using System.Diagnostics;

namespace Mo
{
    class Spectrum
    {
        /// <summary>
        /// Number of spectrum bins kept, which is half the transform length.
        /// </summary>
        int m_FftSize;

        /// <summary>
        /// Transform length in samples, twice m_FftSize.
        /// </summary>
        int m_BandSize;
        /// <summary>
        /// Number of butterfly stages, log2 of m_BandSize.
        /// </summary>
        int m_StageSize;
        double[] m_Window;

        /// <summary>
        /// Shared working buffers. They hold the spectrum after Fft, and ConvCepstrum overwrites
        /// them.
        /// </summary>
        double[] m_Real;
        double[] m_Imag;

        double[] m_Cepstrum;

        /// <summary>
        /// Mean of m_SpectrumLog in dB over the kept bins. EstimatePitch treats a frame below
        /// m_AnalyseVuvSpecLevel as silence.
        /// </summary>
        public double m_SpecLevel;

        double[] _spectrum;
        public double[] m_Spectrum
        {
            get { return _spectrum; }

            set { _spectrum = value; }
        }

        double[] _spectrumLog;
        public double[] m_SpectrumLog
        {
            get { return _spectrumLog; }

            set { _spectrumLog = value; }
        }

        /// <summary>
        /// Lowest pitch in Hz to search for, which sets the longest cepstral lag examined.
        /// </summary>
        double _analysePitchMin;
        public double m_AnalysePitchMin
        {
            get { return _analysePitchMin; }

            set { _analysePitchMin = value; }
        }

        double _analysePitchMax;
        public double m_AnalysePitchMax
        {
            get { return _analysePitchMax; }

            set { _analysePitchMax = value; }
        }

        double _pitch;
        public double m_Pitch
        {
            get { return _pitch; }

            set { _pitch = value; }
        }

        /// <summary>
        /// Threshold the cepstral peak has to exceed for the frame to count as voiced.
        /// </summary>
        double _analyseVuvParam;
        public double m_AnalyseVuvParam
        {
            get { return _analyseVuvParam; }

            set { _analyseVuvParam = value; }
        }

        double _analyseVuvSpecLevel;
        public double m_AnalyseVuvSpecLevel
        {
            get { return _analyseVuvSpecLevel; }

            set { _analyseVuvSpecLevel = value; }
        }

        /* FFTの準備 */
        public void Initialize(int fft_size)
        {
            // Defaults search 100 to 600 Hz, with a voicing threshold of 0.13 and a silence floor
            // of -30 dB.
            m_AnalysePitchMin = 100.0d;
            m_AnalysePitchMax = 600.0d;
            m_AnalyseVuvParam = 0.13d;
            m_AnalyseVuvSpecLevel = -30.0d;

            m_FftSize = fft_size;

            // For fft_size 512, the band is 1024 points and StageSize is 10. The cast truncates,
            // so a full transform relies on a power-of-two band size.
            m_BandSize = fft_size * 2;
            m_StageSize = (int)Math.Log((double)m_BandSize, 2.0d);
            m_Real = new double[m_BandSize];
            m_Imag = new double[m_BandSize];

            m_Spectrum = new double[m_FftSize];
            m_SpectrumLog = new double[m_FftSize];

            m_Cepstrum = new double[m_BandSize];

            m_Window = MakeHanningWindow(m_BandSize);
        }

        /* 現在保持しているバッファを使用してFFT処理を行う */
        public void Fft(double[] wave)
        {
            // In debug builds, the input frame must be exactly m_BandSize samples long.
            Debug.Assert(wave.Length == m_BandSize);

            for (int i = 0; i < m_BandSize; i++)
            {
                m_Real[i] = wave[i];
                m_Imag[i] = 0.0d;
            }

            // Decimation-in-frequency butterflies. At stage i there are 2^(i-1) groups r, each
            // with 2^(StageSize-i) pairs s. The pairs p and q lie half a group apart, and n
            // selects the twiddle for the pair.
            for (int i = 1; i <= m_StageSize; i++)
            {
                for (int r = 0; r < Math.Pow(2.0d, (double)i - 1.0d); r++)
                {
                    for (int s = 0; s < Math.Pow(2.0d, (double)(m_StageSize - i)); s++)
                    {
                        int p = (int)(Math.Pow(2.0d, (double)(m_StageSize - i) + 1.0d) * r + s);
                        int q = (int)(Math.Pow(2.0d, (double)(m_StageSize - i)) + p);

                        int n = (int)(Math.Pow(2.0d, (double)(i - 1)) * s);

                        double p1r = m_Real[p];
                        double p1i = m_Imag[p];
                        double p2r = m_Real[q];
                        double p2i = m_Imag[q];

                        // The twiddle is e^(-2πi·n/N), with N the band size, which makes this a
                        // forward transform.
                        double wr = Math.Cos(2.0d * Math.PI * (double)n / (double)m_BandSize);
                        double wi = -Math.Sin(2.0d * Math.PI * (double)n / (double)m_BandSize);

                        // In the last stage s can only be 0, so n is 0 and the twiddle is 1. The
                        // multiplication is skipped there.
                        if (i < m_StageSize)
                        {
                            m_Real[p] = p1r + p2r;
                            m_Imag[p] = p1i + p2i;
                            m_Real[q] = (p1r - p2r) * wr - (p1i - p2i) * wi;
                            m_Imag[q] = (p1i - p2i) * wr + (p1r - p2r) * wi;
                        }
                        else
                        {
                            m_Real[p] = p1r + p2r;
                            m_Imag[p] = p1i + p2i;
                            m_Real[q] = p1r - p2r;
                            m_Imag[q] = p1i - p2i;
                        }
                    }
                }
            }

            // Builds the bit-reversal table by doubling. For 8 points it yields 0,4,2,6,1,5,3,7,
            // which reorders the butterfly output into natural frequency order.
            int[] inv = new int[m_BandSize];

            for (int i = 0; i < m_BandSize; i++)
            {
                inv[i] = 0;
            }

            for (int i = 1; i <= m_StageSize; i++)
            {
                for (int r = 0; r < Math.Pow(2.0d, (double)(i - 1));r++)
                {
                    inv[(int)(Math.Pow(2.0d, (double)(i - 1)) + r)] = (int)(inv[r] + Math.Pow(2.0d, (double)(m_StageSize - i)));
                }
            }

            for (int i = 0; i < m_BandSize; i++)
            {
                // Swapping only when inv[i] > i exchanges each pair once. Swapping on both visits
                // would undo the exchange.
                if (inv[i] > i)
                {
                    double ex = m_Real[inv[i]];
                    double ey = m_Imag[inv[i]];

                    m_Real[inv[i]] = m_Real[i];
                    m_Imag[inv[i]] = m_Imag[i];

                    m_Real[i] = ex;
                    m_Imag[i] = ey;
                }
            }

            m_SpecLevel = 0.0d;

            // Only the first half of the bins is kept, since a real input gives a mirrored upper
            // half. A bin with zero magnitude gives a log of negative infinity, which also makes
            // m_SpecLevel negative infinity.
            for (int i = 0; i < m_BandSize / 2; i++)
            {
                m_Spectrum[i] = Math.Sqrt(m_Real[i] * m_Real[i] + m_Imag[i] * m_Imag[i]);
                m_SpectrumLog[i] = 20.0d * Math.Log10(m_Spectrum[i]);
                m_SpecLevel += m_SpectrumLog[i];
            }

            m_SpecLevel /= (m_BandSize / 2);
        }

        /* 現在保持しているバッファを使用してIFFT処理を行う */
        public void Ifft()
        {
            // Transforms whatever m_Real/m_Imag currently hold, using the same butterflies as Fft
            // but with a positive sine twiddle.
            for (int i = 1; i <= m_StageSize; i++)
            {
                for (int r = 0; r < Math.Pow(2.0d, (double)i - 1.0d); r++)
                {
                    for (int s = 0; s < Math.Pow(2.0d, (double)(m_StageSize - i)); s++)
                    {
                        int p = (int)(Math.Pow(2.0d, (double)(m_StageSize - i) + 1.0d) * r + s);
                        int q = (int)(Math.Pow(2.0d, (double)(m_StageSize - i)) + p);

                        int n = (int)(Math.Pow(2.0d, (double)(i - 1)) * s);

                        double p1r = m_Real[p];
                        double p1i = m_Imag[p];
                        double p2r = m_Real[q];
                        double p2i = m_Imag[q];

                        double wr = Math.Cos(2.0d * Math.PI * (double)n / (double)m_BandSize);
                        double wi = Math.Sin(2.0d * Math.PI * (double)n / (double)m_BandSize);

                        if (i < m_StageSize)
                        {
                            m_Real[p] = p1r + p2r;
                            m_Imag[p] = p1i + p2i;
                            m_Real[q] = (p1r - p2r) * wr - (p1i - p2i) * wi;
                            m_Imag[q] = (p1i - p2i) * wr + (p1r - p2r) * wi;
                        }
                        else
                        {
                            m_Real[p] = p1r + p2r;
                            m_Imag[p] = p1i + p2i;
                            m_Real[q] = p1r - p2r;
                            m_Imag[q] = p1i - p2i;
                        }
                    }
                }
            }

            int[] inv = new int[m_BandSize];

            for (int i = 0; i < m_BandSize; i++)
            {
                inv[i] = 0;
            }

            for (int i = 1; i <= m_StageSize; i++)
            {
                for (int r = 0; r < Math.Pow(2.0d, (double)(i - 1)); r++)
                {
                    inv[(int)(Math.Pow(2.0d, (double)(i - 1)) + r)] = (int)(inv[r] + Math.Pow(2.0d, (double)(m_StageSize - i)));
                }
            }

            for (int i = 0; i < m_BandSize; i++)
            {
                // Divides by N so that a forward transform followed by this inverse returns the
                // original values.
                m_Real[i] = m_Real[i] / m_BandSize;
                m_Imag[i] = m_Imag[i] / m_BandSize;
            }

            for (int i = 0; i < m_BandSize; i++)
            {
                if (inv[i] > i)
                {
                    double ex = m_Real[inv[i]];
                    double ey = m_Imag[inv[i]];

                    m_Real[inv[i]] = m_Real[i];
                    m_Imag[inv[i]] = m_Imag[i];

                    m_Real[i] = ex;
                    m_Imag[i] = ey;
                }
            }
        }

        /* フレームごとのケプストラムを求める */
        public void ConvCepstrum()
        {
            double[] logSpec = new double[m_BandSize];

            for (int i = 0; i < m_BandSize; i++)
            {
                // Takes the natural log of the magnitude over all m_BandSize bins, both halves,
                // which the inverse transform needs for a real cepstrum.
                logSpec[i] = Math.Log(Math.Sqrt(m_Real[i] * m_Real[i] + m_Imag[i] * m_Imag[i]));
            }

            for (int i = 0; i < m_BandSize; i++)
            {
                m_Real[i] = logSpec[i];
                m_Imag[i] = 0;
            }

            Ifft();

            // Keeps only the real part as the cepstrum. The imaginary parts left by Ifft are
            // discarded.
            for (int i = 0; i < m_BandSize; i++)
            {
                m_Cepstrum[i] = m_Real[i];
            }
        }

        /* 基本周波数を推定する */
        public void EstimatePitch(int samplingFrequency)
        {
            // Converts the pitch range to a quefrency index range. At 44100 Hz, 600 Hz gives
            // minCnt 73 (1.67 ms) and 100 Hz gives maxCnt 441 (10 ms), and the search covers
            // indices 73 to 440.
            double maxDelay = 1.0d / m_AnalysePitchMin * 1000.0d;
            double minDelay = 1.0d / m_AnalysePitchMax * 1000.0d;
            int maxCnt = (int)(maxDelay * samplingFrequency / 1000.0d);
            int minCnt = (int)(minDelay * samplingFrequency / 1000.0d);

            double maxLogSpc = 0.0d;
            int maxposi = 0;

            for (int i = minCnt; i < maxCnt; i++)
            {
                double logSpc = m_Cepstrum[i];

                // The running maximum starts at 0, so only positive cepstral peaks count. If none
                // is found, maxposi stays 0 and the voiced branch is not reached, because 0 does
                // not exceed the threshold.
                if (logSpc > maxLogSpc)
                {
                    maxLogSpc = logSpc;
                    maxposi = i;
                }
            }

            // 無音判定
            if (m_SpecLevel < m_AnalyseVuvSpecLevel)
            {
                m_Pitch = 0.0;
            }
            else if (maxLogSpc > m_AnalyseVuvParam)		// 有声部分
            {
                // Index to period in ms, then to Hz. A peak at 200 with 44100 Hz gives 4.535 ms,
                // which is 220.5 Hz, the same as fs / maxposi.
                m_Pitch = maxposi * 1000.0 / samplingFrequency;
                m_Pitch = (1.0 / m_Pitch) * 1000.0;
            }
            else {					// 無声部分
                m_Pitch = 0.0;
            }
        }

        /// <summary>
        /// Builds a Hann window whose values run from 0 at the start to 1 at the middle.
        /// </summary>
        public double[] MakeHanningWindow(int window_size)
        {
            double[] windowFunction = new double[window_size];

            for (int i = 0; i < windowFunction.Length; i++)
                windowFunction[i] = 0.0d;

            // Even lengths use index/N, so N=4 gives 0, 0.5, 1, 0.5. Odd lengths sample at
            // index+0.5, so no point is exactly 0.
            if (windowFunction.Length % 2 == 0)
            {
                for (int index = 0; index < windowFunction.Length; ++index)
                {
                    double num = 0.5 - 0.5 * Math.Cos(2.0d * Math.PI * index / windowFunction.Length);
                    windowFunction[index] = num;
                }
            }
            else
            {
                for (int index = 0; index < windowFunction.Length; ++index)
                    windowFunction[index] = 0.5 - 0.5 * Math.Cos(2.0 * Math.PI * (index + 0.5) / windowFunction.Length);
            }
            return windowFunction;
        }
    }
}
