/*
 * Converts one or more audio input files into ".bcwav" files from the command line. Run first
 * calls Analyze, which turns the arguments into a Settings object stored in m_Settings. Info reads
 * that field, so it must be set before any verbose output. Run then checks that every input path
 * exists before converting any of them. For each input it derives an output path unless -o is
 * given, optionally skips inputs older than their output, and passes each pair to a WaveConverter.
 * Any failure prints a warning to standard error and makes Run return false.
 */
using System.Reflection;
using System;
using System.IO;
using System.Collections.Generic;

using BraraTia.SoundFoundation.Conversion.BraraTiaBinary;
using BraraTia.SoundFoundation.Core.Reflection;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary;
using BraraTia.SoundFoundation.Projects;
using System.Windows.Forms;

namespace BraraTia.WaveConverterCtr
{
	public class ConsoleApplication
	{
		/// <summary>
		/// Holds the parsed command-line options. The constructor's defaults mean: no output path
		/// given, DSP ADPCM encoding, and loop points left at -1.
		/// </summary>
		private class Settings
		{
			private string m_OutputFilePath;
			private List<string> m_FilePaths = new List<string>();
			private bool m_IsVerbose;
			private bool m_IsUpdate;
			private bool m_DoesShowHelp;
			private WaveEncoding m_WaveEncoding;
			private int m_LoopStart;
			private int m_LoopEnd;

			public Settings()
			{
				this.OutputFilePath = String.Empty;
				this.WaveEncoding = WaveEncoding.DspAdpcm;
				this.IsVerbose = false;
				this.DoesShowHelp = false;
				this.IsUpdate = false;
				// -1 can only come from these defaults, because Analyze rejects negative loop
				// numbers typed by the user; the -1 values are still passed to the converter
				// unchanged.
				this.LoopStart = -1;
				this.LoopEnd = -1;
			}

			public List<string> FilePaths
			{
				get
				{
					return this.m_FilePaths;
				}
				set
				{
					ToolDevelopmentKit.Ensure.Argument.NotNull(value);
					this.m_FilePaths = value;
				}
			}
			public string OutputFilePath
			{
				get
				{
					return this.m_OutputFilePath;
				}
				set
				{
					this.m_OutputFilePath = value;
				}
			}
			public bool IsVerbose
			{
				get
				{
					return this.m_IsVerbose;
				}
				set
				{
					this.m_IsVerbose = value;
				}
			}
			public bool IsUpdate
			{
				get
				{
					return this.m_IsUpdate;
				}
				set
				{
					this.m_IsUpdate = value;
				}
			}
			public bool DoesShowHelp
			{
				get
				{
					return this.m_DoesShowHelp;
				}
				set
				{
					this.m_DoesShowHelp = value;
				}
			}
			public WaveEncoding WaveEncoding
			{
				get
				{
					return this.m_WaveEncoding;
				}
				set
				{
					this.m_WaveEncoding = value;
				}
			}
			public int LoopStart
			{
				get
				{
					return this.m_LoopStart;
				}
				set
				{
					this.m_LoopStart = value;
				}
			}
			public int LoopEnd
			{
				get
				{
					return this.m_LoopEnd;
				}
				set
				{
					this.m_LoopEnd = value;
				}
			}
		}

		/// <summary>
		/// Assigned by Run from Analyze's result and read by Info, so Info must not be called
		/// before Run has set it.
		/// </summary>
		private Settings m_Settings;

