/*
 * Keeps a running total of the sample lengths of every packet this input receives, then passes
 * each packet on to the base handling; ReceivedLength exposes that total.
 */
namespace BraraTia.SoundFoundation.Codecs
{
    internal class InputConnectionPoint : ConnectionPoint<OutputConnectionPoint> 
    {
        public int ReceivedLength {
            get {
                return this.receivedLength;
            }
        }

        protected override void OnPacketReceived(PacketEventArgs e) {
            receivedLength += e.Packet.Samples.Length;
            base.OnPacketReceived(e);
        }

        private int receivedLength = 0;
    }
}
