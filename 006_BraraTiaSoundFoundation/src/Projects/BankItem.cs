/*
 * A component that finds its owning Bank by climbing its parents, and reads, writes or installs
 * envelope parameters by name in its own parameter table.
 */
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Projects
{
    public class BankItem : Component
    {
        #region - Properties

        public Bank Bank
        {
            get
            {
                // Walks up the Parent links starting from the direct parent and returns the first
                // Bank it finds, or null when the chain ends without one; the item itself is never
                // tested.
                Component parent = this.Parent;
                while (true)
                {
                    if (parent == null)
                        return null;
                    if (parent is Bank)
                        return parent as Bank;
                    parent = parent.Parent;
                }
            }
        }

        #endregion

        #region - Methods

        protected Envelope GetEnvelopeValue(string name)
        {
            // The envelope is read through the inner Value of the stored EnvelopeParameterValue,
            // looked up by the same name that SetEnvelopeValue uses.
            var parameter = this.Parameters.GetValue(name) as EnvelopeParameterValue;
            return parameter.Value.Value;
        }

        protected void SetEnvelopeValue(string name, Envelope value)
        {
            var i_param = this.Parameters[name] as EnvelopeParameterValue;
            i_param.Value.Value = value;
        }

        protected void SetInstanceEnvelopeValue(string name, Envelope value)
        {
            var i_param = new EnvelopeParameterValue(value);
            // Registers the whole envelope under the given name and then its five sub-parameters
            // under fixed Envelope/ keys, so Attack, Decay, Sustain, Hold and Release can each be
            // reached on their own.
            this.Parameters.AddValue(name, i_param);
            this.Parameters.AddValue("Envelope/Attack", i_param.Value.Parameters["Attack"]);
            this.Parameters.AddValue("Envelope/Decay", i_param.Value.Parameters["Decay"]);
            this.Parameters.AddValue("Envelope/Sustain", i_param.Value.Parameters["Sustain"]);
            this.Parameters.AddValue("Envelope/Hold", i_param.Value.Parameters["Hold"]);
            this.Parameters.AddValue("Envelope/Release", i_param.Value.Parameters["Release"]);
        }

        #endregion
    }
}
