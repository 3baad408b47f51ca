/*
 * Splits a window message parameter into its low and high 16-bit words, with a signed form of the
 * high word.
 */
using System;

namespace BraraTia.SoundFoundation.Core.Win32
{
    /// <summary>
    /// Word helpers for window message parameters.
    /// </summary>
    public static class Utility
    {
        public static int LOWORD(IntPtr value)
        {
            return (int)(value.ToInt64() & 0xFFFF);
        }

        public static int HIWORD(IntPtr value)
        {
            return (int)((value.ToInt64() >> 16) & 0xFFFF);
        }

        public static int SignedHIWORD(IntPtr value)
        {
            // The cast to short sign-extends, so a high word of 0xFFFF gives -1 instead of 65535.
            return (short)HIWORD(value);
        }
    }
}
