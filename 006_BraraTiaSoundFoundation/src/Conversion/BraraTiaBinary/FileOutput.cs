/*
 * Holds the items produced for one output, keyed by string, together with the paths of the files
 * that output depends on. IsDirty tells whether a rebuild is needed by checking that each item's
 * file exists and is not older than any dependency.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;

using BraraTia.ToolDevelopmentKit;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    /// <summary>
    /// An output is a set of output items.
    /// </summary>
    class FileOutput : IOutput
    {
        ObservableDictionary<string, IOutputItem> itemDictionary = new ObservableDictionary<string, IOutputItem>();
        /// <summary>
        /// A HashSet drops repeated paths, so registering the same dependency twice keeps one
        /// entry.
        /// </summary>
        HashSet<string> dependencies = new HashSet<string>();

        /// <summary>
        /// Gets the dictionary that has outputs.
        /// </summary>
        public IDictionary<string, IOutputItem> ItemDictionary
        {
            get { return this.itemDictionary; }
        }

        /// <summary>
        /// Gets the collection of output dependencies.
        /// </summary>
        public ICollection<string> Dependenies
        {
            get { return this.dependencies; }
        }

        /// <summary>
        /// Determine if dirty.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                // With no items the loop never runs and the output counts as clean; with no
                // dependencies an item is stale only when its file is missing.
                foreach(IOutputItem outputItem in this.ItemDictionary.Values)
                {
                    if(!File.Exists(outputItem.Path)) return true;

                    DateTime latestUpdateTime = File.GetLastWriteTime(outputItem.Path);
                    foreach(string dependency in this.dependencies)
                    {
                        // Example: an item written at 10:00 and a dependency written at 10:05 give
                        // a negative CompareTo, so the output is dirty; equal times count as up to
                        // date.
                        if(latestUpdateTime.CompareTo(File.GetLastWriteTime(dependency)) < 0)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Allows only additions whose values are FileOutputItem; any other kind of change, such as
        /// a remove or a replace, throws NotImplementedException.
        /// </summary>
        void itemDictionary_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyCollectionChangedAction action = e.Action;
            switch(action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach(KeyValuePair<string, IOutputItem> item in e.NewItems)
                    {
                        if(!(item.Value is FileOutputItem))
                        {
                            throw new Exception("internal error : invalid output target.");
                        }
                    }
                    break;
                default:
                    throw new NotImplementedException("internal error : unexpected operation.");
            }
        }
    }
}
