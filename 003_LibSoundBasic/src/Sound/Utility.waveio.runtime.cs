/*
 * Reads WAV file structure. GetWaveInfo_Array walks the RIFF chunk list in a FileStream and
 * records each chunk's offset and size. GetCueInfo uses WaveCueChunk and WaveLabelChunk to turn
 * cue and list chunk bodies into index-aligned arrays of marker positions and label texts.
 * AnalyzeFmtChunk and initFmtChunk fill an FmtChunkData, either from an fmt body or with zeros.
 */
using System;
using System.IO;

namespace LibSoundBasic.Sound
{
    class WaveRead
    {
        #region チャンク・データ取得メソッド

        /// <summary>
        /// wavファイル上のチャンクを開始位置、サイズの情報を取得・メモリ格納
	　　 ///  1回のみは、処理量が重たくなりやすいので、すべて取得できる中身・・・
	　　 /// </summary>
        public static bool GetWaveInfo_Array(
            FileStream fs,              // 対象ファイル
            out WaveChunkInfo waveChunkInfo              // 取得情報格納用構造体配列
        )
        {
            string str;		// チャンク用文字列格納
            // pos is the absolute file offset of the next chunk header. readSize keeps the RIFF
            // size, whose data ends at byte readSize+8.
            UInt32 pos = 0, staticSize=0, readSize=0;
            waveChunkInfo = new WaveChunkInfo();
            byte[] buffer = new byte[8];

            // RIFFタイプチャンクの読み込み
            fs.Read(buffer,0,8);
            
            // Wave用チャンクか判断
            str = Utility.ConvertBytesToString(buffer, 0, 4, Utility.EndianType.LITTLE_ENDIAN);
            staticSize = (UInt32)Utility.ConvertByteArrayToLong(buffer, 4, 4, Utility.EndianType.LITTLE_ENDIAN);
            // Returns false, with only an empty WaveChunkInfo, when the file does not start with
            // RIFF.
            if(str != "RIFF") return false;

            waveChunkInfo.AddChunk(str);
            waveChunkInfo.RefChunk("RIFF").pos = pos;
            waveChunkInfo.RefChunk("RIFF").size = staticSize;
            pos += 8;
            readSize = staticSize;
	
	        buffer = new byte[4];
	
	        // WAVEチャンク取得処理
	        fs.Seek(pos, SeekOrigin.Begin);
            fs.Read(buffer,0,4);
	        str = Utility.ConvertBytesToString(buffer,0,4,Utility.EndianType.LITTLE_ENDIAN);
	        if( str != "WAVE" ) return false;
	
	        waveChunkInfo.AddChunk(str);
            waveChunkInfo.RefChunk("WAVE").pos = pos;
            waveChunkInfo.RefChunk("WAVE").size = 0;
            pos += 4;

            buffer = new byte[8];

            // 各種チャンク取得処理
	        while (true)
	        {
                // ２バイトアライメントチャンクは１バイト分余計にとばす必要がある
                if (pos % 2 == 1) pos++;

                // Stops once pos reaches the end of the RIFF data. For example, a RIFF size of 36
                // ends at 44: fmt at 12 with size 16 leads to data at 36, and a data size of 0
                // moves pos to 44 and ends the loop. The odd-offset step above turns pos 23 into
                // 24 after a 3-byte chunk.
                if (readSize + 8 <= pos) break;

		        // チャンク情報取得
                fs.Seek(pos, SeekOrigin.Begin);
                fs.Read(buffer, 0, 8);
		        str = Utility.ConvertBytesToString(buffer, 0, 4, Utility.EndianType.LITTLE_ENDIAN);
                staticSize = (UInt32)Utility.ConvertByteArrayToLong(buffer, 4, 4, Utility.EndianType.LITTLE_ENDIAN);
		
		        // チャンクリストのアップデート
		        if(waveChunkInfo.AddChunk(str)==true){
			        // Position and size are recorded only when AddChunk returns true.
			        waveChunkInfo.RefChunk(str).pos = pos;
			        waveChunkInfo.RefChunk(str).size = staticSize;
		        }
		
		        // Guards the 32-bit pos: if the next header offset would reach UInt32.MaxValue,
		        // the walk stops and the chunks found so far are returned.
		        if ((UInt64)pos + staticSize + 8 >= UInt32.MaxValue) break;
		        pos += staticSize+8;
	        }
		
	        return true;
        }
        /// <summary>
        /// Reads the fmt fields at fixed offsets from offset, and reads appendSize at offset+16
        /// only for tags other than 1. It always returns true.
        /// </summary>
        private static bool AnalyzeFmtChunk(byte[] buffer, int offset, out FmtChunkData fmtInfo)
        {
            fmtInfo.tag = (ushort)Utility.ConvertByteArrayToLong(buffer, offset, 2, Utility.EndianType.LITTLE_ENDIAN);
            fmtInfo.channel = (ushort)Utility.ConvertByteArrayToLong(buffer, offset + 2, 2, Utility.EndianType.LITTLE_ENDIAN);
            fmtInfo.samplingRate = (UInt32)Utility.ConvertByteArrayToLong(buffer, offset + 4, 4, Utility.EndianType.LITTLE_ENDIAN);
            fmtInfo.bytePerSecond = (UInt32)Utility.ConvertByteArrayToLong(buffer, offset + 8, 4, Utility.EndianType.LITTLE_ENDIAN);
            fmtInfo.blockAlign = (ushort)Utility.ConvertByteArrayToLong(buffer, offset + 12, 2, Utility.EndianType.LITTLE_ENDIAN);
            fmtInfo.bit = (ushort)Utility.ConvertByteArrayToLong(buffer, offset + 14, 2, Utility.EndianType.LITTLE_ENDIAN);

            if(fmtInfo.tag != 1)
            {
                fmtInfo.appendSize =(ushort)(Utility.ConvertByteArrayToLong(buffer, offset+16, 2, Utility.EndianType.LITTLE_ENDIAN));
            }
            else
                fmtInfo.appendSize = 0;
            
            return true;
        }

