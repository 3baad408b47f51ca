/*
 * Defines the XML form of one parameter description: a path, the name of the value owner's type,
 * an optional default value and an optional value filter. For each polymorphic member, the element
 * name decides which concrete type is stored.
 */
namespace BraraTia.ToolDevelopmentKit.Xml.Parameters
{
  using BraraTia.ToolDevelopmentKit.Conversion;
  using System.Xml.Serialization;

  [XmlType( "ParameterDescription" )]
  [CoupledType( typeof( BraraTia.ToolDevelopmentKit.Parameters.ParameterDescription ) )]
  public class ParameterDescriptionXml
  {
    #region field

    /// <summary>
    /// Both strings start empty, and their setters pass each value through Ensure.Argument.NotNull
    /// before storing it.
    /// </summary>
    private string path = string.Empty;
    private string valueOwnerTypeName = string.Empty;

    #endregion

    #region property

    [XmlElement]
    public string Path
    {
      get
      {
        return this.path;
      }
      set
      {
        Ensure.Argument.NotNull( value );

        this.path = value;
      }
    }

    /// <summary>
    /// The element name picks the stored type. For example, &lt;IntValue&gt;3&lt;/IntValue&gt;
    /// reads back as a boxed int 3, while &lt;FloatValue&gt;3&lt;/FloatValue&gt; gives a float. A
    /// value of any type not listed here cannot be written.
    /// </summary>
    [XmlElement( "BoolValue", typeof( bool ) )]
    [XmlElement( "FloatValue", typeof( float ) )]
    [XmlElement( "IntValue", typeof( int ) )]
    [XmlElement( "Vector1Value", typeof( Vector1Xml ) )]
    [XmlElement( "Vector2Value", typeof( Vector2Xml ) )]
    [XmlElement( "Vector3Value", typeof( Vector3Xml ) )]
    [XmlElement( "Vector4Value", typeof( Vector4Xml ) )]
    [XmlElement( "Matrix34Value", typeof( Matrix34Xml ) )]
    [XmlElement( "TransformValue", typeof( TransformXml ) )]
    [XmlElement( "RgbaColorValue", typeof( RgbaColorXml ) )]
    public object DefaultValue { get; set; }

    [XmlElement( typeof( ParameterColorValueRangeFilterXml ) )]
    [XmlElement( typeof( ParameterFloatValueRangeFilterXml ) )]
    [XmlElement( typeof( ParameterIntValueRangeFilterXml ) )]
    public ParameterValueFilterXml ValueFilter { get; set; }

    [XmlAttribute]
    public string ValueOwnerTypeName
    {
      get
      {
        return this.valueOwnerTypeName;
      }

      set
      {
        Ensure.Argument.NotNull( value );

        this.valueOwnerTypeName = value;
      }
    }

    #endregion
  }
}
