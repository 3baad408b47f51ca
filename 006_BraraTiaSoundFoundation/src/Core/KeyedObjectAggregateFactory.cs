/*
 * Dispatches object creation by key to a registered IObjectFactory, with a fallback when no
 * factory applies. Callers fill the Factories dictionary directly and then call Create, which
 * looks up the key and passes the parameter through to the factory it finds.
 */
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Core
{
    public class KeyedObjectAggregateFactory<TKey, TParam, TValue>
    {
        private Dictionary<TKey, IObjectFactory<TParam, TValue>> _factories = new Dictionary<TKey, IObjectFactory<TParam, TValue>>();

        public IDictionary<TKey, IObjectFactory<TParam, TValue>> Factories
        {
            get { return this._factories; }
        }

        public TValue Create(TKey key, TParam param)
        {
            Ensure.Argument.NotNull((object)key);
            Ensure.Argument.NotNull((object)key);

            IObjectFactory<TParam, TValue> objectFactory = null;
            // TryGetValue leaves objectFactory null for a missing key, and a key registered with a
            // null factory gives the same result, so both cases take the default path.
            this._factories.TryGetValue(key, out objectFactory);

            if (objectFactory == null)
            {
                return this.CreateDefaultValue(param);
            }
            else
            {
                return objectFactory.Create(param);
            }
        }

        /// <summary>
        /// Subclasses override this to supply a fallback value; the base returns default(TValue),
        /// which is null for reference types.
        /// </summary>
        protected virtual TValue CreateDefaultValue(TParam param)
        {
            return default(TValue);
        }
    }
}
