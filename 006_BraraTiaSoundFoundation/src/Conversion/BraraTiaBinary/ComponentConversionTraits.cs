/*
 * Holds the conversion settings for sound components, keyed by byte order. The base class creates
 * its own intermediate-output, binary-output and signature objects. The bank subclass adds nothing
 * beyond it.
 */
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    public abstract class ComponentConversionTraits : ConversionTraits
    {
        public ComponentConversionTraits(bool isLittleEndian)
            : base(isLittleEndian)
        {
            // Each instance starts with fresh objects of its own. The public setters let callers
            // replace them after construction.
            IntermediateOutputTraits = new SoundIntermediateOutputTraits();
            BinaryOutputTraits = new SoundBinaryOutputTraits();
            SignatureInfo = new BinarySignatureInfo();
        }

        public SoundIntermediateOutputTraits IntermediateOutputTraits { get; set; }

        public SoundBinaryOutputTraits BinaryOutputTraits { get; set; }

        public BinarySignatureInfo SignatureInfo { get; set; }
    }

    public class BankConversionTraits : ComponentConversionTraits
    {
        public BankConversionTraits(bool isLittleEndian)
            : base(isLittleEndian)
        { }
    }
}
