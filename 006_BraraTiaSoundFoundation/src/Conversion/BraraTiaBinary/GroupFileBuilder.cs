/*
 * Builds a GroupBinary for one group. The info block gets one entry per component file of the
 * group, holding that file's index in the archive's file list and, except for link groups, the
 * file entity found for it. The file block receives the supplied file entities in array order.
 * Build fills the info block first and then the file block.
 */
using System.Collections.Generic;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.GroupElements;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    internal class GroupFileBuilder
    {
        public GroupFileBuilder(string signature)
        {
            Ensure.Argument.NotNull(signature);

            this.Signature = signature;
        }

        public string Signature
        {
            get { return this.signature; }
            set { this.signature = value; }
        }
        string signature;

        public GroupBinary Build(SoundArchiveContext context, Group group
            , IDictionary<IOutputItem, object> fileEntityDictionary, object[] fileEntities)
        {
            Ensure.Argument.NotNull(context);
            Ensure.Argument.NotNull(group);
            Ensure.Argument.NotNull(fileEntityDictionary);
            Ensure.Argument.NotNull(fileEntities);

            var groupBinary = new GroupBinary(this.Signature, 1, 0, 0, 0);

            this.BuildInfoBlock(groupBinary.InfoBlock.Body, context, group, fileEntityDictionary);
            this.BuildFileBlock(groupBinary.FileBlock.Body, fileEntities);

            return groupBinary;
        }

        void BuildInfoBlock(InfoBlockBody body, SoundArchiveContext context, Group group, IDictionary<IOutputItem, object> fileEntityDictionary)
        {
            // Link groups record only file IDs and attach no file entity to their entries.
            bool isLink = group.OutputType == GroupOutputType.Link;

            foreach (ComponentFile componentFile in group.GetItemFiles())
            {
                var outputItem = this.GetItem(group, componentFile);
                // When an output item is found, it must have an entry in fileEntityDictionary or
                // the indexer throws. A missing item or a link group yields a null entity.
                var fileEntity = outputItem == null || isLink ? null : fileEntityDictionary[outputItem];
                body.Items.Add(this.CreateGroupItemInfo(context, componentFile, fileEntity));
            }
        }

        IOutputItem GetItem(Group group, ComponentFile componentFile)
        {
            IOutputItem outputItem = null;

            // An item keyed by this group's name takes priority. Otherwise the entry under the
            // empty-string key is used, and null is returned if neither key exists.
            componentFile.OutputTarget.ItemDictionary.TryGetValue(group.Name, out outputItem);
            if (outputItem != null) { return outputItem; }

            componentFile.OutputTarget.ItemDictionary.TryGetValue(string.Empty, out outputItem);

            return outputItem;
        }

        GroupItemInfo CreateGroupItemInfo(SoundArchiveContext context, ComponentFile componentFile, object fileEntity)
        {
            var groupItemInfo = new GroupItemInfo()
            {
                FileID = (uint)context.Files.IndexOf(context.GetFile(componentFile.OutputTarget)),
                File = fileEntity,
            };

            return groupItemInfo;
        }

        void BuildFileBlock(FileBlockBody body, object[] fileEntities)
        {
            foreach (var fileEntity in fileEntities)
            {
                body.Items.Add(fileEntity);
            }
        }
    }
}
