/*
 * Translates the item parameters shared by many item kinds between XML parameter elements and
 * model parameter values, in both directions. The constructor fills the inherited lookup table
 * with one entry per parameter name. Names given only an XML type fall back to the base class's
 * default text conversion. The others get a dedicated xml2model/model2xml pair from this class.
 * File paths pass through an optional PathResolver, so the same settings can load paths stored
 * relative to a base directory and save them relative again.
 */
using Tdk = BraraTia.ToolDevelopmentKit;
using System;
using System.Collections.Generic;
using Projects = BraraTia.SoundFoundation.Projects;
using Core = BraraTia.SoundFoundation.Core;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    class CommonItemParamTranslator : ItemParamTranslator
    {
        /// <summary>
        /// Each name may be registered only once, because the base table rejects a duplicate key
        /// and the constructor would then throw.
        /// </summary>
        public CommonItemParamTranslator()
        {
            // The seven entries with no handlers (ColorIndex, Comment, IsEnabled, Pan, Pitch,
            // SurroundPan, Volume) use the default conversion, which copies the XML value as text
            // in one direction and writes the model value's text in the other.
            AddHandler( "ColorIndex",       typeof( XmlColorIndexParam ) );
            AddHandler( "Comment",          typeof( XmlCommentParam ) );
            // With four arguments, the third handler runs when reading XML into the model and the
            // fourth runs when writing the model to XML.
            AddHandler( "Envelope",         typeof( XmlEnvelopeParam ),         Envelope_xml2model,         Envelope_model2xml );
            AddHandler( "FilePath",         typeof( XmlFilePathParam ),         FilePath_xml2model,         FilePath_model2xml );
            AddHandler( "GroupItemRegisterType", typeof( XmlGroupItemRegisterTypeParam ), GroupItemRegisterType_xml2model, GroupItemRegisterType_model2xml );
            AddHandler( "IsEnabled",        typeof( XmlIsEnabledParam ) );
            AddHandler( "Pan",              typeof( XmlPanParam ) );
            AddHandler( "PanCurve",         typeof( XmlPanCurveParam ),         PanCurve_xml2model,         PanCurve_model2xml );
            AddHandler( "PanMode",          typeof( XmlPanModeParam ),          PanMode_xml2model,          PanMode_model2xml );
            AddHandler( "Pitch",            typeof( XmlPitchParam ) );
            AddHandler( "SurroundPan",      typeof( XmlSurroundPanParam ) );
            // All three reference parameters share ItemReference_xml2model for reading. The
            // generic argument of the writer chooses which XML element type is created for each
            // name.
            AddHandler( "TargetItemReference",    typeof( XmlTargetItemReferenceParam ),    ItemReference_xml2model,    ItemReference_model2xml<XmlTargetItemReferenceParam> );
            AddHandler( "Volume",           typeof( XmlVolumeParam ) );
            AddHandler( "WaveEncoding",     typeof( XmlWaveEncodingParam ),     WaveEncoding_xml2model,     WaveEncoding_model2xml );
            AddHandler( "WaveArchiveReference",   typeof( XmlWaveArchiveReferenceParam ),   ItemReference_xml2model,    ItemReference_model2xml<XmlWaveArchiveReferenceParam> );
            AddHandler( "PlayerReference",  typeof( XmlPlayerReferenceParam ),  ItemReference_xml2model,    ItemReference_model2xml<XmlPlayerReferenceParam> );
        }
        
        /// <summary>
        /// While this is null, paths are neither resolved nor relativized and pass through
        /// unchanged.
        /// </summary>
        PathResolver pathResolver = null;

        public PathResolver PathResolver
        {
            get { return this.pathResolver; }
            set { this.pathResolver = value; }
        }

        /// <summary>
        /// Turns a stored path into the one kept in the model. An empty string stays empty, a
        /// PathResolver resolves it against its base when one is set, and otherwise the text is
        /// returned as read.
        /// </summary>
        protected string GetFullPath( string relativePath )
        {
            // Without this check, an empty path would be combined with the base directory and come
            // back as that directory's full path instead of meaning "no file".
            if ( relativePath.Length == 0 )
            {
                return string.Empty;
            }

            if ( this.PathResolver != null )
            {
                return this.PathResolver.GetFullPath( relativePath );
            }

            return relativePath;
        }

        /// <summary>
        /// The inverse of GetFullPath for saving: the path is made relative to the resolver's base,
        /// or returned unchanged when there is no resolver.
        /// </summary>
        protected string GetRelativePath( string path )
        {
            if ( this.PathResolver == null )
            {
                return path;
            }

            return this.PathResolver.GetRelativePath( path );
        }

        /// <summary>
        /// Both overloads match the two handler delegate signatures and throw unconditionally
        /// whenever they are called.
        /// </summary>
        protected void InvalidOperation( XmlParameter paramXml, Core.Parameters.IParameterProvider dest )
        {
            throw new System.Exception( "internal error : invalid operation" );
        }

        protected void InvalidOperation( string paramName, Core.Parameters.IParameterValue value, Type xmlParamType, IXmlParameterProvider dest )
        {
            throw new System.Exception( "internal error : invalid operation" );
        }

        /// <summary>
        /// Builds a fresh Envelope from the child parameters and stores it in the existing entry.
        /// dest must already hold an EnvelopeParameterValue under this parameter's name, since the
        /// code casts it and writes through it rather than adding an entry.
        /// </summary>
        void Envelope_xml2model( XmlParameter paramXml, Core.Parameters.IParameterProvider dest )
        {
            XmlEnvelopeParam xmlParameter = paramXml as XmlEnvelopeParam;
            Projects.Envelope envelope = new Projects.Envelope();

            // Children are matched by name in any order. A child that is absent leaves the field
            // as a new Envelope holds it, and a child with any other name is skipped.
            foreach ( XmlParameter param in xmlParameter.Parameters )
            {
                switch ( param.Name )
                {
                    case "EnvelopeAttack":
                        envelope.Attack = ( param as XmlEnvelopeAttackParam ).Value;
                        break;

                    case "EnvelopeDecay":
                        envelope.Decay = ( param as XmlEnvelopeDecayParam ).Value;
                        break;

                    case "EnvelopeSustain":
                        envelope.Sustain = ( param as XmlEnvelopeSustainParam ).Value;
                        break;

                    case "EnvelopeHold":
                        envelope.Hold = ( param as XmlEnvelopeHoldParam ).Value;
                        break;

                    case "EnvelopeRelease":
                        envelope.Release = ( param as XmlEnvelopeReleaseParam ).Value;
                        break;
                }
            }

            (dest.Parameters[xmlParameter.Name] as Projects.EnvelopeParameterValue).Value.Value = envelope;
        }

        /// <summary>
        /// Writes one envelope element holding exactly five children, always in the order attack,
        /// decay, sustain, hold, release, taken from the matching sub-values of the model value.
        /// </summary>
        void Envelope_model2xml( string paramName, Core.Parameters.IParameterValue value, Type xmlParamType, IXmlParameterProvider dest )
        {
            Projects.EnvelopeParameterValue pValue = value as Projects.EnvelopeParameterValue;
            XmlEnvelopeParam xmlParameter = new XmlEnvelopeParam()
            {
                Parameters = new List<XmlParameter>()
            };
            xmlParameter.Parameters.Add(new XmlEnvelopeAttackParam(){Value=pValue.Attack.Value});
            xmlParameter.Parameters.Add(new XmlEnvelopeDecayParam(){Value=pValue.Decay.Value});
            xmlParameter.Parameters.Add(new XmlEnvelopeSustainParam(){Value=pValue.Sustain.Value});
            xmlParameter.Parameters.Add(new XmlEnvelopeHoldParam(){Value=pValue.Hold.Value});
            xmlParameter.Parameters.Add(new XmlEnvelopeReleaseParam(){Value=pValue.Release.Value});
            dest.Parameters.Add( xmlParameter );
        }

        /// <summary>
        /// Stores the path resolved by GetFullPath, so the model holds a full path whenever a
        /// resolver with a base is set.
        /// </summary>
        void FilePath_xml2model( XmlParameter paramXml, Core.Parameters.IParameterProvider dest )
        {
            XmlFilePathParam param = paramXml as XmlFilePathParam;
            this.SetParameterValue( dest, param.Name, GetFullPath( param.Value ) );
        }

        void FilePath_model2xml( string paramName, Core.Parameters.IParameterValue value, Type xmlParamType, IXmlParameterProvider dest )
        {
            XmlFilePathParam xmlParameter = new XmlFilePathParam();

            // An empty path is written as is, so a "no file" value does not go through
            // relativization against the base.
            if ( value.Value as string == string.Empty )
            {
                xmlParameter.Value = value.Value as string;
            }
            else
            {
                xmlParameter.Value = GetRelativePath( value.Value as string );
            }

            dest.Parameters.Add( xmlParameter );
        }

        /// <summary>
        /// The XML holds the enum as text. GroupItemRegisterTypeEx.Parse turns it into the model
        /// value, and ToText in the writer below gives the reverse mapping.
        /// </summary>
        void GroupItemRegisterType_xml2model( XmlParameter paramXml, Core.Parameters.IParameterProvider dest )
        {
            XmlGroupItemRegisterTypeParam param = paramXml as XmlGroupItemRegisterTypeParam;
            Projects.GroupItemRegisterType value = Projects.GroupItemRegisterTypeEx.Parse( param.Value );
            this.SetParameterValue( dest, param.Name, value );
        }

        /// <summary>
        /// The value must be a GroupItemRegisterTypeParameterValue, because its typed Value is read
        /// through that cast.
        /// </summary>
        void GroupItemRegisterType_model2xml( string paramName, Core.Parameters.IParameterValue value, Type xmlParamType, IXmlParameterProvider dest )
        {
            XmlGroupItemRegisterTypeParam param = new XmlGroupItemRegisterTypeParam()
            {
                Value = Projects.GroupItemRegisterTypeEx.ToText( ( value as Projects.GroupItemRegisterTypeParameterValue ).Value )
            };
            dest.Parameters.Add( param );
        }

        /// <summary>
        /// The reference's Target string is stored as the model value without lookup or validation,
        /// whichever of the three reference names is being read.
        /// </summary>
        void ItemReference_xml2model( XmlParameter paramXml, Core.Parameters.IParameterProvider dest )
        {
            XmlItemReferenceParam param = paramXml as XmlItemReferenceParam;
            this.SetParameterValue( dest, param.Name, param.Target );
        }

        /// <summary>
        /// The new() constraint lets one method create the right element type for each
        /// registration. The model value's string becomes Target.
        /// </summary>
        void ItemReference_model2xml<TParam>( string paramName, Core.Parameters.IParameterValue value, Type xmlParamType, IXmlParameterProvider dest ) where TParam : XmlItemReferenceParam, new()
        {
            dest.Parameters.Add( new TParam()
            {
                Target = value.Value as string
            } );
        }

        /// <summary>
        /// Like the other enum-backed parameters, PanCurve is parsed from text on read and written
        /// back with PanCurveEx.ToText.
        /// </summary>
        void PanCurve_xml2model( XmlParameter paramXml, Core.Parameters.IParameterProvider dest )
        {
            XmlPanCurveParam param = paramXml as XmlPanCurveParam;
            Projects.PanCurve value = Projects.PanCurveEx.Parse( param.Value );
            this.SetParameterValue( dest, param.Name, value );
        }

        void PanCurve_model2xml( string paramName, Core.Parameters.IParameterValue value, Type xmlParamType, IXmlParameterProvider dest )
        {
            XmlPanCurveParam param = new XmlPanCurveParam()
            {
                Value = Projects.PanCurveEx.ToText( ( value as Projects.PanCurveParameterValue ).Value )
            };
            dest.Parameters.Add( param );
        }

        /// <summary>
        /// PanMode text is parsed with PanModeEx.Parse, and the writer below expects a
        /// PanModeParameterValue.
        /// </summary>
        void PanMode_xml2model( XmlParameter paramXml, Core.Parameters.IParameterProvider dest )
        {
            XmlPanModeParam param = paramXml as XmlPanModeParam;
            Projects.PanMode value = Projects.PanModeEx.Parse( param.Value );
            this.SetParameterValue( dest, param.Name, value );
        }

        void PanMode_model2xml( string paramName, Core.Parameters.IParameterValue value, Type xmlParamType, IXmlParameterProvider dest )
        {
            XmlPanModeParam param = new XmlPanModeParam()
            {
                Value = Projects.PanModeEx.ToText( ( value as Projects.PanModeParameterValue ).Value )
            };
            dest.Parameters.Add( param );
        }

        /// <summary>
        /// WaveEncoding text is parsed with WaveEncodingEx.Parse, and the writer below expects a
        /// WaveEncodingParameterValue.
        /// </summary>
        void WaveEncoding_xml2model( XmlParameter paramXml, Core.Parameters.IParameterProvider dest )
        {
            XmlWaveEncodingParam param = paramXml as XmlWaveEncodingParam;
            Projects.WaveEncoding value = Projects.WaveEncodingEx.Parse( param.Value );
            this.SetParameterValue( dest, param.Name, value );
        }

        void WaveEncoding_model2xml( string paramName, Core.Parameters.IParameterValue value, Type xmlParamType, IXmlParameterProvider dest )
        {
            XmlWaveEncodingParam param = new XmlWaveEncodingParam()
            {
                Value = Projects.WaveEncodingEx.ToText( ( value as Projects.WaveEncodingParameterValue ).Value )
            };
            dest.Parameters.Add( param );
        }
    }
}
