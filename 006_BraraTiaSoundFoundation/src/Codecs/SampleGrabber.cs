/*
 * Collects incoming bytes into the spool buffer and forwards nothing; Samples exposes the buffer
 * currently being filled.
 */
namespace BraraTia.SoundFoundation.Codecs
{
    internal class SampleGrabber : SampleSpooler
    {
        public byte[] Samples
        {
            get { return SpooledSamples; }
        }

        protected override void Process(InputConnectionPoint input, Packet packet)
        {
            Spool(packet);
        }
    }
}
