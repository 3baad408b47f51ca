/*
 * Reads option flags and paths from the arguments, treating the last path as the output folder and
 * every earlier one as input. Each input is expanded to files, and each file is sent by its kind:
 * layouts to LayoutArchiveWriter, and animations to AnimationRefCollector, whose collected texture
 * references are then matched against the layout of the same name. All writers share one
 * LayoutCache, built before the loop. The first converter error ends the run with 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using VALLELIO.LayoutBinaryConverter;

/// <summary>
/// The program start: converts the layout (.clyt) and animation (.clan) files named on the command
/// line, or found in the named folders, into the output folder. Returns 0 on success, 1 on failure.
/// </summary>
internal class LayoutConverter
{
    /// <summary>
    /// Printed to the error output when an option is unknown or fewer than two paths are given.
    /// </summary>
    private const string Usage =
        "usage: LayoutBinaryConverter [options] <input file or folder>... <output folder>\n" +
        "  -log                    write messages to LayoutBinaryConverter.log\n" +
        "  -silent                 print only errors to the console\n" +
        "  -validate               validate the XML against the schemas in %VALLELIO_ROOT%\n" +
        "  -skip-version           do not check the file version\n" +
        "  -force-pack-tex         write hidden panes as null panes\n" +
        "  -load-pack-tex          add init panes to pictures and windows drawn before text boxes\n" +
        "  -unescape               turn ^^ and ^XX in texts into ^ and control characters\n" +
        "  -strict                 reject features the target cannot use\n" +
        "  -material-textures-only convert only the textures that materials use\n" +
        "  -split-tag              write one animation file per animation tag\n" +
        "  -whole-tag              also write the whole animation (turns -split-tag on)\n" +
        "  -keep-share-keys        with -split-tag, write shared animation in full\n" +
        "  -omit-same-key          with -split-tag, omit single-key targets of tags spanning frames\n" +
        "  -omit-same-key-all      with -split-tag, omit all single-key targets\n" +
        "  -omit-no-key-all        with -split-tag, omit targets with no key inside the tag (one omit option at most)\n" +
        "  -extend-infinity        extend the keys over the tag by their infinity types";

    public int Execute(string[] args)
    {
        // Keys are the option names without the dash, and every option starts off; only the names
        // in this list are accepted.
        Dictionary<string, bool> options = new Dictionary<string, bool>();
        foreach (string name in new string[] { "log", "silent", "validate", "skip-version", "force-pack-tex", "load-pack-tex", "unescape", "strict",
            "material-textures-only", "split-tag", "whole-tag", "keep-share-keys", "omit-same-key", "omit-same-key-all", "omit-no-key-all", "extend-infinity" })
        {
            options.Add(name, false);
        }
        List<string> paths = new List<string>();
        foreach (string arg in args)
        {
            // Only one leading dash is removed, so "--log" looks up "-log", which is not a key,
            // and is rejected as unknown. Repeating an option just sets it true again.
            if (arg.StartsWith("-") && options.ContainsKey(arg.Substring(1)))
            {
                options[arg.Substring(1)] = true;
            }
            else if (arg.StartsWith("-"))
            {
                ConsoleLog.Error.WriteLine("unknown option: " + arg);
                ConsoleLog.Error.WriteLine(Usage);
                // Rejection happens while scanning, so no file is read when any option is unknown,
                // even one after valid paths.
                return 1;
            }
            else
            {
                // Paths keep their command-line order; any argument without a leading dash counts
                // as a path.
                paths.Add(arg);
            }
        }
        // At least one input and the output folder are needed; for example, "a.clyt out" gives two
        // paths and passes.
        if (paths.Count < 2)
        {
            ConsoleLog.Error.WriteLine(Usage);
            return 1;
        }
        // Logging and silencing are switched on only after the arguments are accepted, so the
        // usage errors above come before either.
        if (options["log"])
        {
            ConsoleLog.StartLogging();
        }
        if (options["silent"])
        {
            ConsoleLog.DetachConsoleOutput();
        }

        // Resolved against the current directory before any conversion starts.
        string outputDir = Path.GetFullPath(paths[paths.Count - 1]);
        try
        {
            // One cache serves both the layout conversion and the layout lookup for animation
            // texture lists.
            LayoutCache cache = new LayoutCache(new XmlFileService(options["force-pack-tex"], options["load-pack-tex"], options["skip-version"], options["validate"]));
            LayoutArchiveWriter layoutWriter = new LayoutArchiveWriter(false, options["unescape"], options["strict"], options["material-textures-only"]);
            // The strict flag reaches both the layout writer and the animation collector.
            AnimationRefCollector animationWriter = new AnimationRefCollector(options["split-tag"], options["whole-tag"], options["keep-share-keys"],
                options["omit-same-key"], options["omit-same-key-all"], options["omit-no-key-all"], options["extend-infinity"], options["strict"]);
            Directory.CreateDirectory(outputDir);

            // The bound stops before the last path, which is the output folder.
            for (int i = 0; i < paths.Count - 1; i++)
            {
                bool useAllFile;
                foreach (string file in LayoutFileUtil.ExpandInputPaths(paths[i], out useAllFile))
                {
                    string path = Path.GetFullPath(file);
                    switch (LayoutFileUtil.GetLayoutKind(path))
                    {
                        case SurfaceKind.BinaryLayout:
                            ConsoleLog.Output.WriteLine(path);
                            layoutWriter.WriteLayout(outputDir, path, cache.GetLayout(path));
                            break;
                        case SurfaceKind.Animation:
                            ConsoleLog.Output.WriteLine(path);
                            // The .clan path names each tag's output file; textures of texture
                            // patterns come from the layout of the same name.
                            Dictionary<string, VALLELIO.LayoutBinaryConverter.Schema.Clan.RefRes> refs = animationWriter.CollectRefs(outputDir, path, cache.GetAnimation(path));
                            // A layout is loaded for an animation only when texture pattern
                            // references were found.
                            if (refs.Count > 0)
                            {
                                animationWriter.WriteTextureList(outputDir, refs.Keys, cache.GetLayout(LayoutFileUtil.ToLayoutFileName(path)));
                            }
                            break;
                        default:
                            // Other files in an input folder are skipped; a file named on its own
                            // must be convertible.
                            if (!useAllFile)
                            {
                                // This ends the whole run at the first such file; inputs converted
                                // before it are not removed here.
                                throw new ConverterException2("not supported input file. - " + path);
                            }
                            break;
                    }
                }
            }
        }
        catch (ConverterException2 e)
        {
            ConsoleLog.Error.WriteLine(e.Message);
            return 1;
        }
        catch (ArgumentException e)
        {
            // AnimationRefCollector rejects combined omit options this way.
            ConsoleLog.Error.WriteLine(e.Message);
            return 1;
        }
        // Reached only when every input has been handled without a caught exception.
        return 0;
    }
}
