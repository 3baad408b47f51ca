using System.Windows;

namespace BraraTia.ToolDevelopmentKit.ComponentModel
{
    /// <summary>
    /// An object that represents child and able to notify that to property is
    /// changed. This class support the <see cref="IChildObject{TParent}"/>.
    /// </summary>
    /// <typeparam name="TParent">
    /// The type of the parent object.
    /// </typeparam>
    public class ObservableChildObject<TParent> : ObservableObject, IChildObject<TParent>
        where TParent : class
    {
        /// <see cref="IChildObject{TParent}.Parent"/>
        public virtual TParent Parent
        {
            get
            {
                return this.parent;
            }
            set
            {
                // Setting the same parent again raises no change notification.
                if (this.parent == value)
                {
                    return;
                }

                // A parent can only be replaced by going through null first; moving straight to
                // another parent fails.
                Ensure.Operation.True((value == null) || (this.parent == null));

                this.parent = value;
                OnPropertyChanged("Parent");
            }
        }

        /// <see cref="IChildObject.Parent"/>
        object IChildObject.Parent
        {
            get
            {
                return this.Parent;
            }
            set
            {
                // A value that is not a TParent becomes null, which detaches rather than failing.
                this.Parent = (value as TParent);
            }
        }

        /// <summary>
        /// The parent object of this object.
        /// </summary>
        TParent parent = null;
    }
}
