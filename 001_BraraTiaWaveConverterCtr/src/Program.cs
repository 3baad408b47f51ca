/*
 * Runs ConsoleApplication and exits with 0 on success, 1 on failure.
 */
namespace BraraTia.WaveConverterCtr
{
	internal class Program
	{
		private static int Main(string[] args)
		{
			var application = new ConsoleApplication();
			bool succeeded = application.Run(args);
			if (!succeeded)
			{
				return 1;
			}
			return 0;
		}
	}
}
