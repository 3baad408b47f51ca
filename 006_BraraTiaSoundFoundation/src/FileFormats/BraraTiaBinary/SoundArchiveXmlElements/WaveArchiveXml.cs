/*
 * Wave archive entry, with every attribute inherited from SoundSetItemXml.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.SoundArchiveXmlElements
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class WaveArchiveXml : SoundSetItemXml
    {
    }
}
