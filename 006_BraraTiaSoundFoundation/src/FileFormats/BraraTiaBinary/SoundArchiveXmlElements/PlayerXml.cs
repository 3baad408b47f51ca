/*
 * Player entry; all its attributes come from SoundSetItemXml.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.SoundArchiveXmlElements
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class PlayerXml : SoundSetItemXml
    {
    }
}
