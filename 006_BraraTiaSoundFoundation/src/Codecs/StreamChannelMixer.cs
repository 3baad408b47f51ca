/*
 * Mixes several mono inputs that share one length and one format into a single multi-channel
 * output stream. ValidateInputs checks the inputs and creates one PacketStore per input.
 * CreateOutputs asks the native WaveCodec library for the block layout and keeps it in
 * WaveStreamData, which every later length calculation needs. Process only buffers incoming
 * packets by input. When all streams end, each channel is padded, DSP-ADPCM seek data is
 * interleaved, and the buffered samples are sent as per-channel blocks of BlockLength bytes, each
 * block aligned to 32 bytes.
 */
using System;
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit;
using BraraTia.ToolDevelopmentKit.Collections;
using System.Runtime.InteropServices;

namespace BraraTia.SoundFoundation.Codecs
{
    internal class StreamChannelMixer : Filter 
    {
        /// <summary>
        /// Bytes read from each channel per output block; it must be a whole number of input
        /// frames.
        /// </summary>
        private int blockLength;
        /// <summary>
        /// Block layout computed in CreateOutputs; GetStreamLength cannot run until it is set.
        /// </summary>
        private WaveStreamData waveStreamData;
        private byte[] adpcmSeekInformations;
        /// <summary>
        /// Holds one PacketStore per input, keyed by that input, in input order; SendPackets and
        /// the seek-information interleaving depend on this order.
        /// </summary>
        private PacketStoreList inputConnectionPointToPacketStoreMap = new PacketStoreList();

        /// <summary>
        /// Creates inputCount fresh inputs, so the output will have that many channels; BlockLength
        /// defaults to 8192 bytes and the seek data starts empty.
        /// </summary>
        public StreamChannelMixer(int inputCount) {
            Ensure.Argument.True( inputCount > 0 );

            InputConnectionPoint[] inputs = new InputConnectionPoint[ inputCount ];
            for ( int i = 0; i < inputCount; i++ ) {
                inputs[ i ] = new InputConnectionPoint();
            }

            SetInputs( inputs );

            BlockLength = 8 * 1024;
            AdpcmSeekInformations = new byte[ 0 ];
        }

        public int BlockLength {
            get {
                return this.blockLength;
            }
            set {
                this.blockLength = value;
            }
        }

        public WaveStreamData WaveStreamData {
            get {
                return this.waveStreamData;
            }
            private set {
                this.waveStreamData = value;
            }
        }

        public byte[] AdpcmSeekInformations {
            get {
                return this.adpcmSeekInformations;
            }
            private set {
                this.adpcmSeekInformations = value;
            }
        }

        #region Private Properties

        /// <summary>
        /// Reads from the first input only; ValidateInputs requires every input to share its format
        /// and length, so the first stands for all of them.
        /// </summary>
        private WaveStreamInformation InputStreamInformation {
            get {
                return Inputs[ 0 ].StreamInformation;
            }
        }

        private WaveFormat InputFormat {
            get {
                return Inputs[ 0 ].StreamInformation.Format;
            }
        }

        /// <summary>
        /// The mixer has a single output, created in CreateOutputs.
        /// </summary>
        private WaveStreamInformation OutputStreamInformation {
            get {
                return Outputs[ 0 ].StreamInformation;
            }
        }

        private WaveFormat OutputFormat {
            get {
                return Outputs[ 0 ].StreamInformation.Format;
            }
        }

        #endregion

        #region Protected Mehtods

        /// <summary>
        /// Every input is compared against the first one, so the first comparison in each loop
        /// always passes. Lengths are checked before formats, so a length mismatch is reported even
        /// when the formats also differ.
        /// </summary>
        protected override void ValidateInputs( InputConnectionPoint[] inputs ) {
            Ensure.Operation.True( inputs.Length > 0 );

            int length = inputs[ 0 ].StreamInformation.Length;
            WaveFormat format = inputs[ 0 ].StreamInformation.Format;

            if ( format.ChannelCount != 1 ) {
                throw new Exception( "channel mixer inputs must be monoral." );
            }

            foreach ( InputConnectionPoint input in inputs ) {
                if ( length != input.StreamInformation.Length ) {
                    throw new Exception( "channel mixer inputs must have the same length." );
                }
            }

            foreach ( InputConnectionPoint input in inputs ) {
                if ( !format.Equals( input.StreamInformation.Format ) ) {
                    throw new Exception( "channel mixer inputs must have the same format." );
                }
            }

            // For example, an 8192-byte block with a 4-byte frame passes, but with a 3-byte frame
            // it fails.
            Ensure.Operation.True( ( BlockLength % InputFormat.FrameLength ) == 0 );

            // The stores must exist before Process runs, because Process looks up the store for
            // each incoming packet and does not create one.
            SetPackets( inputs );
        }

