/*
 * Carries a lexer position with an error so that the message names where parsing failed. The lexer
 * state is captured once, either passed in directly or read from the lexer when the exception is
 * built, and later lexer progress does not change it.
 */
using System;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    public class LexerException : Exception
    {
        SequenceSoundTextLexer.State lexerState;

        public LexerException( string s, SequenceSoundTextLexer.State lexerState ) : base(s)
        {
            this.lexerState = lexerState;
        }

        /// <summary>
        /// CurrentState is read at construction, so the reported position is the one current when
        /// the exception was created.
        /// </summary>
        public LexerException( string s, SequenceSoundTextLexer lexer ) : base(s)
        {
            this.lexerState = lexer.CurrentState;
        }

        public string FilePath
        {
            get { return this.lexerState.FilePath; }
        }

        /// <summary>
        /// Exposed as text, converted from the stored line number on each read.
        /// </summary>
        public string LineNumber
        {
            get { return this.lexerState.LineNumber.ToString(); }
        }

        public string LastLine
        {
            get { return this.lexerState.LastLine; }
        }

        public override string Message
        {
            get
            {
                return lexerState.FilePath + ":" + lexerState.LineNumber + ": " + base.Message + "\n" + lexerState.LastLine;
            }
        }
    }
}
