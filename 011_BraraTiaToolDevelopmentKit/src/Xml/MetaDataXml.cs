/*
 * Defines the XML shapes for animation data: export options from a DCC tool, per-member
 * animations, member descriptions, the shared animation record and Hermite float keys. Each class
 * pairs private fields with plain properties and uses XmlSerializer attributes to decide whether a
 * value becomes an attribute, a child element or is left out, with XmlType giving the serialized
 * type name. Parameterless constructors create the nested bake options and the two lists up front
 * and set IsBinarized to true. The key classes add copying: Clone builds a fresh key, and Set
 * copies the base frame and value before the subclass's own fields.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BraraTia.ToolDevelopmentKit.Xml
{
    using BraraTia.ToolDevelopmentKit.Conversion;
    using BraraTia.ToolDevelopmentKit.Animation.AnimationObject;

    /// <summary>
    /// DCC ツールからアニメーションを出力したときのオプションを表します。
    /// </summary>
    [CoupledType(typeof(AnimationDccToolExportOption))]
    [XmlType("AnimationDccToolExportOption")]
    public class AnimationDccToolExportOptionXml : GenericMetaDataValueXml
    {
        private Int32 _startFrame;
        private Int32 _endFrame;
        private Single _magnify;
        private String _sourcePath;
        private BakeOptionXml _bakeOption;

        /// <summary>
        /// データクラスを初期化するコンストラクタ。
        /// </summary>
        public AnimationDccToolExportOptionXml()
        {
            // Created here so a new option always has bake settings; XmlSerializer also uses this
            // constructor, so a document without a BakeOption element still leaves this default
            // object in place.
            this.BakeOption = new BakeOptionXml();
        }

        /// <summary>
        /// 開始フレーム数を取得または設定します。
        /// </summary>
        [XmlAttribute]
        public Int32 StartFrame { get { return _startFrame; } set { _startFrame = value; } }
        /// <summary>
        /// 終了フレーム数を取得または設定します。
        /// </summary>
        [XmlAttribute]
        public Int32 EndFrame { get { return _endFrame; } set { _endFrame = value; } }
        /// <summary>
        /// 元ソフトの拡大縮小率を取得または設定します。
        /// </summary>
        [XmlAttribute]
        public Single Magnify { get { return _magnify; } set { _magnify = value; } }
        /// <summary>
        /// 一次ファイルの絶対パスを取得または設定します。
        /// </summary>
        [XmlAttribute]
        public String SourcePath { get { return _sourcePath; } set { _sourcePath = value; } }
        /// <summary>
        /// ベイク(リサンプリング)に関する設定を取得または設定します。
        /// </summary>
        [GenerateXmlAttributeOverrides]
        public BakeOptionXml BakeOption { get { return _bakeOption; } set { _bakeOption = value; } }

        /// <summary>
        /// ベイク(リサンプリング)に関する設定を持つクラス
        /// </summary>
        [CoupledType(typeof(AnimationDccToolExportOption.AnimationBakeOption))]
        [XmlType("BakeOption")]
        public class BakeOptionXml
        {
            private bool _isBakeAllEnabled;
            /// <summary>
            /// As an enum-typed attribute, XmlSerializer writes this as the name of the enum
            /// member.
            /// </summary>
            private AnimationDccToolExportOption.AnimationBakeOption.FramePrecisionType _framePrecision;

            /// <summary>
            /// ベイク(リサンプリング)するかどうかの値を取得または設定します。
            /// </summary>
            [XmlAttribute]
            public bool IsBakeAllEnabled { get { return _isBakeAllEnabled; } set { _isBakeAllEnabled = value; } }
            /// <summary>
            /// フレームの精度のバリエーションを取得または設定します。
            /// </summary>
            [XmlAttribute]
            public AnimationDccToolExportOption.AnimationBakeOption.FramePrecisionType FramePrecision { get { return _framePrecision; } set { _framePrecision = value; } }
        }
    }

    /// <summary>
    /// アニメーション情報のメンバアニメーションデータです。
    /// </summary>
    [XmlType("MemberAnimationData")]
    [CoupledType(typeof(MemberAnimationData))]
    public class MemberAnimationDataXml
    {
        private string _path;
        /// <summary>
        /// The element list on Animation makes XmlSerializer name the child after the runtime type
        /// of this value; for example, a FloatAnimationXml is written as FloatAnimation and read
        /// back as that type, and types outside the list are not accepted by the serializer.
        /// </summary>
        private PrimitiveAnimationXml _animation;

        /// <summary>
        /// パスを取得または設定します。
        /// </summary>
        public string Path
        {
            // With no attribute marker this string becomes a Path child element, and a null path
            // is left out of the output.
            get { return this._path; }
            set { this._path = value; }
        }

        /// <summary>
        /// アニメーションを取得または設定します。
        /// </summary>
        [XmlElement(typeof(Vector3AnimationXml), ElementName = "Vector3Animation")]
        [XmlElement(typeof(TransformAnimationXml), ElementName = "TransformAnimation")]
        [XmlElement(typeof(Vector2AnimationXml), ElementName = "Vector2Animation")]
        [XmlElement(typeof(BoolAnimationXml), ElementName = "BoolAnimation")]
        [XmlElement(typeof(FloatAnimationXml), ElementName = "FloatAnimation")]
        [XmlElement(typeof(IntAnimationXml), ElementName = "IntAnimation")]
        [XmlElement(typeof(RgbaColorAnimationXml), ElementName = "RgbaColorAnimation")]
        public PrimitiveAnimationXml Animation
        {
            get { return this._animation; }
            set { this._animation = value; }
        }
    }

    /// <summary>
    /// アニメーションのメンバ情報
    /// </summary>
    [CoupledType(typeof(AnimationMemberDescription))]
    [XmlType("AnimationMemberDescription")]
    public class AnimationMemberDescriptionXml
    {
        private string _path;
        private object _defaultValue;
        private object _minimumValue;
        private object _maximumValue;
        private string _description;
        private string _blendOperationName;
        /// <summary>
        /// Every constructor sets this to true, so a document that omits the attribute reads back
        /// as true.
        /// </summary>
        private bool _isBinarized;

        /// <summary>
        /// アニメーションのメンバ情報を初期化するコンストラクターです。
        /// </summary>
        public AnimationMemberDescriptionXml()
        {
            this.IsBinarized = true;
        }

        /// <summary>
        /// アニメーションのメンバ情報を初期化するコンストラクターです。
        /// </summary>
        /// <param name="path">アニメーション パス</param>
        /// <param name="blendOperationName">アニメーションブレンドの演算名</param>
        public AnimationMemberDescriptionXml(string path, string blendOperationName)
            : this(path, blendOperationName, null, null, null, null)
        {
        }

        /// <summary>
        /// アニメーションのメンバ情報を初期化するコンストラクターです。
        /// </summary>
        /// <param name="path">アニメーション パス</param>
        /// <param name="blendOperationName">アニメーションブレンドの演算名</param>
        /// <param name="defaultValue">デフォルト値</param>
        /// <param name="minimumValue">最小値</param>
        /// <param name="maximumValue">最大値</param>
        /// <param name="description">説明</param>
        public AnimationMemberDescriptionXml(string path, string blendOperationName, object defaultValue, object minimumValue, object maximumValue, string description)
        {
            // The two-argument constructor arrives here with null default, minimum, maximum and
            // description.
            this.Path = path;
            this.BlendOperationName = blendOperationName;
            this.DefaultValue = defaultValue;
            this.MinimumValue = minimumValue;
            this.MaximumValue = maximumValue;
            this.Description = description;
            this.IsBinarized = true;
        }

        /// <summary>
        /// アニメーションパスを取得または設定します。
        /// </summary>
        public string Path
        {
            // Written as a Path child element rather than an attribute, unlike BlendOperationName
            // and IsBinarized.
            get { return this._path; }
            set { this._path = value; }
        }

        /// <summary>
        /// デフォルト値を取得または設定します。
        /// </summary>
        [XmlElement(ElementName = "BoolDefaultValue", Type = typeof(bool))]
        [XmlElement(ElementName = "FloatDefaultValue", Type = typeof(float))]
        [XmlElement(ElementName = "IntDefaultValue", Type = typeof(Int32))]
        [XmlElement(ElementName = "RgbaColorDefaultValue", Type = typeof(RgbaColorXml))]
        [XmlElement(ElementName = "Vector1DefaultValue", Type = typeof(Vector1Xml))]
        [XmlElement(ElementName = "Vector2DefaultValue", Type = typeof(Vector2Xml))]
        [XmlElement(ElementName = "Vector3DefaultValue", Type = typeof(Vector3Xml))]
        [XmlElement(ElementName = "Vector4DefaultValue", Type = typeof(Vector4Xml))]
        [XmlElement(ElementName = "TransformDefaultValue", Type = typeof(TransformXml))]
        [XmlIgnore]
        public object DefaultValue
        {
            // The element list maps each runtime type to an element name, for example a float
            // becomes FloatDefaultValue and a Vector3Xml becomes Vector3DefaultValue; because
            // [XmlIgnore] is also present, plain XmlSerializer leaves the property out.
            get { return this._defaultValue; }
            set { this._defaultValue = value; }
        }

        /// <summary>
        /// 最小値を取得または設定します。
        /// </summary>
        [XmlElement(ElementName = "BoolMinimumValue", Type = typeof(bool))]
        [XmlElement(ElementName = "FloatMinimumValue", Type = typeof(float))]
        [XmlElement(ElementName = "IntMinimumValue", Type = typeof(Int32))]
        [XmlElement(ElementName = "RgbaColorMinimumValue", Type = typeof(RgbaColorXml))]
        [XmlElement(ElementName = "Vector1MinimumValue", Type = typeof(Vector1Xml))]
        [XmlElement(ElementName = "Vector2MinimumValue", Type = typeof(Vector2Xml))]
        [XmlElement(ElementName = "Vector3MinimumValue", Type = typeof(Vector3Xml))]
        [XmlElement(ElementName = "Vector4MinimumValue", Type = typeof(Vector4Xml))]
        [XmlElement(ElementName = "TransformMinimumValue", Type = typeof(TransformXml))]
        [XmlIgnore]
        public object MinimumValue
        {
            // Same type-to-name mapping as DefaultValue with the MinimumValue suffix; an int, for
            // example, becomes IntMinimumValue.
            get { return this._minimumValue; }
            set { this._minimumValue = value; }
        }

        /// <summary>
        /// 最大値を取得または設定します。
        /// </summary>
        [XmlElement(ElementName = "BoolMaximumValue", Type = typeof(bool))]
        [XmlElement(ElementName = "FloatMaximumValue", Type = typeof(float))]
        [XmlElement(ElementName = "IntMaximumValue", Type = typeof(Int32))]
        [XmlElement(ElementName = "RgbaColorMaximumValue", Type = typeof(RgbaColorXml))]
        [XmlElement(ElementName = "Vector1MaximumValue", Type = typeof(Vector1Xml))]
        [XmlElement(ElementName = "Vector2MaximumValue", Type = typeof(Vector2Xml))]
        [XmlElement(ElementName = "Vector3MaximumValue", Type = typeof(Vector3Xml))]
        [XmlElement(ElementName = "Vector4MaximumValue", Type = typeof(Vector4Xml))]
        [XmlElement(ElementName = "TransformMaximumValue", Type = typeof(TransformXml))]
        [XmlIgnore]
        public object MaximumValue
        {
            // Same mapping again with the MaximumValue suffix; a TransformXml, for example,
            // becomes TransformMaximumValue.
            get { return this._maximumValue; }
            set { this._maximumValue = value; }
        }

        /// <summary>
        /// 説明を取得または設定します。
        /// </summary>
        [XmlIgnore]
        public string Description
        {
            // Not written by XmlSerializer, so the description does not come back after a round
            // trip through XML.
            get { return this._description; }
            set { this._description = value; }
        }

        /// <summary>
        /// ブレンド動作を指定するブレンド識別子を取得および設定します。
        /// </summary>
        [XmlAttribute]
        public string BlendOperationName
        {
            // Written as an attribute; a null name is simply omitted from the output.
            get { return this._blendOperationName; }
            set { this._blendOperationName = value; }
        }
        
        /// <summary>
        /// 値をバイナリファイルに出力するかどうかを設定します。
        /// </summary>
        [XmlAttribute]
        public bool IsBinarized
        {
            get { return this._isBinarized; }
            set { this._isBinarized = value; }
        }
    }

    /// <summary>
    /// データクラスです。
    /// </summary>
    public abstract class BaseAnimationDataXml
    {
        private List<ArrayMetaDataXml> _userData;
        private string _name;
        private string _targetAnimationGroupName;
        private float _frameSize;
        /// <summary>
        /// Serialized as the name of the LoopModeType member.
        /// </summary>
        private AnimationData.LoopModeType _loopMode;
        private bool _isAdditiveAnimation;
        private List<MemberAnimationDataXml> _memberAnimationData;
        private AnimationBinarizeOptionXml _binarizeOption;
        private AnimationDccToolExportOptionXml _animationDccToolExportOption;

        /// <summary>
        /// <see cref="BaseAnimationDataXml" /> クラスの初期化を行います。
        /// </summary>
        public BaseAnimationDataXml()
        {
            // Both lists start empty rather than null so callers can add to them at once;
            // BinarizeOption and AnimationDccToolExportOption stay null until they are set.
            this.UserData = new List<ArrayMetaDataXml>();
            this.MemberAnimationDataSet = new List<MemberAnimationDataXml>();
        }

        /// <summary>
        /// このアニメーションに格納されたユーザーデータの配列を取得または設定します。
        /// </summary>
        [GenerateXmlAttributeOverrides]
        [Overwrite(OverwriteAttribute.KindType.ListSet)]
        [TrimListIfEmpty]
        public List<ArrayMetaDataXml> UserData
        {
            get { return this._userData; }
            set { this._userData = value; }
        }

        /// <summary>
        /// このアニメーション データのアセット名を取得または設定します。
        /// </summary>
        [XmlAttribute]
        public string Name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        /// <summary>
        /// 拡張ツールで利用するターゲットグループの名前を取得または設定します。
        /// </summary>
        [XmlIgnore]
        public virtual string TargetAnimationGroupName
        {
            // The base keeps this out of XML; AnimationDataXml overrides it as an attribute backed
            // by its own field.
            get { return this._targetAnimationGroupName; }
            set { this._targetAnimationGroupName = value; }
        }

        /// <summary>
        /// このアニメーションの生成・更新を行ったツールでの再生フレームレートを取得または設定します。
        /// </summary>
        [XmlAttribute]
        public float FrameSize
        {
            get { return this._frameSize; }
            set { this._frameSize = value; }
        }

        /// <summary>
        /// このアニメーションの再生モードを取得または設定します。
        /// </summary>
        [XmlAttribute]
        public AnimationData.LoopModeType LoopMode
        {
            get { return this._loopMode; }
            set { this._loopMode = value; }
        }

        /// <summary>
        /// このアニメーションを加算アニメーションとして出力するのか、ブレンドシェイプ的に出力するのかを設定します。
        /// </summary>
        [XmlAttribute]
        public bool IsAdditiveAnimation
        {
            get { return this._isAdditiveAnimation; }
            set { this._isAdditiveAnimation = value; }
        }

        /// <summary>
        /// メンバアニメーションデータのリストを取得または設定します。
        /// </summary>
        [Overwrite(OverwriteAttribute.KindType.ListSet)]
        public List<MemberAnimationDataXml> MemberAnimationDataSet
        {
            // Serialized as a MemberAnimationDataSet element that wraps one MemberAnimationData
            // element per entry, with the item name taken from that class's XmlType.
            get { return this._memberAnimationData; }
            set { this._memberAnimationData = value; }
        }

        /// <summary>
        /// バイナリファイル出力オプションを取得または設定します。
        /// </summary>
        [GenerateXmlAttributeOverrides]
        public AnimationBinarizeOptionXml BinarizeOption
        {
            get { return this._binarizeOption; }
            set { this._binarizeOption = value; }
        }

        /// <summary>
        /// このアニメーションデータがもつオプションを取得または設定します。
        /// </summary>
        [XmlIgnore]
        public AnimationDccToolExportOptionXml AnimationDccToolExportOption
        {
            // Because of [XmlIgnore], the export options are neither read from nor written to the
            // animation's XML.
            get { return this._animationDccToolExportOption; }
            set { this._animationDccToolExportOption = value; }
        }

        /// <summary>
        /// バイナリファイル出力オプションクラスです。
        /// </summary>
        [CoupledType(typeof(AnimationData.AnimationBinarizeOption))]
        [XmlType("BinarizeOption")]
        public class AnimationBinarizeOptionXml
        {
            private bool _isFrameFormat;

            /// <summary>
            /// フレーム値を含んだ形式で保存するかどうかを取得または設定します。
            /// </summary>
            [XmlAttribute]
            public bool IsFrameFormat
            {
                // Defaults to false, which is also the value after reading XML that omits the
                // attribute.
                get { return this._isFrameFormat; }
                set { this._isFrameFormat = value; }
            }
        }
    }


    /// <summary>
    /// アニメーションのデータクラスです。
    /// </summary>
    [CoupledType(typeof(AnimationData))]
    public class AnimationDataXml : BaseAnimationDataXml
    {
        /// <summary>
        /// Separate from the base class field; this field alone backs the override, so values
        /// assigned through either static type end up here.
        /// </summary>
        private string _targetAnimationGroupName;

        /// <summary>
        /// 拡張ツールで利用するターゲットグループの名前を取得または設定します。
        /// </summary>
        [XmlAttribute]
        public override string TargetAnimationGroupName
        {
            get { return this._targetAnimationGroupName; }
            set { this._targetAnimationGroupName = value; }
        }
    }

    #region Curved
    /// <summary>
    /// 浮動小数点方式のキーを表します。
    /// </summary>
    public abstract class FloatKeyXml : ICloneable, ISettable
    {
        #region Properties

        /// <summary>
        /// Frame and Value are the only state shared by all key types, and Set(FloatKeyXml) copies
        /// both of them.
        /// </summary>
        private float _frame;
        private float _value;

        /// <summary>
        /// アニメーションのフレームを取得または設定します。
        /// </summary>
        [XmlAttribute]
        public float Frame
        {
            get { return _frame; }
            set { _frame = value; }
        }

        /// <summary>
        /// 値を取得または設定します。
        /// </summary>
        [XmlAttribute]
        public float Value
        {
            get { return _value; }
            set { _value = value; }
        }

        #endregion

        /// <summary>
        /// 現在のインスタンスのコピーを作成します。
        /// </summary>
        /// <returns>現在のインスタンスのコピー</returns>
        public abstract object Clone();

        /// <summary>
        /// ほかのインスタンスのデータを用いてコピーを作成します。
        /// </summary>
        /// <param name="source">コピー元</param>
        public virtual void Set(object source)
        {
            // Any source that is not a FloatKeyXml becomes null here and stops at the null check
            // of Set(FloatKeyXml).
            this.Set(source as FloatKeyXml);
        }

        /// <summary>
        /// ほかのインスタンスのデータを用いてコピーを作成します。
        /// </summary>
        /// <param name="source">コピー元</param>
        protected void Set(FloatKeyXml source)
        {
            Ensure.Argument.NotNull(source);

            // Copies only Frame and Value; subclasses copy their own fields after calling this.
            this.Frame = source.Frame;
            this.Value = source.Value;
        }
    }

    /// <summary>
    /// エルミ−ト補完値を持つデータキーを表します。
    /// </summary>
    [CoupledType(typeof(Animation.Curve.HermiteFloatKey))]
    [XmlType("HermiteFloatKey")]
    public class HermiteFloatKeyXml : FloatKeyXml
    {
        private float _inSlope;
        private float _outSlope;

        /// <summary>
        /// 入力補完ベクトルを取得または設定します。
        /// </summary>
        [XmlAttribute]
        public float InSlope
        {
            get { return _inSlope; }
            set { _inSlope = value; }
        }

        /// <summary>
        /// 出力補完ベクトルを取得または設定します。
        /// </summary>
        [XmlAttribute]
        public float OutSlope
        {
            get { return _outSlope; }
            set { _outSlope = value; }
        }

        /// <summary>
        /// 現在のインスタンスのコピーを作成します。
        /// </summary>
        /// <returns>現在のインスタンスのコピー</returns>
        public override object Clone()
        {
            // Built empty and then filled by the typed Set, so a key with frame 10, value 0.5, in
            // slope 1 and out slope -1 yields a new key with the same four values.
            var clone = new HermiteFloatKeyXml();
            // Resolves to Set(HermiteFloatKeyXml), which copies both the base values and the
            // slopes.
            clone.Set(this);

            return clone;
        }

        /// <summary>
        /// ほかのインスタンスのデータを用いてコピーを作成します。
        /// </summary>
        /// <param name="source">コピー元</param>
        public override void Set(object source)
        {
            // A source that is not a HermiteFloatKeyXml, including another FloatKeyXml subclass,
            // becomes null here.
            this.Set(source as HermiteFloatKeyXml);
        }

        /// <summary>
        /// ほかのインスタンスのデータを用いてコピーを作成します。
        /// </summary>
        /// <param name="source">コピー元</param>
        protected void Set(HermiteFloatKeyXml source)
        {
            // Runs first so the null check in the base Set is reached before the slopes are read
            // from the source.
            base.Set(source);
            this.InSlope = source.InSlope;
            this.OutSlope = source.OutSlope;
        }
    }
    #endregion
}