        protected override OutputConnectionPoint[] CreateOutputs() {
            StreamBlockInformation block = new StreamBlockInformation();
            // The native call fills the block layout from the block size, the frame count of a
            // single channel and the codec encoding; WaveStreamData must be stored before
            // GetStreamLength is called below.
            CalcStreamBlockInfo( out block, BlockLength, InputStreamInformation.FrameCount, Encoding.ToWaveCodecEncoding(InputFormat.Encoding, InputFormat) );
            WaveStreamData = block.ToWaveStreamData();

            // The output keeps the input format but changes the channel count to the number of
            // inputs; its length is the padded per-channel length times that count.
            return new OutputConnectionPoint[] {
                new OutputConnectionPoint(
                    new WaveStreamInformation(
                        GetStreamLength( Inputs ),
                        InputStreamInformation.FrameCount,
                        new WaveFormat( InputFormat ) {
                            ChannelCount = Inputs.Length,
                        } ) )
            };
        }

        /// <summary>
        /// Only buffers the packet; all output is produced in ProcessEndOfAllStreams.
        /// PacketStore.Add accepts packets only before any reading has started.
        /// </summary>
        protected override void Process( InputConnectionPoint input, Packet packet ) {
            inputConnectionPointToPacketStoreMap.GetValue( input ).Add( packet );
        }

