using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// Splits a text sequence file into tokens, line by line; ';' starts a comment. A line
    /// '#include "file"' or '#include &lt;file&gt;' reads that file in place, found beside the
    /// including file or in the search paths. DependFiles lists the file and every file it
    /// includes, as full paths; an include cycle is read once.
    /// </summary>
    public class SequenceSoundTextLexer
    {
        public enum Token { End, NewLine, Identifier, Number, String, Symbol }

        /// <summary>Where the lexer is: the file, the line number and the text of that line.</summary>
        public class State
        {
            public string FilePath { get; internal set; }
            public int LineNumber { get; internal set; }
            public string LastLine { get; internal set; }
            internal string[] Lines;
            internal int Position;
        }

        private static readonly Regex IncludePattern = new Regex("^\\s*#include\\s*(\"([^\"]*)\"|<([^>]*)>)");
        private readonly Stack<State> states = new Stack<State>();
        private readonly List<string> searchPaths = new List<string>();
        private readonly List<string> dependFiles = new List<string>();

        public SequenceSoundTextLexer(string filePath)
        {
            this.Open(Path.GetFullPath(filePath));
        }

        /// <summary>When true, an include that is not found is passed over instead of failing.</summary>
        public bool SkipNotFoundFiles { get; set; }

        public IEnumerable<string> DependFiles { get { return this.dependFiles; } }

        public State CurrentState { get { return this.states.Peek(); } }

        public void AppendSearchPath(string path)
        {
            this.searchPaths.Add(path);
        }

        public Token ReadToken()
        {
            while (this.states.Count > 0)
            {
                State state = this.states.Peek();

                if (state.Position > state.LastLine.Length)
                {
                    if (state.LineNumber == state.Lines.Length)
                    {
                        this.states.Pop();
                        continue;
                    }

                    state.LastLine = state.Lines[state.LineNumber++];
                    state.Position = 0;

                    if (state.LastLine.TrimStart().StartsWith("#include"))
                    {
                        state.Position = state.LastLine.Length + 1;
                        this.Include(state);
                        continue;
                    }
                }

                string text = state.LastLine;
                int p = state.Position;
                while (p < text.Length && char.IsWhiteSpace(text[p])) { p++; }

                if (p >= text.Length || text[p] == ';')
                {
                    state.Position = text.Length + 1;
                    return Token.NewLine;
                }

                Token token = Token.Symbol;
                if (text[p] == '"')
                {
                    p = text.IndexOf('"', p + 1);
                    if (p < 0) { throw new LexerException("'\"' is missing.", this); }
                    token = Token.String;
                }
                else if (char.IsLetterOrDigit(text[p]) || text[p] == '_')
                {
                    token = char.IsDigit(text[p]) ? Token.Number : Token.Identifier;
                    while (p + 1 < text.Length && (char.IsLetterOrDigit(text[p + 1]) || text[p + 1] == '_')) { p++; }
                }

                state.Position = p + 1;
                return token;
            }

            return Token.End;
        }

        private void Include(State state)
        {
            Match match = IncludePattern.Match(state.LastLine);
            if (!match.Success) { throw new LexerException("invalid #include.", this); }

            string name = match.Groups[2].Success ? match.Groups[2].Value : match.Groups[3].Value;
            List<string> folders = new List<string> { Path.GetDirectoryName(state.FilePath) };
            folders.AddRange(this.searchPaths);

            foreach (string folder in folders)
            {
                string path = Path.GetFullPath(Path.Combine(folder, name));
                if (!File.Exists(path)) { continue; }

                // A file that is already being read (an include cycle) is not read again.
                foreach (State open in this.states)
                {
                    if (open.FilePath == path) { return; }
                }
                this.Open(path);
                return;
            }

            if (!this.SkipNotFoundFiles) { throw new LexerException("file not found: " + name, this); }
        }

        private void Open(string filePath)
        {
            State state = new State { FilePath = filePath, LastLine = string.Empty, Position = 1 };
            state.Lines = File.ReadAllLines(filePath, Encoding.Default);

            if (!this.dependFiles.Contains(filePath)) { this.dependFiles.Add(filePath); }
            this.states.Push(state);
        }
    }
}
