using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace BraraTia.ToolDevelopmentKit.ComponentModel
{
    /// <summary>
    /// An object that collects garbage automatically.
    /// </summary>
    public sealed class GarbageCacheCollector
    {
        /// <summary>
        /// An interval at which garbage is collected, given in milliseconds.
        /// </summary>
        const int DefaultAutoExecutionInterval = (int)TimeSpan.TicksPerMinute / (int)TimeSpan.TicksPerMillisecond * 10;

        /// <summary>
        /// An instance of itself.
        /// </summary>
        static readonly GarbageCacheCollector instance = new GarbageCacheCollector();

        /// <summary>
        /// The thread used for automatically garbage collect.
        /// </summary>
        Thread thread = null;

        /// <summary>
        /// Gets or sets a flag indicating that the garbage collector uses automatic execution.
        /// </summary>
        public static bool IsAutoExecution
        {
            // Automatic execution is on exactly while a worker thread exists, so this reflects the
            // thread and not the interval.
            get { return (instance.thread != null); }
            set
            {
                // Setting the current state again is ignored, so repeated stops never join a
                // thread twice.
                if (IsAutoExecution == value)
                {
                    return;
                }

                if (value)
                {
                    // StartThread does nothing when the interval is zero or negative, so setting
                    // true can leave this false.
                    instance.StartThread();
                }
                else
                {
                    // Blocks the caller until the worker leaves its loop, which may include a
                    // Collect pass already in progress.
                    instance.StopThread();
                }
            }
        }

        /// <summary>
        /// Gets or sets a time interval at which automatic garbage collections are performed.
        /// </summary>
        public static int AutoExecutionInterval
        {
            get { return instance.autoExecutionInterval; }
            set
            {
                // An unchanged value returns early and does not restart a thread that was stopped.
                if (instance.autoExecutionInterval == value)
                {
                    return;
                }

                // The worker reads the interval on each wait, so a new positive value applies from
                // the next wait without restarting the thread.
                instance.autoExecutionInterval = value;
                // A zero or negative interval turns automatic execution off; a positive one starts
                // the thread if none is running.
                IsAutoExecution = (value > 0);
            }
        }

        /// <summary>
        /// Cache objects for which the garbage collector collects objects.
        /// </summary>
        readonly HashSet<CacheManager> cacheManagers = new HashSet<CacheManager>();

        /// <summary>
        /// The object to be locked when operating a member.
        /// </summary>
        readonly object lockObject = new object();

        /// <summary>
        /// An event notifies to the thread stops.
        /// </summary>
        readonly AutoResetEvent stopEvent = new AutoResetEvent(false);

        /// <summary>
        /// A flag indicate that the thread is stopped or not.
        /// </summary>
        bool isStopped = true;

        /// <summary>
        /// A time interval at which automatic garbage collections are
        /// performed, given in milliseconds.
        /// </summary>
        int autoExecutionInterval = DefaultAutoExecutionInterval;

        /// <summary>
        /// Initializes a new instance of the <see cref="GarbageCacheCollector"/> class.
        /// </summary>
        GarbageCacheCollector()
        {
        }

        /// <summary>
        /// Registers the <see cref="CacheManager"/> to use this garbage collector.
        /// </summary>
        /// <param name="cacheManager">
        /// A <see cref="CacheManager"/> to register to this garbage collector.
        /// </param>
        internal static void RegisterCacheManager(CacheManager cacheManager)
        {
            // Null is rejected before the lock, so the set never holds null.
            Ensure.Argument.NotNull(cacheManager);

            // Add the CacheManager that uses this garbage collector.
            lock (instance.lockObject)
            {
                // HashSet ignores a second registration of the same manager, so one unregister is
                // enough.
                instance.cacheManagers.Add(cacheManager);
            }

            // Each registration may start the thread; StartThread returns early when one already
            // runs or the interval is not positive.
            instance.StartThread();
        }

        /// <summary>
        /// Unregisters the <see cref="CacheManager"/> from this garbage collector.
        /// </summary>
        /// <param name="cacheManager">
        /// A <see cref="CacheManager"/> to unregister from this garbage collector.
        /// </param>
        internal static void UnregisterCacheManager(CacheManager cacheManager)
        {
            Ensure.Argument.NotNull(cacheManager);

            // Remove the CacheManager that uses this garbage collector.
            lock (instance.lockObject)
            {
                // Removing a manager that was never registered does nothing. The thread keeps
                // running when the set becomes empty.
                instance.cacheManagers.Remove(cacheManager);
            }
        }

        /// <summary>
        /// Creates thread if this garbage collector uses automatic execution.
        /// </summary>
        void StartThread()
        {
            // Do nothing if there is no need to create a thread.
            if ((this.thread != null) || (AutoExecutionInterval <= 0))
            {
                // Keeps a single worker: a second start while one runs is ignored.
                return;
            }

            // The flag is cleared before the thread starts so its first check does not exit at
            // once.
            this.isStopped = false;

            // Create thread.
            this.thread = new Thread(ThreadProc)
            {
                IsBackground = true,
                Priority = ThreadPriority.Lowest,
            };
            // A background thread does not keep the process alive at exit, so no stop call is
            // required on shutdown.
            this.thread.Start();
        }

        /// <summary>
        /// Stops the thread.
        /// </summary>
        void StopThread()
        {
            if (this.thread == null)
            {
                return;
            }

            // The flag must be set before signalling, because the worker checks it right after
            // waking.
            this.isStopped = true;
            // Wakes the worker early so a stop does not wait a whole interval, which by default is
            // 600000 ms (10 minutes).
            this.stopEvent.Set();
            // The thread field is cleared only after the worker has exited, so IsAutoExecution
            // stays true until then.
            this.thread.Join();
            this.thread = null;
        }

        /// <summary>
        /// Uses garbage collection automatically.
        /// </summary>
        void RunAutoExecution()
        {
            while (true)
            {
                // Returns either when the interval elapses or when StopThread signals; both paths
                // go through the flag check below.
                this.stopEvent.WaitOne(AutoExecutionInterval);

                if (this.isStopped)
                {
                    break;
                }

                lock (this.lockObject)
                {
                    // Holds the collector lock for the whole pass, so register and unregister wait
                    // until it ends.
                    Collect();
                }
            }
        }

        /// <summary>
        /// Uses garbage collection.
        /// </summary>
        void Collect()
        {
            // Locks each manager in turn, nested inside the collector lock; code taking these
            // locks in the reverse order could deadlock.
            foreach (var iItem in this.cacheManagers)
            {
                lock (iItem.LockObject)
                {
                    // Copy cache items for protection from change during enumeration.
                    var iCacheItems = iItem.CacheItems.ToArray();

                    // Remove obsolute cache item.
                    for (int i = 0; i < iCacheItems.Length; ++i)
                    {
                        var iCacheItem = iCacheItems[i];

                        // Valid entries stay; only invalid ones are removed.
                        if (iCacheItem.IsValid)
                        {
                            continue;
                        }

                        // Remove obsolescence cache object.
                        iItem.RemoveCache(iCacheItem);
                    }
                }
            }
        }

        /// <summary>
        /// A task for collecting garbage automatically.
        /// </summary>
        /// <param name="parameter">A <see cref="Object"/> for parameter.</param>
        void ThreadProc(object parameter)
        {
            RunAutoExecution();
        }
    }
}
