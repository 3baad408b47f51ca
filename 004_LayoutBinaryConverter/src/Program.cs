/*
 * Runs LayoutConverter on the arguments and exits with its result, or with 1 after logging any
 * exception.
 */
using System;

internal class Program
{
	static int Main(string[] args)
	{
		try
		{
			LayoutConverter converter = new LayoutConverter();
			return (int) converter.Execute( args );
		}
		catch( Exception exp )
		{
			ConsoleLog.Error.WriteLine( exp.ToString() );
			return 1;
		}
		finally { ConsoleLog.Close(); }
	}
}
