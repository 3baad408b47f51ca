/*
 * Defines command objects, their status flags, and a service that binds key stroke sequences to
 * commands. A Command gets its ID from the part of its URI before the first '@', using CommandUri.
 * CommandCollection keys commands by the whole URI, so commands that share an ID but differ after
 * the '@' can both be registered. CommandService holds the registered commands and a dictionary
 * from a comma-joined stroke text to the bound command. Both public AddKeyBinding overloads lead
 * into one private method, which refuses to rebind a sequence to a different command.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace BraraTia.SoundFoundation.Commands
{
    /// <summary>Status bits a command target answers for a command.</summary>
    [Flags]
    public enum CommandStatus
    {
        None = 0,
        Supported = 1,
        Enabled = 2,
        Visible = 4,
        Checked = 8,
        /// <summary>
        /// The combined value is 7, so a status built from it reads as enabled and visible but not
        /// checked.
        /// </summary>
        SupportedAndEnabledAndVisible = Supported | Enabled | Visible,
    }

    /// <summary>
    /// Each test checks a single bit, so IsEnabled can be true even when the Supported bit is
    /// clear.
    /// </summary>
    public static class CommandStatusEx
    {
        public static bool IsEnabled(this CommandStatus status) { return (status & CommandStatus.Enabled) != 0; }
        public static bool IsVisible(this CommandStatus status) { return (status & CommandStatus.Visible) != 0; }
        public static bool IsChecked(this CommandStatus status) { return (status & CommandStatus.Checked) != 0; }
    }

    /// <summary>Named values a command carries to its handler.</summary>
    public interface IQueryCommandParameter
    {
        bool ContainsParameter(string name);
        object GetParameter(string name);
    }

    public class CommandParameters : Dictionary<string, object>, IQueryCommandParameter
    {
        public bool ContainsParameter(string name) { return ContainsKey(name); }
        /// <summary>
        /// The indexer throws KeyNotFoundException for a name that is not present, so callers check
        /// ContainsParameter first.
        /// </summary>
        public object GetParameter(string name) { return this[name]; }
    }

    /// <summary>
    /// Splits a command URI "ID@place" into the command ID (before the first '@') and the whole URI.
    /// </summary>
    public class CommandUri
    {
        public CommandUri(string uri)
        {
            if (uri == null) { throw new ArgumentNullException("uri"); }
            Uri = uri;
            int index = uri.IndexOf('@');
            // For example, "Edit.Copy@Toolbar" gives the ID "Edit.Copy", a URI without '@' is its
            // own ID, and "@Toolbar" gives an empty ID.
            ID = index < 0 ? uri : uri.Substring(0, index);
        }

        public string ID { get; private set; }
        public string Uri { get; private set; }
    }

    public class Command
    {
        private readonly CommandParameters parameters = new CommandParameters();

        public Command(string uri, string name)
        {
            if (uri == null) { throw new ArgumentNullException("uri"); }
            Uri = uri;
            ID = new CommandUri(uri).ID;
            // A null name becomes empty, and Text starts out equal to Name until a caller sets it.
            Name = name ?? string.Empty;
            Text = Name;
        }

        public string ID { get; private set; }
        public string Uri { get; private set; }
        public string Name { get; private set; }
        public string Text { get; set; }
        public string ShortcutKeyText { get; set; }
        public Image Image { get; set; }
        public CommandParameters Parameters { get { return parameters; } }
    }

    public interface ICommandTarget
    {
        /// <summary>Returns the target that handles the command, or null.</summary>
        ICommandTarget FindTarget(Command command);
        CommandStatus QueryStatus(Command command);
        bool Execute(Command command);
    }

    public class CommandEventArgs : EventArgs
    {
        public CommandEventArgs(Command command, bool result)
        {
            Command = command;
            Result = result;
        }

        public Command Command { get; private set; }
        public bool Result { get; private set; }
    }

    public delegate void CommandEventHandler(object sender, CommandEventArgs e);

    /// <summary>One key press: a key code and its modifier flags (the Keys values).</summary>
    public struct KeyStroke
    {
        public KeyStroke(int key, int modifiers) : this()
        {
            Key = key;
            Modifiers = modifiers;
        }

        public int Key { get; private set; }
        public int Modifiers { get; private set; }
    }

    /// <summary>Commands by URI.</summary>
    public class CommandCollection : KeyedCollection<string, Command>
    {
        /// <summary>
        /// KeyedCollection throws ArgumentException when a second command with the same URI is
        /// added.
        /// </summary>
        protected override string GetKeyForItem(Command item) { return item.Uri; }
    }

    /// <summary>The registered commands and the key strokes bound to them.</summary>
    public class CommandService
    {
        private readonly CommandCollection commands = new CommandCollection();
        private readonly Dictionary<string, Command> keyBindings = new Dictionary<string, Command>();

        public CommandCollection Commands { get { return commands; } }

        public void AddKeyBinding(KeyStroke keyStroke, Command command)
        {
            // The arguments are reordered so that the command comes before the params array of
            // strokes.
            AddKeyBinding(command, keyStroke);
        }

        public void AddKeyBinding(KeyStroke first, KeyStroke second, Command command)
        {
            AddKeyBinding(command, first, second);
        }

        /// <summary>A stroke sequence already bound to another command throws ArgumentException.</summary>
        private void AddKeyBinding(Command command, params KeyStroke[] strokes)
        {
            if (command == null) { throw new ArgumentNullException("command"); }
            string key = ToKey(strokes);
            Command bound;
            // Binding the same sequence again to the same command instance passes this check and
            // only overwrites the entry.
            if (keyBindings.TryGetValue(key, out bound) && bound != command)
            {
                throw new ArgumentException("the key stroke is bound to " + bound.Uri + ".");
            }
            keyBindings[key] = command;
        }

        private static string ToKey(KeyStroke[] strokes)
        {
            // Each stroke becomes its modifiers ORed with its key, as a decimal number. For
            // example, key 67 with modifiers 131072 gives "131139", and a second stroke adds
            // ",<number>".
            return string.Join(",", Array.ConvertAll(strokes, s => (s.Modifiers | s.Key).ToString()));
        }
    }
}
