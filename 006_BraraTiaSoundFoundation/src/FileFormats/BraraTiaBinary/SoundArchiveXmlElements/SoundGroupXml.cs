/*
 * Sound group entry, with attributes inherited entirely from SoundSetItemXml.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.SoundArchiveXmlElements
{
    using System.Xml.Serialization;

    public class SoundGroupXml : SoundSetItemXml
    {
    }
}
