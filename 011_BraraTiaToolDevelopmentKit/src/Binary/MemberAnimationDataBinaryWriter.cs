/*
 * Serializes one MemberAnimationDataBinary into a ReferencedStream in a fixed order. DoWrite first
 * reserves a 4-byte-aligned flag word. It then writes the path, target name and material channel
 * strings, a uint primitive-type code, and one slot per animated component. Finally it patches the
 * flag word with the bits gathered while those slots were written. Each component slot comes from
 * WriteMemberCurve, which stores a constant curve inline as a float, writes a null reference for a
 * missing curve, and for an animated curve writes a relative reference and pushes the curve onto
 * the ReferenceQueue. The flag enums hold bit positions, not masks.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using BraraTia.ToolDevelopmentKit.Animation;
using BraraTia.ToolDevelopmentKit.Animation.Curve;
using BraraTia.ToolDevelopmentKit.Animation.Primitive;
using BraraTia.ToolDevelopmentKit.ObjectBinarization;

namespace BraraTia.ToolDevelopmentKit.Binary
{
    public class MemberAnimationDataBinaryWriter : IClassCodeCompiler
    {
        /// <summary>
        /// Codes written as a uint by WritePrimitiveTypeEnum, counting from FloatAnimation = 0 up
        /// to BakedTransformAnimation = 8. TextureAnimation and BakedTransformAnimation have no
        /// entry in the primitives map, so this writer never emits them.
        /// </summary>
        public enum PrimitiveType
        {
            FloatAnimation = 0,
            IntAnimation,
            BoolAnimation,
            Vector2Animation,
            Vector3Animation,
            TransformAnimation,
            RgbaColorAnimation,
            TextureAnimation,
            BakedTransformAnimation
        }

        #region Flag Enums

        /// <summary>
        /// Each member is a bit index, and the writer sets 1 &lt;&lt; value. From Identity = 0, the
        /// constant bits are 6–8 for scale, 9–12 for rotate and 13–15 for translate, and the
        /// not-exist bits are 16–18, 19–22 and 23–25, so all of them fit in the 32-bit flag word.
        /// This writer never sets bits 0–5.
        /// </summary>
        private enum TransformFlag
        {
            Identity = 0,
            RTZero,
            ScaleOne,
            ScaleUniform,
            RotateZero,
            TranslateZero,

            ConstantScaleX,
            ConstantScaleY,
            ConstantScaleZ,

            ConstantRotateX,
            ConstantRotateY,
            ConstantRotateZ,
            ConstantRotateW,

            ConstantTranslateX,
            ConstantTranslateY,
            ConstantTranslateZ,

            NotExistScaleX,
            NotExistScaleY,
            NotExistScaleZ,

            NotExistRotateX,
            NotExistRotateY,
            NotExistRotateZ,
            NotExistRotateW,

            NotExistTranslateX,
            NotExistTranslateY,
            NotExistTranslateZ
        };

        /// <summary>
        /// Bit indices: ConstantX = 0, ConstantY = 1, NotExistX = 2, NotExistY = 3.
        /// </summary>
        private enum Vector2Flag
        {
            ConstantX = 0,
            ConstantY,

            NotExistX,
            NotExistY
        };

        /// <summary>
        /// Bits 0–2 mark constant X/Y/Z and bits 3–5 mark missing X/Y/Z.
        /// </summary>
        private enum Vector3Flag
        {
            ConstantX = 0,
            ConstantY,
            ConstantZ,

            NotExistX,
            NotExistY,
            NotExistZ
        };

        /// <summary>
        /// Bits 0–3 mark constant R/G/B/A and bits 4–7 mark missing R/G/B/A.
        /// </summary>
        private enum ColorFlag
        {
            ConstantR = 0,
            ConstantG,
            ConstantB,
            ConstantA,

            NotExistR,
            NotExistG,
            NotExistB,
            NotExistA
        };

        #endregion

        /// <summary>
        /// Maps the animation's value type (Animation.PrimitiveType) to its code. It is filled only
        /// in the constructor and only read afterwards.
        /// </summary>
        private Dictionary<Type, PrimitiveType> primitives = new Dictionary<Type, PrimitiveType>();

        public MemberAnimationDataBinaryWriter()
        {
            primitives.Add(typeof(float), PrimitiveType.FloatAnimation);
            primitives.Add(typeof(int), PrimitiveType.IntAnimation);
            primitives.Add(typeof(bool), PrimitiveType.BoolAnimation);
            primitives.Add(typeof(Vector2), PrimitiveType.Vector2Animation);
            primitives.Add(typeof(Vector3), PrimitiveType.Vector3Animation);
            primitives.Add(typeof(Transform), PrimitiveType.TransformAnimation);
            primitives.Add(typeof(RgbaColor), PrimitiveType.RgbaColorAnimation);
        }

        /// <summary>
        /// The null check here is on the accessor; DoWrite checks the wrapped value again.
        /// </summary>
        public void Write(ClassObjectAccessor obj, ReferencedStream stream, ReferenceQueue refQueue)
        {
            Ensure.Argument.NotNull(obj);
            DoWrite(obj.Value, stream, refQueue);
        }

        public string ClassStructString(ClassAccessor classAccessor)
        {
            return string.Empty;
        }

        public string ClassImplementString(ClassAccessor classAccessor)
        {
            return string.Empty;
        }

        #region Private Methodes

        private void DoWrite(object obj, ReferencedStream stream, ReferenceQueue refQueue)
        {
            Ensure.Argument.NotNull(obj);

            // The as-cast turns any other type into null, which the ObjectNotNull check then
            // rejects.
            var animation = obj as MemberAnimationDataBinary;
            Ensure.Operation.ObjectNotNull(animation);

            // The flag slot is reserved before anything else so it sits at the front of the
            // record. Its value is known only after the curves are written, so WriteFlags patches
            // it last.
            var flagsAddress = PrepareFlags(stream);

            WriteStrings(animation, stream);
            WritePrimitiveTypeEnum(animation, stream);
            var flags = WritePrimitiveAnimation(animation, stream, refQueue);

            WriteFlags(flagsAddress, flags, stream);
        }

        /// <summary>
        /// Always writes three name strings in order: path, target name, material channel. The
        /// owner's animation group decides which of the last two are filled. Camera and light
        /// groups fill neither, and an unknown group throws before anything is written.
        /// </summary>
        public void WriteStrings(MemberAnimationDataBinary animation, ReferencedStream stream)
        {
            String targetName = null;
            String materialChannel = null;

            string targetAnimationGroup = animation.OwnerAnimation.TargetAnimationGroupName;

            if (targetAnimationGroup == "SkeletalAnimation")
            {
                //Example: Skeleton.Bones["HeadNode"].SegmentScaleCompensate,Skeleton.Bones["HeadNode"].AnimatedTransform
                string pattern = @"Skeleton\.Bones\[\""(.+)\""\]\.(Animated)?Transform";

                // Only a matching skeletal path is rewritten, and the rewrite changes
                // animation.Path on the object itself. For example,
                // Skeleton.Bones["HeadNode"].AnimatedTransform becomes "HeadNode", which is also
                // the target name. A non-matching path is written unchanged with a null target.
                if (Regex.Match(animation.Path, pattern).Success)
                {
                    MatchCollection mc = Regex.Matches(animation.Path, pattern, RegexOptions.IgnoreCase);
                    animation.Path = mc[0].Groups[1].Value;
                    targetName = animation.Path;
                }
            }
            else if (targetAnimationGroup == "MaterialAnimation")
            {
                //Example: Materials["TestMat"].Diffuse.Color
                string pattern = @"Materials\[\""(.+)\""\]\.(.+)\.";

                // Needs a match, because mc[0] throws when there is none. The greedy second group
                // runs to the last dot, so Materials["TestMat"].Diffuse.Color gives target
                // "TestMat" and channel "Diffuse". The path itself is written unchanged.
                MatchCollection mc = Regex.Matches(animation.Path, pattern, RegexOptions.IgnoreCase);
                targetName = mc[0].Groups[1].Value;
                materialChannel = mc[0].Groups[2].Value;
            }
            else if (targetAnimationGroup == "VisibilityAnimation")
            {
                //Example: Meshes["HeadMesh"].Transform
                string pattern = @"Meshes\[\""(.+)\""\]\.(.+)";

                // Meshes["HeadMesh"].Transform gives target "HeadMesh". A path that does not match
                // leaves the target null instead of throwing.
                MatchCollection mc = Regex.Matches(animation.Path, pattern, RegexOptions.IgnoreCase);
                if (mc.Count > 0)
                {
                    targetName = mc[0].Groups[1].Value;
                }
            }
            else if (targetAnimationGroup == "CameraAnimation")
            {
            }
            else if (targetAnimationGroup == "LightAnimation")
            {
            }
            else
            {
                throw new BinaryInvalidDataException("Unsupported TargetAnimationGroupName");
            }

            stream.WriteNameString(animation.Path);
            stream.WriteNameString(targetName);
            stream.WriteNameString(materialChannel);
        }

        public ReferencedStream.WriteContext PrepareFlags(ReferencedStream stream)
        {
            // Aligning first puts the reserved uint on a 4-byte boundary. The returned context is
            // what WriteFlags later uses to fill those same 4 bytes.
            stream.MoveToAlign(4);
            var WriteFlagPosition = stream.WriteAhead(4); // 後で

            return WriteFlagPosition;
        }

        public void WriteFlags(ReferencedStream.WriteContext flagsAddress, uint flags, ReferencedStream stream)
        {
            // Overwrites the reserved slot in place instead of appending. It must receive the
            // context that PrepareFlags returned for the same record.
            stream.Write(flagsAddress, EndianBitConverter.GetBytes(flags));
        }

        public void WritePrimitiveTypeEnum(MemberAnimationDataBinary animation, ReferencedStream stream)
        {
            var type = animation.Animation.PrimitiveType;
            // The indexer throws KeyNotFoundException for a type with no entry. As examples of
            // written codes, Vector3 writes 4 and Transform writes 5.
            var primitiveType = primitives[type];

            Ensure.Operation.ObjectNotNull(primitiveType);

            stream.WriteUInt((uint)primitiveType);
        }

        /// <summary>
        /// Writes exactly one slot for one component and returns only that component's bit, which
        /// callers OR together. Example for a Vector2 with X missing and Y constant: X sets 1
        /// &lt;&lt; NotExistX = 4, and Y sets 1 &lt;&lt; ConstantY = 2 and writes Y's value at time
        /// 0, giving flags 6.
        /// </summary>
        public uint WriteMemberCurve(IFloatCurve curve, int notExistFlag, int constantFlag, ReferencedStream stream, ReferenceQueue refQueue)
        {
            uint flags = 0;
            if (curve == null)
            {
                flags |= (uint)(1 << notExistFlag);
                stream.WriteRefRel(null);
            }
            else if (curve.IsConstant)
            {
                flags |= (uint)(1 << constantFlag);
                // A constant curve is stored as its value at time 0, so nothing is pushed onto
                // refQueue for it.
                stream.WriteFloat(curve.Evaluate(0));
            }
            else
            {
                stream.WriteRefRel(curve);
                // Only animated curves reach refQueue, each paired with the relative reference
                // written just above.
                refQueue.PushObject(curve);
            }

            return flags;
        }

        /// <summary>
        /// Dispatches on the animation's interface type. Float, int and bool animations write one
        /// curve reference and leave flags at 0. Vector, color and transform animations write one
        /// slot per component through WriteMemberCurve, and any other type throws.
        /// </summary>
        private uint WritePrimitiveAnimation(
            MemberAnimationDataBinary animation,
            ReferencedStream stream,
            ReferenceQueue refQueue)
        {
            uint flags = 0;

            var obj = animation.Animation;
            if (obj is IFloatAnimation)
            {
                var curve = (obj as IFloatAnimation).Curve;

                stream.WriteRefRel(curve);
                refQueue.PushObject(curve);
            }
            else if (obj is IIntAnimation)
            {
                var curve = (obj as IIntAnimation).Curve;

                stream.WriteRefRel(curve);
                refQueue.PushObject(curve);
            }
            else if (obj is IBoolAnimation)
            {
                var curve = (obj as IBoolAnimation).Curve;

                stream.WriteRefRel(curve);
                refQueue.PushObject(curve);
            }
            else if (obj is IVector2Animation)
            {
                var XCurve = (obj as IVector2Animation).XCurve;
                var YCurve = (obj as IVector2Animation).YCurve;

                flags |= WriteMemberCurve(XCurve, (int)Vector2Flag.NotExistX, (int)Vector2Flag.ConstantX, stream, refQueue);
                flags |= WriteMemberCurve(YCurve, (int)Vector2Flag.NotExistY, (int)Vector2Flag.ConstantY, stream, refQueue);
            }
            else if (obj is IVector3Animation)
            {
                var XCurve = (obj as IVector3Animation).XCurve;
                var YCurve = (obj as IVector3Animation).YCurve;
                var ZCurve = (obj as IVector3Animation).ZCurve;

                flags |= WriteMemberCurve(XCurve, (int)Vector3Flag.NotExistX, (int)Vector3Flag.ConstantX, stream, refQueue);
                flags |= WriteMemberCurve(YCurve, (int)Vector3Flag.NotExistY, (int)Vector3Flag.ConstantY, stream, refQueue);
                flags |= WriteMemberCurve(ZCurve, (int)Vector3Flag.NotExistZ, (int)Vector3Flag.ConstantZ, stream, refQueue);
            }
            else if (obj is IRgbaColorAnimation)
            {
                var rCurve = (obj as IRgbaColorAnimation).RCurve;
                var gCurve = (obj as IRgbaColorAnimation).GCurve;
                var bCurve = (obj as IRgbaColorAnimation).BCurve;
                var aCurve = (obj as IRgbaColorAnimation).ACurve;

                flags |= WriteMemberCurve(rCurve, (int)ColorFlag.NotExistR, (int)ColorFlag.ConstantR, stream, refQueue);
                flags |= WriteMemberCurve(gCurve, (int)ColorFlag.NotExistG, (int)ColorFlag.ConstantG, stream, refQueue);
                flags |= WriteMemberCurve(bCurve, (int)ColorFlag.NotExistB, (int)ColorFlag.ConstantB, stream, refQueue);
                flags |= WriteMemberCurve(aCurve, (int)ColorFlag.NotExistA, (int)ColorFlag.ConstantA, stream, refQueue);
            }
            else if (obj is TransformAnimation)
            {
                var scale = (obj as TransformAnimation).Scale;
                // An explicit cast, so it throws InvalidCastException if Rotate holds some other
                // type.
                var rotate = (Vector3Animation)(obj as TransformAnimation).Rotate;
                var translate = (obj as TransformAnimation).Translate;

                // Every transform writes exactly ten slots in this order: scale X/Y/Z, rotate
                // X/Y/Z/W, translate X/Y/Z. A missing part still writes its slots as null
                // references and sets its not-exist bits, so the layout never shifts.
                if (scale != null)
                {
                    flags |= WriteMemberCurve(scale.XCurve, (int)TransformFlag.NotExistScaleX, (int)TransformFlag.ConstantScaleX, stream, refQueue);
                    flags |= WriteMemberCurve(scale.YCurve, (int)TransformFlag.NotExistScaleY, (int)TransformFlag.ConstantScaleY, stream, refQueue);
                    flags |= WriteMemberCurve(scale.ZCurve, (int)TransformFlag.NotExistScaleZ, (int)TransformFlag.ConstantScaleZ, stream, refQueue);
                }
                else
                {
                    flags |= (uint)(1 << (int)TransformFlag.NotExistScaleX);
                    flags |= (uint)(1 << (int)TransformFlag.NotExistScaleY);
                    flags |= (uint)(1 << (int)TransformFlag.NotExistScaleZ);
                    stream.WriteRefRel(null);
                    stream.WriteRefRel(null);
                    stream.WriteRefRel(null);
                }

                if (rotate != null)
                {
                    flags |= WriteMemberCurve(rotate.XCurve, (int)TransformFlag.NotExistRotateX, (int)TransformFlag.ConstantRotateX, stream, refQueue);
                    flags |= WriteMemberCurve(rotate.YCurve, (int)TransformFlag.NotExistRotateY, (int)TransformFlag.ConstantRotateY, stream, refQueue);
                    flags |= WriteMemberCurve(rotate.ZCurve, (int)TransformFlag.NotExistRotateZ, (int)TransformFlag.ConstantRotateZ, stream, refQueue);

                    // Rotation is stored as three curves here, so the W slot is always a null
                    // reference marked as missing.
                    stream.WriteRefRel(null);
                    flags |= (uint)(1 << (int)TransformFlag.NotExistRotateW);
                }
                else
                {
                    flags |= (uint)(1 << (int)TransformFlag.NotExistRotateX);
                    flags |= (uint)(1 << (int)TransformFlag.NotExistRotateY);
                    flags |= (uint)(1 << (int)TransformFlag.NotExistRotateZ);
                    flags |= (uint)(1 << (int)TransformFlag.NotExistRotateW);
                    stream.WriteRefRel(null);
                    stream.WriteRefRel(null);
                    stream.WriteRefRel(null);
                    stream.WriteRefRel(null);
                }

                if (translate != null)
                {
                    flags |= WriteMemberCurve(translate.XCurve, (int)TransformFlag.NotExistTranslateX, (int)TransformFlag.ConstantTranslateX, stream, refQueue);
                    flags |= WriteMemberCurve(translate.YCurve, (int)TransformFlag.NotExistTranslateY, (int)TransformFlag.ConstantTranslateY, stream, refQueue);
                    flags |= WriteMemberCurve(translate.ZCurve, (int)TransformFlag.NotExistTranslateZ, (int)TransformFlag.ConstantTranslateZ, stream, refQueue);
                }
                else
                {
                    // If scale, rotate and translate are all null, bits 16 through 25 are set,
                    // giving flags 0x03FF0000.
                    flags |= (uint)(1 << (int)TransformFlag.NotExistTranslateX);
                    flags |= (uint)(1 << (int)TransformFlag.NotExistTranslateY);
                    flags |= (uint)(1 << (int)TransformFlag.NotExistTranslateZ);
                    stream.WriteRefRel(null);
                    stream.WriteRefRel(null);
                    stream.WriteRefRel(null);
                }
            }
            else
            {
                throw new BinaryInvalidDataException("Unsupported PrimitiveAnimation type: " + obj.GetType());
            }

            return flags;
        }

        #endregion
    }
}
