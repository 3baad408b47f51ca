/*
 * Defines XML-serializable types for animation curves, curve segments, keys, group descriptions,
 * member animations and value filters. XmlType and XmlArrayItem attributes set the element names
 * and the concrete segment and key classes a list may hold. Key-based and segment-based curves
 * compute StartFrame, EndFrame and Duration from their first and last entries, and their setters
 * discard writes. Copying goes through ISettable.Set(object): each class casts the argument to its
 * own type with as, checks it for null, calls the base overload, then copies its own members.
 * Clone builds a fresh instance and calls Set on it.
 */
using System.Xml.Serialization;
using BraraTia.ToolDevelopmentKit.Animation.Curve;
using System;
using System.Reflection;
using BraraTia.ToolDevelopmentKit.Conversion;

namespace BraraTia.ToolDevelopmentKit.Xml
{
    /// <summary>
    /// A curve of bool keys with a DefaultValue; its frame range is read from the key list rather
    /// than stored, so it cannot disagree with Keys.
    /// </summary>
    [XmlType("BoolCurve")]
    [CoupledType(typeof(BoolCurve))]
    public class BoolCurveXml : AnimationCurveXml
    {
        private bool defaultValue_;

        private BoolKeyCollectionXml keys_;

        public BoolCurveXml()
        {
            // Starting with an empty key list lets StartFrame and EndFrame read Keys.Count on a
            // new instance; assigning null to Keys later would make those getters throw a
            // NullReferenceException.
            Keys = new BoolKeyCollectionXml();
        }

        [ConversionIgnore]
        [XmlAttribute]
        public override float StartFrame
        {
            get
            {
                // With no keys the range collapses to 0, so Duration is 0 as well.
                if (Keys.Count == 0)
                {
                    return 0.0f;
                }
                else
                {
                    // This is the first key in list order; nothing here sorts Keys, so the range
                    // is only meaningful when keys are stored in ascending frame order.
                    return Keys[0].Frame;
                }
            }

            // The setter discards its value: XmlSerializer can still write the attribute through
            // the public setter, but a value read back from XML is dropped in favour of the keys.
            set
            {
            }
        }

        [ConversionIgnore]
        [XmlAttribute]
        public override float EndFrame
        {
            get
            {
                if (Keys.Count == 0)
                {
                    return 0.0f;
                }
                else
                {
                    // With keys at frames 10 and 30 in that order, EndFrame is 30, StartFrame 10
                    // and Duration 20.
                    return Keys[Keys.Count - 1].Frame;
                }
            }

            set
            {
            }
        }

        /// <summary>
        /// XmlIgnore keeps Duration out of the XML even though XmlAttribute is also present, since
        /// it can always be recomputed as EndFrame minus StartFrame.
        /// </summary>
        [XmlIgnore]
        [ConversionIgnore]
        [XmlAttribute]
        public override float Duration
        {
            get
            {
                return EndFrame - StartFrame;
            }
            set
            {
            }
        }

        [XmlAttribute]
        public bool DefaultValue
        {
            get
            {
                return defaultValue_;
            }
            set
            {
                defaultValue_ = value;
            }
        }

        [Overwrite(OverwriteAttribute.KindType.ListSet)]
        public BoolKeyCollectionXml Keys 
        {
            get
            {
                return keys_;
            }
            set
            {
                keys_ = value;
            }
        }
    }

    /// <summary>
    /// One frame and value pair; BoolCurveXml reads the frame of its first and last key to compute
    /// its range.
    /// </summary>
    [CoupledType(typeof(BoolKey))]
    [XmlType("BoolKey")]
    public class BoolKeyXml
    {
        private float frame_;

        private bool value_;

        [XmlAttribute]
        public float Frame 
        {
            get
            {
                return frame_;
            }
            set
            {
                frame_ = value;
            }
        }

        [XmlAttribute]
        public bool Value 
        {
            get
            {
                return value_;
            }
            set
            {
                value_ = value;
            }
        }
    }

