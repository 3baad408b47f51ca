/*
 * Packs raw wave streams into a WaveArchiveBinary: Build creates the binary with the stored
 * signature and fixed values 1, 0, 0, 0, then wraps each stream in a ByteStream and adds it as an
 * item, in enumeration order. An empty sequence yields an archive with no items.
 */
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundFoundation.Codecs;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    internal class WaveArchiveFileBuilder
    {
        #region constructor

        public WaveArchiveFileBuilder(string signature)
        {
            Ensure.Argument.NotNull(signature);

            this.Signature = signature;
        }

        #endregion
        #region public properties

        public string Signature
        {
            get { return this.m_signature; }
            set { this.m_signature = value; }
        }

        #endregion
        #region public methods

        public WaveArchiveBinary Build(IEnumerable<Stream> waveStreams)
        {
            Ensure.Argument.NotNull(waveStreams);

            // Unlike WaveFileBuilder, there is no Version property here; these four numbers are
            // fixed for every archive built.
            WaveArchiveBinary file = new WaveArchiveBinary(this.Signature, 1, 0, 0, 0);

            foreach (Stream waveStream in waveStreams)
            {
                file.AddItem(new ByteStream(waveStream));
            }

            return file;
        }

        #endregion
        #region data members

        private string m_signature;

        #endregion
    }
}
