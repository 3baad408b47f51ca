/*
 * Wave sound entry; all attributes are inherited from SoundSetItemXml through SoundXml.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.SoundArchiveXmlElements
{
    using System;
    using System.Xml.Serialization;
    
    [Serializable]
    public class WaveSoundXml : SoundXml
    {
    }
}
