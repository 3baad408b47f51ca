/*
 * Writes a layout's animation data as binary files in a subdirectory of the output directory and
 * gathers the resources those files refer to. The constructor settles which tag-splitting and
 * key-omission options are in force. CollectRefs then passes each tag, a whole-set tag, or both,
 * to WriteAnimTag, which builds a group for the tag, writes one file, and adds the tag's
 * references to a map shared across the calls. WriteTextureList works apart from this and converts
 * the named textures found in the layout's texture index.
 */
using System;
using System.Collections.Generic;
using VALLELIO.LayoutBinaryConverter.Schema.Clan;
using System.IO;

using VALLELIO.LayoutBinaryConverter.Serializer;
using VALLELIO.LayoutBinaryConverter.Schema.Clyt;

namespace VALLELIO.LayoutBinaryConverter
{
    /// <summary>
    /// Holds options fixed at construction, so one instance applies the same settings to every set
    /// it processes.
    /// </summary>
    class AnimationRefCollector
    {
        readonly bool _splitByTag;
        readonly bool _outputWholeTag;
        readonly bool _optimizeShare;
        readonly bool _omitSameKey;
        readonly bool _omitSameKeyAll;
        readonly bool _omitNoKeyAll;
        readonly bool _extendInfinity;
        readonly bool _strict;

        public AnimationRefCollector(
            bool splitByTag, bool outputWholeTag, bool keepShareKeys,
            bool omitSameKey, bool omitSameKeyAll, bool omitNoKeyAll,
            bool extendInfinity,
            bool strict)
        {
            // Asking for the whole tag turns on splitting as well, so CollectRefs reaches the
            // branch that writes it.
            _splitByTag = splitByTag || outputWholeTag;
            _outputWholeTag = outputWholeTag;
            // Without splitting, these four stay false and the matching arguments are ignored.
            _optimizeShare = false;
            _omitSameKey = false;
            _omitSameKeyAll = false;
            _omitNoKeyAll = false;

            if (_splitByTag)
            {
                // Share-key optimization is only chosen when strict is off; with it on,
                // share keys are always kept.
                if (!strict)
                {
                    _optimizeShare = !keepShareKeys;
                }
                _omitSameKey = omitSameKey;
                _omitSameKeyAll = omitSameKeyAll;
                _omitNoKeyAll = omitNoKeyAll;

                // Counts how many of the three omit options are set. For example, omitSameKey and
                // omitNoKeyAll both true gives 2, which throws; this is checked only when
                // splitting is on.
                if (1 < (omitSameKey ? 1 : 0) + (omitSameKeyAll ? 1 : 0) + (omitNoKeyAll ? 1 : 0))
                {
                    throw new ArgumentException("bOmitSameKey, bOmitSameKeyAll, and bOmitNoKeyAll are exclusive.");
                }
            }

            _extendInfinity = extendInfinity;
            _strict = strict;
        }

