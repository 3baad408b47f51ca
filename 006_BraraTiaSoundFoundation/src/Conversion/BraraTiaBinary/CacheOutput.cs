/*
 * Mirrors a string-keyed dictionary of output items into the item collection of a wrapped
 * dependent output. The constructor subscribes to the dictionary's change notifications, so adding
 * or removing an entry through ItemDictionary adds or removes the matching item on the wrapped
 * output. Every value must be a CacheOutputItem, and the dependent item it wraps is what gets
 * registered. The dirty state is read straight from the wrapped output.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using BraraTia.ToolDevelopmentKit;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary {

    /// <summary>Defines an output that manages the output of data for a cache.</summary>
    internal class CacheOutput : IOutput {

        #region Construction

        /// <summary>Construct an instance.</summary>
        /// <param name="output"></param>
        public CacheOutput(IDependentOutput output) {
            Ensure.Argument.NotNull(output);
            _output = output;
            // Without this subscription, entries added to or removed from ItemDictionary would
            // never reach the wrapped output's items.
            _itemDictionary.CollectionChanged += _itemCollectionChanged;
        }

        #endregion

        #region Public Properties

        /// <summary>内部で利用されている <see cref="IDependentOutput" /> を取得します。</summary>
        public IDependentOutput Output {
            get { return _output; }
        }

        /// <summary>
        ///   <see cref="IDependentOutput.Dirty"/> を取得します。
        /// </summary>
        public bool IsDirty {
            get { return _output.Dirty; }
        }

        /// <summary>
        ///   <see cref="IDependentOutput.OutputItems"/> が対象とする <see cref="IOutputItem"/>
        ///   の <see cref="IDictionary{TKey,TValue}"/> を取得します。
        /// </summary>
        public IDictionary<string, IOutputItem> ItemDictionary {
            get { return _itemDictionary; }
        }

        #endregion

        #region Private Methods

        private void _addItemInCacheOutput(IOutputItem item) {
            Ensure.Argument.NotNull(item);
            Ensure.Argument.True(item is CacheOutputItem);

            IDependentOutputItem dependentOutputItem = (item as CacheOutputItem).OutputItem;
            // An item already registered under the same key is accepted only if it is the very
            // same instance, so several cache items wrapping one dependent item register it once;
            // a different object under that key fails the operation check instead of replacing it.
            if (_output.OutputItems.Contains(dependentOutputItem.Key)) {
                // 既に登録されていて欲しいデータでなければエラー
                Ensure.Operation.True(_output.OutputItems[dependentOutputItem.Key] == dependentOutputItem);
            } else {
                // 登録されていないので新規登録
                _output.OutputItems.Add(dependentOutputItem);
            }
        }

        private void _removeItemInCacheOutput(IOutputItem item) {
            Ensure.Argument.NotNull(item);
            Ensure.Argument.True(item is CacheOutputItem);

            IDependentOutputItem dependentOutputItem = (item as CacheOutputItem).OutputItem;
            // Removal is by the dependent item itself, not by its key.
            _output.OutputItems.Remove(dependentOutputItem);
        }

        private void _itemCollectionChanged(object sender, NotifyCollectionChangedEventArgs args) {
            switch (args.Action) {
            case NotifyCollectionChangedAction.Add:
                // The dictionary reports its changes as key/value pairs, so each pair's value is
                // unwrapped and registered.
                foreach (KeyValuePair<string, IOutputItem> pair in args.NewItems) {
                    _addItemInCacheOutput(pair.Value);
                }
                break;

            case NotifyCollectionChangedAction.Remove:
                foreach (KeyValuePair<string, IOutputItem> pair in args.OldItems) {
                    _removeItemInCacheOutput(pair.Value);
                }
                break;

            // Only Add and Remove are mirrored; any other notified action throws.
            default:
                throw new NotImplementedException("internal error : unexpected operation.");
            }
        }

        #endregion

        #region Private Data Members

        /// <summary>
        ///   内部で利用される <see cref="IDependentOutput"/> の参照を保持します。
        /// </summary>
        private IDependentOutput _output;

        /// <summary>
        ///   自らが保有する <see cref="IOutputItem"/> を格納し、追加・削除操作による
        ///   内部出力対象への同期処理を行うための DiationaryDecorator。
        /// </summary>
        private ObservableDictionary<string, IOutputItem> _itemDictionary = new ObservableDictionary<string, IOutputItem>();

        #endregion

    }

}
