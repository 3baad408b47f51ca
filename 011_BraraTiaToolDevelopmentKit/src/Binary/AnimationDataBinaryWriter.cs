/*
 * Writes an AnimationDataBinary object into a ReferencedStream as a header (signature, revision,
 * two name strings, loop mode, frame size) followed by two relative-reference lists, one for
 * member animations and one for user data. Each list then gets a dictionary table built with a
 * PatriciaDictionarizer. Member animations are keyed by their path, except that skeleton-bone
 * transform paths are shortened to the bone name. Each member and user-data entry is pushed onto
 * the reference queue when its container is filled, and pushed again after that container's
 * dictionary is written.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

using BraraTia.ToolDevelopmentKit.Animation;
using BraraTia.ToolDevelopmentKit.Animation.Primitive;
using BraraTia.ToolDevelopmentKit.ObjectBinarization;

namespace BraraTia.ToolDevelopmentKit.Binary
{
    public class AnimationDataBinaryWriter : IClassCodeCompiler
    {
        #region Class Interpretation

        public void Write(ClassObjectAccessor obj, ReferencedStream stream, ReferenceQueue refQueue)
        {
            Ensure.Argument.NotNull(obj);
            WriteObject(obj.Value, stream, refQueue);
        }

        public void WriteObject(object obj, ReferencedStream stream, ReferenceQueue refQueue)
        {
            Ensure.Argument.NotNull(obj);

            var animationData = obj as AnimationDataBinary;
            Ensure.Operation.ObjectNotNull(animationData);

            var memberAnimationDataSet = new DictionaryContainer();
            var variationDictionarizer = new PatriciaDictionarizer();
            foreach (var memberList in animationData.MemberAnimationDataSet)
            {
                string path = memberList.Path;
                string newPath = path;
                if (memberList.Animation is TransformAnimation)
                {
                    // Only transform animations whose path ends in one of these suffixes are
                    // tested against the bone pattern; all other entries keep their full path as
                    // the key.
                    if (newPath.EndsWith(".Transform") || newPath.EndsWith(".AnimatedTransform"))
                    {
                        var pattern = @"Skeleton\.Bones\[\""(.+)\""\]\.(Animated)?Transform";
                        if (Regex.Match(path, pattern).Success)
                        {
                            // Group 1 holds the quoted bone name, so a path like
                            // Skeleton.Bones["Arm"].AnimatedTransform gives the key Arm.
                            newPath = Regex.Matches(path, pattern, RegexOptions.IgnoreCase)[0].Groups[1].Value;
                        }
                    }
                }
                memberAnimationDataSet.Add(newPath, memberList);
                refQueue.PushObject(memberList);
            }

            var userData = new DictionaryContainer();
            foreach (var meta in animationData.UserData)
            {
                userData.Add(meta.Key, meta);
                refQueue.PushObject(meta);
            }

            // The header starts on a 4-byte boundary, so padding may be written before the
            // signature.
            stream.MoveToAlign(4);
            stream.WriteUInt(animationData.Header.IntSignature);
            stream.WriteUInt(animationData.Header.Revision);
            stream.WriteNameString(animationData.Name);
            stream.WriteNameString(animationData.TargetAnimationGroupName);
            stream.WriteByte((byte)animationData.LoopMode);
            stream.WriteFloat(animationData.FrameSize);
            // Each list is written as a reference relative to its container plus an element count.
            // The target address is placed later by PutTarget.
            stream.WriteRefRelList(memberAnimationDataSet, memberAnimationDataSet.Count);
            stream.WriteRefRelList(userData, userData.Count);

            // An empty container gets no target and no dictionary table, so only its count of zero
            // describes it.
            if (memberAnimationDataSet.Count > 0)
            {
                stream.PutTarget(memberAnimationDataSet);
                variationDictionarizer.WriteBinary(memberAnimationDataSet, stream);
            }

            foreach (var memberList in animationData.MemberAnimationDataSet)
            {
                refQueue.PushObject(memberList);
            }

            if (userData.Count > 0)
            {
                stream.PutTarget(userData);
                variationDictionarizer.WriteBinary(userData, stream);
            }

            foreach (var meta in animationData.UserData)
            {
                refQueue.PushObject(meta);
            }
        }

        /// <summary>
        /// The writer produces no generated class code, so both code-string methods return an empty
        /// string.
        /// </summary>
        public string ClassStructString(ClassAccessor classAccessor)
        {
            return String.Empty;
        }

        public string ClassImplementString(ClassAccessor classAccessor)
        {
            return String.Empty;
        }

        #endregion
    }
}
