/*
 * Pairs an IVerifier with the object it applies to. Both setters pass through
 * Ensure.Argument.NotNull, so neither property can be set to null.
 */
namespace BraraTia.ToolDevelopmentKit.Verification
{
    public class VerifyItem : IVerifyItem
    {
        /// <summary>
        /// Assigns through the property setters so that construction applies the same null checks.
        /// </summary>
        public VerifyItem(IVerifier verifier, object target)
        {
            this.Verifier = verifier;
            this.Target = target;
        }

        private IVerifier m_Verifier;
        public IVerifier Verifier
        {
            get { return m_Verifier; }

            set
            {
                Ensure.Argument.NotNull(value);
                m_Verifier = value;
            }
        }

        private object m_Target;
        public object Target
        {
            get { return m_Target; }

            set
            {
                Ensure.Argument.NotNull(value);
                m_Target = value;
            }
        }
    }
}