    /// <summary>
    /// A named list type, so the key list is serialized under the BoolKeyCollection type name.
    /// </summary>
    [XmlType("BoolKeyCollection")]
    public class BoolKeyCollectionXml : System.Collections.Generic.List<BoolKeyXml>
    {
    }

    /// <summary>
    /// Base key holding only a frame; the generic collection below accepts only this type and its
    /// subclasses through the TKey constraint.
    /// </summary>
    public class AnimationKeyXml
    {
        private float frame_;

        public float Frame 
        {
            get
            {
                return frame_;
            }
            set
            {
                frame_ = value;
            }
        }
    }

    public class AnimationKeyCollectionXml<TKey> : System.Collections.Generic.List<TKey> 
        where TKey : AnimationKeyXml
    {
    }

    /// <summary>
    /// Abstract segment that owns a list of float keys. Subclasses supply Clone and a typed Set,
    /// and the segment's frame range comes from its first and last key, as in BoolCurveXml.
    /// </summary>
    [XmlType("FloatSegment")]
    public abstract class FloatSegmentXml : ICloneable, ISettable
    {

        public abstract object Clone();

        public FloatSegmentXml()
        {
            // Each subclass's Clone fills a freshly constructed object, so it relies on this empty
            // list being present before Set copies keys into it.
            Keys = new FloatKeyCollectionXml();
        }

        [XmlIgnore]
        [ConversionIgnore]
        [XmlAttribute]
        public float StartFrame
        {
            get
            {
                if (Keys.Count == 0)
                {
                    // A segment with no keys reports 0 here, which also becomes the curve's
                    // StartFrame when it is the first segment of a SegmentsFloatCurveXml.
                    return 0.0f;
                }
                else
                {
                    return Keys[0].Frame;
                }
            }

            // Writes are discarded; the value always comes from Keys.
            set
            {
            }
        }

        [XmlIgnore]
        [ConversionIgnore]
        [XmlAttribute]
        public float EndFrame
        {
            get
            {
                if (Keys.Count == 0)
                {
                    return 0.0f;
                }
                else
                {
                    // The last key in list order; with keys at 5 and 20, EndFrame is 20 and
                    // Duration 15.
                    return Keys[Keys.Count - 1].Frame;
                }
            }

            set
            {
            }
        }

        [XmlIgnore]
        [ConversionIgnore]
        [XmlAttribute]
        public float Duration
        {
            get
            {
                return EndFrame - StartFrame;
            }
            set
            {
            }
        }

        /// <summary>
        /// Each XmlArrayItem maps an element name to a concrete key class, so a list that mixes
        /// linear, step and Hermite keys round-trips with each key keeping its class.
        /// </summary>
        [XmlArrayItem("LinearFloatKey", Type = typeof(LinearFloatKeyXml))]
        [XmlArrayItem("StepFloatKey", Type = typeof(StepFloatKeyXml))]
        [XmlArrayItem("HermiteFloatKey", Type = typeof(HermiteFloatKeyXml))]
        [Overwrite(OverwriteAttribute.KindType.ListSet)]
        public FloatKeyCollectionXml Keys 
        { 
            get; set; 
        }

        /// <summary>
        /// The as cast turns a source of any other type into null, which then reaches the NotNull
        /// check in the typed overload.
        /// </summary>
        public virtual void Set(object source)
        {
            Set(source as FloatSegmentXml);
        }

        /// <summary>
        /// Each subclass overload reaches this method through base.Set, so this is where the keys
        /// of every segment kind get copied.
        /// </summary>
        protected virtual void Set(FloatSegmentXml source)
        {
            Ensure.Argument.NotNull(source);

            this.StartFrame = source.StartFrame;
            this.EndFrame = source.EndFrame;
            this.Duration = source.Duration;

            // Keys is not reassigned here; the source's keys are passed to ListUtility.CloneCopy
            // together with this segment's existing list, so the list object created in the
            // constructor stays in place.
            Collections.ListUtility.CloneCopy(source.Keys, this.Keys);
        }
    }

