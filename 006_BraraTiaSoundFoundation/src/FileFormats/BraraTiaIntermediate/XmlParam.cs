/*
 * Defines typed parameter elements for an XML intermediate format. Each one keeps its value in the
 * base class's object-typed XmlValue, and the simple ones also show it as element text.
 * XmlSimpleParameter turns that text into a typed Value and back through a ValueToString/Parse
 * pair that each concrete class supplies. The concrete classes set a default value in their
 * constructors. Most also fix their element name: NameSpecified always returns false, and
 * ValidateName returns a constant whatever name it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    #region Simple Parameter

    /// <summary>
    /// Generic bridge between three views of one stored value: the untyped base XmlValue, the typed
    /// Value, and the XmlText string. The `new` members hide the base ones of the same name.
    /// </summary>
    public abstract class XmlSimpleParameter<TValue> : XmlParameter
    {
        /// <summary>
        /// Implementations should round-trip: Parse(ValueToString(v)) should give back v, or a
        /// value read from XML will differ from the one written.
        /// </summary>
        protected abstract String ValueToString(TValue value);
        protected abstract TValue Parse(String text);

        // constructor
        protected XmlSimpleParameter(TValue value)
        {
            this.Value = value;
        }

        // property
        [System.Xml.Serialization.XmlText]
        public String XmlValue
        {
            // Reading formats the current typed value, and writing parses it, so malformed text
            // throws from Parse; for example, "yes" on a bool parameter fails inside
            // Boolean.Parse.
            get { return this.ValueToString(this.Value); }
            set { this.Value = this.Parse(value); }
        }

        // property
        [XmlIgnore]
        public new TValue Value
        {
            // Unboxes the object held by the base, so it throws if something other than a TValue
            // was stored there.
            get { return (TValue)base.XmlValue; }
            set { base.XmlValue = value; }
        }

        // operation
        protected override Object ValidateXmlValue(Object value)
        {
            // Null is rejected first, so both branches below can assume a value.
            Ensure.Argument.NotNull(value);

            // Same as `value is String`: text is parsed into TValue, so "42" given to a ulong
            // parameter becomes 42UL.
            if (false != value is String)
            {
                return this.Parse(value as String);
            }
            else
            {
                // A non-string value must already be a TValue; a boxed int 42 fails for a ulong
                // parameter because `is` does not convert numeric types.
                Ensure.Argument.True(value is TValue);

                return value;
            }
        }
    }

    #endregion Simple Parameter

    #region Boolean Parameter

    /// <summary>
    /// Boolean parameter defaulting to false. Boolean.ToString writes "True"/"False", and
    /// Boolean.Parse accepts either case and surrounding whitespace.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlRoot("Bool", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlBoolParam : XmlSimpleParameter<Boolean>
    {
        // constructor
        public XmlBoolParam()
            : base(false)
        {
        }

        // operation
        protected override String ValueToString(Boolean value)
        {
            return value.ToString();
        }

        // operation
        protected override Boolean Parse(String text)
        {
            return Boolean.Parse(text);
        }
    }

    [Serializable]
    [System.Xml.Serialization.XmlRoot("ExcludeStringTable", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlExcludeStringTableParam : XmlBoolParam
    {
        // property
        [XmlIgnore]
        public override Boolean NameSpecified
        {
            get { return false; }
        }

        // operation
        protected override String ValidateName(String name)
        {
            // The argument is ignored, so this class's name is always this constant.
            return "ExcludeStringTable";
        }
    }

    [Serializable]
    [System.Xml.Serialization.XmlRoot("OutputLabel", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlOutputLabelParam : XmlBoolParam
    {
        // property
        [XmlIgnore]
        public override Boolean NameSpecified
        {
            get { return false; }
        }

        // operation
        protected override String ValidateName(String name)
        {
            return "OutputLabel";
        }
    }
    #endregion

    #region CTRParameter Parameter
    /// <summary>
    /// Container parameter whose value is a list of child parameters, written inside a "Parameters"
    /// wrapper element. The only mapped item element is FrontBypass, which is read as
    /// XmlFrontBypassParam.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlRoot("CTRParameter", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlCTRParam : XmlParameter, IXmlParameterProvider
    {
        [System.Xml.Serialization.XmlArrayItem("FrontBypass", typeof(XmlFrontBypassParam))]
        [System.Xml.Serialization.XmlArray("Parameters")]
        public List<XmlParameter> Parameters
        {
            // `as` yields null when the base holds anything other than a List of XmlParameter.
            get { return this.XmlValue as List<XmlParameter>; }
            set { this.XmlValue = value; }
        }

        // property
        [XmlIgnore]
        public override Boolean NameSpecified
        {
            get { return false; }
        }

        // operation
        protected override String ValidateName(String name)
        {
            return "CTRParameter";
        }

        // operation
        protected override Object ValidateXmlValue(Object value)
        {
            // A null list also fails this check, because `is` is false for null.
            Ensure.Argument.True(value is List<XmlParameter>);

            return value;
        }
    }
    [Serializable]
    [System.Xml.Serialization.XmlRoot("FrontBypass", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlFrontBypassParam : XmlBoolParam
    {
        // property
        [XmlIgnore]
        public override Boolean NameSpecified
        {
            get { return false; }
        }

        // operation
        protected override String ValidateName(String name)
        {
            return "FrontBypass";
        }
    }

    #endregion

    #region String Parameter

    /// <summary>
    /// Identity conversion, with the empty string as the default value.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlRoot("String", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlStringParam : XmlSimpleParameter<String>
    {
        // constructor
        public XmlStringParam()
            : base(String.Empty)
        {
        }

        // constructor
        public XmlStringParam(String value)
            : base(value)
        {
        }

        // operation
        protected override String ValueToString(String value)
        {
            return value;
        }

        // operation
        protected override String Parse(String text)
        {
            return text;
        }
    }

    /// <summary>
    /// The default text comes from GroupItemRegisterType.All through ToText; the value stays a
    /// plain string afterwards.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlRoot("GroupItemRegisterType", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlGroupItemRegisterTypeParam : XmlStringParam
    {
        // constructor
        public XmlGroupItemRegisterTypeParam()
            : base(GroupItemRegisterTypeEx.ToText(GroupItemRegisterType.All))
        {
        }

        // property
        [XmlIgnore]
        public override Boolean NameSpecified
        {
            get { return false; }
        }

        // operation
        protected override String ValidateName(String name)
        {
            return "GroupItemRegisterType";
        }
    }

    /// <summary>
    /// Defaults to the text form of InterpolationType.Polyphase.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlRoot("InterpolationType", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlInterpolationTypeParam : XmlStringParam
    {
        // constructor
        public XmlInterpolationTypeParam()
            : base(InterpolationTypeEx.ToText(InterpolationType.Polyphase))
        {
        }

        // property
        [XmlIgnore]
        public override Boolean NameSpecified
        {
            get { return false; }
        }


        // operation
        protected override String ValidateName(String name)
        {
            return "InterpolationType";
        }
    }
    #endregion

    #region Ulong Parameter

    [Serializable]
    [System.Xml.Serialization.XmlRoot("Ulong", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlUlongParam : XmlSimpleParameter<ulong>
    {
        // constructor
        public XmlUlongParam()
            : base((ulong)0)
        {
        }

        // operation
        protected override String ValueToString(ulong value)
        {
            return value.ToString();
        }

        // operation
        protected override ulong Parse(String text)
        {
            // ulong.Parse rejects negative text and values above 18446744073709551615, throwing
            // OverflowException; "-1", for example, fails here.
            return ulong.Parse(text);
        }
    }

    #endregion Ulong Parameter

}
