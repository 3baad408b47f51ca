/*
 * Acts as the plain constraint function. When both parameters and their information are present
 * and their declared ValueType is equal, Evaluate assigns the source's Value to the destination,
 * so a ParameterConstraint using it copies one value onto another on each Update. Unsupported
 * pairs are skipped without an error.
 */
namespace BraraTia.ToolDevelopmentKit.Parameters
{
    public class ParameterValueSubstitution : IParameterConstraintFunction
    {

        public bool IsSupported(IParameter source, IParameter destination)
        {
            if (source == null)
            {
                return false;
            }

            if (destination == null)
            {
                return false;
            }

            if (source.Information == null)
            {
                return false;
            }

            if (destination.Information == null)
            {
                return false;
            }
            
            return (source.Information.ValueType == destination.Information.ValueType);
        }

        public void Evaluate(IParameter source, IParameter destination)
        {
            if (source == null)
            {
                return;
            }

            if (IsSupported(source, destination))
            {
                destination.Value = source.Value;
            }
        }
    }
}