    /// <summary>
    /// Adds no members; its overloads only narrow the accepted source to HermiteFloatSegmentXml
    /// before delegating to FloatSegmentXml.
    /// </summary>
    [XmlType("HermiteFloatSegment")]
    [CoupledType(typeof(HermiteFloatSegment))]
    public class HermiteFloatSegmentXml : FloatSegmentXml
    {
        public override object Clone()
        {
            HermiteFloatSegmentXml output = new HermiteFloatSegmentXml();

            output.Set(this);

            return output;
        }

        public override void Set(object source)
        {
            // Because of the cast to this exact type, a segment of another kind, such as a
            // LinearFloatSegmentXml, arrives as null and fails the NotNull check instead of being
            // partly copied.
            Set(source as HermiteFloatSegmentXml);
        }

        protected void Set(HermiteFloatSegmentXml source)
        {
            // For this argument, base.Set resolves to the protected FloatSegmentXml overload, the
            // most specific base overload.
            base.Set(source);
        }
    }
    
    /// <summary>
    /// Follows the same pattern as the segments, but for keys: the typed overload hands the source
    /// on to the FloatKeyXml base.
    /// </summary>
    [XmlType("StepFloatKey")]
    [CoupledType(typeof(StepFloatKey))]
    public class StepFloatKeyXml : FloatKeyXml
    {
        public override object Clone()
        {
            StepFloatKeyXml output = new StepFloatKeyXml();

            output.Set(this);

            return output;
        }

        public override void Set(object source)
        {
            Set(source as StepFloatKeyXml);
        }

        protected void Set(StepFloatKeyXml source)
        {
            base.Set(source);
        }
    }

    /// <summary>
    /// Like HermiteFloatSegmentXml, this class only narrows the source type before the shared key
    /// copy in FloatSegmentXml.
    /// </summary>
    [XmlType("StepFloatSegment")]
    [CoupledType(typeof(StepFloatSegment))]
    public class StepFloatSegmentXml : FloatSegmentXml
    {
        public override object Clone()
        {
            StepFloatSegmentXml output = new StepFloatSegmentXml();

            output.Set(this);

            return output;
        }

        public override void Set(object source)
        {
            Set(source as StepFloatSegmentXml);
        }

        protected void Set(StepFloatSegmentXml source)
        {
            base.Set(source);
        }
    }

    public static class MockAnimationXmlUtility
    {
        /// <summary>
        /// 生成足以用于序列化动画的各类Xml类型的转换器
        /// </summary>
        /// <returns>转换器</returns>
        public static Conversion.Converter CreateConverter()
        {
            // Each RegisterTypeConverter call adds one type to this new converter. The list covers
            // the animation data types, the segment curve, the linear, step and Hermite segments
            // and keys, and the two group description types.
            var converter = new Conversion.Converter();

            // 动画类型
            ConverterUtil.RegisterTypeConverter(converter, typeof(AnimationDataXml));
            ConverterUtil.RegisterTypeConverter(converter, typeof(MemberAnimationDataXml));
            ConverterUtil.RegisterTypeConverter(converter, typeof(Vector3AnimationXml));
            ConverterUtil.RegisterTypeConverter(converter, typeof(FloatAnimationXml));
            ConverterUtil.RegisterTypeConverter(converter, typeof(IntAnimationXml));

            // 浮动小数点曲线类型
            ConverterUtil.RegisterTypeConverter(converter, typeof(SegmentsFloatCurveXml));

            // 浮动小数点曲线的段
            ConverterUtil.RegisterTypeConverter(converter, typeof(LinearFloatSegmentXml));
            ConverterUtil.RegisterTypeConverter(converter, typeof(StepFloatSegmentXml));
            ConverterUtil.RegisterTypeConverter(converter, typeof(HermiteFloatSegmentXml));

            // 曲线的键
            ConverterUtil.RegisterTypeConverter(converter, typeof(LinearFloatKeyXml));
            ConverterUtil.RegisterTypeConverter(converter, typeof(StepFloatKeyXml));
            ConverterUtil.RegisterTypeConverter(converter, typeof(HermiteFloatKeyXml));

            // 组
            ConverterUtil.RegisterTypeConverter(converter, typeof(AnimationGroupDescriptionXml));
            ConverterUtil.RegisterTypeConverter(converter, typeof(AnimationMemberDescriptionXml));

            return converter;
        }

    }

