/*
 * Reads a TGA that carries vallelio chunks, turns the L8 pixel data of square images a quarter
 * turn, and writes the file back out. Convert parses the 18-byte header, a 16-byte version field
 * and a 4-byte offset into instance fields. It keeps everything up to that offset as one opaque
 * block, then walks typed chunks until vallelio_end, keeping only the tfm string and the txd
 * bytes. RotateTexture works in place on the txd array, and WriteTGA rebuilds the file from the
 * same fields. Convert must therefore fill the fields before WriteTGA or Dump read them;
 * ConvertMain is the only public way in.
 */
using System;
using System.Text;

namespace NW4CTGARotator
{
    /// <summary>
    /// All parsed state lives in instance fields that are never cleared, so a second Convert on the
    /// same instance keeps tfm or txd values from an earlier file when the new file lacks those
    /// chunks.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Header fields in read order; six bytes and six ushorts add up to the 18 bytes WriteTGA
        /// counts for the header.
        /// </summary>
        byte inputTgaIDLength;
        byte inputTgaColorMapType;
        byte inputTgaImageType ;
        ushort inputTgaFirstEntryIndex;
        ushort inputTgaColorMapLength ;
        byte inputTgaColorMapEntrysize;
        ushort inputTgaXOrigin ;
        ushort inputTgaYOrigin;
        ushort inputTgaImageWidth;
        ushort inputTgaImageHeight;
        byte inputTgaPixelDepth;
        byte inputTgaImageDescriptor;
        /// <summary>
        /// ASCII text of the 16 bytes after the header; only Dump prints it, and WriteTGA writes
        /// its own fixed version string instead.
        /// </summary>
        string inputTgaIDFieldVersion;

        /// <summary>
        /// Absolute position where the chunk list starts; the bytes between the end of this field
        /// and that position are kept verbatim.
        /// </summary>
        uint inputTgaIDFieldOffset;

        string inputTgaExtTfmStr ;
        byte[] inputTgaExtTxdData ;

        byte[] inputTgaNormalTxdData ;

