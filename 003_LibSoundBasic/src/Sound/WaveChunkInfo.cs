/*
 * Keeps a list of named chunk records, each holding a position, a size and a flag that start at
 * zero or false. AddChunk calls RefChunk first and refuses a name that is already present, so each
 * name appears at most once. RefChunk scans in insertion order using case-sensitive string
 * equality. It returns the stored ChunkData object itself, so setting pos, size or flag on the
 * result changes the entry in the list. An unknown name gives null.
 */
using System.Collections.Generic;

namespace LibSoundBasic.Sound
{
    public class WaveChunkInfo
    {
        public class ChunkData
        {
            private string mName;
            private uint mPos;
            private long mSize;
            private bool mFlag;

            public string name
            {
                get
                {
                    return mName;
                }
                set
                {
                    mName = value;
                }
            }
            public uint pos
            {
                get
                {
                    return mPos;
                }
                set
                {
                    mPos = value;
                }
            }
            public long size
            {
                get
                {
                    return mSize;
                }
                set
                {
                    mSize = value;
                }
            }
            public bool flag
            {
                get
                {
                    return mFlag;
                }
                set
                {
                    mFlag = value;
                }
            }

            public ChunkData(string txt)
            {
                mName = txt;
                mPos = 0;
                mSize = 0;
                mFlag = false;
            }
        }

        private List<ChunkData> mChunkArray;

        public const int CHUNK_HEADER_SIZE = 8;

        public WaveChunkInfo()
        {
            mChunkArray = new List<ChunkData>();
        }

        public bool AddChunk(string name)
        {
            // Returns false without adding anything when the name already exists. Each call scans
            // the whole list, so adding n names costs on the order of n squared comparisons.
            if (RefChunk(name) != null)
                return false;

            mChunkArray.Add(new ChunkData(name));

            return true;
        }

        public ChunkData RefChunk(string name)
        {
            foreach (ChunkData var in mChunkArray)
            {
                if (var.name == name)
                {
                    return var;
                }
            }

            return null;
        }
    }
}
