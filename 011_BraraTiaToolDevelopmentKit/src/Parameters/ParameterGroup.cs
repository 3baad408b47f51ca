/*
 * Pairs a group description with the keyed list of parameters built for it. Both are required at
 * construction and exposed as given, so callers that add or remove parameters work on the very
 * list the group holds.
 */
namespace BraraTia.ToolDevelopmentKit.Parameters
{
    using Collections;

    public class ParameterGroup : IParameterGroup
    {
        private IParameterGroupInfo information;
        private IKeyedList<string, IParameter> parameters;

        public ParameterGroup(IParameterGroupInfo information, IKeyedList<string, IParameter> parameters)
        {
            Ensure.Argument.NotNull(information);
            Ensure.Argument.NotNull(parameters);

            this.information = information;
            this.parameters = parameters;
        }

        public IParameterGroupInfo Information
        {
            get
            {
                return information;
            }
        }

        public IKeyedList<string, IParameter> Parameters
        {
            get
            {
                return parameters;
            }
        }
    }
}