        /// <summary>
        /// Reads a TGA carrying vallelio chunks. If the texture format is L8 and the image is square,
        /// the txd chunk is rotated. The file is then always rewritten, so unsupported input is
        /// written back with its pixel data unchanged.
        /// </summary>
        void Convert(string inputTgaFileName, string outputTgaFileName)
        {
            UInt32 bufferSize = 0 ;
            byte[] buffer = Util.getFileBuffer( inputTgaFileName , out bufferSize );

            // One read cursor shared by every parse step below; each helper takes it by ref, so
            // the steps depend on running in this order.
            int bufferIterator = 0;

            inputTgaIDLength = Util.getByteAndSeekIteratorFromBuffer( ref buffer , ref bufferIterator);
            inputTgaColorMapType = Util.getByteAndSeekIteratorFromBuffer(ref buffer, ref bufferIterator);
            inputTgaImageType = Util.getByteAndSeekIteratorFromBuffer(ref buffer, ref bufferIterator);
            inputTgaFirstEntryIndex = Util.getUShortAndSeekIteratorFromBuffer(ref buffer, ref bufferIterator);
            inputTgaColorMapLength = Util.getUShortAndSeekIteratorFromBuffer(ref buffer, ref bufferIterator);
            inputTgaColorMapEntrysize = Util.getByteAndSeekIteratorFromBuffer(ref buffer, ref bufferIterator);
            inputTgaXOrigin = Util.getUShortAndSeekIteratorFromBuffer(ref buffer, ref bufferIterator);
            inputTgaYOrigin = Util.getUShortAndSeekIteratorFromBuffer(ref buffer, ref bufferIterator);
            inputTgaImageWidth = Util.getUShortAndSeekIteratorFromBuffer(ref buffer, ref bufferIterator);
            inputTgaImageHeight = Util.getUShortAndSeekIteratorFromBuffer(ref buffer, ref bufferIterator);
            inputTgaPixelDepth = Util.getByteAndSeekIteratorFromBuffer(ref buffer, ref bufferIterator);
            inputTgaImageDescriptor = Util.getByteAndSeekIteratorFromBuffer(ref buffer, ref bufferIterator);

            // These 16 bytes are read as version text whatever inputTgaIDLength says, and after
            // the offset field the cursor always stands at 38.
            byte[] inputTgaIDFieldVersionBuffer = new byte[16];
            
            for( int i = 0 ; i<inputTgaIDFieldVersionBuffer.Length ; i++ )
            {
                inputTgaIDFieldVersionBuffer[i] = buffer[bufferIterator];
                bufferIterator++;
            }
            inputTgaIDFieldVersion = Encoding.ASCII.GetString(inputTgaIDFieldVersionBuffer);
            inputTgaIDFieldOffset = Util.getUIntAndSeekIteratorFromBuffer(ref buffer, ref bufferIterator);

            // The offset is absolute and the cursor is at 38, so an offset of 1038 gives 1000
            // pass-through bytes; an offset below 38 gives a negative length and the allocation
            // throws.
            inputTgaNormalTxdData = new byte[ inputTgaIDFieldOffset- bufferIterator ];
            for (int i = 0; i < inputTgaNormalTxdData.Length ; i++)
            {
                inputTgaNormalTxdData[i] = buffer[bufferIterator];
                bufferIterator++;
            }
            

            // The loop stops only at an vallelio_end chunk. A file without one reads past the end of
            // the buffer and throws.
            while (true)
            {
                // A chunk header is a 12-byte ASCII tag plus a 4-byte size; every tag compared
                // below is exactly 12 characters, so nothing needs trimming.
                var tmpChunkType = new byte[12];
                for (int i = 0; i < tmpChunkType.Length; i++)
                {
                    tmpChunkType[i] = buffer[bufferIterator];
                    bufferIterator++;
                }
                string chunkType = Encoding.ASCII.GetString(tmpChunkType);     
                var chunkSize = Util.getUIntAndSeekIteratorFromBuffer(ref buffer, ref bufferIterator);
                // The end chunk is matched before any payload is consumed; its size is read and
                // ignored.
                if (chunkType == "vallelio_end")
                {
                    break;
                }
                else if (chunkType == "vallelio_tfm")
                {
                    // A chunk size counts its own 16-byte header (12-byte type plus 4-byte size).
                    // Subtracting 16 leaves the payload: "L8" is stored with size 18.
                    var tmpData = new byte[chunkSize - 16];
                    for (int i = 0; i < tmpData.Length; i++)
                    {
                        tmpData[i] = buffer[bufferIterator];
                        bufferIterator++;
                    }
                    inputTgaExtTfmStr = Encoding.ASCII.GetString(tmpData);
                }
                else if (chunkType == "vallelio_txd")
                {
                    // A repeated tfm or txd chunk overwrites the earlier one, so only the last of
                    // each is kept.
                    inputTgaExtTxdData = new byte[chunkSize - 16];
                    for (int i = 0; i < inputTgaExtTxdData.Length; i++)
                    {
                        inputTgaExtTxdData[i] = buffer[bufferIterator];
                        bufferIterator++;
                    }
                }
                else
                {
                    // Any other tag, including gnm and gvr, is skipped by its payload length and
                    // dropped; WriteTGA writes new gnm and gvr chunks with fixed content.
                    bufferIterator += (int)chunkSize - 16;

                }
            }

            // Both tests gate rotation: RotateTexture treats each byte as one pixel, and its
            // transpose step uses width on both axes, so only square images come out right.
            if (inputTgaExtTfmStr == "L8")
            {
                if( inputTgaImageWidth == inputTgaImageHeight )
                {
                    System.Console.WriteLine("Convert Start");
                    RotateTexture(ref inputTgaExtTxdData , inputTgaImageWidth , inputTgaImageHeight );
                }
                else
                {
                    System.Console.WriteLine("non-supported format.");
                }

            }
            else
            {
                System.Console.WriteLine("non-supported format.");
            }

            // WriteTGA dereferences inputTgaExtTfmStr and inputTgaExtTxdData, so both chunks must
            // have been read by this call or by an earlier one.
            WriteTGA( outputTgaFileName );
        }

