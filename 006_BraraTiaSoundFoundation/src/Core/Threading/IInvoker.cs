/*
 * Runs an Action through Invoke, or through BeginInvoke, which returns an IAsyncResult.
 */
using System;

namespace BraraTia.SoundFoundation.Core.Threading
{
    /// <summary>処理を呼び出すスレッドを決めます。</summary>
    public interface IInvoker
    {
        IAsyncResult BeginInvoke(Action handler);

        void Invoke(Action handler);
    }
}
