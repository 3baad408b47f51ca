/*
 * Event arguments that carry exactly one packet, which the constructor checks for null with Ensure
 * before storing it for read-only access.
 */
using System;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Codecs
{
    internal class PacketEventArgs : EventArgs 
    {
        public PacketEventArgs( Packet packet ) {
            Ensure.Argument.NotNull( packet );
            this.packet = packet;
        }

        public Packet Packet {
            get {
                return this.packet;
            }
        }

        private Packet packet;
    }
}
