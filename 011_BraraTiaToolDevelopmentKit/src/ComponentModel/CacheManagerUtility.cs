using System;
using System.Linq;

namespace BraraTia.ToolDevelopmentKit.ComponentModel
{
    /// <summary>
    /// The common utility class to use <see cref="CacheManager"/> easily.
    /// </summary>
    public static class CacheManagerUtility
    {
        /// <summary>
        /// Gets the cache value corresponding to the key. If there is no
        /// corresponding value, new value is made from 
        /// <typeparamref name="TValue"/> type.
        /// </summary>
        /// <typeparam name="TValue">
        /// The type of the value. The type must be created new instance.
        /// </typeparam>
        /// <param name="cacheManager">
        /// A <see cref="CacheManager"/> which I want to get the cache value.
        /// </param>
        /// <param name="keyObject">
        /// An object that is the key of the cache value.
        /// </param>
        /// <returns>A cached value.</returns>
        public static TValue GetCacheValue<TValue>(this CacheManager cacheManager, object keyObject)
            where TValue : new()
        {
            // A new TValue is built only on a cache miss, an invalid entry or a value of another
            // type.
            return cacheManager.GetCacheValue(keyObject, _ => new TValue());
        }

        /// <summary>
        /// Gets the cache value corresponding to the key. If there is no
        /// corresponding value, value is created using a creation of 
        /// function.
        /// </summary>
        /// <typeparam name="TValue">
        /// The type of the value. The type must be supported creation of 
        /// instance.
        /// </typeparam>
        /// <param name="cacheManager">
        /// A <see cref="CacheManager"/> which I want to get the cache value.
        /// </param>
        /// <param name="keyObject">
        /// An object that is the key of the cache value.
        /// </param>
        /// <param name="createValue">
        /// A function to create the value.
        /// </param>
        /// <returns>A cached value.</returns>
        public static TValue GetCacheValue<TValue>(
            this CacheManager cacheManager,
            object keyObject,
            Func<object, TValue> createValue)
        {
            Ensure.Argument.NotNull(cacheManager);
            Ensure.Argument.NotNull(keyObject);
            Ensure.Argument.NotNull(createValue);

            // An entry of a different type under the same key counts as a miss and is overwritten
            // with the new value.
            var iCacheItem = cacheManager.TryGetCache(keyObject);
            if ((iCacheItem == null)
                || !iCacheItem.IsValid
                || !(iCacheItem.Value is TValue))
            {
                // Create instance of TValue and add CacheManager and pass through.
                var iValue = createValue(keyObject);
                // A factory returning null raises an error and nothing is added to the cache.
                Ensure.Operation.ObjectNotNull(iValue);

                // This check and the add that follows are not under the manager lock, so two
                // callers may both create a value for one key.
                cacheManager.AddCache(keyObject, iValue);

                return iValue;
            }

            // Safe cast, because the value was checked to be a TValue above.
            return (TValue)iCacheItem.Value;
        }
    }
}
