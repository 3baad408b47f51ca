/*
 * Runs the console converter with the given arguments and maps success to exit code 0 and failure
 * to 1.
 */
namespace BraraTia.SoundProjectConverter
{
    internal class Program
    {
        public static int Main(string[] args)
        {
            var result = new ConsoleApplication().Run(args);
            if (!result)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }
}
