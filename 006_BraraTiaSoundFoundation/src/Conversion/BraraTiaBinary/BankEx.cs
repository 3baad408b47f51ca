using BraraTia.SoundFoundation.Projects;
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    /// <summary>
    /// Provides the utility methods of Bank class.
    /// </summary>
    internal static class BankEx
    {
        /// <summary>
        /// Returns velocity region collection which belong to this bank.
        /// </summary>
        /// <returns>
        /// Velocity regions which belong to this bank.
        /// </returns>
        public static IEnumerable<VelocityRegion> GetVelocityRegions(this Bank bank)
        {
            // Because this is an iterator, the null check runs only when enumeration starts, not
            // at the call.
            Ensure.Argument.NotNull(bank);

            // Walks bank, instrument, key region and velocity region in order. Children are cast,
            // so a child of another type throws during enumeration.
            foreach (Instrument instrument in bank.Children)
            {
                foreach (KeyRegion keyRegion in instrument.Children)
                {
                    foreach (VelocityRegion velocityRegion in keyRegion.Children)
                    {
                        yield return velocityRegion;
                    }
                }
            }
        }
    };
}
