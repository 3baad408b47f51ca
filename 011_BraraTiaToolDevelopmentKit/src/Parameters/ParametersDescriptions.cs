/*
 * Describes parameters before any owning object exists. ParameterDescription records a path, a
 * default value, a value filter and the full name of the owning type. ParameterGroupDescription
 * collects such descriptions under a name, in a list keyed by each description's Path. The
 * Type-based constructors keep only the type's FullName, so descriptions refer to owners by a name
 * string.
 */
namespace BraraTia.ToolDevelopmentKit.Parameters
{
    using Collections;

    public class ParameterDescription : IParameterDescription
    {
        private object defaultValue;
        private IParameterValueFilter valueFilter;
        /// <summary>
        /// Path and the owner type name start empty and their setters reject null, so neither ever
        /// reads as null.
        /// </summary>
        private string path = string.Empty;
        private string valueOwnerTypeName = string.Empty;

        public ParameterDescription()
        {
        }

        /// <summary>
        /// Path stays empty, and DefaultValue and ValueFilter stay null.
        /// </summary>
        public ParameterDescription(string valueOwnerTypeName)
        {
            Ensure.Argument.NotNull(valueOwnerTypeName);

            ValueOwnerTypeName = valueOwnerTypeName;
        }

        public ParameterDescription(System.Type valueOwnerType)
        {
            Ensure.Argument.NotNull(valueOwnerType);

            // FullName uses a plus sign for nested types. It is null for a generic type parameter,
            // which the setter then rejects.
            ValueOwnerTypeName = valueOwnerType.FullName;
        }

        /// <summary>
        /// Path is assigned through its setter, so a null path is rejected here as well, even
        /// though only the type name is checked up front. defaultValue and valueFilter may be null.
        /// </summary>
        public ParameterDescription(string path,
                                    object defaultValue,
                                    IParameterValueFilter valueFilter,
                                    string valueOwnerTypeName)
        {
            Ensure.Argument.NotNull(valueOwnerTypeName);

            Path = path;
            DefaultValue = defaultValue;
            ValueFilter = valueFilter;
            ValueOwnerTypeName = valueOwnerTypeName;
        }

        public ParameterDescription(string path,
                                    object defaultValue,
                                    IParameterValueFilter valueFilter,
                                    System.Type valueOwnerType)
        {
            Ensure.Argument.NotNull(valueOwnerType);

            Path = path;
            DefaultValue = defaultValue;
            ValueFilter = valueFilter;
            ValueOwnerTypeName = valueOwnerType.FullName;
        }

        public string Path
        {
            get
            {
                return path;
            }

            set
            {
                Ensure.Argument.NotNull(value);
                path = value;
            }
        }

        public object DefaultValue
        {
            get
            {
                return defaultValue;
            }

            set
            {
                defaultValue = value;
            }
        }

        public IParameterValueFilter ValueFilter
        {
            get
            {
                return valueFilter;
            }

            set
            {
                valueFilter = value;
            }
        }

        public string ValueOwnerTypeName
        {
            get
            {
                return valueOwnerTypeName;
            }

            set
            {
                Ensure.Argument.NotNull(value);
                valueOwnerTypeName = value;
            }
        }
    }

    public class ParameterGroupDescription : IParameterGroupDescription
    {
        private IKeyedList<string, IParameterDescription> parameterDescriptions;
        private string name;

        public ParameterGroupDescription()
        {
            var list = new ObservableList<IParameterDescription>();
            // The decorator wraps an observable list and takes each item's key from its Path
            // through GetKeyForItem, so descriptions are looked up by path.
            parameterDescriptions = new KeyedListDecorator<string, IParameterDescription>(list, GetKeyForItem);
            name = string.Empty;
        }

        public IKeyedList<string, IParameterDescription> ParameterDescriptions
        {
            get
            {
                return parameterDescriptions;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                // Name starts empty and null is rejected, so it is always a string.
                Ensure.Argument.NotNull(value);

                name = value;
            }
        }

        private static string GetKeyForItem(IParameterDescription description)
        {
            return description.Path;
        }
    }
}
