/*
 * Sequence sound entry; all attributes come from SoundSetItemXml through SoundXml.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.SoundArchiveXmlElements
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class SequenceSoundXml : SoundXml
    {
    }
}
