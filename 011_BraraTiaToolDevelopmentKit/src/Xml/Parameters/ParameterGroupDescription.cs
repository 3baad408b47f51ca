/*
 * Declares the XML form of a named group of parameter descriptions, plus the abstract hierarchy of
 * value filters that a ParameterDescriptionXml can carry. Range filters share one pair of
 * MaximumValue and MinimumValue members typed as object. The color, float and int subclasses add
 * no members and differ only in their XML type name and the Parameters type given to CoupledType.
 */
namespace BraraTia.ToolDevelopmentKit.Xml.Parameters
{
  using System.Collections.Generic;
  using BraraTia.ToolDevelopmentKit.Conversion;
  using System.Xml.Serialization;

  [CoupledType( typeof( BraraTia.ToolDevelopmentKit.Parameters.ParameterGroupDescription ) )]
  [XmlType( "ParameterGroupDescription" )]
  public class ParameterGroupDescriptionXml
  {
    #region field

    private string name = string.Empty;
    /// <summary>
    /// Starts as an empty list, so items can be added to a freshly constructed group directly. The
    /// setter stores whatever it is given, null included.
    /// </summary>
    private List<ParameterDescriptionXml> parameterDescriptions = new List<ParameterDescriptionXml>();

    #endregion

    #region property

    [XmlAttribute]
    public string Name
    {
      get
      {
        return this.name;
      }
      set
      {
        this.name = value;
      }
    }

    [Overwrite( OverwriteAttribute.KindType.ListSet )]
    [GenerateXmlAttributeOverrides]
    public List<ParameterDescriptionXml> ParameterDescriptions
    {
      get
      {
        return this.parameterDescriptions;
      }
      set
      {
        this.parameterDescriptions = value;
      }
    }

    #endregion
  }

  [XmlType( "ParameterValueFilter" )]
  public abstract class ParameterValueFilterXml
  {
    #region ctor

    protected ParameterValueFilterXml()
    { }

    #endregion
  }

  [XmlType( "ParameterValueRangeFilter" )]
  public abstract class ParameterValueRangeFilterXml
    : ParameterValueFilterXml
  {
    #region property

    /// <summary>
    /// Each bound is chosen by its element name; for example,
    /// &lt;FloatMaximumValue&gt;1.5&lt;/FloatMaximumValue&gt; yields a boxed float. The minimum and
    /// maximum need not share a type, since each is read on its own.
    /// </summary>
    [XmlElement( "IntMaximumValue", typeof( int ) )]
    [XmlElement( "FloatMaximumValue", typeof( float ) )]
    [XmlElement( "RgbaColorMaximumValue", typeof( RgbaColorXml ) )]
    public object MaximumValue { get; set; }

    [XmlElement( "IntMinimumValue", typeof( int ) )]
    [XmlElement( "FloatMinimumValue", typeof( float ) )]
    [XmlElement( "RgbaColorMinimumValue", typeof( RgbaColorXml ) )]
    public object MinimumValue { get; set; }

    #endregion
  }

  [CoupledType( typeof( BraraTia.ToolDevelopmentKit.Parameters.ParameterColorValueRangeFilter ) )]
  [XmlType( "ParameterColorValueRangeFilter" )]
  public class ParameterColorValueRangeFilterXml
    : ParameterValueRangeFilterXml
  {
  }

  [XmlType( "ParameterFloatValueRangeFilter" )]
  [CoupledType( typeof( BraraTia.ToolDevelopmentKit.Parameters.ParameterFloatValueRangeFilter ) )]
  public class ParameterFloatValueRangeFilterXml
    : ParameterValueRangeFilterXml
  {
  }

  [XmlType( "ParameterIntValueRangeFilter" )]
  [CoupledType( typeof( BraraTia.ToolDevelopmentKit.Parameters.ParameterIntValueRangeFilter ) )]
  public class ParameterIntValueRangeFilterXml
    : ParameterValueRangeFilterXml
  {
  }

}
