/*
 * Links a source parameter to a destination parameter through a pluggable function. When Update
 * runs on an enabled constraint, the function's IsSupported check gates a call to Evaluate, which
 * pushes a result from the source into the destination. Both parameters are held through weak
 * references, so the constraint does not keep them alive and reads back null once they are
 * collected. The path strings travel alongside the references and are copied by Set and Clone, but
 * Update never reads them. Every setter raises PropertyChanged only when the value actually
 * changes.
 */
namespace BraraTia.ToolDevelopmentKit.Parameters
{
    using System;
    using ComponentModel;

    public sealed class ParameterConstraint : ObservableObject, IParameterConstraint
    {
        #region Construction

        public ParameterConstraint()
        {
        }

        /// <summary>
        /// Copies every property through Set, so each one that differs from the defaults also
        /// raises a change notification.
        /// </summary>
        public ParameterConstraint(ParameterConstraint source)
        {
            Ensure.Argument.NotNull(source);
            Set(source);
        }

        #endregion Construction

        #region Public Members

        #region Properties

        public IParameter Source
        {
            // Returns null both when nothing was assigned and when the weakly held parameter has
            // been garbage collected.
            get { return this.source.Target as IParameter; }
            set
            {
                // Compares by reference against the live target, so reassigning the same instance
                // raises no notification.
                if (this.source.Target == value) return;
                this.source.Target = value;
                OnPropertyChanged("Source");
            }
        }

        public string SourcePath
        {
            get { return this.sourcePath; }
            set
            {
                // Null is rejected, so the path is always a string, starting as empty.
                Ensure.Argument.NotNull(value);
                if (this.sourcePath == value) return;
                this.sourcePath = value;
                OnPropertyChanged("SourcePath");
            }
        }

        public IParameter Destination
        {
            get { return this.destination.Target as IParameter; }
            set
            {
                if (this.destination.Target == value) return;
                this.destination.Target = value;
                OnPropertyChanged("Destination");
            }
        }
        public string DestinationPath
        {
            get { return this.destinationPath; }
            set
            {
                Ensure.Argument.NotNull(value);
                if (this.destinationPath == value) return;
                this.destinationPath = value;
                OnPropertyChanged("DestinationPath");
            }
        }

        public IParameterConstraintFunction Function
        {
            get { return function; }
            set
            {
                if (this.function == value) return;
                function = value;
                OnPropertyChanged("Function");
            }
        }
        public bool IsEnable
        {
            get { return this.isEnable; }
            set
            {
                if (this.isEnable == value) return;
                this.isEnable = value;
                OnPropertyChanged("IsEnable");
            }
        }

        #endregion Properties

        #region Methods

        public object Clone()
        {
            return new ParameterConstraint(this);
        }

        public void Set(object source)
        {
            // Only a ParameterConstraint is accepted: any other object passes the argument check
            // but then fails the operation check. The copy is shallow, so both constraints end up
            // sharing the same parameters and function instance.
            Ensure.Argument.NotNull(source);

            var value = source as ParameterConstraint;
            Ensure.Operation.ObjectNotNull(value);

            Source = value.Source;
            SourcePath = value.SourcePath;
            Destination = value.Destination;
            DestinationPath = value.DestinationPath;
            Function = value.Function;
            IsEnable = value.IsEnable;
        }

        /// <summary>
        /// Does nothing while disabled, without a function, when either parameter is unset or has
        /// been collected, or when the function does not support the pair.
        /// </summary>
        public void Update()
        {
            if (this.Source == null ||
                this.Destination == null ||
                this.function == null ||
                !this.isEnable ||
                !this.function.IsSupported(Source, Destination))
            {
                return;
            }

            this.function.Evaluate(Source, Destination);
        }

        #endregion Methods

        #endregion Public Members

        #region Private Members

        #region Fields

        private IParameterConstraintFunction function;
        private readonly WeakReference source = new WeakReference(null);
        private readonly WeakReference destination = new WeakReference(null);
        private string sourcePath = String.Empty;
        private string destinationPath = String.Empty;
        /// <summary>
        /// Constraints start enabled, so a new one acts as soon as source, destination and function
        /// are assigned.
        /// </summary>
        private bool isEnable = true;

        #endregion Fields

        #endregion Private Members
    }
}
