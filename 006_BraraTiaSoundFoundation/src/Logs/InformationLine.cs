/*
 * A log line at OutputLevel.Level2 whose header comes from MessageResource. The header names the
 * first named component when one is found and is the general header otherwise.
 */
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Resources;

namespace BraraTia.SoundFoundation.Logs
{
    public class InformationLine : OutputLine
    {
        public InformationLine(string text)
            : base(OutputLevel.Level2, text)
        {
        }

        public InformationLine(string text, Component component)
            : base(OutputLevel.Level2, text, component)
        {
        }

        public InformationLine(string text, params Component[] components)
            : base(OutputLevel.Level2, text, components)
        {
        }

        protected override string Header
        {
            get
            {
                // Walks each component and its parents for a non-empty name; an empty result means
                // there is no component or none in the chains has a name.
                string name = this.GetTargetComponentName();

                // 無名コンポーネントの場合.
                if (name.Length == 0)
                {
                    return MessageResource.MessageHeader_Information_General;
                }

                return string.Format(MessageResource.MessageHeader_Information_GeneralWithName, name);
            }
        }
    }
}
