/*
 * Runs a Converter either from command-line arguments or from an input file and an output
 * directory, printing to the launching process's console on Windows. Each entry point attaches the
 * console first. It then reports a missing file, a missing key or any other exception through
 * Util.errorMessage and returns at once. Only after a successful run does it print a success line
 * and free the console.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Runtime.InteropServices;
using System.IO;

namespace ThemeBinaryConverter
{
	class Program
	{
		/// <summary>
		/// kernel32 bindings; the private wrappers below call them only after checking that the
		/// platform is Windows NT.
		/// </summary>
		public static class Win32
		{
			[DllImport("kernel32.dll")]
			public static extern bool AttachConsole(UInt32 dwProcessId);
			[DllImport("kernel32.dll")]
			public static extern bool FreeConsole();
		}

		public void ConvertMain(string[] args)
		{
			AttachConsole();
			Converter conv;
			try
			{

				conv = new Converter();
				conv.Run(args);
			}
			catch (FileNotFoundException e)
			{
				// The exception's FileName names the missing file, and the full exception text
				// follows so the stack trace is visible.
				Console.WriteLine(Util.errorMessage("File not found [" + e.FileName + "]"));
				Console.WriteLine("\n-----\n" + e.ToString());
				return;
			}
			catch(KeyNotFoundException e)
			{
				Console.WriteLine(Util.errorMessage(e.Message));
				Console.WriteLine("\n-----\n" + e.ToString());
				return;
			}
			catch (Exception e)
			{
				// This general handler has to come last, because C# rejects a specific catch
				// placed after a catch of Exception.
				Console.WriteLine(Util.errorMessage("Something error occured.\n\n" + e));
				return;
			}

			Console.WriteLine("\n----\nConvert successed.");
			FreeConsole();
		}
		public void ConvertMainforThemeMaker(string inputFileName, string outputDirectoryName)
		{
			AttachConsole();
			Converter conv;
			try
			{

				conv = new Converter();
				conv.Run(inputFileName, outputDirectoryName);
			}
			catch (FileNotFoundException e)
			{
				Console.WriteLine(Util.errorMessage("File not found [" + e.FileName + "]"));
				Console.WriteLine("\n-----\n" + e.ToString());
				return;
			}
			catch (KeyNotFoundException e)
			{
				Console.WriteLine(Util.errorMessage(e.Message));
				Console.WriteLine("\n-----\n" + e.ToString());
				return;
			}
			catch (Exception e)
			{
				Console.WriteLine(Util.errorMessage("Something error occured.\n\n" + e));
				return;
			}

			Console.WriteLine("\n----\nConvert successed.");
			FreeConsole();
		}
		private void AttachConsole()
		{
			// UInt32.MaxValue asks to attach to the parent process's console, so a GUI-subsystem
			// program can still print when launched from a shell. Elsewhere than Windows there is
			// no kernel32 and the program already writes to its console.
			if (Environment.OSVersion.Platform == PlatformID.Win32NT && Win32.AttachConsole(UInt32.MaxValue))
			{
				Stream consoleOut = Console.OpenStandardOutput();
				// AutoFlush makes each WriteLine show at once in the attached console instead of
				// waiting in the writer's buffer.
				Console.SetOut(new StreamWriter(consoleOut) { AutoFlush = true });
			}

		}
		private void FreeConsole()
		{
			// Same platform check as in AttachConsole, so no kernel32 call is made on other
			// systems.
			if (Environment.OSVersion.Platform == PlatformID.Win32NT) Win32.FreeConsole();
		}

	}
}
