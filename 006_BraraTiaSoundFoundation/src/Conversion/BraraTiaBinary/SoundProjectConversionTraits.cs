/*
 * Conversion settings for a sound project: the byte order, passed to the base traits, and the
 * paths of the SMF and sequence text converter executables.
 */
namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    public class SoundProjectConversionTraits : ComponentConversionTraits
    {
        #region フィールド

        /// <summary>
        /// Both paths start null and stay null until assigned.
        /// </summary>
        private string smfConverterPath_;
        private string sequenceSoundTextConverterPath_;

        #endregion

        #region コンストラクタ

        public SoundProjectConversionTraits(bool isLittleEndian)
            : base(isLittleEndian)
        {
        }

        #endregion

        #region プロパティ

        public string SmfConverterPath
        {
            get { return smfConverterPath_; }
            set { smfConverterPath_ = value; }
        }

        public string SequenceSoundTextConverterPath
        {
            get { return sequenceSoundTextConverterPath_; }
            set { sequenceSoundTextConverterPath_ = value; }
        }

        #endregion
    }
}
