/*
 * Attribute on a property or field naming the one character that splits a single command-line
 * option value into several collection elements.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.CommandLine
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
    public class CommandLineListSeparatorAttribute : Attribute
    {
        private Char separator;

        public CommandLineListSeparatorAttribute(Char separator)
        {
            this.Separator = separator;
        }

        public Char Separator
        {
            get { return this.separator; }
            set { this.separator = value; }
        }
    }
}
