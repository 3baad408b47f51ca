/*
 * Dispatches parameter conversion between XML parameter elements and model parameter providers
 * through a table keyed by parameter name. Subclasses register names with AddHandler, usually in
 * their constructor, before Xml2Model or Model2Xml is called. Each entry records the XML element
 * type and an optional handler for each direction. A missing handler falls back to the default
 * text-based conversion. Names that are not registered are skipped silently in both directions, so
 * a caller can pass every parameter and only the known ones are converted.
 */
using Tdk = BraraTia.ToolDevelopmentKit;
using System;
using System.Collections.Generic;
using Core = BraraTia.SoundFoundation.Core;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    class ItemParamTranslator
    {
        #region ConversionHandler
        /// <summary>
        /// One table entry: the XML element type to create when writing, and the per-direction
        /// handlers. A null handler selects the default conversion.
        /// </summary>
        public class ConversionHandler
        {
            Type xmlParameterType;

            public Type XmlParameterType
            {
                get { return this.xmlParameterType; }
                set { this.xmlParameterType = value; }
            }

            Xml2ModelHandler xml2Model;

            public Xml2ModelHandler Xml2Model
            {
                get { return this.xml2Model; }
                set { this.xml2Model = value; }
            }

            Model2XmlHandler model2Xml;

            public Model2XmlHandler Model2Xml
            {
                get { return this.model2Xml; }
                set { this.model2Xml = value; }
            }
        }

        /// <summary>
        /// Writer signature: it receives the registered XML type and appends what it produces to
        /// dest.Parameters.
        /// </summary>
        public delegate void Model2XmlHandler( string paramName, Core.Parameters.IParameterValue value, Type xmlParamType, IXmlParameterProvider dest );

        public delegate void Xml2ModelHandler( XmlParameter paramXml, Core.Parameters.IParameterProvider dest );
        #endregion

        #region メンバ変数
        /// <summary>
        /// Lookups use the dictionary's default string comparison, which is exact and
        /// case-sensitive, so "Volume" and "volume" are different keys.
        /// </summary>
        Dictionary<string, ConversionHandler> table = new Dictionary<string, ConversionHandler>();
        #endregion

        #region 公開メソッド
        #region AddHandler
        public void AddHandler( string paramName, Type xmlParamType )
        {
            this.AddHandler( paramName, xmlParamType, null, null );
        }
        #endregion

        #region AddHandler
        /// <summary>
        /// The third argument is stored as the XML-to-model handler and the fourth as the
        /// model-to-XML handler. Registering a name twice throws from Dictionary.Add. The
        /// two-argument overload passes null for both handlers.
        /// </summary>
        public void AddHandler( string paramName, Type xmlParamType, Xml2ModelHandler model2Xml, Model2XmlHandler xml2Model )
        {
            Tdk.Ensure.Argument.NotNull( paramName );
            Tdk.Ensure.Argument.NotNull( xmlParamType );
            this.table.Add( paramName, new ConversionHandler()
            {
                XmlParameterType = xmlParamType,
                Xml2Model = model2Xml,
                Model2Xml = xml2Model
            } );
        }
        #endregion

        /// <summary>
        /// Tells whether a handler is registered for the name.
        /// </summary>
        public bool Contains( string paramName )
        {
            return this.table.ContainsKey( paramName );
        }

        #region Xml2Model
        /// <summary>
        /// An element whose Name is not in the table returns without changing dest. A registered
        /// name uses its own handler if it has one, otherwise DefaultXml2Model.
        /// </summary>
        public void Xml2Model( XmlParameter paramXml, Core.Parameters.IParameterProvider dest )
        {
            Tdk.Ensure.Argument.NotNull( paramXml );
            Tdk.Ensure.Argument.NotNull( dest );

            ConversionHandler handler = null;
            this.table.TryGetValue( paramXml.Name, out handler );
            if ( handler == null ) { return; }

            if ( handler.Xml2Model != null )
            {
                handler.Xml2Model( paramXml, dest );
            }
            else
            {
                DefaultXml2Model( paramXml, dest );
            }
        }
        #endregion

        #region Model2Xml
        /// <summary>
        /// The parameter list is created before dispatch so that every handler can append to
        /// dest.Parameters directly. As with reading, an unregistered name returns without adding
        /// anything.
        /// </summary>
        public void Model2Xml( string paramName, Core.Parameters.IParameterValue value, IXmlParameterProvider dest )
        {
            Tdk.Ensure.Argument.NotNull( paramName );
            Tdk.Ensure.Argument.NotNull( value );
            Tdk.Ensure.Argument.NotNull( dest );

            ConversionHandler handler = null;
            this.table.TryGetValue( paramName, out handler );
            if ( handler == null ) { return; }

            if ( dest.Parameters == null )
            {
                dest.Parameters = new List<XmlParameter>();
            }

            if ( handler.Model2Xml != null )
            {
                handler.Model2Xml( paramName, value, handler.XmlParameterType, dest );
            }
            else
            {
                DefaultModel2Xml( paramName, value, handler.XmlParameterType, dest );
            }
        }
        #endregion
        #endregion

        #region メソッド
        /// <summary>
        /// An existing entry keeps its parameter-value object and only has its Value replaced. A
        /// missing name gets a new ObjectParameterValue&lt;object&gt; wrapping the value.
        /// </summary>
        protected void SetParameterValue( Core.Parameters.IParameterProvider parameterTarget, string paramName, object paramValue )
        {
            if ( parameterTarget.Parameters.ContainsKey( paramName ) )
            {
                parameterTarget.Parameters[paramName].Value = paramValue;
                return;
            }

            parameterTarget.Parameters.AddValue( paramName, new Core.Parameters.ObjectParameterValue<object>( paramValue ) );
        }

        /// <summary>
        /// Only flat values are handled by default. An XML value that is itself a parameter
        /// provider fails the check and needs a dedicated handler.
        /// </summary>
        void DefaultXml2Model( XmlParameter paramXml, Core.Parameters.IParameterProvider dest )
        {
            Tdk.Ensure.Argument.True( !( paramXml.XmlValue is IXmlParameterProvider ) );
            this.SetParameterValue( dest, paramXml.Name, paramXml.XmlValue );
        }

        /// <summary>
        /// Creates the registered XML type through Activator, so that type needs a public
        /// parameterless constructor. The element's Name is set here, unlike in most dedicated
        /// handlers above.
        /// </summary>
        void DefaultModel2Xml( string paramName, Core.Parameters.IParameterValue value, Type xmlParamType, IXmlParameterProvider dest )
        {
            Tdk.Ensure.Argument.True( !( value.Value is Core.Parameters.IParameterProvider ) );

            XmlParameter xmlParameter = Activator.CreateInstance( xmlParamType ) as XmlParameter;
            xmlParameter.Name = paramName;
            // The value is written through ToString, so the XML parameter type must be able to
            // parse that text back. A float is written in the invariant culture, as XmlFloatParam reads it.
            xmlParameter.XmlValue = value.Value is float ? ( ( float )value.Value ).ToString( System.Globalization.CultureInfo.InvariantCulture ) : value.ToString();

            if ( dest.Parameters == null )
            {
                dest.Parameters = new List<XmlParameter>();
            }

            dest.Parameters.Add( xmlParameter );
        }
        #endregion
    }
}
