// Plain stand-in for the maker's sound player (AdpcmPlayer.exe), a sound device, which is not in the repo. 010's
// window runs it as `AdpcmPlayer "<preview.bcwav>"` to play the BGM preview, and stops it by ending the process.
// It reads the file it is given and ends: it plays nothing.
using System;
using System.IO;

static class AdpcmPlayer
{
    static int Main(string[] args)
    {
        try
        {
            if (args.Length != 1) throw new ArgumentException("usage: AdpcmPlayer <file.bcwav>");
            File.ReadAllBytes(args[0]);
            return 0;
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("Error: " + e.Message);
            return 1;
        }
    }
}