    /// <summary>
    /// A named group with a list of member descriptions; the constructor creates the list, so a new
    /// instance never holds null there.
    /// </summary>
    [XmlType("AnimationGroupDescription")]
    [CoupledType(typeof(Animation.AnimationObject.AnimationGroupDescription))]
    public class AnimationGroupDescriptionXml
    {
        private string name_;
        private System.Collections.Generic.List<AnimationMemberDescriptionXml> memberInformationSet_;

        public AnimationGroupDescriptionXml()
        {
            MemberInformationSet = new System.Collections.Generic.List<AnimationMemberDescriptionXml>();
        }

        [XmlAttribute]
        public string Name
        {
            get
            {
                return name_;
            }
            set
            {
                name_ = value;
            }
        }

        [Overwrite(OverwriteAttribute.KindType.ListSet)]
        public System.Collections.Generic.List<AnimationMemberDescriptionXml> MemberInformationSet
        {
            get
            {
                return memberInformationSet_;
            }
            set
            {
                memberInformationSet_ = value;
            }
        }
    }

    /// <summary>
    /// Abstract root of the curves, holding the pre and post repeat methods. The three frame
    /// properties are abstract and XmlIgnore here, and each subclass decides whether they are
    /// stored or computed and redeclares their XML attributes.
    /// </summary>
    [XmlType("AnimationCurve")]
    public abstract class AnimationCurveXml : ISettable
    {
        private AnimationCurveRepeatMethod preRepeatMethod_;

        private AnimationCurveRepeatMethod postRepeatMethod_;

        [XmlAttribute]
        public AnimationCurveRepeatMethod PreRepeatMethod
        {
            get
            {
                return preRepeatMethod_;
            }
            set
            {
                preRepeatMethod_ = value;
            }
        }

        [XmlAttribute]
        public AnimationCurveRepeatMethod PostRepeatMethod
        {
            get
            {
                return postRepeatMethod_;
            }
            set
            {
                postRepeatMethod_ = value;
            }
        }

        [XmlIgnore]
        public abstract float StartFrame { get; set; }

        [XmlIgnore]
        public abstract float EndFrame { get; set; }

        [XmlIgnore]
        public abstract float Duration { get; set; }

        public virtual void Set(object source)
        {
            Set(source as AnimationCurveXml);
        }

        protected virtual void Set(AnimationCurveXml source)
        {
            // Every curve's Set chain ends here, so the repeat methods are copied for every curve
            // type, whatever else the subclass copies.
            Ensure.Argument.NotNull(source);

            this.PreRepeatMethod = source.PreRepeatMethod;
            this.PostRepeatMethod = source.PostRepeatMethod;
        }
    }

    /// <summary>
    /// Unlike the key-based curves, this class stores its three frame values in fields, so nothing
    /// keeps Duration equal to EndFrame minus StartFrame.
    /// </summary>
    public abstract class FloatCurveXml : AnimationCurveXml
    {
        private float startFrame_;
        private float endFrame_;
        private float duration_;

        [ConversionIgnore]
        [XmlAttribute]
        public override float StartFrame
        {
            get { return startFrame_; }
            set { startFrame_ = value; }
        }

        [ConversionIgnore]
        [XmlAttribute]
        public override float EndFrame
        {
            get { return endFrame_; }
            set { endFrame_ = value; }
        }

        [XmlIgnore]
        [ConversionIgnore]
        [XmlAttribute]
        public override float Duration
        {
            get { return duration_; }
            set { duration_ = value; }
        }

        public override void Set(object source)
        {
            Set(source as FloatCurveXml);
        }

        /// <summary>
        /// This method copies through the virtual property setters, so in a subclass that computes
        /// its range, such as SegmentsFloatCurveXml, these assignments land in setters that discard
        /// them.
        /// </summary>
        protected virtual void Set(FloatCurveXml source)
        {
            Ensure.Argument.NotNull(source);

            base.Set(source);

            this.StartFrame = source.StartFrame;
            this.EndFrame = source.EndFrame;
            this.Duration = source.Duration;
        }
    }

