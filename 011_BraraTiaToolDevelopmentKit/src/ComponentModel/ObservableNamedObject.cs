namespace BraraTia.ToolDevelopmentKit.ComponentModel
{
    /// <summary>
    /// An object that represents <see cref="Name"/> and notify that is change.
    /// This class support the <see cref="INamedObject"/>.
    /// </summary>
    public class ObservableNamedObject : ObservableObject, INamedObject
    {
        /// <see cref="INamedObject.Name"/>
        public virtual string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                // Null is refused so readers never see a null Name; every set notifies, even when
                // the value is the same.
                Ensure.Argument.NotNull(value);

                this.name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// A name of this object.
        /// </summary>
        string name = string.Empty;
    }
}
