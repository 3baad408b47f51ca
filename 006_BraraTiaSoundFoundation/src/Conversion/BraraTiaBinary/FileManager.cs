using System;
using System.Collections.Generic;

using BraraTia.SoundFoundation.Core;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    /// <summary>
    /// File management.
    /// </summary>
    class FileManager
    {
        #region - Fields
        Projects.SoundIntermediateOutputTraits intermediateOutputTraits;
        Projects.SoundBinaryOutputTraits binaryOutputTraits;
        FileIDAggregateFactory fileIDFactory;
        CacheManager cacheManager;
        string outputItemFullPath = string.Empty;
        Dictionary<FileID, CacheOutput> outputTargets;
        #endregion

        /// <summary>
        /// Initializes a new instance of FileManager class.
        /// </summary>
        public FileManager()
            : this(null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of FileManager class.
        /// </summary>
        /// <param name="intermeidateOutputTraits">Intermediate output settings.</param>
        /// <param name="binaryOutputTraits">Binary output settings.</param>
        public FileManager(Projects.SoundIntermediateOutputTraits intermeidateOutputTraits, Projects.SoundBinaryOutputTraits binaryOutputTraits)
        {
            // Null settings are replaced with defaults, so both trait properties never return
            // null.
            this.intermediateOutputTraits = (intermeidateOutputTraits == null) 
                ? new Projects.SoundIntermediateOutputTraits() : intermeidateOutputTraits;
            this.binaryOutputTraits = (binaryOutputTraits == null) 
                ? new Projects.SoundBinaryOutputTraits() : binaryOutputTraits;
        }

        /// <summary>
        /// Gets intermediate output settings.
        /// </summary>
        public Projects.SoundIntermediateOutputTraits IntermeidateOutputTraits
        {
            get { return this.intermediateOutputTraits; }
        }

        /// <summary>
        /// Gets binary output settings.
        /// </summary>
        public Projects.SoundBinaryOutputTraits BinaryOutputTraits
        {
            get { return this.binaryOutputTraits; }
        }

        /// <summary>
        /// Initialize.
        /// </summary>
        /// <param name="dependFilePath">The abusolute path to the depend file.</param>
        /// <param name="outputDirectoryPath">The path to output items will save.</param>
        /// <param name="cacheDiretoryPath">The path to the cache.</param>
        /// <param name="useCache">True if use cache files.</param>
        public void Initialize(string dependFilePath, string outputDirectoryPath, string cacheDiretoryPath, bool useCache)
        {
            // The depend file path must be non-empty because its directory becomes the base for
            // relative file IDs.
            Ensure.Argument.NotNull(dependFilePath);
            Ensure.Argument.NotNull(outputDirectoryPath);
            Ensure.Argument.StringNotEmpty(dependFilePath);
            Ensure.Argument.NotNull(cacheDiretoryPath);

            this.outputItemFullPath = outputDirectoryPath;
            // File IDs are made relative to the directory that holds the depend file.
            this.fileIDFactory = new FileIDAggregateFactory(System.IO.Path.GetDirectoryName(dependFilePath));
            this.cacheManager = new CacheManager();
            // The cache must be opened before the targets are rebuilt from cacheManager.FileIDs
            // below.
            this.cacheManager.Open(dependFilePath, outputDirectoryPath, cacheDiretoryPath, useCache);

            // IDs are compared by Value ignoring case, so IDs that differ only in case share one
            // output.
            this.outputTargets = new Dictionary<FileID, CacheOutput>(NoCaseStringComparer.Instance);

            // if there are already output informations, register them.
            this.RegisterAllCacheOutputItems();
        }

        /// <summary>
        /// Save dependency informations.
        /// </summary>
        public void SaveDependencies()
        {
            this.cacheManager.Save();
        }

        /// <summary>
        /// Clean.
        /// </summary>
        public void Clean()
        {
            // Both the in-memory targets and the cache are cleared, so the two stay in step.
            this.outputTargets.Clear();
            this.cacheManager.Clean();
        }

        /// <summary>
        /// Get output target.
        /// </summary>
        /// <param name="component">The component of output.</param>
        /// <returns>The output.</returns>
        public IOutput GetOutput(Projects.Component component)
        {
            // The runtime type of the component selects how its ID is built.
            FileID fileID = this.fileIDFactory.Create(component.GetType(), component);
            IOutput result = null;
            // CreateOutputTarget stores the new output, so a later call with an equal ID returns
            // the same object.
            if(!this.outputTargets.ContainsKey(fileID))
            {
                result = this.CreateOutputTarget(fileID); // make a new output.
            }
            else
            {
                result = this.outputTargets[fileID];
            }

            // The cache is kept on both paths. The cast holds because only CacheOutput instances
            // are ever stored in outputTargets.
            this.cacheManager.KeepCache(fileID, (result as CacheOutput).Output);

            return result;
        }

        #region - IOutput Management
        /// <summary>
        /// Register and get the output item.
        /// </summary>
        /// <param name="outputTarget">Output target of item to register.</param>
        /// <param name="key">The key to identify the item.</param>
        /// <param name="itemFilePath">The file path to the item.</param>
        /// <returns>The registered item.</returns>
        public IOutputItem RegisterOutputItem(IOutput outputTarget, string key, string itemFilePath)
        {
            Ensure.Argument.NotNull(outputTarget);
            Ensure.Argument.NotNull(key);
            Ensure.Argument.NotNull(itemFilePath);

            // The name is stored with forward slashes so the comparison below matches earlier
            // registrations; "out" with "a\b.bin" becomes "out/a/b.bin".
            string itemFullPath = System.IO.Path.Combine(this.outputItemFullPath, itemFilePath).Replace('\\', '/');
            
            // The same key with the same path returns the existing item. A different path replaces
            // the entry with a new cache item.
            if(outputTarget.ItemDictionary.ContainsKey(key))
            {
                if((outputTarget.ItemDictionary[key] as CacheOutputItem).OutputItem.Name == itemFullPath)
                {
                    return outputTarget.ItemDictionary[key];
                }
                outputTarget.ItemDictionary.Remove(key);
            }
            
            CacheOutputItem result = new CacheOutputItem(outputTarget, this.cacheManager.CreateCacheItem(key, itemFullPath));

            outputTarget.ItemDictionary.Add(key, result);

            return result;
        }

        /// <summary>
        /// RegisterCacheOutputItem
        /// </summary>
        /// <param name="outputTarget">Output target of item to register.</param>
        /// <param name="key">The key to identify the item.</param>
        /// <param name="itemFilePath">The file path to the item.</param>
        /// <returns>The registered item.</returns>
        public IOutputItem RegisterCacheItem(IOutput outputTarget, string key, string itemFilePath)
        {
            Ensure.Argument.NotNull(outputTarget);
            Ensure.Argument.NotNull(key);
            Ensure.Argument.NotNull(itemFilePath);

            // Unlike RegisterOutputItem, the path is used as given, without the output directory
            // or slash conversion.
            if(outputTarget.ItemDictionary.ContainsKey(key))
            {
                if((outputTarget.ItemDictionary[key] as CacheOutputItem).OutputItem.Name == itemFilePath)
                {
                    return outputTarget.ItemDictionary[key];
                }
                outputTarget.ItemDictionary.Remove(key);
            }
            
            CacheOutputItem result = new CacheOutputItem(outputTarget, this.cacheManager.CreateCacheItem(key, itemFilePath));

            outputTarget.ItemDictionary.Add(key, result);

            return result;
        }

        /// <summary>
        /// Register the depened file.
        /// </summary>
        /// <param name="outputTarget">Output of file to register.</param>
        /// <param name="dependedFilePath">The file path to the depended file to register.</param>
        public void RegisterDependedFile(IOutput outputTarget, string dependedFilePath)
        {
            Ensure.Argument.NotNull(outputTarget);
            // The output must be a CacheOutput because its underlying dependent output is passed
            // to the cache manager.
            Ensure.Argument.True(outputTarget is CacheOutput);
            Ensure.Argument.NotNull(dependedFilePath);

            this.cacheManager.RegisterDependedFile((outputTarget as CacheOutput).Output, dependedFilePath);
        }

        /// <summary>
        /// Register the dependent output item.
        /// </summary>
        /// <param name="outputTarget">Output that has item to register.</param>
        /// <param name="dependedOutput">Output that depends on the item.</param>
        public void RegisterDependedOutputItem(IOutput outputTarget, IOutput dependedOutput)
        {
            Ensure.Argument.NotNull(outputTarget);
            Ensure.Argument.True(outputTarget is CacheOutput);
            Ensure.Argument.NotNull(dependedOutput);
            Ensure.Argument.True(dependedOutput is CacheOutput);

            this.cacheManager.RegisterDependedOutputItem((outputTarget as CacheOutput).Output, (dependedOutput as CacheOutput).Output);
        }
        #endregion

        /// <summary>
        /// Register all output items described in the cache.
        /// </summary>
        void RegisterAllCacheOutputItems()
        {
            foreach(FileID fileID in this.cacheManager.FileIDs)
            {
                IDependentOutput output = this.cacheManager.GetCache(fileID);
                // Cache entries that have no output are skipped.
                if(output == null) continue;

                CacheOutput dependentOutput = new CacheOutput(output);
                // Add throws if two cached IDs are equal ignoring case. A repeated item key throws
                // the same way below.
                this.outputTargets.Add(fileID, dependentOutput);

                foreach(IDependentOutputItem outputItem in output.OutputItems)
                {
                    dependentOutput.ItemDictionary.Add(outputItem.Key, new CacheOutputItem(dependentOutput, outputItem));
                }
            }
        }

        /// <summary>
        /// Create and get a new output target.
        /// </summary>
        /// <param name="id">The output id to identify the output.</param>
        /// <returns>The new output.</returns>
        CacheOutput CreateOutputTarget(FileID id)
        {
            IDependentOutput cache = this.cacheManager.CreateCache(id);
            CacheOutput result = new CacheOutput(cache);
            this.outputTargets.Add(id, result);
            return result;
        }

        #region - NoCaseStringComparer
        /// <summary>
        /// Compares IDs by their full Value, ignoring case. Null arguments throw instead of
        /// comparing as equal.
        /// </summary>
        class NoCaseStringComparer : IEqualityComparer<FileID>
        {
            NoCaseStringComparer()
            {
            }

            static NoCaseStringComparer instance = new NoCaseStringComparer();
            public static NoCaseStringComparer Instance
            {
                get { return NoCaseStringComparer.instance; }
            }

            public bool Equals(FileID x, FileID y)
            {
                if(x == null) throw new ArgumentNullException("x");
                if(y == null) throw new ArgumentNullException("y");

                return string.Compare(x.Value, y.Value, true) == 0;
            }

            public int GetHashCode(FileID value)
            {
                if(value == null) throw new ArgumentNullException("value");
                // The hash comes from the lower-cased Value, so IDs that are equal ignoring case
                // hash alike.
                return value.Value.ToLower().GetHashCode();
            }
        }
        #endregion
    }
}
