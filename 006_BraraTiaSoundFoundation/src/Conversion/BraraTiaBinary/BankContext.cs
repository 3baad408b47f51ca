/*
 * Conversion context for a bank, created from BankConversionTraits and giving them back with their
 * specific type.
 */
using BraraTia.ToolDevelopmentKit;
using BraraTia.SoundFoundation.Logs;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.PresetSounds;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary;
using BraraTia.SoundFoundation.Core.Parameters;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    public class BankContext : ComponentContext
    {
        #region コンストラクタ

        public BankContext(BankConversionTraits traits)
            : base(traits)
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Uses as, so it returns null rather than throwing when the base traits are of another
        /// type.
        /// </summary>
        public BankConversionTraits Traits
        {
            get { return base.Traits as BankConversionTraits; }
        }

        #endregion
    }
}
