/*
 * Compiles a sound project into one sound archive binary and a debug map file. Build first turns
 * each group file into a group binary and records which wave archive items the embedding groups
 * pack. It then walks the files that have no external path and opens each remaining default output
 * item as a byte stream. Group binaries and streams share one dictionary keyed by output item,
 * which the archive builder and the map exporter both receive. The dictionary and set are rebuilt
 * on each Build call, and the streams in the dictionary are closed when Build ends, whether it
 * succeeds or throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundFoundation.Binarization;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary;
using BraraTia.SoundFoundation.Logs;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Resources;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    /// <summary>Sound archiveのコンパイラです。</summary>
    internal class SoundArchiveCompiler : ComponentCompiler<SoundArchiveContext, SoundProject>
    {
        #region variables

        /// <summary>
        /// Maps each output item to what stands for it in the archive: a GroupBinary for a group
        /// file, or a ByteStream over the item's contents otherwise. LoadWaveArchive checks it
        /// first, so an item is opened at most once per build.
        /// </summary>
        private Dictionary<IOutputItem, Object> ioBinaryToObjectDictionary;
        /// <summary>
        /// Wave archive items already packed into an embedding group; the file loop in Build skips
        /// them so they are not added again as standalone archive files.
        /// </summary>
        private HashSet<IOutputItem> iSharedWaveArchiveSet;

        /// <summary>
        /// Destination of the debug map; its directory is also handed to the exporter.
        /// </summary>
        private IOutputItem fMapFile;
        #endregion
        
        /// <summary>インスタンスを生成します。</summary>
        /// <param name="component">実行対象</param>
        /// <param name="outputItem">出力ターゲット</param>
        /// <param name="mapOutputItem">マップファイル出力ターゲット</param>
        public SoundArchiveCompiler(SoundProject component, IOutputItem outputItem, IOutputItem mapOutputItem) : base(component, outputItem)
        {
            Ensure.Argument.NotNull(mapOutputItem);
            fMapFile = mapOutputItem;
        }

        /// <summary>
        /// Sound archiveのコンパイルを実行します。
        /// </summary>
        /// <param name="context">コンパイル環境</param>
        protected override void CompileInternal(SoundArchiveContext context)
        {
            Ensure.Argument.NotNull(context);

            try
            {
                using (Stream output = OutputTargetItem.OpenWrite())
                {
                    Build(context, context.CreateBinaryWriter(output));
                }
            }
            catch
            {
                // A failed build must not leave a truncated archive, so the partial output is
                // removed. Errors from the deletion itself are swallowed so that the original
                // exception is the one rethrown.
                try
                {
                    if (File.Exists(OutputTargetItem.Path))
                    {
                        File.Delete(OutputTargetItem.Path);
                    }
                }
                catch
                {
                }

                throw;
            }
        }

        /// <summary>ログを出力します。</summary>
        protected override void OutputLog(SoundArchiveContext context, Component[] components)
        {
            context.Logger.AddLine(new InformationLine(MessageResource.Message_SoundArchiveCreating));
        }

        private void Build(SoundArchiveContext context, BinaryWriter writer)
        {
            try
            {
                // Created fresh per build, so entries from an earlier call never carry over into
                // this archive.
                ioBinaryToObjectDictionary = new Dictionary<IOutputItem, Object>();
                iSharedWaveArchiveSet = new HashSet<IOutputItem>();

                // Must run before the file loop: it fills the shared set and puts the group
                // binaries into the dictionary, and the loop relies on both.
                MakeFileParameter(context);

                #region File performer

                List<Object> groupFiles = new List<Object>();

                foreach (ComponentFile file in context.Files)
                {
                    // Files with an external path contribute no data to the archive.
                    if (file.ExternalFilePath.Length > 0)
                    {
                        continue;
                    }

                    IOutputItem embedding = null;
                    // The item under the empty key is the file's default output; a file without
                    // one is skipped.
                    file.OutputTarget.ItemDictionary.TryGetValue(string.Empty, out embedding);

                    if (embedding == null || iSharedWaveArchiveSet.Contains(embedding))
                    {
                        continue;
                    }

                    // For a group file the dictionary already holds its GroupBinary, so
                    // LoadWaveArchive returns that object instead of opening a stream. Any other
                    // file gets a new ByteStream.
                    groupFiles.Add(LoadWaveArchive(embedding));
                }
                #endregion

                #region create sound archive

                SoundArchiveBinary fileBinary = new SoundArchiveFileBuilder(context.Traits.SignatureInfo.SoundArchiveSignature).Build(context, ioBinaryToObjectDictionary, groupFiles.ToArray());

                #region output sound archive file

                DomElement fileElement = new DomBuilder().Build(fileBinary);

                DomWriter fileWriter = new DomWriter(writer);
                fileWriter.Run(new DomObjectWriter(), fileElement);

                #endregion

                #region make map file for debug

                using (Stream mapWriter = fMapFile.OpenWrite())
                {
                    // The exporter gets the same DomWriter that wrote the archive, along with the
                    // dictionary and the map file's folder.
                    new SoundArchiveBinaryXmlExporter(context, fileWriter, ioBinaryToObjectDictionary, Path.GetDirectoryName(fMapFile.Path)).Export(mapWriter);
                }
                #endregion make map file

                #endregion Sound archive
            }
            finally
            {
                // Closes the streams opened by LoadWaveArchive; GroupBinary entries are not
                // ByteStreams and are passed over.
                foreach (Object performer in ioBinaryToObjectDictionary.Values)
                {
                    if (performer is ByteStream)
                    {
                        (performer as ByteStream).Stream.Close();
                    }
                }
            }
        }

        #region group builder

        /// <summary>
        /// A file counts as a group file only when its one and only component is a Group; a file
        /// with zero or several components never does.
        /// </summary>
        private bool IsGroupFile(ComponentFile file)
        {
            if (file.Components.Count == 1)
            {
                return file.Components[0] is Group;
            }

            return false;
        }

        private void MakeFileParameter(SoundArchiveContext context)
        {
            foreach (ComponentFile file in context.Files)
            {
                if (IsGroupFile(file))
                {
                    IOutputItem embedding = null;
                    file.OutputTarget.ItemDictionary.TryGetValue(string.Empty, out embedding);

                    // Each group file needs a default output item, and a second group file mapping
                    // to an item already in the dictionary is refused; either case throws.
                    if (embedding != null && !ioBinaryToObjectDictionary.ContainsKey(embedding))
                    {
                        Object fileParameter = MakeGroupFileParameter(context, file.Components[0] as Group);

                        ioBinaryToObjectDictionary.Add(embedding, fileParameter);
                    }
                    else
                    {
                        throw new Exception("internal error");
                    }
                }
            }
        }

        private GroupBinary MakeGroupFileParameter(SoundArchiveContext context, Group component)
        {
            // Embedding groups carry their wave archives inside the group binary. Link groups get
            // an empty archive list, and any other output type throws.
            switch (component.OutputType)
            {
                case GroupOutputType.Embedding:
                    return BuildGroupBinary(context, component);
                case GroupOutputType.Link:
                    return MakeLinkGroupFileParameter(context, component);
            }

            throw new Exception("internal error : invalid file reference type.");
        }

        private GroupBinary BuildGroupBinary(SoundArchiveContext context, Group group)
        {
            IOutputItem itemVersion = null;

            List<Object> waveArchiveFiles = new List<object>();
            foreach (ComponentFile file in GroupEx.GetItemFiles(group))
            {
                // Prefers the file's output variant named after this group and falls back to the
                // default one.
                itemVersion = GetItemVersionFromWaveGroup(file, group);

                if (itemVersion != null)
                {

                    // Recording the item here makes the file loop in Build skip it, so it appears
                    // only inside this group.
                    iSharedWaveArchiveSet.Add(itemVersion);

                    Object wav = LoadWaveArchive(itemVersion);

                    waveArchiveFiles.Add(wav);
                }
            }

            return new GroupFileBuilder(context.Traits.SignatureInfo.GroupSignature).Build(context, group, ioBinaryToObjectDictionary, waveArchiveFiles.ToArray());
        }

        private GroupBinary MakeLinkGroupFileParameter(SoundArchiveContext context, Group component)
        {
            foreach (ComponentFile file in GroupEx.GetItemFiles(component))
            {
                IOutputItem preAllocation = null;
                file.OutputTarget.ItemDictionary.TryGetValue(string.Empty, out preAllocation);

                if (preAllocation == null)
                {
                    // Every member of a link group must have a default output item; one without it
                    // stops the build.
                    throw new Exception("internal error : link group must has original files.");
                }

                // The returned object is discarded. Loading only registers the item in the
                // dictionary that is passed to the group builder.
                LoadWaveArchive(preAllocation);
            }

            return new GroupFileBuilder(context.Traits.SignatureInfo.GroupSignature).Build(context, component, ioBinaryToObjectDictionary, new object[0]);
        }

        private IOutputItem GetItemVersionFromWaveGroup(ComponentFile file, Group group)
        {
            IOutputItem itemVersion = null;

            if (file.OutputTarget.ItemDictionary.TryGetValue(group.Name, out itemVersion))
            {
                return itemVersion;
            }

            // The indexer throws KeyNotFoundException when the file has neither a group-named nor
            // a default output item.
            return (file.OutputTarget.ItemDictionary)[string.Empty];
        }

        private Object LoadWaveArchive(IOutputItem itemVersion)
        {
            Object wav = null;
            ioBinaryToObjectDictionary.TryGetValue(itemVersion, out wav);
            // An item that is already loaded returns its existing object, so repeated references
            // share one stream.
            if (wav == null)
            {
                wav = new ByteStream(itemVersion.OpenRead());
                ioBinaryToObjectDictionary.Add(itemVersion, wav);
            }

            return wav;
        }
        #endregion
    }
}
