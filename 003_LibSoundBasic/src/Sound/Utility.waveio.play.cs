/*
 * Holds an error enum for file-open results and a small Win32 wrapper that hands a wave path to
 * winmm PlaySound.
 */
using System;

namespace LibSoundBasic.Sound
{
    public enum FOPEN_ERR_MSG
    {
        FOPEN_ERR_MSG_NO_ERR = 0,
        FOPEN_ERR_MSG_SAME_FILE,
        FOPEN_ERR_MSG_NO_FILE,
        FOPEN_ERR_MSG_INTERNAL_ERROR
    };
}

namespace LibSoundBasic
{
    class WavePlayer
    {
        #region 外部API宣言
        // Win32 特定 API
        [System.Runtime.InteropServices.DllImport("winmm.dll",
            EntryPoint = "PlaySound",
            CharSet = System.Runtime.InteropServices.CharSet.Unicode,
            SetLastError = true,
            ThrowOnUnmappableChar = true)]
        static extern bool PlaySound(
            string szSound,
            IntPtr hMod,
            PlaySoundFlags flags);

        /// <summary>
        /// These are the bit values of the Win32 SND_* constants, meant to be combined with bitwise
        /// OR.
        /// </summary>
        [Flags]
        public enum PlaySoundFlags : int
        {
            SND_SYNC = 0x0000,
            SND_ASYNC = 0x0001,
            SND_NODEFAULT = 0x0002,
            SND_LOOP = 0x0008,
            SND_NOSTOP = 0x0010,
            SND_NOWAIT = 0x00002000,
            SND_FILENAME = 0x00020000,
            SND_RESOURCE = 0x00040004
        }
        #endregion

        #region メソッドドメイン
        private void Play(string wavePath)
        {
            // SND_SYNC is 0, so no other flag is set and the call returns only after the sound has
            // finished playing.
            PlaySound(wavePath, IntPtr.Zero, PlaySoundFlags.SND_SYNC);
        }
        #endregion
    }
}
