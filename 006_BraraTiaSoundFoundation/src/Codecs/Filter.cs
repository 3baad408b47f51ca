/*
 * Base for processing nodes in a packet graph. A filter listens to Connected on each input; once
 * the last input is linked it validates the inputs, builds its outputs and starts listening for
 * packets. Each data packet goes to Process with the input it came from. An end-of-stream packet
 * goes to ProcessEndOfStream and, once every input has finished, to ProcessEndOfAllStreams, which
 * by default forwards an end-of-stream packet to each connected output. Subclasses override these
 * hooks and send results with SendToAll.
 */
using System;

using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Codecs
{
    internal abstract class Filter
    {
        /// <summary>
        /// Empty arrays rather than null, so the connection checks and loops also work on a filter
        /// that has no inputs.
        /// </summary>
        private InputConnectionPoint[] inputs = new InputConnectionPoint[0];
        private OutputConnectionPoint[] outputs = new OutputConnectionPoint[0];

        protected Filter() { }

        protected Filter(InputConnectionPoint input)
            : this(new InputConnectionPoint[] { input })
        {
            Ensure.Argument.NotNull(input);
        }

        protected Filter(InputConnectionPoint[] inputs)
        {
            Ensure.Argument.NotNull(inputs);
            SetInputs(inputs);
        }

        public InputConnectionPoint[] Inputs
        {
            get { return this.inputs; }
        }

        public OutputConnectionPoint[] Outputs
        {
            get { return this.outputs; }
        }

        /// <summary>
        /// True for an empty Inputs array, since no input fails the check.
        /// </summary>
        public bool IsInputsConnected
        {
            get
            {
                foreach (var input in Inputs)
                {
                    if (!input.IsConnected)
                    {
                        return false;
                    }
                }

                return true;
            }
        }
        public bool IsOutputsConnected
        {
            get
            {
                foreach (var output in Outputs)
                {
                    if (!output.IsConnected)
                    {
                        return false;
                    }
                }

                return true;
            }
        }
        /// <summary>
        /// True once every input has received an end-of-stream packet; with no inputs it is true at
        /// once.
        /// </summary>
        public virtual bool IsEndOfStream
        {
            get
            {
                foreach (var input in this.inputs)
                {
                    if (!input.IsEndOfStream)
                    {
                        return false;
                    }
                }

                return true;
            }
        }


        protected void SetInputs(InputConnectionPoint[] inputs)
        {
            this.inputs = inputs;

            foreach (var input in inputs)
            {
                input.Connected += this.OnConnected;
            }
        }
        /// <summary>
        /// Outputs set here are replaced by CreateOutputs as soon as all inputs are connected.
        /// </summary>
        protected void SetOutputs(OutputConnectionPoint[] outputs)
        {
            this.outputs = outputs;
        }

        protected virtual void ValidateInputs(InputConnectionPoint[] inputs) { }
        protected virtual OutputConnectionPoint[] CreateOutputs() { return new OutputConnectionPoint[0]; }
        protected virtual void Process(InputConnectionPoint input, Packet packet) { }
        protected virtual void ProcessEndOfStream(InputConnectionPoint input) { }
        protected virtual void ProcessEndOfAllStreams()
        {
            this.SendToAll(Packet.CreateEndOfStreamPacket());
        }

        /// <summary>
        /// Unlinked outputs are skipped, so a packet reaches only the outputs that are connected at
        /// that moment.
        /// </summary>
        protected void SendToAll(Packet packet)
        {
            foreach (var output in Outputs)
            {
                if (output.IsConnected)
                {
                    output.Send(packet);
                }
            }
        }


        private void OnConnected(object sender, EventArgs e)
        {
            // Acts as an if, running at most once per event; it does nothing until the last input
            // is linked.
            while (this.IsInputsConnected)
            {
                this.ValidateInputs(this.Inputs);
                this.outputs = this.CreateOutputs();

                foreach (var input in this.inputs)
                {
                    // Removing before adding keeps one subscription per input if this setup runs
                    // more than once.
                    input.PacketReceived -= this.OnPacketReceived;
                    input.PacketReceived += this.OnPacketReceived;
                }
                break;
            }
        }

        private void OnPacketReceived(object sender, PacketEventArgs e)
        {
            if (e.Packet.IsEndOfStream)
            {
                // The sender is the input point that raised the event; the cast gives null for any
                // other sender.
                this.ProcessEndOfStream(sender as InputConnectionPoint);

                if (this.IsEndOfStream)
                {
                    this.ProcessEndOfAllStreams();
                }
            }
            else
            {
                this.Process(sender as InputConnectionPoint, e.Packet);
            }
        }
    }
}
