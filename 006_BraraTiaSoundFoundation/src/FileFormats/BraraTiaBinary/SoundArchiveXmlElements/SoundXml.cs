/*
 * Abstract common base for sound entries, adding nothing to SoundSetItemXml.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.SoundArchiveXmlElements
{
    using System.Xml.Serialization;

    public abstract class SoundXml : SoundSetItemXml
    {
    }
}
