/*
 * Holds the SoundProject that XML-to-model translation works against.
 */
using Projects = BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    class Xml2ModelTranslationContext
    {
        Projects.SoundProject soundProject;

        public Projects.SoundProject SoundProject
        {
            get { return this.soundProject; }
            set { this.soundProject = value; }
        }
    }
}
