/*
 * A base log line holding a level, a message and the components it concerns. Text puts a Header in
 * front of the message, subclasses override that Header, and GetTargetComponentName gives them a
 * name to put in it. ErrorLine, at Level0, is the subclass defined here and builds its header from
 * MessageResource.
 */
using BraraTia.ToolDevelopmentKit;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Resources;

namespace BraraTia.SoundFoundation.Logs
{
    public class OutputLine
    {
        private OutputLevel level;
        /// <summary>
        /// Initialize replaces null text and null component arrays from the constructors with these
        /// empty defaults, so Text and GetTargetComponentName need no null checks.
        /// </summary>
        private string text = string.Empty;
        private Component[] components = new Component[0];

        public OutputLine(
            OutputLevel level,
            string text)
        {
            this.Initialize(level, text, null);
        }

        public OutputLine(
            OutputLevel level,
            string text,
            Component component)
        {
            // A null single component becomes an empty array rather than an array holding null.
            this.Initialize(level, text, component != null ? new Component[] { component } : null);
        }

        public OutputLine(
            OutputLevel level,
            string text,
            params Component[] components)
        {
            this.Initialize(level, text, components);
        }

        public OutputLevel Level
        {
            get { return this.level; }
        }

        public string Text
        {
            // Header is read on every call, so a subclass header reflects the components as they
            // are at that moment.
            get { return this.Header + this.text; }
        }

        public Component[] Components
        {
            get { return this.components; }
            set
            {
                // The setter refuses null, so the array the other members walk stays non-null.
                Ensure.Argument.NotNull(value);
                this.components = value;
            }
        }

        protected virtual string Header
        {
            get { return string.Empty; }
        }

        public override string ToString()
        {
            return this.Text;
        }

        protected string GetTargetComponentName()
        {
            // Takes each component in order and climbs its parent chain until a name is non-empty.
            // With components A (unnamed, with a parent named Root) and then one named Item, the
            // result is Root.
            foreach (Component component in this.components)
            {
                Component head = component;
                while (head != null)
                {
                    if (head.Name.Length > 0)
                    {
                        return head.Name;
                    }

                    head = head.Parent;
                }
            }

            // Empty when there are no components or no component in any chain has a name.
            return string.Empty;
        }

        private void Initialize(
            OutputLevel level,
            string text,
            Component[] components)
        {
            this.level = level;

            if (text != null)
            {
                this.text = text;
            }

            if (components != null)
            {
                this.components = components;
            }
        }
    }

    public class ErrorLine : OutputLine
    {
        public ErrorLine(string text)
            : base(OutputLevel.Level0, text)
        {
        }

        public ErrorLine(string text, Component component)
            : base(OutputLevel.Level0, text, component)
        {
        }

        public ErrorLine(string text, params Component[] components)
            : base(OutputLevel.Level0, text, components)
        {
        }

        protected override string Header
        {
            get
            {
                string name = this.GetTargetComponentName();

                // 無名コンポーネントの場合.
                if (name.Length == 0)
                {
                    return MessageResource.MessageHeader_Error_General;
                }

                return string.Format(MessageResource.MessageHeader_Error_GeneralWithName, name);
            }
        }
    }
}