		/// <summary>
		/// Returns true only when every input was converted or skipped as up to date; Main maps
		/// false to exit code 1.
		/// </summary>
		public bool Run(string[] args)
		{
			try
			{
				// Analyze reports bad arguments, including a non-numeric loop value, by throwing,
				// so every parse error ends up in this one handler.
				this.m_Settings = Analyze(args);
			}
			catch
			{
				Warn("Invalid parameter");
				Console.WriteLine("--");
				ShowHelp();
				return false;
			}

			if (m_Settings.DoesShowHelp)
			{
				ShowHelp();
				return false;
			}

			if (m_Settings.FilePaths.Count == 0)
			{
				Warn("The file is not specified.");
				Console.WriteLine("--");
				ShowHelp();
				return false;
			}

			// Every path is validated before any conversion starts, so a missing file among
			// several inputs stops the run before any output is written.
			foreach (string filePath in m_Settings.FilePaths)
			{
				string targetFilePath;
				try
				{
					targetFilePath = Path.GetFullPath(filePath);
				}
				catch
				{
					Warn("No such file or directory. \"" + filePath + "\"");
					return false;
				}
				if (!File.Exists(targetFilePath))
				{
					Warn("No such file or directory. \"" + filePath + "\"");
					return false;
				}
			}
			try
			{
			// One failing conversion aborts the remaining inputs, while outputs already written
			// stay on disk.
			foreach (string originalFilePath in m_Settings.FilePaths)
			{
				string targetFilePath = Path.GetFullPath(originalFilePath);
				string outputFilePath;

				// When -o is given, this same path is used for every input, so each conversion in
				// the loop writes to that one file.
				outputFilePath = m_Settings.OutputFilePath;

				if (outputFilePath == string.Empty)
				{
					// The default output sits next to the input, e.g. C:\snd\jump.wav with the
					// default encoding becomes C:\snd\jump.dspadpcm.bcwav.
					string name = Path.GetFileNameWithoutExtension(targetFilePath);
					outputFilePath = Path.Combine(Path.GetDirectoryName(targetFilePath), name);

					var format = GetWaveEncodeString(m_Settings.WaveEncoding);
					if (format != string.Empty)
					{
						outputFilePath = outputFilePath + "." + format;
					}

					outputFilePath += ".bcwav";
				}

				outputFilePath = Path.GetFullPath(outputFilePath);
				// Creates the output folder if it is missing, which allows -o to name a directory
				// that does not exist yet.
				Directory.CreateDirectory(Path.GetDirectoryName(outputFilePath));

				// Skips an input only when it is strictly older than its output; equal timestamps
				// are converted. A missing output file reports a very early write time, so it is
				// always converted.
				if (m_Settings.IsUpdate)
				{
					DateTime lastWriteTimeOfOriginalFilePath = System.IO.File.GetLastWriteTime(targetFilePath);
					DateTime lastWriteTimeOfOutputFilePath = System.IO.File.GetLastWriteTime(outputFilePath);
					if (lastWriteTimeOfOriginalFilePath < lastWriteTimeOfOutputFilePath)
					{
						continue;
					}
				}

				Info("convert " + targetFilePath + " -> " + outputFilePath);

				// A fresh converter is created for each file, so no converter state carries over
				// from one input to the next.
				var converter = new WaveConverter("CWAV", new BinaryVersion(2, 1, 0, 0), true);
				converter.Convert(targetFilePath, outputFilePath, m_Settings.WaveEncoding, m_Settings.LoopStart, m_Settings.LoopEnd);
			}
			}
			catch
			{
				Warn("The converter failed.");
				return false;
			}

			return true;
		}
		/// <summary>
		/// Gives the encoding part of a derived file name. Any other encoding returns an empty
		/// string, and Run then leaves that part out of the name.
		/// </summary>
		string GetWaveEncodeString(WaveEncoding encoding)
		{
			switch (encoding)
			{
				case WaveEncoding.Pcm16Bit:
					return "pcm16";
				case WaveEncoding.Pcm8Bit:
					return "pcm8";
				case WaveEncoding.DspAdpcm:
					return "dspadpcm";
				case WaveEncoding.ImaAdpcm:
					return "imaadpcm";
			}
			return "";
		}
		/// <summary>
		/// Builds Settings from the arguments and signals bad input with a plain Exception, which
		/// Run turns into "Invalid parameter" plus the help text.
		/// </summary>
		private Settings Analyze(string[] args)
		{
			ToolDevelopmentKit.Ensure.Argument.NotNull(args);

			var parser = new CommandLineParser();
			parser.AddRule("--pcm16");
			parser.AddRule("--pcm8");
			parser.AddRule("--dspadpcm");
			parser.AddRule("--imaadpcm");
			parser.AddRule("--loopStart", 1, 1);
			parser.AddRule("--loopEnd", 1, 1);
			parser.AddRule("--verbose");
			parser.AddRule("--update");
			parser.AddRule("--help");
			parser.AddRule("-v");
			parser.AddRule("-u");
			parser.AddRule("-h");
			parser.AddRule("-o", 1, 1);

			var result = parser.Parse(args);
			switch (result.Kind)
			{
				case CommandLineParser.Result.Kinds.InvalidOption:
					throw new Exception();
				case CommandLineParser.Result.Kinds.TooLittleOptionParameters:
					throw new Exception();
				default:
					break;
			}

			var settings = new Settings();
			var values = parser.GetValues();
			// Plain values that are not options become the input file list; later steps may append
			// more entries.
			settings.FilePaths = new List<string>(values);
			if (parser.ContainsOption("-o"))
			{
				settings.OutputFilePath = parser.GetOptionValue("-o");
			}
			if (parser.ContainsOption("-v"))
			{
				settings.IsVerbose = true;
				// If the parser yields a value for this flag, that value is treated as one more
				// input file; the same pattern repeats for each flag below.
				string name = parser.GetOptionValue("-v");
				if (name != null && name != string.Empty)
				{
					settings.FilePaths.Add(name);
				}
			}
			if (parser.ContainsOption("--verbose"))
			{
				settings.IsVerbose = true;
				string name = parser.GetOptionValue("--verbose");
				if (name != null && name != string.Empty)
				{
					settings.FilePaths.Add(name);
				}
			}
			if (parser.ContainsOption("-u"))
			{
				settings.IsUpdate = true;
				string name = parser.GetOptionValue("-u");
				if (name != null && name != string.Empty)
				{
					settings.FilePaths.Add(name);
				}
			}
			if (parser.ContainsOption("--update"))
			{
				settings.IsUpdate = true;
				string name = parser.GetOptionValue("--update");
				if (name != null && name != string.Empty)
				{
					settings.FilePaths.Add(name);
				}
			}
			if (parser.ContainsOption("-h"))
			{
				settings.DoesShowHelp = true;
				string name = parser.GetOptionValue("-h");
				if (name != null && name != string.Empty)
				{
					settings.FilePaths.Add(name);
				}
			}
			if (parser.ContainsOption("--help"))
			{
				settings.DoesShowHelp = true;
				string name = parser.GetOptionValue("--help");
				if (name != null && name != string.Empty)
				{
					settings.FilePaths.Add(name);
				}
			}
			// The encoding checks run in this order, so when several are given the last matching
			// one wins: --imaadpcm over --dspadpcm over --pcm8 over --pcm16.
			if (parser.ContainsOption("--pcm16"))
			{
				settings.WaveEncoding = WaveEncoding.Pcm16Bit;
				string name = parser.GetOptionValue("--pcm16");
				if (name != null && name != string.Empty)
				{
					settings.FilePaths.Add(name);
				}
			}
			if (parser.ContainsOption("--pcm8"))
			{
				settings.WaveEncoding = WaveEncoding.Pcm8Bit;
				string name = parser.GetOptionValue("--pcm8");
				if (name != null && name != string.Empty)
				{
					settings.FilePaths.Add(name);
				}
			}
			if (parser.ContainsOption("--dspadpcm"))
			{
				settings.WaveEncoding = WaveEncoding.DspAdpcm;
				string name = parser.GetOptionValue("--dspadpcm");
				if (name != null && name != string.Empty)
				{
					settings.FilePaths.Add(name);
				}
			}
			if (parser.ContainsOption("--imaadpcm"))
			{
				settings.WaveEncoding = WaveEncoding.ImaAdpcm;
				string name = parser.GetOptionValue("--imaadpcm");
				if (name != null && name != string.Empty)
				{
					settings.FilePaths.Add(name);
				}
			}
			if (parser.ContainsOption("--loopStart"))
			{
				var loopStartValues = parser.GetOptionValues("--loopStart");
				if (loopStartValues.Length == 0)
				{
					throw new Exception();
				}
				// Int32.Parse throws on text that is not a number, which Run reports as an invalid
				// parameter.
				settings.LoopStart = Int32.Parse(loopStartValues[0]);
				// Any second value is taken as an input file, not as part of the loop setting.
				if (loopStartValues.Length > 1)
				{
					string name = loopStartValues[1];
					if (name != null && name != string.Empty)
					{
						settings.FilePaths.Add(name);
					}
				}
				if (settings.LoopStart < 0)
				{
					throw new Exception();
				}
			}
			if (parser.ContainsOption("--loopEnd"))
			{
				var loopEndValues = parser.GetOptionValues("--loopEnd");
				if (loopEndValues.Length == 0)
				{
					throw new Exception();
				}
				if (loopEndValues.Length > 1)
				{
					string name = loopEndValues[1];
					if (name != null && name != string.Empty)
					{
						settings.FilePaths.Add(name);
					}
				}
				// "end", in any letter case, selects Int32.MaxValue; for example "--loopEnd END"
				// gives 2147483647, and a number such as 44100 is used as is.
				if (loopEndValues[0].ToLower() == "end")
				{
					settings.LoopEnd = Int32.MaxValue;
				}
				else
				{
					settings.LoopEnd = Int32.Parse(loopEndValues[0]);
					if (settings.LoopEnd < 0)
					{
						throw new Exception();
					}
				}
			}

			return settings;
		}