        /// <summary>
        /// Input and output both use 8x8 tiles with Z-order inside each tile, and the result goes
        /// back into the same array. Indices stay in range only when the array holds width*height
        /// bytes and width is a multiple of 8; a 64x64 image is 4096 bytes in 8 blocks per row.
        /// </summary>
        void RotateTexture( ref byte[] targetTxdData , int width ,int height )
        {
            int BLOCK_SIZE = 8;
            int BPP = 1;

            int imageLength = targetTxdData.Length;


            byte[] tmpImageBufferL8_BP8_P8 = new byte[imageLength];

            // Untile step: for each row-major index, find its block and the pixel's x,y inside it.
            // The in-block index is built by interleaving the bits of y and x as y2 x2 y1 x1 y0
            // x0, worth 32 down to 1.
            for (int imageIterator = 0; imageIterator < imageLength; imageIterator++)
            {
                int blockIndexX = imageIterator % width / BLOCK_SIZE;
                int blockIndexY = imageIterator / (width * BLOCK_SIZE);
                int blockIndex = width / BLOCK_SIZE * blockIndexY + blockIndexX;
                int blockIterator = imageIterator % (BLOCK_SIZE * BLOCK_SIZE);
                int x_blockIterator = imageIterator % BLOCK_SIZE;
                int y_blockIterator = imageIterator / width % BLOCK_SIZE;
                int linearIterator = 0;

                // Worked example for x=5, y=3: x>=4 adds 16, y%4=3 adds 8, y%2=1 adds 2 and x%2=1
                // adds 1, giving 27.
                if (y_blockIterator >= BLOCK_SIZE / 2) linearIterator += 32;
                if (x_blockIterator >= BLOCK_SIZE / 2) linearIterator += 16;

                if (y_blockIterator % (BLOCK_SIZE / 2) >= BLOCK_SIZE / 4) linearIterator += 8;
                if (x_blockIterator % (BLOCK_SIZE / 2) >= BLOCK_SIZE / 4) linearIterator += 4;

                if (y_blockIterator % (BLOCK_SIZE / 4) >= BLOCK_SIZE / 8) linearIterator += 2;
                if (x_blockIterator % (BLOCK_SIZE / 4) >= BLOCK_SIZE / 8) linearIterator += 1;

                // Blocks are stored contiguously at 64 bytes each, in row-major block order.
                tmpImageBufferL8_BP8_P8[imageIterator] = targetTxdData[blockIndex * BLOCK_SIZE * BLOCK_SIZE + linearIterator];

            }

            byte[] tmpImageBufferL8_P8_BP8 = new byte[imageLength];
            byte[] tmpImageBufferL8_LP8_P8 = new byte[imageLength];

            // Vertical flip: output row j takes input row height-1-j.
            for (int i = 0; i < imageLength; i++)
            {
                int tmpI = i % width;
                int tmpJ = i / width;

                tmpImageBufferL8_LP8_P8[i] = tmpImageBufferL8_BP8_P8[(height - 1 - tmpJ) * width + tmpI];
            }

            // Transpose: output (row tmpI, column tmpJ) takes input (row tmpJ, column tmpI). After
            // the flip this gives dst(r,c) = src(height-1-c, r), a quarter turn.
            for (int i = 0; i < imageLength; i++)
            {
                int tmpJ = i % width;
                int tmpI = i / width;

                tmpImageBufferL8_P8_BP8[i] = tmpImageBufferL8_LP8_P8[tmpJ * width + tmpI];
            }


            // Retile step, the inverse of the first loop: each tiled output index is split into
            // its block and its position inside the block.
            for (int imageIterator = 0; imageIterator < imageLength; imageIterator++)
            {
                int blockIndex = imageIterator / (BLOCK_SIZE * BLOCK_SIZE);
                int blockIndexX = blockIndex % (width / BLOCK_SIZE);
                int blockIndexY = blockIndex / (width / BLOCK_SIZE);

                int blockIterator = imageIterator % (BLOCK_SIZE * BLOCK_SIZE);
                int x_blockIterator = 0;
                int y_blockIterator = 0;

                // Bits go back to x and y: 27 gives x=4+1=5 and y=2+1=3, which undoes the example
                // above.
                if (blockIterator >= 32) y_blockIterator += 4;
                if (blockIterator % 32 >= 16) x_blockIterator += 4;

                if (blockIterator % 16 >= 8) y_blockIterator += 2;
                if (blockIterator % 8 >= 4) x_blockIterator += 2;

                if (blockIterator % 4 >= 2) y_blockIterator += 1;
                if (blockIterator % 2 >= 1) x_blockIterator += 1;

                int tmpBaseIndex = y_blockIterator * width + x_blockIterator;

                // The row-major source index is the in-block offset plus blockX*8 plus
                // blockY*8*width.
                targetTxdData[imageIterator] = tmpImageBufferL8_P8_BP8[
                    tmpBaseIndex
                        +
                       (blockIndexX * BLOCK_SIZE)
                        +
                       blockIndexY * BLOCK_SIZE * width];
            }
        }

