using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// Parser without rules or a target class: "-n" and "--name" are options, the token after an
    /// option is its value unless it is an option itself, and other tokens are plain values.
    /// </summary>
    public class CommandLineParser
    {
        private readonly List<string> values = new List<string>();
        private readonly Dictionary<string, string> options = new Dictionary<string, string>();

        public void ParseArguments(string[] args)
        {
            Ensure.Argument.NotNull(args);

            string option = null;
            foreach (var arg in args)
            {
                if (arg.StartsWith("-"))
                {
                    option = arg.Substring(arg.StartsWith("--") ? 2 : 1);
                    // "-" or "--" alone names no option.
                    Ensure.Argument.StringNotEmpty(option);
                    options[option] = string.Empty;
                }
                else if (option != null)
                {
                    options[option] = arg;
                    option = null;
                }
                else
                {
                    values.Add(arg);
                }
            }
        }

        /// <summary>
        /// The first plain value, or an empty string when there is none.
        /// </summary>
        public string GetValue()
        {
            return values.Count > 0 ? values[0] : string.Empty;
        }

        public bool ContainsOption(string name)
        {
            return options.ContainsKey(name);
        }

        /// <summary>
        /// An absent option and an option without a value both give an empty string.
        /// </summary>
        public string GetOptionValue(string name)
        {
            string value;
            return options.TryGetValue(name, out value) ? value : string.Empty;
        }
    }
}
