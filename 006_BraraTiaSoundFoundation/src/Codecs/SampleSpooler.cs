/*
 * Regroups incoming bytes into packets of a fixed size: SpoolSize capped at the input stream
 * length, with 0 meaning the whole stream. CreateOutputs allocates the buffer. Spool fills it
 * across packet boundaries, emits a packet wrapping the buffer each time it fills, then starts a
 * new array. Bytes in a partly filled buffer are held, not sent.
 */
using System;
using System.Collections.Generic;

namespace BraraTia.SoundFoundation.Codecs
{
    internal class SampleSpooler : Filter
    {
        byte[] spooled;
        int spooledLength;
        int spoolSize;

        public SampleSpooler() : base(new InputConnectionPoint())
        {
            SpoolSize = 0;
        }

        public int SpoolSize
        {
            get { return spoolSize; }
            set { spoolSize = value; }
        }

        protected byte[] SpooledSamples
        {
            get { return spooled; }
        }

        protected override OutputConnectionPoint[] CreateOutputs()
        {
            var length = SpoolSize;
            if (length == 0)
            {
                length = Inputs[0].StreamInformation.Length;
            }
            else if (length > Inputs[0].StreamInformation.Length)
            {
                length = Inputs[0].StreamInformation.Length;
            }

            spooled = new byte[length];
            return new OutputConnectionPoint[]
            {
                new OutputConnectionPoint(Inputs[0].StreamInformation),
            };
        }

        protected override void Process(InputConnectionPoint input, Packet packet)
        {
            var packets = Spool(packet);
            foreach (var p in packets)
            {
                SendToAll(p);
            }
        }

        protected Packet[] Spool(Packet packet)
        {
            // With no buffer yet, or a zero-length input stream, packets pass through unchanged.
            if (spooled == null || spooled.Length == 0)
            {
                return new[] { packet };
            }
            else
            {
                var list = new List<Packet>();
                var index = 0;
                while (index < packet.Samples.Length)
                {
                    if (this.spooledLength == spooled.Length)
                    {
                        // Replacing the array instead of clearing it keeps packets already
                        // emitted, which wrap the old array, from being overwritten.
                        Reset();
                    }

                    // For example, with a 1000-byte spool holding 600 bytes, a 600-byte packet
                    // copies 400 and emits one packet, then resets and keeps the other 200.
                    var copyLength = Math.Min(spooled.Length - spooledLength, packet.Samples.Length - index);
                    Array.Copy(packet.Samples, index, spooled, this.spooledLength, copyLength);

                    index += copyLength;
                    this.spooledLength += copyLength;

                    if (this.spooledLength == spooled.Length)
                    {
                        list.Add(Packet.Create(spooled));
                    }
                }

                return list.ToArray();
            }
        }

        private void Reset()
        {
            spooled = new byte[spooled.Length];
            spooledLength = 0;
        }
    }
}
