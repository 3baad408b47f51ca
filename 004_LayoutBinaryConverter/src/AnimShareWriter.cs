/*
 * Writes an animation-share binary block. It first writes a zeroed header, then an optional
 * group-reference section, an optional animation-share section and the animation section, in that
 * order. Finally it seeks back to position 0 and rewrites the header with the end offset and the
 * number of sections written. Each section writes its own header with zero offsets, then its
 * payload, then rewrites that header through WriteOffsetPlaceholder with offsets relative to the
 * section start. The animation section nests three levels through WriteItemsWithOffsets: target
 * items, then per-type target groups, then per-target key data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using VALLELIO.LayoutBinaryConverter.Schema.Clan;
using VALLELIO.LayoutBinaryConverter.Properties;

internal class AnimShareWriter
{
    readonly BinaryStreamWriter binaryWriter;
    readonly ShareGroup shareGroup;
    readonly SortedList<string, RefRes> refList;
    readonly bool isFixedAttribute;
    Stream OutputStream { get { return binaryWriter.OutputStream; } }

    public AnimShareWriter(BinaryStreamWriter binaryWriter, ShareGroup shareGroup, SortedList<string, RefRes> refList, bool isFixedAttribute)
    {
        this.binaryWriter = binaryWriter;
        this.shareGroup = shareGroup;
        this.refList = refList;
        this.isFixedAttribute = isFixedAttribute;
    }

    #region AnimShareWriter メンバ

    public void WriteAnimShare(AnimShare animShare, AnimGroupBuilder animGroupBuilder, bool isIncludeGroup, int startFrame)
    {
        ushort animationCount = 0;

        // These checks run before any byte is written, so a rejected fixed-attribute conversion
        // produces no partial output.
        if (isFixedAttribute)
        {
            if (shareGroup.GetGroup().group.Length > 0)
            {
                throw new ConverterException(string.Format(Resources.ErrorIncludeGroupName, shareGroup.GetGroup().name));
            }

            if (animShare != null)
            {
                throw new ConverterException(Resources.ErrorCantUserAnimationShare);
            }
        }

        // Placeholder header with zero offset and zero count; it is replaced once the total length
        // and section count are known.
        binaryWriter.Write(0, 0, false);

        // The count covers the sections actually written: group and share present gives 3, neither
        // gives 1, because the animation section is always written.
        if (isIncludeGroup)
        {
            WriteGroupRef(startFrame);
            animationCount++;
        }

        if (animShare != null)
        {
            WriteAnimShare(animShare);
            animationCount++;
        }

        WriteAnim(animGroupBuilder);
        animationCount++;

        // The header sits at position 0, so the current position is also the total block length.
        long endOffset = OutputStream.Position;
        OutputStream.Position = 0;
        binaryWriter.Write((uint)endOffset, animationCount, isFixedAttribute);
    }
    #endregion

    private void WriteGroupRef(int startFrame)
    {
        long startOffset = OutputStream.Position;

        binaryWriter.Write(shareGroup, 0, 0, 0);
        // Offsets stored in the section header are relative to the section start, not to the
        // stream.
        long groupNameOffset = OutputStream.Position - startOffset;
        var groupNameBytes = Encoding.ASCII.GetBytes(shareGroup.GetGroup().name + '\0');
        OutputStream.Write(groupNameBytes, 0, groupNameBytes.Length);
        // Pads with 4-byte alignment so that the reference records that follow start on a 4-byte
        // boundary.
        LayoutFileUtil.AlignStream(OutputStream, 4);
        long refOffset = OutputStream.Position - startOffset;

        if (shareGroup.GetGroup().group.Length > 0)
        {
            var refs = shareGroup.GetGroup().group;
            for (int i = 0; i < refs.Length; i++)
            {
                var groupRef = refs[i];
                binaryWriter.Write(groupRef);
            }

            LayoutFileUtil.AlignStream(OutputStream, 4);
        }

        // The delegate receives the end offset from the utility and rewrites the header at
        // startOffset with the real name and reference offsets in place of the zeros.
        LayoutFileUtil.WriteOffsetPlaceholder(OutputStream,
            delegate(uint endOffset)
            {
                binaryWriter.Write(shareGroup, endOffset, (uint)groupNameOffset, (uint)refOffset);
            },
            startOffset);
    }

    private void WriteAnimShare(AnimShare animShare)
    {
        // An animation share without an info array is rejected before anything of this section
        // reaches the stream.
        if (animShare.animShareInfo == null)
        {
            throw new ApplicationException("animShare.animShareInfo must be not null.");
        }

        long startOffset = OutputStream.Position;

        binaryWriter.Write(animShare, 0, 0);

        // Measured right after the header, so the info records follow directly with no name or
        // padding between.
        long animShareInfoOffset = OutputStream.Position - startOffset;

        var animShareInfoArray = animShare.animShareInfo;
        for (int i = 0; i < animShareInfoArray.Length; i++)
        {
            var animShareInfo = animShareInfoArray[i];
            binaryWriter.Write(animShareInfo);
        }

        LayoutFileUtil.WriteOffsetPlaceholder(OutputStream,
            delegate(uint endOffset)
            {
                binaryWriter.Write(animShare, endOffset, (uint)animShareInfoOffset);
            },
            startOffset);
    }

    /// <summary>
    /// SortedList enumerates values in key order, so file names come out in the same order as the
    /// refList indices.
    /// </summary>
    private static IEnumerable<string> DataFileNames(SortedList<string, RefRes> refs)
    {
        foreach (var refRes in refs.Values)
        {
            yield return refRes.GetFileName();
        }
    }

    private void WriteAnim(AnimGroupBuilder animGroupBuilder)
    {
        long startOffset = OutputStream.Position;

        binaryWriter.Write(animGroupBuilder.GetEntries(), refList, shareGroup.GetGroup(), 0, 0);
        // The file-name string table, an offset list followed by the string block, is only emitted
        // when there are references. With no references the animation info follows the header
        // directly.
        if (refList.Count > 0)
        {
            StringTable stringTable = LayoutUtil.BuildStringTable(DataFileNames(refList), Encoding.ASCII, (uint)Marshal.SizeOf(typeof(uint)), 0);
            LayoutFileUtil.WriteOffsets(OutputStream, stringTable.Offsets);
            LayoutFileUtil.WriteBlock(OutputStream, stringTable);
        }

        // Taken after the optional string table, so the header points past the file names to the
        // first target item.
        long animInfoOffset = OutputStream.Position - startOffset;

        LayoutFileUtil.WriteItemsWithOffsets<AnimTargetItem>(EmitAnimTargetItem, OutputStream, animGroupBuilder.GetEntries(), startOffset);

        LayoutFileUtil.WriteOffsetPlaceholder(OutputStream,
            delegate(uint endOffset)
            {
                binaryWriter.Write(animGroupBuilder.GetEntries(), refList, shareGroup.GetGroup(), endOffset, (uint)animInfoOffset);
            },
            startOffset);
    }

    /// <summary>
    /// Turns each non-null per-slot target list into a TargetGroup, mapping the slot index to an
    /// animation type for this item's kind. It writes the item header with the group count and then
    /// each group.
    /// </summary>
    private void EmitAnimTargetItem(AnimTargetItem targetItem)
    {
        long startOffset = OutputStream.Position;
        var targetList = new List<TargetGroup>(targetItem.Targets().Length);

        var targetArrays = targetItem.Targets();

        for (int i = 0; i < targetArrays.Length; i++)
        {
            List<AnimTarget> targets = targetArrays[i];
            // Empty slots are skipped, so the written group count can be smaller than the slot
            // count; for example, slots null, list, null give one group.
            if (targets == null)
            {
                continue;
            }

            targetList.Add(
                new TargetGroup(AnimGroupBuilder.ToAnimationType(targetItem.GetKind(), i), targets)
            );
        }

        // The count is narrowed to a byte.
        binaryWriter.Write(targetItem, (byte)targetList.Count);

        LayoutFileUtil.WriteItemsWithOffsets<TargetGroup>(EmitAnimTarget, OutputStream, targetList, startOffset);
    }

    /// <summary>
    /// Pairs an animation type with the targets animated under it so that EmitAnimTarget knows how
    /// to encode their keys.
    /// </summary>
    struct TargetGroup
    {
        public readonly AnimationType Type;
        public readonly List<AnimTarget> Targets;

        public TargetGroup(AnimationType type, List<AnimTarget> targets)
        {
            this.Type = type;
            this.Targets = targets;
        }
    }

    private void EmitAnimTarget(TargetGroup targetGroup)
    {
        long startOffset = OutputStream.Position;

        binaryWriter.Write(targetGroup.Type, targetGroup.Targets);

        LayoutFileUtil.WriteItemsWithOffsets<AnimTarget>(target => EmitAnim(target, targetGroup.Type), OutputStream, targetGroup.Targets, startOffset);
    }

    /// <summary>
    /// Writes the target header, then the key data in the form its animation type needs, using the
    /// share group's start frame for the keys.
    /// </summary>
    private void EmitAnim(AnimTarget animTarget, AnimationType animationType)
    {
        var key = animTarget.key;
        var startFrame = shareGroup.GetGroup().startFrame;

        binaryWriter.Write(animTarget, animationType);
        switch (animationType)
        {
            case AnimationType.PaneSRT:
            case AnimationType.VertexColor:
            case AnimationType.MaterialColor:
            case AnimationType.TextureSRT:
            case AnimationType.IndTextureSRT:
                {
                    binaryWriter.Write(key, startFrame);
                    break;
                }
            case AnimationType.TexturePattern:
                {
                    // Texture-pattern targets get the reference list along with their keys, unlike
                    // the curve types above.
                    binaryWriter.Write((AnimTexPatternTarget)animTarget, refList, startFrame);
                    break;
                }
            case AnimationType.Visibility:
                {
                    // A visibility-typed target that is not an AnimVisibilityTarget surfaces as a
                    // ConversionException with a resource message instead of a cast error.
                    try
                    {
                        var keyVisibleTarget = (AnimVisibilityTarget)animTarget;
                        binaryWriter.Write(keyVisibleTarget, startFrame);
                    }
                    catch (InvalidCastException)
                    {
                        throw new ConversionException(Resources.ErrorInvalidVisibilityKeyType);
                    }
                    break;
                }
            // Other types write only the target header, with no key data.
            default:
                {
                    // through
                    break;
                }
        }
    }
}