        /// <summary>
        /// The buffer is sized up front from the sum below and has no slack. The size sum and the
        /// write sequence must stay in step: an extra write overruns the buffer, and a missing one
        /// leaves zero bytes at the end.
        /// </summary>
        void WriteTGA( string filename )
        {
            string tmpInputTgaIDFieldVersion = "VALLELIO_Tga Ver1.0";
            // Counts the ID area as inputTgaIDLength bytes; 16 version bytes plus a 4-byte offset
            // are written there, so this matches Convert's 38 + data length when inputTgaIDLength
            // is 20.
            UInt32 tmpInputTgaIDFieldOffset = (UInt32)( 
                18 
                + inputTgaIDLength 
                + inputTgaNormalTxdData.Length );

            UInt32 vallelioChunkOffsetSize = 16;
            string tmpGnmChunkType = "vallelio_gnm";
            string tmpGnmChunkData = "ThemeMaker_TGAConverter";
            // A chunk size is 16 plus its ASCII payload length. For this chunk that is 16 + 23 =
            // 39.
            UInt32 tmpGnmChunkSize = (UInt32)(vallelioChunkOffsetSize + tmpGnmChunkData.Length);


            string tmpGvrChunkType = "vallelio_gvr";
            string tmpGvrChunkData = "0.1.0";
            UInt32 tmpGvrChunkSize = (UInt32)(vallelioChunkOffsetSize + tmpGvrChunkData.Length);


            string tmpTfmChunkType = "vallelio_tfm";
            string tmpTfmChunkData = inputTgaExtTfmStr;
            UInt32 tmpTfmChunkSize = (UInt32)(vallelioChunkOffsetSize + tmpTfmChunkData.Length);


            string tmpTxdChunkType = "vallelio_txd";
            UInt32 tmpTxdChunkSize = (UInt32)(vallelioChunkOffsetSize + inputTgaExtTxdData.Length);


            string tmpEndChunkType = "vallelio_end";
            // The end chunk has no payload, so its size is just the 16-byte header.
            UInt32 tmpEndChunkSize = vallelioChunkOffsetSize;

            // Example: for a 64x64 L8 image with ID length 20 and N pass-through bytes, the size
            // is 18 + 20 + N + 39 + 21 + 18 + 4112 + 16 = 4244 + N.
            UInt32 tmpOutputFileSize = 0;
            tmpOutputFileSize += 18;
            tmpOutputFileSize += inputTgaIDLength;
            tmpOutputFileSize += (UInt32)inputTgaNormalTxdData.Length;
            tmpOutputFileSize += tmpGnmChunkSize;
            tmpOutputFileSize += tmpGvrChunkSize;
            tmpOutputFileSize += tmpTfmChunkSize;
            tmpOutputFileSize += tmpTxdChunkSize;
            tmpOutputFileSize += tmpEndChunkSize;
            

            var writerBuffer = new byte[tmpOutputFileSize];

            int writerIterator = 0;

            Util.writeByteAndSeekIteratorFromBuffer(ref writerBuffer, ref writerIterator, (byte)inputTgaIDLength);
            Util.writeByteAndSeekIteratorFromBuffer(ref writerBuffer, ref writerIterator, (byte)inputTgaColorMapType);
            Util.writeByteAndSeekIteratorFromBuffer(ref writerBuffer, ref writerIterator, (byte)inputTgaImageType);
            Util.writeUShortAndSeekIteratorFromBuffer(ref writerBuffer, ref writerIterator, (ushort)inputTgaFirstEntryIndex);
            Util.writeUShortAndSeekIteratorFromBuffer(ref writerBuffer, ref writerIterator, (ushort)inputTgaColorMapLength);
            Util.writeByteAndSeekIteratorFromBuffer(ref writerBuffer, ref writerIterator, (byte)inputTgaColorMapEntrysize);
            Util.writeUShortAndSeekIteratorFromBuffer(ref writerBuffer, ref writerIterator, (ushort)inputTgaXOrigin);
            Util.writeUShortAndSeekIteratorFromBuffer(ref writerBuffer, ref writerIterator, (ushort)inputTgaYOrigin);
            Util.writeUShortAndSeekIteratorFromBuffer(ref writerBuffer, ref writerIterator, (ushort)inputTgaImageWidth);
            Util.writeUShortAndSeekIteratorFromBuffer(ref writerBuffer, ref writerIterator, (ushort)inputTgaImageHeight);
            Util.writeByteAndSeekIteratorFromBuffer(ref writerBuffer, ref writerIterator, (byte)inputTgaPixelDepth);
            Util.writeByteAndSeekIteratorFromBuffer(ref writerBuffer, ref writerIterator, (byte)inputTgaImageDescriptor);


            var vallelioIDVersionBytes = Encoding.ASCII.GetBytes( tmpInputTgaIDFieldVersion );
            Array.Copy( vallelioIDVersionBytes , 0 , writerBuffer , writerIterator , vallelioIDVersionBytes.Length );
            // The cursor moves by the fixed 16-byte width of the version field that Convert reads.
            writerIterator += 16;
            Util.writeUIntAndSeekIteratorFromBuffer(ref writerBuffer, ref writerIterator, (uint)tmpInputTgaIDFieldOffset);

            Array.Copy(inputTgaNormalTxdData, 0, writerBuffer , writerIterator , inputTgaNormalTxdData.Length);
            writerIterator += inputTgaNormalTxdData.Length;


            // Chunks are written as tfm, txd, gnm, gvr, end; Convert accepts any order because it
            // dispatches on tags.
            Util.writeStringAndSeekIteratorFromBuffer(ref writerBuffer, ref writerIterator, tmpTfmChunkType);
            Util.writeUIntAndSeekIteratorFromBuffer(ref writerBuffer, ref writerIterator, (uint)tmpTfmChunkSize);
            Util.writeStringAndSeekIteratorFromBuffer(ref writerBuffer, ref writerIterator, tmpTfmChunkData);


            Util.writeStringAndSeekIteratorFromBuffer(ref writerBuffer, ref writerIterator, tmpTxdChunkType);
            Util.writeUIntAndSeekIteratorFromBuffer(ref writerBuffer, ref writerIterator, (uint)tmpTxdChunkSize);

            Array.Copy( inputTgaExtTxdData , 0 , writerBuffer , writerIterator , inputTgaExtTxdData.Length );
            writerIterator += inputTgaExtTxdData.Length;



            Util.writeStringAndSeekIteratorFromBuffer(ref writerBuffer, ref writerIterator, tmpGnmChunkType);
            Util.writeUIntAndSeekIteratorFromBuffer(ref writerBuffer, ref writerIterator, (uint)tmpGnmChunkSize);
            Util.writeStringAndSeekIteratorFromBuffer(ref writerBuffer, ref writerIterator, tmpGnmChunkData);

            Util.writeStringAndSeekIteratorFromBuffer(ref writerBuffer, ref writerIterator, tmpGvrChunkType);
            Util.writeUIntAndSeekIteratorFromBuffer(ref writerBuffer, ref writerIterator, (uint)tmpGvrChunkSize);
            Util.writeStringAndSeekIteratorFromBuffer(ref writerBuffer, ref writerIterator, tmpGvrChunkData);


            // The end chunk goes last so that Convert's chunk loop stops on the output file.
            Util.writeStringAndSeekIteratorFromBuffer(ref writerBuffer, ref writerIterator, tmpEndChunkType);
            Util.writeUIntAndSeekIteratorFromBuffer(ref writerBuffer, ref writerIterator, (uint)tmpEndChunkSize);


            Util.saveFileBuffer( filename , ref writerBuffer );
        } 

