using System;
using System.IO;

namespace Bmp2Tga
{
    /// <summary>
    /// Converts a BMP file to a TGA file next to it with the .tga extension, overwriting any
    /// existing file. With isPICA it also appends VALLELIO metadata blocks, one of which holds a tiled
    /// copy of the image padded to power-of-two dimensions.
    /// </summary>
    class Converter
    {
        // -----------
        // * Header1 *
        // -----------
        string bfType;
        uint bfSize;
        ushort bfReserved1;
        ushort bfReserved2;
        uint bfOffBits;

        // -----------
        // * Header2 *
        // -----------
        uint biSize;
        int biWidth;
        int biHeight;
        ushort biPlanes;
        ushort biBitCount;
        uint biCompression;
        uint biSizeImage;
        int biXPixPerMeter;
        int biYPixPerMeter;
        uint biClrUsed;
        uint biClrImportant;

        // ----------
        // * Header *
        // ----------
        byte tgaIDLength;
        byte tgaColorMapType;
        byte tgaImageType;
        ushort tgaFirstEntryIndex;
        ushort tgaColorMapLength;
        byte tgaColorMapEntrysize;
        ushort tgaXOrigin;
        ushort tgaYOrigin;
        ushort tgaImageWidth;
        ushort tgaImageHeight;
        byte tgaPixelDepth;
        byte tgaImageDescriptor;
        string tgaIDFieldVersion;
        uint tgaIDFieldOffset;
        //VALLELIO
        uint tgaVALLELIOBlockHeaderSize;
        string tgaVALLELIO_gnmKey;
        string tgaVALLELIO_gnmData;
        uint tgaVALLELIO_gnmSize;
        string tgaVALLELIO_gvrKey;
        string tgaVALLELIO_gvrData;
        uint tgaVALLELIO_gvrSize;
        string tgaVALLELIO_tfmKey;
        string tgaVALLELIO_tfmData;
        uint tgaVALLELIO_tfmSize;
        string tgaVALLELIO_txdKey;
        uint tgaVALLELIO_txdSize;
        string tgaVALLELIO_endKey;
        uint tgaVALLELIO_endSize;

        /// <summary>
        /// Reads biWidth, biHeight and biBitCount, so it must run after the BMP headers are parsed.
        /// An ID length of 20 covers the ID field written later: a 16-byte version slot plus a
        /// 4-byte offset.
        /// </summary>
        private void SetTGAHeader(bool isPICA)
        {
            //-----------
            // Header
            //-----------
            //PICA
            if (isPICA)
            {
                tgaIDLength = (byte)20;
            }
            else
            {
                tgaIDLength = (byte)0;
            }
            tgaColorMapType = (byte)0;
            tgaImageType = (byte)2;//非圧縮
            tgaFirstEntryIndex = (ushort)0;
            tgaColorMapLength = (ushort)0;
            tgaColorMapEntrysize = (byte)0;
            tgaXOrigin = 0;
            tgaYOrigin = 0;
            // The ushort casts truncate widths or heights above 65535.
            tgaImageWidth = (ushort)biWidth;
            tgaImageHeight = (ushort)biHeight;
            tgaPixelDepth = (byte)biBitCount;
            // Under the TGA layout, 8 sets the attribute-bit count to 8 and leaves bit 5 clear, so
            // rows run bottom-up, as in the BMP rows, which are copied in order without their padding.
            tgaImageDescriptor = 8;//上反転
        }

