/*
 * Reads a sound file, resamples each channel by linear interpolation to a chosen rate, optionally
 * trims it to a number of seconds, scales its volume and writes the result as a WAV file. Main
 * first calls CheckArgs, which fills the static option fields from the command line or exits
 * through ShowHelp. Only then does Main read the header through SoundInfo and the samples through
 * SoundData. It derives the output length and loop points from the source rate, fills one or two
 * output arrays sample by sample with ConvertSampleData, and hands them to SaveSoundFile.
 */
using System;
using System.IO;
using LibSoundBasic;

namespace SimpleWavConverter
{
    class Program
    {
        static void Main(string[] args)
        {
            // CheckArgs must run first, because it sets mInputFile and the other option fields
            // that the rest of Main reads, and it ends the process on bad input.
            CheckArgs(args);

            SoundInfo srcSoundInfo = new SoundInfo();
            srcSoundInfo.ReadFile(mInputFile);

            // A -f value of 0 or below keeps the source rate.
            int sampleRate = (int)srcSoundInfo.sampleRate;
            if (mSamplingFrequency > 0) {
                sampleRate = mSamplingFrequency;
            }

            // Likewise, a -c value of 0 or below keeps the source channel count.
            int channelNum = srcSoundInfo.channel;
            if (mChannel > 0) {
                channelNum = mChannel;
            }

            // The length scales by the rate ratio: 88200 source samples at 44100 Hz converted to
            // 22050 Hz gives 88200 / 44100 * 22050 = 44100 samples, which is the same two seconds.
            int sampleNum = (int)((double)srcSoundInfo.sampleNum / (double)(srcSoundInfo.sampleRate) * sampleRate);
            if (mSec > 0) {
                // Cuts to mSec seconds at the new rate; a shorter file keeps its own length.
                sampleNum = Math.Min(sampleNum, sampleRate * mSec);
            }

            // When the source has no loop flag, the loop points pass through unchanged.
            uint loopStart = srcSoundInfo.loopStart;
            uint loopEnd = srcSoundInfo.loopEnd;
            if (srcSoundInfo.isLoop) {
                if (mSec > 0) {
                    // Loop points scale by the rate ratio and stay inside the cut length.
                    loopStart = (uint)Math.Min((double)loopStart / srcSoundInfo.sampleRate * sampleRate, sampleNum - 1);
                    loopEnd = (uint)Math.Min((double)loopEnd / srcSoundInfo.sampleRate * sampleRate, sampleNum - 1);
                }
                else {
                    // Without a cut, loop points scale like the length: a loopEnd of 44100 at
                    // 44100 Hz becomes 22050 at 22050 Hz.
                    loopStart = (uint)((double)loopStart / (double)(srcSoundInfo.sampleRate) * sampleRate);
                    loopEnd = (uint)((double)loopEnd / (double)(srcSoundInfo.sampleRate) * sampleRate);
                }
            }

            SoundData srcSoundData = new SoundData();
            srcSoundData.ReadFile(mInputFile);

            double[] outData;
            double[] outData2 = null;
            outData = new double[sampleNum];
            if (channelNum == 2) {
                outData2 = new double[sampleNum];
            }

            // Only source channel 0 feeds the first output channel, so a stereo source converted
            // with -c 1 keeps just that channel.
            for (int n = 0; n < sampleNum; n++) {
                outData[n] = ConvertSampleData(srcSoundData[0], (int)srcSoundInfo.sampleRate, sampleRate, n);
            }

            if (channelNum == 2) {
                for (int n = 0; n < sampleNum; n++) {
                    // The second channel is read from source channel 1; a mono source repeats channel 0.
                    outData2[n] = ConvertSampleData(srcSoundData[Math.Min(1, srcSoundData.ChannelNum - 1)], (int)srcSoundInfo.sampleRate, sampleRate, n);
                }
            }

            // mVolume is a percentage: 100 leaves each sample as it is, and 50 halves it.
            for (int n = 0; n < sampleNum; n++) {
                outData[n] *= ((double)mVolume / 100.0);
            }
            if (channelNum == 2) {
                for (int n = 0; n < sampleNum; n++) {
                    outData2[n] *= ((double)mVolume / 100.0);
                }
            }

            //CreateArg کԂ
            SaveSoundFile.CreateArg createArg = new SaveSoundFile.CreateArg();
            createArg.sample = sampleNum;
            createArg.offset = 0;               //ዾ̓f^̒ɖIɑ͕ύXĂ
            createArg.channel = channelNum;
            createArg.sampleRate = sampleRate;
            // The output keeps the source bit depth and loop flag; only the rate, channel count,
            // length and loop points change.
            createArg.bits = srcSoundInfo.bit;
            createArg.isLoop = srcSoundInfo.isLoop;
            createArg.loopStart = loopStart;
            createArg.loopEnd = loopEnd;

            // A channel count of 1 writes the single array; any other count uses the two-array
            // overload.
            if (channelNum == 1) {
                SaveSoundFile.CreateWaveFile(mOutputFile, outData, createArg);
            }
            else {
                SaveSoundFile.CreateWaveFile(mOutputFile, outData, outData2, createArg);
            }
        }

