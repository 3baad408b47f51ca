/*
 * A log line at OutputLevel.Level1, between ErrorLine at Level0 and InformationLine at Level2,
 * with a header taken from MessageResource.
 */
using BraraTia.ToolDevelopmentKit;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Resources;

namespace BraraTia.SoundFoundation.Logs
{
    public class WarningLine : OutputLine
    {
        public WarningLine(string text)
            : base(OutputLevel.Level1, text)
        {
        }

        public WarningLine(string text, Component component)
            : base(OutputLevel.Level1, text, component)
        {
        }

        public WarningLine(string text, params Component[] components)
            : base(OutputLevel.Level1, text, components)
        {
        }

        protected override string Header
        {
            get
            {
                // Uses the first non-empty name found among the components or their parents. With
                // no name the general warning header is used; otherwise the name is formatted into
                // the named header.
                string name = this.GetTargetComponentName();

                // 無名コンポーネントの場合.
                if (name.Length == 0)
                {
                    return MessageResource.MessageHeader_Warning_General;
                }

                return string.Format(MessageResource.MessageHeader_Warning_GeneralWithName, name);
            }
        }
    }
}
