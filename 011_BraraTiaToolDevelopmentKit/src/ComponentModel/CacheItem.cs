/*
 * Pairs a cached value with a weakly held key. The value is held strongly, but it is handed out
 * only while the key object is alive, so the item lapses once the key is garbage collected.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.ComponentModel
{
    public sealed class CacheItem
    {
        private readonly WeakReference keyObject;
        private readonly Object value;

        internal CacheItem(Object keyObject, Object value)
        {
            Ensure.Argument.NotNull(keyObject);
            Ensure.Argument.NotNull(value);

            this.keyObject = new WeakReference(keyObject);
            this.value = value;
        }

        /// <summary>
        /// このインスタンスが有効かどうかを取得します。
        /// </summary>
        public Boolean IsValid
        {
            get { return this.keyObject.IsAlive; }
        }

        /// <summary>
        /// キャッシュを解決するためのオブジェクトを取得します。
        /// </summary>
        public Object KeyObject
        {
            // Returns null once the key has been collected, so that item never matches a live key
            // in CacheManager lookups.
            get { return this.keyObject.Target; }
        }

        /// <summary>
        /// このインスタンスが持つ値を取得します。
        /// 無効な場合はnullを返します。
        /// </summary>
        public Object Value
        {
            get
            {
                if (this.IsValid == false)
                {
                    return null;
                }

                return this.value;
            }
        }
    }
}
