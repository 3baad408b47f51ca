/*
 * Point-to-point links that carry packets between filters. ConnectToInternal joins two unconnected
 * points both ways, copies the caller's stream information to the other point and raises Connected
 * on the caller first, then on the other point. SendInternal hands a packet straight to the linked
 * point's ReceiveInternal, which raises PacketReceived. An end-of-stream packet marks both ends
 * finished, and after that any further send or receive on them fails the Ensure.Operation check.
 */
using System;

using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Codecs
{
    internal abstract class ConnectionPoint
    {
        public event EventHandler Connected;
        public event EventHandler<PacketEventArgs> PacketReceived;
        private WaveStreamInformation streamInformation;
        private ConnectionPoint connectedPoint;
        private bool isEndOfStream;

        public WaveStreamInformation StreamInformation {
            get { return this.streamInformation; }
            protected set { this.streamInformation = value; }
        }
        public ConnectionPoint ConnectedPoint {
            get { return this.connectedPoint; }
        }
        public bool IsConnected {
            get { return (this.connectedPoint != null); }
        }
        public bool IsEndOfStream {
            get { return this.isEndOfStream; }
        }

        protected void ConnectToInternal(ConnectionPoint point)
        {
            Ensure.Argument.NotNull(point);

            // Each point can be linked only once; if either side is already linked this throws and
            // nothing is changed.
            if (this.IsConnected || point.IsConnected)
            {
                throw new Exception("point is already connected.");
            }
            else
            {
                this.connectedPoint = point;
                point.connectedPoint = this;
                // Stream information flows from the point that starts the connection to the other
                // one, so it must be set on the initiator before connecting.
                point.streamInformation = this.streamInformation;

                this.OnConnected(EventArgs.Empty);
                point.OnConnected(EventArgs.Empty);
            }
        }
        protected void SendInternal(Packet packet)
        {
            Ensure.Operation.True(!this.IsEndOfStream);

            if (this.connectedPoint == null)
            {
                throw new Exception("point not connected.");
            }
            else {
                if (packet.IsEndOfStream) {
                    // The flag is set before delivery, so this side stays finished even if the
                    // receiver's handler throws.
                    this.isEndOfStream = true;
                }

                this.connectedPoint.ReceiveInternal(packet);
            }
        }

        protected void ReceiveInternal(Packet packet) {
            Ensure.Operation.True(!this.IsEndOfStream);
            if (packet.IsEndOfStream) {
                this.isEndOfStream = true;
            }

            this.OnPacketReceived(new PacketEventArgs(packet));
        }

        protected virtual void OnConnected(EventArgs e)
        {
            var handler = this.Connected;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        protected virtual void OnPacketReceived(PacketEventArgs e)
        {
            var handler = this.PacketReceived;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }

    internal class ConnectionPoint<TAccessPoint> : ConnectionPoint
        where TAccessPoint : ConnectionPoint
    {
        public new TAccessPoint ConnectedPoint
        {
            // Gives null if the linked point is not a TAccessPoint.
            get { return base.ConnectedPoint as TAccessPoint; }
        }

        public void ConnectTo(TAccessPoint point)
        {
            this.ConnectToInternal(point);
        }
    }
}
