using System;

namespace BraraTia.ToolDevelopmentKit.ComponentModel
{
    /// <summary>
    /// An object to execute the action after <see cref="IDisposable.Dispose()"/>.
    /// </summary>
    public class DisposeActionObject : IDisposable
    {
        /// <summary>
        /// Action to execute after Dispose.
        /// </summary>
        readonly Action<DisposeActionObject> disposedAction;

        /// <summary>
        /// Whether I called Dispose once.
        /// </summary>
        bool isDisposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="DisposeActionObject"/> class.
        /// </summary>
        /// <param name="disposedAction">
        /// Action to execute after Dispose.
        /// </param>
        public DisposeActionObject(Action<DisposeActionObject> disposedAction)
        {
            // The action is required, so the null check on Dispose never skips it for objects
            // built here.
            Ensure.Argument.NotNull(disposedAction);

            this.disposedAction = disposedAction;
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations
        /// before the <see cref="DisposeActionObject"/> is reclaimed by garbage collection.
        /// </summary>
        ~DisposeActionObject()
        {
        }

        /// <summary>
        /// Releases all resources used by the <see cref="DisposeActionObject"/> object.
        /// </summary>
        void IDisposable.Dispose()
        {
            // Only the first Dispose runs the action; later calls return early.
            if (this.isDisposed)
            {
                return;
            }

            // The flag is set before the action runs, so a Dispose from inside the action returns
            // at once.
            this.isDisposed = true;

            if (this.disposedAction != null)
            {
                // The object passes itself so one handler can tell instances apart.
                this.disposedAction(this);
            }
        }
    }
}
