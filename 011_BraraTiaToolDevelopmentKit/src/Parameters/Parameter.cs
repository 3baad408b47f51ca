/*
 * Binds a parameter description to one object instance. Value reads and writes through
 * Information's GetValue and SetValue on PropertyOwner, so the parameter keeps no value of its
 * own. Only the owner and the information are checked, so Path is stored as given and may be null.
 */
namespace BraraTia.ToolDevelopmentKit.Parameters
{
    public class Parameter : IParameter
    {
        private object propertyOwner;
        private IParameterInfo information;
        private string path = string.Empty;

        public Parameter(object propertyOwner, IParameterInfo information, string path)
        {
            Ensure.Argument.NotNull(propertyOwner);
            Ensure.Argument.NotNull(information);

            this.propertyOwner = propertyOwner;
            this.information = information;
            this.path = path;
        }

        public object PropertyOwner
        {
            get
            {
                return propertyOwner;
            }
        }

        public IParameterInfo Information
        {
            get
            {
                return information;
            }
        }

        public string Path
        {
            get
            {
                return path;
            }
        }

        public virtual object Value
        {
            get
            {
                return Information.GetValue(PropertyOwner);
            }
            set
            {
                // The != compares object references. SetValue is skipped only when the new value
                // is the same instance the (virtual) getter returns.
                if (Value != value)
                {
                    Information.SetValue(PropertyOwner, value);
                }
            }
        }
    }
}
