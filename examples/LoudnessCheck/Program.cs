/*
 * Reads a WAV or AIFF file into SoundData, prints its format and the loudness from
 * LoudnessChecker.calcLoundness, then the volume rate getTargetVolumeRate gives for the target,
 * with an exit code of 1 for a missing argument or unreadable file.
 */
using System;
using LibSoundBasic;

// Usage: LoudnessCheck.exe <in.wav|in.aif> [target loudness, default -24]
class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.WriteLine("Usage: LoudnessCheck <in.wav|in.aif> [target loudness]");
            return 1;
        }
        SoundData data = new SoundData();
        if (!data.ReadFile(args[0]))
        {
            Console.WriteLine("Cannot read " + args[0]);
            return 1;
        }
        // double.Parse follows the current culture; an unparsable target throws.
        double target = args.Length > 1 ? double.Parse(args[1]) : -24.0;
        LoudnessChecker checker = new LoudnessChecker();
        double loudness = checker.calcLoundness(data);
        Console.WriteLine("{0}: {1} ch, {2} Hz, {3} bit, {4} samples", args[0], data.ChannelNum, data.SampleRate, data.Bit, data.Samples);
        Console.WriteLine("Loudness: {0:F2}", loudness);
        Console.WriteLine("Volume rate to {0:F1}: {1:F4}", target, checker.getTargetVolumeRate(loudness, target));
        return 0;
    }
}
