/*
 * An IInvoker that runs each handler at once, on the calling thread, instead of dispatching it
 * elsewhere.
 */
using System;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Core.Threading
{
    public class DirectInvoker : IInvoker
    {
        public IAsyncResult BeginInvoke(Action handler)
        {
            Ensure.Argument.NotNull(handler);

            handler();

            // The handler has already finished by this point, so there is nothing to wait on and
            // null is returned in place of an IAsyncResult.
            return null;
        }

        public void Invoke(Action handler)
        {
            Ensure.Argument.NotNull(handler);

            handler();
        }

    }

}
