/*
 * Keeps CacheItems in a linked list ordered from most to least recently used, guarded by one lock.
 * TryGetCache moves a hit to the front, and AddCache inserts at the front, evicting the last item
 * once capacity is reached; a capacity of zero or less means no limit. Lookups compare keys by
 * reference. Each manager is registered with GarbageCacheCollector on construction unless told
 * otherwise, and Dispose or the finalizer unregisters it.
 */
using System;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.ComponentModel
{
    /// <summary>
    /// キャッシュシステムを管理するクラスです。
    /// </summary>
    public sealed class CacheManager : IDisposable
    {
        private readonly Object lockObject = new Object();
        private readonly LinkedList<CacheItem> cacheItems = new LinkedList<CacheItem>();

        private readonly Int32 capacity;
        private Boolean isDisposed;

        public CacheManager()
            : this(0, true)
        {
        }

        public CacheManager(Int32 capacity)
            : this(capacity, true)
        {
        }

        public CacheManager(Int32 capacity, Boolean isGarbageCacheCollectionTarget)
        {
            this.capacity = capacity;

            if (isGarbageCacheCollectionTarget)
            {
                GarbageCacheCollector.RegisterCacheManager(this);
            }
        }

        ~CacheManager()
        {
            this.Dispose();
        }

        public IEnumerable<CacheItem> CacheItems
        {
            // Returns the list itself, not a copy. Callers that enumerate it can hold LockObject
            // to keep it stable.
            get { return this.cacheItems; }
        }

        /// <summary>
        /// Lets other code in the assembly lock the same object these methods use around the list.
        /// </summary>
        internal Object LockObject
        {
            get { return this.lockObject; }
        }

        /// <summary>
        /// Repeat calls return early. Dispose only unregisters the manager and leaves cached items
        /// in place.
        /// </summary>
        public void Dispose()
        {
            if (this.isDisposed)
            {
                return;
            }

            this.isDisposed = true;

            GarbageCacheCollector.UnregisterCacheManager(this);

            GC.SuppressFinalize(this);
        }

        public CacheItem TryGetCache(Object keyObject)
        {
            Ensure.Argument.NotNull(keyObject);

            lock (this.lockObject)
            {
                var node = this.GetCacheItemNode(keyObject);

                if (node == null)
                {
                    return null;
                }

                // 参照された場合は取得したキャッシュを再利用される可能性が高いので順序を改める
                this.cacheItems.Remove(node);
                this.cacheItems.AddFirst(node);

                return node.Value;
            }
        }

        public void AddCache(Object keyObject, Object value)
        {
            Ensure.Argument.NotNull(keyObject);
            Ensure.Argument.NotNull(value);

            lock (this.lockObject)
            {
                if (this.capacity > 0)
                {
                    // Example: capacity 2 with list [B, A]; adding C removes A and gives [C, B].
                    // An existing entry with the same key is not replaced; the new one sits in
                    // front, so lookups find it first.
                    if (this.cacheItems.Count >= this.capacity)
                    {
                        this.cacheItems.RemoveLast();
                    }
                }

                this.cacheItems.AddFirst(this.CreateCacheItem(keyObject, value));
            }
        }

        public void RemoveCache(Object keyObject)
        {
            Ensure.Argument.NotNull(keyObject);

            lock (this.lockObject)
            {
                var node = this.GetCacheItemNode(keyObject);

                if (node == null)
                {
                    return;
                }

                this.cacheItems.Remove(node);
            }
        }

        /// <summary>
        /// LinkedList.Remove finds the item by equality and does nothing when it is not in the
        /// list.
        /// </summary>
        public void RemoveCache(CacheItem cacheItem)
        {
            lock (this.lockObject)
            {
                Ensure.Argument.NotNull(cacheItem);

                this.cacheItems.Remove(cacheItem);
            }
        }

        private CacheItem CreateCacheItem(Object keyObject, Object value)
        {
            return new CacheItem(keyObject, value);
        }

        /// <summary>
        /// Walks from the front, so the most recently used match is returned. Callers already hold
        /// the lock.
        /// </summary>
        private LinkedListNode<CacheItem> GetCacheItemNode(Object keyObject)
        {
            Ensure.Argument.NotNull(keyObject);

            var node = this.cacheItems.First;

            while (node != null)
            {
                if (Object.ReferenceEquals(node.Value.KeyObject, keyObject))
                {
                    return node;
                }

                node = node.Next;
            }

            return null;
        }

    }
}
