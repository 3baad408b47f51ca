/*
 * Exception thrown by the wave readers when a file's structure is rejected, passing its message to
 * WaveFileFormatException.
 */
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;

namespace BraraTia.SoundFoundation.FileFormats.Wave
{
    internal class WaveFileReaderException : WaveFileFormatException
    {
        public WaveFileReaderException(string s)
            : base(s)
        {
        }
    }
}