        private static void initFmtChunk(out FmtChunkData fmtInfo)
        {
            // Every field is zeroed so the out parameter is definitely assigned.
            fmtInfo.tag = 0;
            fmtInfo.channel = 0;
            fmtInfo.samplingRate = 0;
            fmtInfo.bytePerSecond = 0;
            fmtInfo.blockAlign = 0;
            fmtInfo.bit = 0;
            fmtInfo.appendSize = 0;
        }

        /// <summary>
        /// The first 4 bytes of the cue body give the entry count. Each entry is parsed by index
        /// and paired with the labl text that carries the entry's id, and the results come back
        /// index-aligned in the two out arrays.
        /// </summary>
        public static bool GetCueInfo(ref byte[] cueData, ref byte[] listData, out Int64[] markerPosList, out string[] markerTxtList, UInt16 alignment)
        {
            Int32 posNumber = (Int32)(Utility.ConvertByteArrayToLong(cueData, 0, 4, Utility.EndianType.LITTLE_ENDIAN));
            // Caps the count by what the data can hold; for example, a 52-byte cue body allows
            // (52-4)/24 = 2 entries. A larger or negative count returns false with empty arrays.
            Int32 maxPosNumber = Math.Max(0, (cueData.Length - 4) / 24);
            if (posNumber < 0 || posNumber > maxPosNumber)
            {
                markerPosList = new Int64[0];
                markerTxtList = new string[0];
                return false;
            }
            WaveCueChunk[] cueChunk = new WaveCueChunk[posNumber];
            WaveLabelChunk[] lablChunk = new WaveLabelChunk[posNumber];

            for (int i = 0; i < posNumber; i++)
            {
                cueChunk[i] = new WaveCueChunk(cueData, i);

                // The list data is searched again from its start for every cue, using the entry's
                // id rather than its index.
                lablChunk[i] = new WaveLabelChunk(listData, cueChunk[i].id, alignment);
            }
            
            //処理のしやすさ的に・・・
            markerPosList = new Int64[posNumber];
            markerTxtList = new string[posNumber];
            for (int i = 0; i < posNumber; i++)
            {
                markerPosList[i] = cueChunk[i].sampleOffset;
                // The text is null when no matching labl was found, because WaveLabelChunk leaves
                // it unset in that case.
                markerTxtList[i] = lablChunk[i].text;
            }

            return true;
        }

        #endregion

    }
}
