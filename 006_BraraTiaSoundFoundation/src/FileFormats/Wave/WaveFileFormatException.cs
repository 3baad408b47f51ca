/*
 * An exception type that only passes its message to the base Exception constructor.
 */
using System;

namespace BraraTia.SoundFoundation.FileFormats.Wave
{
    public class WaveFileFormatException : Exception
    {
        #region Constructor

        public WaveFileFormatException(string s) : base(s)
        {
        }

        #endregion
    }
}
