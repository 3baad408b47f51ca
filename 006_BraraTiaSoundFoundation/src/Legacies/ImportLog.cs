using System;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>The log of a legacy import: one line for each file and item, written to the console.</summary>
    public static class ImportLog
    {
        public static void WriteLine(string format, params object[] args)
        {
            Console.WriteLine(format, args);
        }

        public static void Warning(string format, params object[] args)
        {
            Console.WriteLine("Warning: " + format, args);
        }
    }
}
