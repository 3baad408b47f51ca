using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit.Animation.AnimationObject;
using BraraTia.ToolDevelopmentKit.Animation.Primitive;
using BraraTia.ToolDevelopmentKit.Conversion;
using BraraTia.ToolDevelopmentKit.ObjectBinarization;

namespace BraraTia.ToolDevelopmentKit.Binary
{
    /// <summary>
    /// Binary forms of the animation, meta data and bounding volume classes; each is coupled to
    /// its model class, whose properties of the same name the converter copies.
    /// </summary>
    public class BinaryFileHeader
    {
        /// <summary>The four signature characters as one little-endian word ("ANIM" by default).</summary>
        public uint IntSignature { get; set; }
        public uint Revision { get; set; }
    }

    [CoupledType(typeof(AnimationData))]
    [BinaryName("AnimationData")]
    [BinaryCodeCompiler(typeof(AnimationDataBinaryWriter))]
    public class AnimationDataBinary
    {
        public AnimationDataBinary()
        {
            // The constructor fills the header and both lists, so a new instance can take items at
            // once without null checks. The header revision starts at 1.
            Header = new BinaryFileHeader { IntSignature = 0x4D494E41, Revision = 1 };
            MemberAnimationDataSet = new List<MemberAnimationDataBinary>();
            UserData = new List<MetaDataBinary>();
        }

        public BinaryFileHeader Header { get; set; }
        public string Name { get; set; }
        public string TargetAnimationGroupName { get; set; }
        /// <summary>
        /// Reuses the model's loop mode enum rather than a binary-specific type.
        /// </summary>
        public AnimationData.LoopModeType LoopMode { get; set; }
        public float FrameSize { get; set; }
        public List<MemberAnimationDataBinary> MemberAnimationDataSet { get; set; }
        public List<MetaDataBinary> UserData { get; set; }
    }

    [CoupledType(typeof(MemberAnimationData))]
    [BinaryName("MemberAnimationData")]
    [BinaryCodeCompiler(typeof(MemberAnimationDataBinaryWriter))]
    public class MemberAnimationDataBinary
    {
        /// <summary>The animation data whose TargetAnimationGroupName decides how Path is read.</summary>
        public AnimationDataBinary OwnerAnimation { get; set; }
        public string Path { get; set; }
        public IPrimitiveAnimation Animation { get; set; }
    }

    [CoupledType(typeof(MetaData))]
    [BinaryName("MetaData")]
    public class MetaDataBinary
    {
        public string Key { get; set; }
    }

    /// <summary>
    /// Each array meta data class adds only a Values list of its element type and inherits Key.
    /// Values is not created by any constructor, so it starts null.
    /// </summary>
    [CoupledType(typeof(FloatArrayMetaData))]
    public class FloatArrayMetaDataBinary : MetaDataBinary { public IList<float> Values { get; set; } }

    [CoupledType(typeof(IntegerArrayMetaData))]
    public class IntegerArrayMetaDataBinary : MetaDataBinary { public IList<int> Values { get; set; } }

    [CoupledType(typeof(ColorArrayMetaData))]
    public class ColorArrayMetaDataBinary : MetaDataBinary { public IList<RgbaColor> Values { get; set; } }

    [CoupledType(typeof(StringArrayMetaData))]
    public class StringArrayMetaDataBinary : MetaDataBinary { public IList<string> Values { get; set; } }

    [CoupledType(typeof(Vector3ArrayMetaData))]
    public class Vector3ArrayMetaDataBinary : MetaDataBinary { public IList<Vector3> Values { get; set; } }

    [CoupledType(typeof(AnimationGroup))]
    [BinaryName("AnimationGroup")]
    public class AnimationGroupBinary
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// Has no properties of its own; only its attributes tie it to AnimationGroupMember.
    /// </summary>
    [CoupledType(typeof(AnimationGroupMember))]
    [BinaryName("AnimationGroupMember")]
    public class AnimationGroupMemberBinary
    {
    }

    [CoupledType(typeof(BoundingVolume))]
    [BinaryName("BoundingVolume")]
    public class BoundingVolumeBinary
    {
        public Vector3 CenterPosition { get; set; }
        public Vector3 Size { get; set; }
    }

    [CoupledType(typeof(AxisAlignedBoundingBox))]
    public class AxisAlignedBoundingBoxBinary : BoundingVolumeBinary
    {
    }

    [CoupledType(typeof(OrientedBoundingBox))]
    public class OrientedBoundingBoxBinary : BoundingVolumeBinary
    {
        /// <summary>
        /// Adds the box's orientation as a 3x3 matrix to the center and size inherited from
        /// BoundingVolumeBinary.
        /// </summary>
        public Matrix33 OrientationMatrix { get; set; }
    }
}
