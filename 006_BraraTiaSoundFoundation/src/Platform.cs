/*
 * String constants naming document kinds, in two groups marked Rvl and Ntr in their names.
 * TextSequenceSoundDocument has neither mark.
 */
namespace BraraTia.SoundFoundation
{
    public class Platform
    {
        public const string SoundProjectRvlLegacyDocument = "NW4R SoundProject LegacyDocument";

        public const string SoundSetRvlLegacyDocument = "NW4R SoundSet LegacyDocument";

        public const string BankRvlLegacyDocument = "NW4R Bank LegacyDocument";

        /// <summary>
        /// The only constant here without a platform mark in its name.
        /// </summary>
        public const string TextSequenceSoundDocument = "NW TextSequenceSound Document";
        
        
        public const string SoundProjectNtrLegacyDocument = "Nitro SoundProject LegacyDocument";

        public const string SoundSetNtrLegacyDocument = "Nitro SoundSet LegacyDocument";

        public const string BankNtrLegacyDocument = "Nitro Bank LegacyDocument";

        public const string TextSequenceSoundNtrDocument = "Nitro TextSequenceSound Document";
    }
}