    /// <summary>
    /// Combines two float curves and two bool curves under a CompositeMode. It declares its own
    /// frame fields, which hide FloatCurveXml's private ones, and its overrides read and write only
    /// those fields.
    /// </summary>
    public class CompositeFloatCurveXml : FloatCurveXml
    {
        private float startFrame_;
        private float endFrame_;
        private float duration_;

        private FloatCurveXml leftCurve_;
        private FloatCurveXml rightCurve_;
        private BoolCurveXml leftBoolCurve_;
        private BoolCurveXml rightBoolCurve_;       

        private CompositeMode compositeMode_;

        public override float StartFrame
        {
            get { return startFrame_; }
            set { startFrame_ = value; }
        }

        public override float EndFrame
        {
            get { return endFrame_; }
            set { endFrame_ = value; }
        }
        
        [XmlIgnore]
        public override float Duration
        {
            get { return duration_; }
            set { duration_ = value; }
        }

        /// <summary>
        /// No Set override exists here, so the inherited Set copies only the repeat methods and
        /// frame values; LeftCurve, RightCurve and the two bool curves are not carried over by Set.
        /// </summary>
        public FloatCurveXml LeftCurve
        {
            get { return leftCurve_; }
            set { leftCurve_ = value; }
        }

        public FloatCurveXml RightCurve
        {
            get { return rightCurve_; }
            set { rightCurve_ = value; }
        }

        public BoolCurveXml LeftBoolCurve
        {
            get { return leftBoolCurve_; }
            set { leftBoolCurve_ = value; }
        }

        public BoolCurveXml RightBoolCurve
        {
            get { return rightBoolCurve_; }
            set { rightBoolCurve_ = value; }
        }

        public Animation.Curve.CompositeMode CompositeMode
        {
            get { return compositeMode_; }
            set { compositeMode_ = value; }
        }
    }

    /// <summary>
    /// XmlInclude registers LinearFloatKeyXml with XmlSerializer as a derived type of FloatKeyXml;
    /// step and Hermite keys are named only through XmlArrayItem on FloatSegmentXml.Keys.
    /// </summary>
    [XmlInclude(typeof(LinearFloatKeyXml))]
    public class FloatKeyCollectionXml : System.Collections.Generic.List<FloatKeyXml>
    {

    }

    /// <summary>
    /// A sealed list of segments whose Clone and Set both go through ListUtility.CloneCopy.
    /// </summary>
    public sealed class FloatSegmentCollectionXml :
        System.Collections.Generic.List<FloatSegmentXml>,
        ICloneable,
        ISettable
    {
        public object Clone()
        {
            var output = new FloatSegmentCollectionXml();

            output.Set(this);

            return output;
        }

        /// <summary>
        /// A source of any type other than FloatSegmentCollectionXml becomes null here and stops at
        /// the NotNull check.
        /// </summary>
        public void Set(object source)
        {
            Set(source as FloatSegmentCollectionXml);
        }

        private void Set(FloatSegmentCollectionXml source)
        {
            Ensure.Argument.NotNull(source);

            // This list is passed as the destination, so Clone fills the new, empty collection it
            // has just constructed.
            Collections.ListUtility.CloneCopy(source, this);
        }
    }

    /// <summary>
    /// A float curve made of consecutive segments; its range spans from the first segment's start
    /// to the last segment's end, each of which is derived from that segment's keys.
    /// </summary>
    [XmlType("SegmentsFloatCurve")]
    [CoupledType(typeof(SegmentsFloatCurve))]
    public class SegmentsFloatCurveXml : FloatCurveXml, ICloneable
    {
        public SegmentsFloatCurveXml()
        {
            // Starting with an empty collection lets the frame getters check Segments.Count safely
            // on a new instance.
            Segments = new FloatSegmentCollectionXml();
        }

