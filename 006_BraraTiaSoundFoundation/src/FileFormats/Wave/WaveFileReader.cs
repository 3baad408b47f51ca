/*
 * CreateInstance sniffs a file's first 12 bytes and returns the AIFF or WAV subclass, whose Open,
 * Read and Close do the work. The probe opens and closes the file itself, so the returned reader
 * has not touched the file yet. Disposal runs DisposeInternal at most once, from either
 * IDisposable or the finalizer.
 */
using System.IO;

namespace BraraTia.SoundFoundation.FileFormats.Wave
{
    public abstract class WaveFileReader : System.IDisposable
    {
        #region Private Nested Type
 
        private enum Format
        {
            UnSupported = 0,
            AIFF,
            WAV
        }

        #endregion

        #region Default Destructor

        ~WaveFileReader()
        {
            Dispose();
        }

        #endregion

        #region Static methods

        public static WaveFileReader CreateInstance(string filePath)
        {
            // Checks file format
            var format = CheckFormat(filePath);
            switch (format)
            {
                // Creates .aif reader.
                case Format.AIFF:
                    return new WaveFileAiffReader();

                // Creates .wav reader.
                case Format.WAV:
                    return new WaveFileWavReader();

                // Throws exception
                default:
                    throw new WaveFileReaderException("Not supported file format \"" + filePath + "\"");
            }
        }

        /// <summary>
        /// Checks the 4-character id at offset 0 and the form type at offset 8, skipping the size
        /// between them. "RIFF" with "WAVE" gives WAV, "FORM" with "AIFF" gives AIFF, and anything
        /// else gives UnSupported. A file too short for the size field makes ReadInt32 throw
        /// EndOfStreamException.
        /// </summary>
        private static Format CheckFormat(string filePath)
        {
            var format = Format.UnSupported;

            using (var fs = File.OpenRead(filePath))
            {
                var reader = new BinaryReader(fs);

                // Gets RIFF chunk header.
                string riffChunkId = new string(reader.ReadChars(4));
                reader.ReadInt32();
                string riffSubChunkId = new string(reader.ReadChars(4));

                // Checks format.
                if (riffChunkId == "RIFF") // .wav
                {
                    if (riffSubChunkId == "WAVE")
                        format = Format.WAV;
                }
                else if (riffChunkId == "FORM") // .aif
                {
                    if (riffSubChunkId == "AIFF")
                        format = Format.AIFF;
                }
            }

            return format;
        }

        #endregion

        #region private varidable
        private bool _disposed;
        #endregion

        public abstract WaveFile Open(string filePath);

        public abstract void Close();

        public abstract byte[] Read();

        /// <summary>
        /// This is the only public way to dispose, because the Dispose it calls is private; a using
        /// block reaches it.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            Dispose();
        }

        /// <summary>Releases all resource used by this <see cref="BraraTia.SoundFoundation.FileFormats.Wave.WaveFileReader"/> object.</summary>
        private void Dispose()
        {
            // The flag makes repeat calls return at once. SuppressFinalize keeps the finalizer
            // from repeating the work after an explicit dispose.
            if (_disposed)
                return;

            DisposeInternal();

            _disposed = true;
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// May run on the finalizer thread if the reader is never disposed.
        /// </summary>
        protected abstract void DisposeInternal();
    }
}