        // ------------------------------------------------------------------------
        public Dictionary<string, RefRes> CollectRefs(string outputDir, string inputPath, AnimationSet animSet)
        {
            // Keys compare without regard to case, so names that differ only in case count as one
            // resource.
            var refResMap = new Dictionary<string, RefRes>(
                StringComparer.InvariantCultureIgnoreCase
                );

            // Returns an empty map before any directory is created when the set has nothing from
            // GetLans.
            if (animSet.GetLans() == null)
            {
                return refResMap;
            }

            var animDir = new DirectoryInfo(Path.Combine(
                outputDir, LayoutUtil.ToAsciiTag(0x616E696D)));

            if (false == animDir.Exists)
            {
                animDir.Create();
            }

            AnimShare animShare = null;
            if (animSet.GetAnimShares() != null)
            {
                // 仕様では2個以上存在可能なアニメーションの共有側タグは、
                // UIの都合上絶対に存在する他ペイン用であると仮定して実装する
                animShare = animSet.GetAnimShares()[0];
            }

            // If splitting is on but the set has no tags, control falls to the else branch, which
            // writes one whole-set tag using the omit and share options.
            if (_splitByTag && animSet.GetAnimTags() != null)
            {
                AnimTag[] animTags = animSet.GetAnimTags();
                var tagIndex = 0;

                for (int n = 0; n < animTags.Length; n++)
                {
                    var animTag = animTags[n];

                    WriteAnimTag(inputPath, animSet, refResMap, animDir, animShare, tagIndex, animTag,
                        _splitByTag,
                        _omitSameKey, _omitSameKeyAll, _omitNoKeyAll, _optimizeShare
                        );

                    tagIndex++;
                }

                if (_outputWholeTag)
                {
                    AnimTag wholeTag = animSet.CreateAnimTag();
                    // The whole-set file is written with index 0 and with splitting, omission and
                    // share optimization all off, whatever the constructor options were.
                    WriteAnimTag(inputPath, animSet, refResMap, animDir, animShare, 0, wholeTag,
                        false, false, false, false, false);
                }
            }
            else
            {
                AnimTag wholeTag = animSet.CreateAnimTag();
                WriteAnimTag(inputPath, animSet, refResMap, animDir, animShare, 0, wholeTag,
                    false, _omitSameKey, _omitSameKeyAll, _omitNoKeyAll, _optimizeShare
                    );
            }

            return refResMap;
        }

        // ------------------------------------------------------------------------
        void WriteAnimTag(string inputPath, AnimationSet animSet, Dictionary<string, RefRes> refResMap, DirectoryInfo animDir,
            AnimShare animShare, int tagIndex, AnimTag animTag,
            bool splitByTag, bool omitSameKey, bool omitSameKeyAll, bool omitNoKeyAll, bool optimizeShare)
        {
            FileStream fs;

            ShareGroup shareGroup;
            AnimGroupBuilder builder;
            AnimShareWriter writer;

            string filePath;

            SortedList<string, RefRes> tagRefs;

            // No file is written when the tag has output turned off or the builder returns null
            // entries.
            if (animTag.outputEnabled)
            {
                shareGroup = new ShareGroup(animTag, tagIndex);

                builder = new AnimGroupBuilder(animSet.GetLans(), shareGroup,
                    splitByTag, omitSameKey, omitSameKeyAll, omitNoKeyAll,
                    _extendInfinity);

                if (builder.GetEntries() != null)
                {
                    filePath = LayoutFileUtil.BuildOutputPath(animDir.FullName, null, inputPath, animTag.GetFileName());

                    // FileMode.Create replaces any existing file at this path.
                    fs = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None);

                    try
                    {
                        tagRefs = builder.BuildRefResMap(animTag);

                        foreach (var p in tagRefs)
                        {
                            // Earlier tags win: a key already added by a previous call keeps its
                            // first value.
                            if (!refResMap.ContainsKey(p.Key))
                            {
                                refResMap.Add(p.Key, p.Value);
                            }
                        }

                        writer = new AnimShareWriter(new BinaryStreamWriter(fs), shareGroup, tagRefs, _strict);

                        writer.WriteAnimShare(animShare, builder, optimizeShare, tagIndex);
                    }
                    finally
                    {
                        // The stream is closed even if building the map or writing throws.
                        fs.Dispose();
                    }
                }
            }
        }

        // ------------------------------------------------------------------------
        public void WriteTextureList(string outputDir, ICollection<string> textureNames, LayoutModel layout)
        {
            List<TextureFile> textureFiles;

            textureFiles = new List<TextureFile>();
            foreach (var name in textureNames)
            {
                // A name absent from the index gives null and is skipped.
                TextureFile textureFile;
                // Looks each name up by key in the layout's texture index.
                layout.TextureFileIndex.TryGetValue(name, out textureFile);

                if (textureFile != null)
                {
                    textureFiles.Add(textureFile);
                }
            }

            // Converts all collected textures into outputDir, passing the layout's file name along
            // with them.
            BclimConverter.ConvertAll(layout.LayoutFileName, textureFiles, outputDir);
        }
    }
}