        [ConversionIgnore]
        [XmlAttribute]
        public override float StartFrame
        {
            get
            {
                if (Segments.Count == 0)
                {
                    return 0.0f;
                }
                else
                {
                    // The first segment's StartFrame is in turn its first key's frame.
                    return Segments[0].StartFrame;
                }
            }

            set
            {
            }
        }

        [ConversionIgnore]
        [XmlAttribute]
        public override float EndFrame
        {
            get
            {
                if (Segments.Count == 0)
                {
                    return 0.0f;
                }
                else
                {
                    // For segments whose keys cover 0 to 10 and 10 to 25, StartFrame is 0,
                    // EndFrame 25 and Duration 25.
                    return LastSegment.EndFrame;
                }
            }

            set
            {
            }
        }

        [XmlIgnore]
        [ConversionIgnore]
        private FloatSegmentXml LastSegment
        {
            // This getter is only read by EndFrame after the Count check, so the index is never -1
            // there.
            get { return Segments[Segments.Count - 1]; }
        }

        [ConversionIgnore]
        [XmlAttribute]
        [XmlIgnore]
        public override float Duration
        {
            get
            {
                return EndFrame - StartFrame;
            }

            set
            {
            }
        }

        [XmlArrayItem("LinearFloatSegment", Type = typeof(LinearFloatSegmentXml))]
        [XmlArrayItem("StepFloatSegment", Type = typeof(StepFloatSegmentXml))]
        [XmlArrayItem("HermiteFloatSegment", Type = typeof(HermiteFloatSegmentXml))]
        [Overwrite(OverwriteAttribute.KindType.ListSet)]
        public FloatSegmentCollectionXml Segments
        {
            get;
            set;
        }

        public object Clone()
        {
            var output = new SegmentsFloatCurveXml();

            output.Set(this);

            return output;
        }

        public override void Set(object source)
        {
            Set(source as SegmentsFloatCurveXml);
        }

        protected void Set(SegmentsFloatCurveXml source)
        {
            Ensure.Argument.NotNull(source);

            // base.Set resolves to FloatCurveXml.Set(FloatCurveXml), which copies the repeat
            // methods; its frame assignments hit this class's setters, which discard them.
            base.Set(source);
            // The segment list is replaced by a new collection from CloneableUtility.Clone rather
            // than copied into the existing one.
            Segments = CloneableUtility.Clone(source.Segments);
        }
    }

    /// <summary>
    /// Narrows Set to LinearFloatKeyXml sources, and Clone builds a fresh instance through it.
    /// </summary>
    [XmlType("LinearFloatKey")]
    [CoupledType(typeof(BraraTia.ToolDevelopmentKit.Animation.Curve.LinearFloatKey))]
    public class LinearFloatKeyXml : FloatKeyXml
    {
        public override object Clone()
        {
            LinearFloatKeyXml output = new LinearFloatKeyXml();

            output.Set(this);

            return output;
        }

        public override void Set(object source)
        {
            Set(source as LinearFloatKeyXml);
        }

        protected void Set(LinearFloatKeyXml source)
        {
            base.Set(source);
        }
    }

    /// <summary>
    /// Narrows Set to LinearFloatSegmentXml sources, then copies keys through FloatSegmentXml.
    /// </summary>
    [XmlType("LinearFloatSegment")]
    [CoupledType(typeof(LinearFloatSegment))]
    public class LinearFloatSegmentXml : FloatSegmentXml
    {
        public override object Clone()
        {
            LinearFloatSegmentXml output = new LinearFloatSegmentXml();

            output.Set(this);

            return output;
        }

        public override void Set(object source)
        {
            Set(source as LinearFloatSegmentXml);
        }

        protected void Set(LinearFloatSegmentXml source)
        {
            base.Set(source);
        }
    }

    /// <summary>
    /// Set copies Member by reference, so after a copy the source and target share one
    /// AnimatableMemberXml.
    /// </summary>
    public class MemberAnimationXml : ISettable
    {
        [Overwrite(OverwriteAttribute.KindType.Set)]
        public AnimatableMemberXml Member { get; set; }

