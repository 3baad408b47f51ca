/*
 * Bank component; it adds nothing to Component except its own type.
 */
using BraraTia.SoundFoundation.Core;

using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// sound bank
    /// </summary>
    public class Bank : Component
    {
        public Bank()
        {

        }
    }
}
