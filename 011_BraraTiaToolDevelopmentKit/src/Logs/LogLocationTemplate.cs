using System;

namespace BraraTia.ToolDevelopmentKit.Logs
{
    /// <summary>
    /// An abstract class for implicit identification of code making the log.
    /// </summary>
    public abstract class LogLocationTemplate<TLocation>
        : LogLocation, ILogLocationTemplate<TLocation>
    {
        /// <summary>
        /// The value storing the identification data.
        /// </summary>
        TLocation location;

        /// <summary>
        /// Initializes a new instance of the <see cref="LogLocationTemplate{TLocation}"/> class.
        /// </summary>
        /// <param name="location">The identification data of code making the log.</param>
        public LogLocationTemplate(TLocation location)
        {
            // Goes through the property so a null location is rejected during construction too.
            this.Location = location;
        }

        /// <summary>
        /// Gets and sets a value storing the identification data.
        /// </summary>
        public TLocation Location
        {
            get
            {
                return this.location;
            }
            set
            {
                // A null location is refused, so GetHashCode and Equals can call Location without
                // a null check.
                Ensure.Argument.NotNull(value);

                this.location = value;
                OnPropertyChanged("Location");
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="Object"/> is equal to 
        /// the current <see cref="LogLocationTemplate{TLocation}"/>.
        /// </summary>
        public override bool Equals(object other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(other, this))
            {
                return true;
            }

            if (other.GetType() != GetType())
            {
                return false;
            }

            // The exact type check above ensures the cast gives a non-null object.
            return this.Equals(other as LogLocationTemplate<TLocation>);
        }

        /// <summary>
        /// The identification data to be the hash code.
        /// </summary>
        public override int GetHashCode()
        {
            // Agrees with Equals, which also compares only Location.
            return this.Location.GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified <see cref="LogLocationTemplate{TLocation}"/> is 
        /// equal to the current <see cref="LogLocationTemplate{TLocation}"/>.
        /// </summary>
        protected bool Equals(LogLocationTemplate<TLocation> other)
        {
            Ensure.Argument.NotNull(other);

            // Equality depends on Location alone; for exceptions the default Equals compares by
            // reference.
            return this.Location.Equals(other.Location);
        }
    }
}