        protected override void ProcessEndOfAllStreams() {
            // With no stores there is nothing to send, so only the base handling runs.
            if ( inputConnectionPointToPacketStoreMap.Count == 0 ) {
                base.ProcessEndOfAllStreams();
                return;
            }

            // NOTE: Every channel is filled up to the stream length.
            foreach ( PacketStore store in inputConnectionPointToPacketStoreMap ) {
                // The padding is measured against each store's fixed Length, set from
                // GetMaxPaddingLength, and not against the bytes actually received. For example, a
                // block layout of 8224 bytes and a Length of 8192 appends one 32-byte zero packet
                // after the received packets.
                int paddingLength = GetStreamLength() - store.Length;
                if ( paddingLength > 0 ) {
                    store.Add( Packet.Create( new byte[ paddingLength ] ) );
                }
            }

            // Seek data is collected only when the output format's encoding is DSPADPCM; otherwise
            // AdpcmSeekInformations stays empty.
            if ( OutputFormat.Encoding == "DSPADPCM" ) {
                AdpcmSeekInformations = GetAdpcmSeekInformations();
            }

            SendPackets();
            base.ProcessEndOfAllStreams();
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Adds the full blocks before the last to the padded size of the last block; for example,
        /// a BlockByte of 8192, a BlockCount of 3 and a LastBlockPaddedByte of 1024 give 2 × 8192 +
        /// 1024 = 17408.
        /// </summary>
        private int GetStreamLength() {
            Ensure.Operation.ObjectNotNull( WaveStreamData );
            return ( WaveStreamData.BlockByte * ( WaveStreamData.BlockCount - 1 ) ) + WaveStreamData.LastBlockPaddedByte;
        }

        /// <summary>
        /// Total output length across all channels; for example, 17408 bytes per channel with two
        /// inputs gives 34816.
        /// </summary>
        private int GetStreamLength( InputConnectionPoint[] inputs ) {
            return GetStreamLength() * inputs.Length;
        }

        /// <summary>
        /// Rounds each input length up to a multiple of 32 and returns the largest result, or 0
        /// when there are no inputs. For example, 1000 bytes becomes 1000 + 24 = 1024, and 1024
        /// stays 1024 because its remainder is 0.
        /// </summary>
        private int GetMaxPaddingLength( InputConnectionPoint[] inputs ) {
            int paddingLength = 0;
            foreach ( InputConnectionPoint input in inputs ) {
                const int addressAlignment = 32;
                int alignmentLength = addressAlignment - ( input.StreamInformation.Length % addressAlignment );
                if ( alignmentLength == addressAlignment ) {
                    alignmentLength = 0;
                }

                WaveStreamInformation inputStreamInformation = input.StreamInformation;
                paddingLength = Math.Max( inputStreamInformation.Length + alignmentLength, paddingLength );
            }

            return paddingLength;
        }

        /// <summary>
        /// Returns 0 when there are no inputs.
        /// </summary>
        private int GetMaxFrameCount( InputConnectionPoint[] inputs ) {
            int frameCount = 0;
            foreach ( InputConnectionPoint input in inputs ) {
                frameCount = Math.Max( input.StreamInformation.FrameCount, frameCount );
            }

            return frameCount;
        }

        /// <summary>
        /// Every store gets the same Length, so all channels reach the end of the stream together
        /// in SendPackets.
        /// </summary>
        private void SetPackets( InputConnectionPoint[] inputs ) {
            int paddingLength = GetMaxPaddingLength( inputs );
            foreach ( InputConnectionPoint input in inputs ) {
                inputConnectionPointToPacketStoreMap.Add( new PacketStore( input, paddingLength ) );
            }
        }

        /// <summary>
        /// The result is sized from the first channel's seek data times the input count, so every
        /// channel is expected to hold as much seek data as the first.
        /// </summary>
        private byte[] GetAdpcmSeekInformations() {
            Ensure.Operation.ObjectNotNull( WaveStreamData );
            List<byte[]> adpcmSeekInformations = new List<byte[]>();
            foreach ( PacketStore store in this.inputConnectionPointToPacketStoreMap ) {
                adpcmSeekInformations.Add( store.GetAdpcmSeekInformations() );
            }

            if ( adpcmSeekInformations.Count == 0 ) {
                return new byte[ 0 ];
            }

            // Seek data is interleaved in chunks of two frames' worth of bytes. For example, with
            // a 2-byte frame the chunk is 4 bytes, and channels A and B of 8 bytes each are laid
            // out as A[0..3], B[0..3], A[4..7], B[4..7].
            const int seekInformationFrameCount = 2;
            int blockLength = seekInformationFrameCount * InputFormat.FrameLength;
            byte[] bytes = new byte[ adpcmSeekInformations[ 0 ].Length * Inputs.Length ];
            int destinationIndex = 0;
            for ( int blockIndex = 0; blockIndex < adpcmSeekInformations[ 0 ].Length; blockIndex += blockLength ) {
                foreach ( byte[] adpcmSeekInformation in adpcmSeekInformations ) {
                    Array.Copy( adpcmSeekInformation, blockIndex, bytes, destinationIndex, blockLength );
                    destinationIndex += blockLength;
                }
            }

            return bytes;
        }

        /// <summary>
        /// Rewinds every store so reading starts at the first buffered packet.
        /// </summary>
        private void SendPackets() {
            foreach ( PacketStore store in this.inputConnectionPointToPacketStoreMap ) {
                store.Reset();
            }

            // Only the first store is tested, because all stores share one Length and are read by
            // the same amounts. Each pass emits one block per channel in input order, which
            // interleaves the channels block by block.
            while ( !this.inputConnectionPointToPacketStoreMap[ 0 ].IsEndOfStream ) {
                foreach ( PacketStore store in this.inputConnectionPointToPacketStoreMap ) {
                    byte[] samples = store.Read( BlockLength );
                    // A store that yields no bytes would never reach its end, so an empty read is
                    // rejected here.
                    Ensure.Operation.True( samples.Length > 0 );
                    SendToAll( Packet.Create( samples ) );

                    // NOTE: 32 bytes is required DSP-ADPCM memory alignment.
                    int remainLength = 32 - ( samples.Length % 32 );
                    if ( remainLength < 32 ) {
                        SendToAll( Packet.Create( new byte[ remainLength ] ) );
                    }
                }
            }
        }
        #endregion

        #region P/Invoke

        [DllImport( "WaveCodec.dll" )]
        private static extern void CalcStreamBlockInfo( out StreamBlockInformation block, int blockSize, int waveFrameLength, WaveCodecEncoding encoding );

        #endregion

        /// <summary>
        /// Buffers the packets of one input and reads them back as one continuous byte sequence of
        /// fixed Length. The cursor is kept as the current node, the offset inside that node's
        /// packet, and the total bytes consumed so far (Current).
        /// </summary>
        private class PacketStore
        {
            private readonly InputConnectionPoint input;
            private readonly LinkedList<Packet> packets = new LinkedList<Packet>();
            private LinkedListNode<Packet> currentNode;
            private int packetPosition;
            private int current;
            private int length;

            public PacketStore( InputConnectionPoint input, int length ) {
                Ensure.Argument.NotNull( input );
                this.input = input;
                this.length = length;
            }

            public InputConnectionPoint Input {
                get {
                    return this.input;
                }
            }

            public int Current {
                get {
                    return this.current;
                }
            }

            public int Length {
                get {
                    return this.length;
                }
            }

            public bool IsEndOfStream {
                get {
                    return Current == Length;
                }
            }

            public Packet CurrentPacket {
                get {
                    if ( this.currentNode == null ) {
                        return null;
                    }
                    return this.currentNode.Value;
                }
            }

            /// <summary>
            /// Packets can only be appended while Current is 0, that is, before any reading or
            /// skipping has moved the cursor.
            /// </summary>
            public void Add( Packet packet ) {
                Ensure.Argument.NotNull( packet );
                Ensure.Operation.True( this.current == 0 );
                this.packets.AddLast( packet );
            }

            /// <summary>
            /// A null current packet means the cursor was never set or ran past the last packet;
            /// Reset rewinds it and also sets Current back to 0. An empty store returns an empty
            /// array.
            /// </summary>
            public byte[] Read( int readLength ) {
                Ensure.Argument.True( readLength > 0 );

                if ( CurrentPacket == null ) {
                    Reset();
                    if ( CurrentPacket == null ) {
                        return new byte[ 0 ];
                    }
                }

                // Reads never go past Length; for example, with a Length of 10000, a Current of
                // 8192 and a request of 8192, only 1808 bytes are returned.
                int length = Math.Min( readLength, this.length - this.current );
                byte[] buffer = new byte[ length ];
                int readCount = 0;

                // Copying continues across packet boundaries. If the packets run out first, the
                // rest of the freshly allocated buffer stays zero, and Current still advances by
                // the full length.
                while ( CurrentPacket != null && readCount < length ) {
                    int copyLength = Math.Min( CurrentPacket.Samples.Length - this.packetPosition, length - readCount );
                    Array.Copy( CurrentPacket.Samples, this.packetPosition, buffer, readCount, copyLength );
                    readCount += copyLength;
                    this.packetPosition += copyLength;

                    if ( this.packetPosition >= CurrentPacket.Samples.Length ) {
                        MoveNextPacket();
                    }
                }

                this.current += length;
                return buffer;
            }

            /// <summary>
            /// Moves the cursor forward the same way Read does but copies nothing; Current grows by
            /// the full request even if the packets run out, and the request is not limited to
            /// Length.
            /// </summary>
            public void Skip( int skipLength ) {
                if ( skipLength == 0 ) {
                    return;
                }

                Ensure.Argument.True( skipLength > 0 );

                if ( CurrentPacket == null ) {
                    Reset();
                    if ( CurrentPacket == null ) {
                        return;
                    }
                }

                int skippedLength = 0;
                while ( CurrentPacket != null && skippedLength < skipLength ) {
                    Ensure.Operation.ObjectNotNull( this.currentNode );
                    int length = Math.Min( CurrentPacket.Samples.Length - this.packetPosition, skipLength - skippedLength );
                    skippedLength += length;
                    this.packetPosition += length;

                    if ( this.packetPosition >= CurrentPacket.Samples.Length ) {
                        MoveNextPacket();
                    }
                }

                this.current += skipLength;
            }

            public void Reset() {
                this.currentNode = this.packets.First;
                this.packetPosition = 0;
                this.current = 0;
            }

            /// <summary>
            /// Concatenates the seek data of the buffered AdpcmPacket instances in order, skipping
            /// other packet types and empty seek data. The first pass sizes the array and the
            /// second pass copies into it.
            /// </summary>
            public byte[] GetAdpcmSeekInformations() {
                int totalLength = 0;
                foreach ( Packet packet in this.packets ) {
                    AdpcmPacket adpcmPacket = packet as AdpcmPacket;
                    if ( adpcmPacket != null && adpcmPacket.SeekInformation.Length > 0 ) {
                        totalLength += adpcmPacket.SeekInformation.Length;
                    }
                }

                byte[] bytes = new byte[ totalLength ];
                int index = 0;
                foreach ( Packet packet in this.packets ) {
                    AdpcmPacket adpcmPacket = packet as AdpcmPacket;
                    if ( adpcmPacket != null && adpcmPacket.SeekInformation.Length > 0 ) {
                        Array.Copy( adpcmPacket.SeekInformation, 0, bytes, index, adpcmPacket.SeekInformation.Length );
                        index += adpcmPacket.SeekInformation.Length;
                    }
                }

                Ensure.Operation.True( index == totalLength );
                return bytes;
            }

            /// <summary>
            /// Can be called only when the current packet is fully consumed. After the last packet
            /// the node becomes null, which CurrentPacket reports as null.
            /// </summary>
            private void MoveNextPacket() {
                Ensure.Operation.ObjectNotNull( this.currentNode );
                Ensure.Operation.True( this.currentNode.Value.Samples.Length == this.packetPosition );
                this.currentNode = this.currentNode.Next;
                this.packetPosition = 0;
            }
        }

        /// <summary>
        /// Keyed collection of stores where each store's key is its Input, which lets Process find
        /// the store for the connection point a packet arrived on.
        /// </summary>
        private class PacketStoreList : KeyedListDecorator<InputConnectionPoint, PacketStore>
        {
            public PacketStoreList()
                : base( new ObservableList<PacketStore>(), GetKeyForItem ) {
            }

            private static InputConnectionPoint GetKeyForItem( PacketStore item ) {
                return item.Input;
            }
        }
    }
}
