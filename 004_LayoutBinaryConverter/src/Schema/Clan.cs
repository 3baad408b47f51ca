using System.Xml.Serialization;
using VALLELIO.LayoutBinaryConverter.Serializer;

// XML mapping of the animation file (.clan). Element and attribute names are the member names; every
// type lives in the LayoutEditor namespace. Members marked XmlIgnore are filled by the converter.
namespace VALLELIO.LayoutBinaryConverter.Schema.Clan
{
    [XmlRoot("document", Namespace = XmlNames.LayoutEditor)]
    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class Document
    {
        [XmlAttribute] public string version;
        public DocumentBody body;
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class DocumentBody
    {
        [XmlElement("lan")] public LAN[] lan;
        [XmlElement("animTag")] public AnimTag[] animTag;
        [XmlElement("animShare")] public AnimShare[] animShare;
    }

    public enum AnimationType { PaneSRT, Visibility, VertexColor, MaterialColor, TextureSRT, TexturePattern, IndTextureSRT }
    public enum AnimLoopType { Loop, OneTime }
    public enum InfinityType { Constant, Repeat }
    public enum SlopeType { Hermite, Linear, Step }

    /// <summary>
    /// What a target animates. AnimationSet checks each target kind against a range of this enum
    /// (TranslateX..SizeH, LT_r..PaneAlpha, MatColor0_r..TevColor1_b, BufferColor_r..TevKonst5_a,
    /// TranslateS..ScaleT), so the order of the members matters.
    /// </summary>
    public enum AnimTargetType
    {
        TranslateX, TranslateY, TranslateZ, RotateX, RotateY, RotateZ, ScaleX, ScaleY, SizeW, SizeH,
        Visibility,
        LT_r, LT_g, LT_b, LT_a, RT_r, RT_g, RT_b, RT_a, LB_r, LB_g, LB_b, LB_a, RB_r, RB_g, RB_b, RB_a, PaneAlpha,
        MatColor0_r, MatColor0_g, MatColor0_b, MatColor0_a, TevColor0_r, TevColor0_g, TevColor0_b, TevColor1_r, TevColor1_g, TevColor1_b,
        BufferColor_r, BufferColor_g, BufferColor_b, BufferColor_a,
        TevKonst0_r, TevKonst0_g, TevKonst0_b, TevKonst0_a, TevKonst1_r, TevKonst1_g, TevKonst1_b, TevKonst1_a,
        TevKonst2_r, TevKonst2_g, TevKonst2_b, TevKonst2_a, TevKonst3_r, TevKonst3_g, TevKonst3_b, TevKonst3_a,
        TevKonst4_r, TevKonst4_g, TevKonst4_b, TevKonst4_a, TevKonst5_r, TevKonst5_g, TevKonst5_b, TevKonst5_a,
        TranslateS, TranslateT, Rotate, ScaleS, ScaleT,
        Image,
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class LAN
    {
        [XmlAttribute] public AnimationType animType;
        [XmlAttribute] public int convertStartFrame;
        [XmlAttribute] public int convertEndFrame;
        [XmlAttribute] public AnimLoopType animLoop;
        [XmlElement("animContent")] public AnimContent[] animContent;
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class AnimContent
    {
        [XmlAttribute] public string name;
        [XmlElement("animPaneSRTTarget", typeof(AnimPaneSRTTarget))]
        [XmlElement("animVisibilityTarget", typeof(AnimVisibilityTarget))]
        [XmlElement("animVertexColorTarget", typeof(AnimVertexColorTarget))]
        [XmlElement("animMaterialColorTarget", typeof(AnimMaterialColorTarget))]
        [XmlElement("animTexSRTTarget", typeof(AnimTexSRTTarget))]
        [XmlElement("animIndTexSRTTarget", typeof(AnimIndTexSRTTarget))]
        [XmlElement("animTexPatternTarget", typeof(AnimTexPatternTarget))]
        public AnimTarget[] Items;
    }

    /// <summary>One animated value: its keys, and for texture patterns the images the keys index.</summary>
    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public abstract class AnimTarget
    {
        [XmlAttribute] public AnimTargetType target;
        [XmlAttribute] public InfinityType preInfinityType;
        [XmlAttribute] public InfinityType postInfinityType;
        [XmlElement("key")] public Hermite[] key;
        [XmlElement("refRes")] public RefRes[] refRes;

        /// <summary>A copy of this target, of the same kind, with other keys.</summary>
        public AnimTarget Duplicate(Hermite[] keys)
        {
            AnimTarget copy = (AnimTarget)MemberwiseClone();
            copy.key = keys;
            return copy;
        }
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)] public class AnimPaneSRTTarget : AnimTarget { }
    [XmlType(Namespace = XmlNames.LayoutEditor)] public class AnimVisibilityTarget : AnimTarget { }
    [XmlType(Namespace = XmlNames.LayoutEditor)] public class AnimVertexColorTarget : AnimTarget { }
    [XmlType(Namespace = XmlNames.LayoutEditor)] public class AnimMaterialColorTarget : AnimTarget { }
    [XmlType(Namespace = XmlNames.LayoutEditor)] public class AnimTexSRTTarget : AnimTarget { }
    [XmlType(Namespace = XmlNames.LayoutEditor)] public class AnimIndTexSRTTarget : AnimTarget { }
    [XmlType(Namespace = XmlNames.LayoutEditor)] public class AnimTexPatternTarget : AnimTarget { }

    /// <summary>A curve key; texture pattern keys are StepU16 (xsi:type) whose value indexes refRes.</summary>
    [XmlType(Namespace = XmlNames.LayoutEditor)]
    [XmlInclude(typeof(StepU16))]
    public class Hermite
    {
        [XmlAttribute] public float frame;
        [XmlAttribute] public float value;
        [XmlAttribute] public float slope;
        [XmlAttribute] public SlopeType slopeType;

        public Hermite Duplicate(float frame)
        {
            Hermite copy = (Hermite)MemberwiseClone();
            copy.frame = frame;
            return copy;
        }
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class StepU16 : Hermite
    {
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class RefRes
    {
        [XmlAttribute] public string name;

        /// <summary>The converted texture file the animation refers to.</summary>
        public string GetFileName()
        {
            return name + ".bclim";
        }
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class GroupRef
    {
        [XmlAttribute] public string name;
    }

    /// <summary>A frame range written as its own animation file, limited to the listed groups.</summary>
    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class AnimTag
    {
        [XmlAttribute] public string name;
        [XmlAttribute] public int startFrame;
        [XmlAttribute] public int endFrame;
        [XmlAttribute] public AnimLoopType animLoop;
        // An absent output flag is true, so an unmarked tag, and the one CreateAnimTag builds, is written with all its curves.
        [XmlAttribute] public bool outputEnabled = true;
        [XmlAttribute] public bool outputPaneSRT = true;
        [XmlAttribute] public bool outputVisibility = true;
        [XmlAttribute] public bool outputVertexColor = true;
        [XmlAttribute] public bool outputMaterialColor = true;
        [XmlAttribute] public bool outputTextureSRT = true;
        [XmlAttribute] public bool outputTexturePattern = true;
        [XmlAttribute] public bool outputIndTextureSRT = true;
        [XmlElement("group")] public GroupRef[] group;

        /// <summary>The number of frames, set by AnimationSet from the range and loop type.</summary>
        [XmlIgnore] public int FrameSize;

        /// <summary>The part the tag adds to its output file name.</summary>
        public string GetFileName()
        {
            return name;
        }
    }

    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class AnimShare
    {
        [XmlElement("animShareInfo")] public AnimShareInfo[] animShareInfo;
    }

    /// <summary>The animation of srcPaneName is shared by the panes of targetGroupName.</summary>
    [XmlType(Namespace = XmlNames.LayoutEditor)]
    public class AnimShareInfo
    {
        [XmlAttribute] public string srcPaneName;
        [XmlAttribute] public string targetGroupName;
    }
}
