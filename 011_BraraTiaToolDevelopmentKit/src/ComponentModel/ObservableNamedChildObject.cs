using System;
using System.Dynamic;
using System.Linq.Expressions;

namespace BraraTia.ToolDevelopmentKit.ComponentModel
{
    /// <summary>
    /// An object that represents child and able to notify <see cref="Name"/> 
    /// is changed. This class support the 
    /// <see cref="IChildObject{TParent}"/> and <see cref="INamedObject"/>.
    /// </summary>
    /// <typeparam name="TParent">
    /// The type of the parent object.
    /// </typeparam>
    public class ObservableNamedChildObject<TParent> : ObservableObject, INamedObject, IChildObject<TParent>
        where TParent : class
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
                // Null is refused, so Name is at least an empty string; every set notifies, even
                // when the value is the same.
                Ensure.Argument.NotNull(value);

                this.name = value;
                OnPropertyChanged("Name");
            }
        }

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

                // A child must be detached by setting null before it gets a new parent.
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
                // A value of the wrong type turns into null and detaches the object.
                this.Parent = (value as TParent);
            }
        }

        /// <summary>
        /// A name of this object.
        /// </summary>
        string name = String.Empty;

        /// <summary>
        /// The parent object of this object.
        /// </summary>
        TParent parent = null;
    }
}
