/*
 * Output endpoint that keeps a fixed WaveStreamInformation and counts the bytes passed to Send
 * before forwarding each packet with SendInternal.
 */
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Codecs
{
    internal class OutputConnectionPoint : ConnectionPoint<InputConnectionPoint>
    {
        int lengthSent;

        public OutputConnectionPoint(WaveStreamInformation streamInformation)
        {
            StreamInformation = streamInformation;
        }

        public int SentLength
        {
            get { return lengthSent; }
        }

        public void Send(Packet packet)
        {
            Ensure.Argument.NotNull(packet);
            // Counted after the null check, so SentLength sums only the sizes of real packets.
            lengthSent += packet.Samples.Length;
            SendInternal(packet);
        }
    }
}