        public void Run(string filename, bool isPICA)
        {
            // -----------
            // * Read *
            // -----------
            uint bmpLen = 0;
            byte[] bmpBuf = Util.getFileBuffer(filename, out bmpLen);

            // After both headers are parsed this is set to bfOffBits, where the pixel data starts.
            int bmpItr = 0;

            //ヘッダ1
            bfType = BitConverter.ToString(bmpBuf, bmpItr, 2); //1-2byte
            bmpItr += 2;
            bfSize = Util.getUIntAndSeekIteratorFromBuffer(ref bmpBuf, ref bmpItr); //3-6byte
            bfReserved1 = Util.getUShortAndSeekIteratorFromBuffer(ref bmpBuf, ref bmpItr); //7-8byte
            bfReserved2 = Util.getUShortAndSeekIteratorFromBuffer(ref bmpBuf, ref bmpItr); //9-10byte
            bfOffBits = Util.getUIntAndSeekIteratorFromBuffer(ref bmpBuf, ref bmpItr); //11-14byte

            //ヘッダ2
            biSize = Util.getUIntAndSeekIteratorFromBuffer(ref bmpBuf, ref bmpItr); //15-18byte
            biWidth = Util.getIntAndSeekIteratorFromBuffer(ref bmpBuf, ref bmpItr); //19-22byte
            biHeight = Util.getIntAndSeekIteratorFromBuffer(ref bmpBuf, ref bmpItr); //23-26byte
            biPlanes = Util.getUShortAndSeekIteratorFromBuffer(ref bmpBuf, ref bmpItr); //27-28byte
            biBitCount = Util.getUShortAndSeekIteratorFromBuffer(ref bmpBuf, ref bmpItr); //29-30byte
            biCompression = Util.getUIntAndSeekIteratorFromBuffer(ref bmpBuf, ref bmpItr); //31-34byte
            biSizeImage = Util.getUIntAndSeekIteratorFromBuffer(ref bmpBuf, ref bmpItr); //35-38byte
            biXPixPerMeter = Util.getIntAndSeekIteratorFromBuffer(ref bmpBuf, ref bmpItr); //39-42byte
            biYPixPerMeter = Util.getIntAndSeekIteratorFromBuffer(ref bmpBuf, ref bmpItr); //43-46byte
            biClrUsed = Util.getUIntAndSeekIteratorFromBuffer(ref bmpBuf, ref bmpItr); //47-50byte
            biClrImportant = Util.getUIntAndSeekIteratorFromBuffer(ref bmpBuf, ref bmpItr); //51-54byte
            bmpItr = (int)bfOffBits;


            // -----------
            // * Convert *
            // -----------
            int rW = Util.roundUpIn2Power(biWidth);
            int rH = Util.roundUpIn2Power(biHeight);

            // TGA用のデータ変数
            byte[] outBuffer = new byte[rW * rH * 4];

            // PICAに変換
            if (isPICA)
            {
                int tileSize = 8;//画素単位ではなくタイル単位でのサイズ
                // There is one pass per 4-byte output pixel, so the tiling covers all rW*rH pixels.
                for (int i = 0; i < outBuffer.Length / 4; i++)
                {
                    //タイルではない単位での元データ情報
                    int x0 = i % rW; // 幅方向ピクセル数
                    int y0 = i / rW; // 高さ方向ピクセル数
                    //タイル情報
                    int t_index = i / (tileSize * tileSize);
                    // rW / tileSize is the number of 8x8 tiles per row, and rW must be at least 8
                    // for it to be nonzero. With rW 64, i 600 is in tile 9, which is tile (1,1)
                    // with origin (8,8).
                    int t_x0 = t_index % (rW / tileSize);
                    int t_y0 = t_index / (rW / tileSize);
                    //タイル内配置情報
                    int s_index = i % (tileSize * tileSize);
                    int s_x = 0;
                    int s_y = 0;

                    //現在位置
                    s_x += t_x0 * tileSize;
                    s_y += t_y0 * tileSize;
                    //上位ビットから考慮してくことで、下位ビットの情報を足していく。
                    if (s_index >= 32) s_y += 4;//2似数 : 0, 32, 64
                    if (s_index % 32 >= 16) s_x += 4;//2似数 : 0, 16, 32, 48
                    if (s_index % 16 >= 8) s_y += 2;//2似数 : 0, 8, 16, 32, 40, 48, 56
                    if (s_index % 8 >= 4) s_x += 2;//2似数 : 0, 4, 8, 16, 24, 32, 36, 40, 48, 52, 56, 60
                    if (s_index % 4 >= 2) s_y += 1;//2似数 : 0, 2 ; 4, 6 ; 8, 10 ; 12, 14 ...
                    if (s_index % 2 >= 1) s_x += 1;//2似数 : 0, 1 ; 2, 3 ; 4, 5 ; 8, 9 ...
                    //原画は上下反転しているので、位置関係を上下反転させる必要あり
                    int pos_original = bmpItr + (biHeight - (s_y + 1)) * ((biWidth * biBitCount + 31) / 32 * 4) + s_x * biBitCount / 8;

                    // Pixels in the padded area beyond the source width or height get a fixed
                    // filler colour.
                    if (s_x >= biWidth || s_y >= biHeight)
                    {
                        //ダミーの画素 : #ff7f7f
                        outBuffer[(i * 4)] = (byte)0xff;
                        outBuffer[(i * 4) + 1] = (byte)0x7f;
                        outBuffer[(i * 4) + 2] = (byte)0x7f;
                        outBuffer[(i * 4) + 3] = (byte)0xff;
                    }
                    else
                    {
                        // Output byte 0 is always 0xff, and the next three take source bytes 0 to
                        // 2 in order. A fourth source byte (32-bit) is not read.
                        outBuffer[(i * 4)] = (byte)0xff;
                        outBuffer[(i * 4) + 1] = (byte)bmpBuf[pos_original];
                        outBuffer[(i * 4) + 2] = (byte)bmpBuf[pos_original + 1];
                        outBuffer[(i * 4) + 3] = (byte)bmpBuf[pos_original + 2];
                    }
                }
            }

            //ヘッダ作成
            SetTGAHeader(isPICA);

            // TGA rows have no padding, so the raw image is the BMP rows without their padding to
            // four bytes, whatever biSizeImage holds (uncompressed BMPs may leave it 0).
            int tgaRowSize = biWidth * biBitCount / 8;
            uint tgaImageSize = (uint)(tgaRowSize * biHeight);

            //metadata作成
            if (isPICA)
            {
                // These 15 ASCII characters go into a 16-byte slot, and the last byte stays zero
                // because new arrays are zero-filled. A string longer than 16 bytes would run into
                // the offset field.
                tgaIDFieldVersion = "VALLELIO_Tga Ver1.0";//16 bytes length.
                // This is the offset of the first metadata block: the 18-byte header, the 20-byte
                // ID field, then the raw image. For a 64x64 32-bit image, 16384 bytes of pixels, it
                // is 16422.
                tgaIDFieldOffset = (uint)(18 + tgaIDLength + tgaImageSize);

                // Each block header is a 12-character key plus a 4-byte size, and the size counts
                // header and data together. For example, gnm is 16 + 23 = 39.
                tgaVALLELIOBlockHeaderSize = 16;

                tgaVALLELIO_gnmKey = "vallelio_gnm";
                tgaVALLELIO_gnmData = "ThemeMaker_TGAConverter";
                tgaVALLELIO_gnmSize = (uint)(tgaVALLELIOBlockHeaderSize + tgaVALLELIO_gnmData.Length);

                tgaVALLELIO_gvrKey = "vallelio_gvr";
                tgaVALLELIO_gvrData = "0.1.0";
                tgaVALLELIO_gvrSize = (uint)(tgaVALLELIOBlockHeaderSize + tgaVALLELIO_gvrData.Length);

                tgaVALLELIO_tfmKey = "vallelio_tfm";
                tgaVALLELIO_tfmData = "Rgba8";
                tgaVALLELIO_tfmSize = (uint)(tgaVALLELIOBlockHeaderSize + tgaVALLELIO_tfmData.Length);

                tgaVALLELIO_txdKey = "vallelio_txd";
                // The txd data is outBuffer, which is rW*rH*4 bytes.
                tgaVALLELIO_txdSize = (uint)(tgaVALLELIOBlockHeaderSize + (rW * rH * 4));

                tgaVALLELIO_endKey = "vallelio_end";
                tgaVALLELIO_endSize = (uint)(tgaVALLELIOBlockHeaderSize);
            }

            // -----------
            // * Write *
            // -----------
            uint tgaLen = (uint)0;
            // This total must match the bytes written below. Blocks are written in the order tfm,
            // txd, gnm, gvr, end, which differs from this sum but gives the same total, so adding
            // a block means changing both places.
            tgaLen += 18;
            if (isPICA)
            {
                tgaLen += ((uint)tgaIDLength);
            }
            tgaLen += tgaImageSize;
            if (isPICA)
            {
                tgaLen += tgaVALLELIO_gnmSize;
                tgaLen += tgaVALLELIO_gvrSize;
                tgaLen += tgaVALLELIO_tfmSize;
                tgaLen += tgaVALLELIO_txdSize;
                tgaLen += tgaVALLELIO_endSize;
            }
            byte[] tgaBuf = new byte[tgaLen];

            int idx = 0;
            //Header
            Util.writeByteAndSeekIteratorFromBuffer(ref tgaBuf, ref idx, tgaIDLength);//1 byte
            Util.writeByteAndSeekIteratorFromBuffer(ref tgaBuf, ref idx, tgaColorMapType);//1 byte
            Util.writeByteAndSeekIteratorFromBuffer(ref tgaBuf, ref idx, tgaImageType);//1 byte
            Util.writeUShortAndSeekIteratorFromBuffer(ref tgaBuf, ref idx, tgaFirstEntryIndex);//2 byte
            Util.writeUShortAndSeekIteratorFromBuffer(ref tgaBuf, ref idx, tgaColorMapLength);//2 byte
            Util.writeByteAndSeekIteratorFromBuffer(ref tgaBuf, ref idx, tgaColorMapEntrysize);//1 byte
            Util.writeUShortAndSeekIteratorFromBuffer(ref tgaBuf, ref idx, tgaXOrigin);//2 byte
            Util.writeUShortAndSeekIteratorFromBuffer(ref tgaBuf, ref idx, tgaYOrigin);//2 byte
            Util.writeUShortAndSeekIteratorFromBuffer(ref tgaBuf, ref idx, tgaImageWidth);//2 byte
            Util.writeUShortAndSeekIteratorFromBuffer(ref tgaBuf, ref idx, tgaImageHeight);//2 byte
            Util.writeByteAndSeekIteratorFromBuffer(ref tgaBuf, ref idx, tgaPixelDepth);//1 byte
            Util.writeByteAndSeekIteratorFromBuffer(ref tgaBuf, ref idx, tgaImageDescriptor);//1 byte

            //ID Field
            if (isPICA)
            {
                byte[] ver = System.Text.Encoding.ASCII.GetBytes(tgaIDFieldVersion);
                Array.Copy(ver, 0, tgaBuf, idx, ver.Length);//Ver : 1-16 byte
                idx += 16;
                Util.writeUIntAndSeekIteratorFromBuffer(ref tgaBuf, ref idx, tgaIDFieldOffset);//4 byte
            }

            //Image
            for (int y = 0; y < biHeight; y++)
            {
                Array.Copy(bmpBuf, bmpItr + y * ((biWidth * biBitCount + 31) / 32 * 4), tgaBuf, idx, tgaRowSize);
                idx += tgaRowSize;
            }

            //Metadata
            if (isPICA)
            {
                Util.writeStringAndSeekIteratorFromBuffer(ref tgaBuf, ref idx, tgaVALLELIO_tfmKey);
                Util.writeUIntAndSeekIteratorFromBuffer(ref tgaBuf, ref idx, tgaVALLELIO_tfmSize);
                Util.writeStringAndSeekIteratorFromBuffer(ref tgaBuf, ref idx, tgaVALLELIO_tfmData);

                Util.writeStringAndSeekIteratorFromBuffer(ref tgaBuf, ref idx, tgaVALLELIO_txdKey);
                Util.writeUIntAndSeekIteratorFromBuffer(ref tgaBuf, ref idx, tgaVALLELIO_txdSize);
                Array.Copy(outBuffer, 0, tgaBuf, idx, outBuffer.Length);
                idx += outBuffer.Length;

                Util.writeStringAndSeekIteratorFromBuffer(ref tgaBuf, ref idx, tgaVALLELIO_gnmKey);
                Util.writeUIntAndSeekIteratorFromBuffer(ref tgaBuf, ref idx, tgaVALLELIO_gnmSize);
                Util.writeStringAndSeekIteratorFromBuffer(ref tgaBuf, ref idx, tgaVALLELIO_gnmData);

                Util.writeStringAndSeekIteratorFromBuffer(ref tgaBuf, ref idx, tgaVALLELIO_gvrKey);
                Util.writeUIntAndSeekIteratorFromBuffer(ref tgaBuf, ref idx, tgaVALLELIO_gvrSize);
                Util.writeStringAndSeekIteratorFromBuffer(ref tgaBuf, ref idx, tgaVALLELIO_gvrData);

                Util.writeStringAndSeekIteratorFromBuffer(ref tgaBuf, ref idx, tgaVALLELIO_endKey);
                Util.writeUIntAndSeekIteratorFromBuffer(ref tgaBuf, ref idx, tgaVALLELIO_endSize);
            }


            Util.saveFileBuffer(Path.ChangeExtension(filename, ".tga"), ref tgaBuf);
        }
    }
}