		/// <summary>
		/// Prints only when -v or --verbose was given, and relies on m_Settings already being set.
		/// </summary>
		private void Info(string message)
		{
			if (!m_Settings.IsVerbose)
			{
				return;
			}
			Console.WriteLine(message);
		}

		/// <summary>
		/// Writes to standard error, so warnings stay separate from verbose and help output on
		/// standard output.
		/// </summary>
		private void Warn(string message)
		{
			Console.Error.WriteLine(message);
		}

		private void ShowHelp()
		{
			String title = AssemblyEx.GetTitle(Assembly.GetEntryAssembly());
			string version = Assembly.GetEntryAssembly().GetName().Version.ToString();
			String copyright = AssemblyEx.GetCopyright(Assembly.GetEntryAssembly());
			string name = Path.GetFileName(Application.ExecutablePath);

			Console.WriteLine(title + " Ver." + version);
			Console.WriteLine(copyright);
			Console.WriteLine();
			Console.WriteLine("Usage:");
			Console.WriteLine("  " + name + " [option...] <input file>...");
			Console.WriteLine();
			Console.WriteLine("Options:");
			Console.WriteLine("      --pcm16                            16bit PCM");
			Console.WriteLine("      --pcm8                             8bit PCM");
			Console.WriteLine("      --dspadpcm                         DSP ADPCM [default]");
			Console.WriteLine("      --imaadpcm                         IMA ADPCM");
			Console.WriteLine("      --loopStart <loopStartFrame>       specify loop start frame");
			Console.WriteLine("      --loopEnd <loopEndFrame or \"end\">  specify loop end frame");
			Console.WriteLine("  -v, --verbose                          explain what is being done");
			Console.WriteLine("  -u, --update                           update only when input file is newer than output file");
			Console.WriteLine("  -h, --help                             display this help and exit");
			Console.WriteLine("  -o <filename>                          specify output filename");
		}
	}
}