        /// <summary>
        /// The option fields start at 0, meaning keep the source value, or at 100 for full volume,
        /// and CheckArgs overwrites them.
        /// </summary>
        private static string mInputFile = "";
        private static string mOutputFile = "output.wav";
        private static int mSamplingFrequency = 0;
        private static int mChannel = 0;
        private static int mVolume = 100;
        private static int mSec = 0;

        /// <summary>
        /// Scans every argument for flags, and a flag with no following value calls ShowHelp, which
        /// exits. Values go through Convert.ToInt32, so a non-numeric value throws. The first
        /// argument is always taken as the input file, and the process exits if that file does not
        /// exist.
        /// </summary>
        private static void CheckArgs(string[] args)
        {
            int argsLen = args.Length;

            if (argsLen < 1) {
                //nodata
                ShowHelp();
            }

            for (int i = 0; i < argsLen; i++) {
                // -h anywhere on the line exits at once.
                if (args[i] == "-h") {
                    ShowHelp();
                }
                if (args[i] == "-o") {
                    if (argsLen <= (i + 1)) {
                        ShowHelp();
                    }
                    mOutputFile = args[i + 1];
                }

                if (args[i] == "-f") {
                    if (argsLen <= (i + 1)) {
                        ShowHelp();
                    }
                    mSamplingFrequency = System.Convert.ToInt32(args[i + 1]);
                }

                if (args[i] == "-c") {
                    if (argsLen <= (i + 1)) {
                        ShowHelp();
                    }
                    mChannel = System.Convert.ToInt32(args[i + 1]);
                }

                if (args[i] == "-v") {
                    if (argsLen <= (i + 1)) {
                        ShowHelp();
                    }
                    mVolume = System.Convert.ToInt32(args[i + 1]);
                }

                if (args[i] == "-s") {
                    if (argsLen <= (i + 1)) {
                        ShowHelp();
                    }
                    mSec = System.Convert.ToInt32(args[i + 1]);
                }
            }

            //ǂݍ݂̓t@C
            mInputFile = args[0];
            if (File.Exists(mInputFile) == false) {
                ShowHelp();
            }
        }

    
        /// <summary>
        /// Prints usage and ends the process with exit code -1, so the caller never continues past
        /// it.
        /// </summary>
        private static void ShowHelp()
        {
            Console.WriteLine("");
            Console.WriteLine("--");
            Console.WriteLine("SimpleWavConveter ver 0.0.1");
            Console.WriteLine("Copyright 2014 Example Corp. All Rights Reserved.");
            Console.WriteLine("");
            Console.WriteLine("Usage:");
            Console.WriteLine("  SimpleWavConveter.exe <inputFile> <Options>");
            Console.WriteLine("");
            Console.WriteLine("Options:");
            Console.WriteLine("  -o <outputFileName>      : select output filename    (default output.wav)");
            Console.WriteLine("  -f <Sampling Frequency>  : change Sampling Frequency (default 44100).");
            Console.WriteLine("  -c <Channel>             : change Channel Num        (default 2).");
            Console.WriteLine("  -v <Volume>              : change Volume             (default 100).");
            Console.WriteLine("  -s <Sec>                 : change Sec                (default None).");
            Console.WriteLine("  -h                       : show help");
            Console.WriteLine("");

            Environment.Exit(-1);
        }

        /// <summary>
        /// Prints the message and ends the process with exit code -1.
        /// </summary>
        static void Error(string errMsg = "")
        {
            Console.WriteLine(errMsg);

            Environment.Exit(-1);
        }

        /// <summary>
        /// Returns output sample n at rate sampleRateDst, read from src recorded at sampleRateSrc.
        /// Equal rates copy the sample directly.
        /// </summary>
        private static double ConvertSampleData(double[] src, int sampleRateSrc, int sampleRateDst, int n)
        {
            if (sampleRateSrc == sampleRateDst) {
                return src[n];
            }
            // ratio is the fractional source position: n = 3 converted from 44100 Hz to 22050 Hz
            // gives 3 * 44100 / 22050 = 6.0.
            double ratio = (double)n * sampleRateSrc / sampleRateDst;
            if (ratio > src.Length) {
                return src[n];
            }

            //ԉ
            int n_1 = (int)(Math.Truncate(ratio));
            // A ratio of 2.5 gives n_1 = 2 and fraction 0.5.
            double fraction = ratio - n_1;

            // When there is no next sample to blend with, the last source sample is held.
            if (n_1 + 1 >= src.Length) {
                return src[src.Length - 1];
            }

            // This is linear interpolation: src[2] = 0.2, src[3] = 0.6 and fraction 0.5 give 0.2 +
            // 0.4 * 0.5 = 0.4.
            return src[n_1] + (src[n_1 + 1] - src[n_1]) * fraction;    //ێꂽ͂̂̕܂ adpcm Ԃ邽
        }
    }
}