        public virtual void Set(object source)
        {
            Set(source as MemberAnimationXml);
        }

        /// <summary>
        /// This overload is protected and not virtual; PropertyAnimationXml reaches it through
        /// base.Set.
        /// </summary>
        protected void Set(MemberAnimationXml source)
        {
            Ensure.Argument.NotNull(source);

            this.Member = source.Member;
        }
    }

    public class PropertyAnimationXml : MemberAnimationXml
    {
        [Overwrite(OverwriteAttribute.KindType.Set)]
        public AnimatablePropertyXml Property { get; set; }

        public PrimitiveAnimationXml ValueAnimation { get; set; }

        public override void Set(object source)
        {
            Set(source as PropertyAnimationXml);
        }

        protected void Set(PropertyAnimationXml source)
        {
            Ensure.Argument.NotNull(source);

            base.Set(source);

            // Property and ValueAnimation are also assigned by reference, not cloned, so both
            // objects end up pointing to the same instances.
            this.Property = source.Property;
            this.ValueAnimation = source.ValueAnimation;
        }
    }

    /// <summary>
    /// An abstract filter that only requires the ISettable copy; each subclass defines what Set
    /// copies.
    /// </summary>
    public abstract class MemberFilterXml : ISettable
    {
        public abstract void Set(object source);
    }

    public class MemberFilterSetXml : MemberFilterXml
    {
        [Overwrite(OverwriteAttribute.KindType.ListSet)]
        public System.Collections.Generic.List<MemberFilterXml> Filters { get; set; }

        public override void Set(object source)
        {
            Set(source as MemberFilterSetXml);
        }

        protected void Set(MemberFilterSetXml source)
        {
            Ensure.Argument.NotNull(source);

            // The list itself is shared, so a filter added to either object's Filters afterward
            // shows up in both.
            this.Filters = source.Filters;
        }
    }

    /// <summary>
    /// A filter holding a pair of bounds of any type; Set copies both bounds from a source of the
    /// same closed generic type.
    /// </summary>
    public class ClampValueFilterXml<TValue> : MemberFilterXml
    {
        public TValue MaximumValue { get; set; }

        public TValue MinimumValue { get; set; }

        public override void Set(object source)
        {
            // A ClampValueFilterXml with a different TValue is not a match for the cast, so it
            // arrives as null.
            Set(source as ClampValueFilterXml<TValue>);
        }

        protected void Set(ClampValueFilterXml<TValue> source)
        {
            Ensure.Argument.NotNull(source);

            this.MaximumValue = source.MaximumValue;
            this.MinimumValue = source.MinimumValue;
        }
    }

    /// <summary>
    /// A non-generic subclass with float bounds, which adds no members of its own.
    /// </summary>
    public class ClampFloatFilterXml : ClampValueFilterXml<float>
    {
    }

    public class AnimatableMemberXml
    {
        /// <summary>
        /// A path string with no format enforced by this class.
        /// </summary>
        public string Path
        {
            get; set;
        }
    }

    /// <summary>
    /// Extends a member with reflection metadata for the property and an optional value filter.
    /// </summary>
    public class AnimatablePropertyXml : AnimatableMemberXml
    {
        [Overwrite(OverwriteAttribute.KindType.Set)]
        public PropertyInfo Information { get; set; }

        public MemberFilterXml ValueFilter { get; set; }
    }

    /// <summary>
    /// PrimitiveType is excluded from both XML and conversion by its attributes, yet Set copies it,
    /// so only an in-memory copy keeps it.
    /// </summary>
    public class PrimitiveAnimationXml : ISettable
    {
        [XmlIgnore]
        [ConversionIgnore]
        public virtual Type PrimitiveType
        {
            get;
            set;
        }

        /// <summary>
        /// This entry point is not virtual, so a subclass can hide it but not override it.
        /// </summary>
        public void Set(object source)
        {
            Set(source as PrimitiveAnimationXml);
        }

        protected void Set(PrimitiveAnimationXml source)
        {
            Ensure.Argument.NotNull(source);

            this.PrimitiveType = source.PrimitiveType;
        }
    }
}
