/*
 * Declares a check that verifies a target object and reports its results to a logger.
 */
using BraraTia.ToolDevelopmentKit.Logs;

namespace BraraTia.ToolDevelopmentKit.Verification
{
    public interface IVerifier
    {
        void Verify( object target , ILogger results );
    }
}