        /// <summary>
        /// Prints the parsed header and ID values; they only mean something after Convert has
        /// filled the fields.
        /// </summary>
        void Dump()
        {
            System.Console.WriteLine("inputTgaIDLength : \t" + inputTgaIDLength);
            System.Console.WriteLine("inputTgaColorMapType : \t" + inputTgaColorMapType);
            System.Console.WriteLine("inputTgaImageType : \t" + inputTgaImageType);
            System.Console.WriteLine("inputTgaFirstEntryIndex : \t" + inputTgaFirstEntryIndex);
            System.Console.WriteLine("inputTgaColorMapLength : \t" + inputTgaColorMapLength);
            System.Console.WriteLine("inputTgaColorMapEntrysize : \t" + inputTgaColorMapEntrysize);
            System.Console.WriteLine("inputTgaXOrigin : \t" + inputTgaXOrigin);
            System.Console.WriteLine("inputTgaYOrigin : \t" + inputTgaYOrigin);
            System.Console.WriteLine("inputTgaImageWidth : \t" + inputTgaImageWidth);
            System.Console.WriteLine("inputTgaImageHeight : \t" + inputTgaImageHeight);
            System.Console.WriteLine("inputTgaPixelDepth : \t" + inputTgaPixelDepth);
            System.Console.WriteLine("inputTgaImageDescriptor : \t" + inputTgaImageDescriptor);

            System.Console.WriteLine("");
            System.Console.WriteLine("inputTgaIDFieldVersion : \t" + inputTgaIDFieldVersion);

            System.Console.WriteLine("");
            System.Console.WriteLine("inputTgaIDFieldOffset : \t" + inputTgaIDFieldOffset);

            System.Console.WriteLine("");
            System.Console.WriteLine("inputTgaExtTfmStr : \t" + inputTgaExtTfmStr);
        }
        
        /// <summary>
        /// The other members carry no access modifier and so are private; callers reach the rotator
        /// only through this method.
        /// </summary>
        public void ConvertMain( string inputTgaFileName , string outputTgaFileName )
        {
            Convert(inputTgaFileName,outputTgaFileName);
        }


    }
}
