namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    /// <summary>
    /// The wave archive references that name no archive: the archive is made automatically, shared
    /// by the items of a group or one per item.
    /// </summary>
    internal static class WaveArchiveConsts
    {
        public const string AutoShared = "(AutoShared)";
        public const string AutoIndividual = "(AutoIndividual)";

        public static bool IsConstValue(string waveArchiveReference)
        {
            return waveArchiveReference == AutoShared || waveArchiveReference == AutoIndividual;
        }
    }
}
