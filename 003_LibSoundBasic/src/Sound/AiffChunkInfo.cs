/*
 * Keeps an ordered list of chunks, one entry per distinct name, each recording its position, size
 * and a flag. Readers add names to the list and look them up by name.
 */
using System.Collections.Generic;

namespace LibSoundBasic.Sound
{
    /// <summary>
    /// 各チャンクの情報を保持するクラス
    /// </summary>
    public class AiffChunkInfo
    {
        /// <summary>
        /// Every IFF chunk starts with a 4-byte ID and a 4-byte size, 8 bytes in all.
        /// </summary>
        public const int CHUNK_HEADER_SIZE = 8;

        private List<ChunkData> mChunkArray;
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AiffChunkInfo()
        {
            mChunkArray = new List<ChunkData>();
        }

        /// <summary>
        /// チャンクの追加を行う、同名チャンクが存在した場合はfalseを返す
        /// </summary>
        public bool AddChunk(string name)
        {
            // Names are unique: a second chunk with a name already listed is rejected, and the
            // first entry is kept.
            if (RefChunk(name) != null)
            {
                return false;
            }
            mChunkArray.Add(new ChunkData(name));
            return true;
        }

        /// <summary>
        /// 該当チャンクの情報を参照する。該当チャンクがなかった場合はNullを返す
        /// </summary>
        public ChunkData RefChunk(string name)
        {
            // Linear search using string ==, which is ordinal and case-sensitive. The first match
            // wins.
            foreach (ChunkData c in mChunkArray)
            {
                if (c.name == name)
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>
        /// 各チャンクの情報を保持するクラス
        /// </summary>
        public class ChunkData
        {
            private string mName;    // チャンクの名前
            /// <summary>
            /// SoundInfo reads a chunk's body from pos + 8, just past the 8-byte header.
            /// </summary>
            private int mPos;        // 該当情報の場所
            private long mSize;      // 該当情報のサイズ
            private bool mFlag;      // 該当情報の取得フラグ

            public string name
            {
                get { return mName; }
                set { mName = value; }
            }

            public int pos
            {
                get { return mPos; }
                set { mPos = value; }
            }

            public long size
            {
                get { return mSize; }
                set { mSize = value; }
            }

            public bool flag
            {
                get { return mFlag; }
                set { mFlag = value; }
            }

            /// <summary>
            /// A new entry starts with position 0 and size 0, and its flag cleared.
            /// </summary>
            public ChunkData(string txt)
            {
                mName = txt;
                mPos = 0;
                mSize = 0;
                mFlag = false;
            }
        }
    }
}
