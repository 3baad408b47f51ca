/*
 * Pairs a verifier with the target object it is applied to.
 */
namespace BraraTia.ToolDevelopmentKit.Verification
{
    public interface IVerifyItem
    {
        IVerifier Verifier { get; set; }

        object Target { get; set; }
    }
}
