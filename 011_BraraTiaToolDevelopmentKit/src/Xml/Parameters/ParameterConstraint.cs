/*
 * Declares the XML-serializable form of a parameter constraint. A ParameterConstraintXml carries
 * source and destination paths, an enable flag written as an attribute, and one function object
 * from the abstract ParameterConstraintFunctionXml family. Two function variants are defined: a
 * plain value substitution with no data of its own, and a Matrix34 substitution that adds matrix
 * flags and an offset matrix.
 */
namespace BraraTia.ToolDevelopmentKit.Xml.Parameters
{
  using System.Xml.Serialization;

  [XmlType( "ParameterConstraintFunction" )]
  public abstract class ParameterConstraintFunctionXml
  { }

  [XmlType( "ParameterConstraint" )]
  [Conversion.CoupledType( typeof( BraraTia.ToolDevelopmentKit.Parameters.ParameterConstraint ) )]
  public class ParameterConstraintXml
  {
    #region private member

    string sourcePath = string.Empty;
    string destinationPath = string.Empty;
    bool isEnable = false;
    /// <summary>
    /// Holds no value until set, and the Function property has no XmlElement type list, so the
    /// concrete function subclasses are not named on this property.
    /// </summary>
    ParameterConstraintFunctionXml function;

    #endregion

    #region property

    [XmlElement]
    public string SourcePath { get { return this.sourcePath; } set { this.sourcePath = value; } }

    [XmlElement]
    public string DestinationPath { get { return this.destinationPath; } set { this.destinationPath = value; } }

    [XmlAttribute]
    public bool IsEnable { get { return this.isEnable; } set { this.isEnable = value; } }

    /// <summary>
    /// 参考にする関数を取得/設定します。
    /// </summary>
    [GenerateXmlAttributeOverrides]
    public ParameterConstraintFunctionXml Function { get { return this.function; } set { this.function = value; } }

    #endregion
  }

  [XmlType( "ParameterValueSubstitution" )]
  [Conversion.CoupledType( typeof( BraraTia.ToolDevelopmentKit.Parameters.ParameterValueSubstitution ) )]
  public class ParameterValueSubstitutionXml
    : ParameterConstraintFunctionXml
  {
  }

  [XmlType( "ParameterMatrix34ValueSubstitution" )]
  [Conversion.CoupledType( typeof( BraraTia.ToolDevelopmentKit.Parameters.ParameterMatrix34ValueSubstitution ) )]
  public class ParameterMatrix34ValueSubstitutionXml
    : ParameterConstraintFunctionXml
  {
    #region field

    /// <summary>
    /// Defaults to SR combined with T, so a document without a MatrixFlag attribute leaves both
    /// flags set after XmlSerializer reads it.
    /// </summary>
    BraraTia.ToolDevelopmentKit.Parameters.ParameterMatrix34ValueSubstitution.MatrixFlags matrixFlag = BraraTia.ToolDevelopmentKit.Parameters.ParameterMatrix34ValueSubstitution.MatrixFlags.SR | BraraTia.ToolDevelopmentKit.Parameters.ParameterMatrix34ValueSubstitution.MatrixFlags.T;

    #endregion

    #region property

    [XmlAttribute]
    public BraraTia.ToolDevelopmentKit.Parameters.ParameterMatrix34ValueSubstitution.MatrixFlags MatrixFlag
    {
      get
      {
        return this.matrixFlag;
      }

      set
      {
        if ( this.matrixFlag == value )
        {
          return;
        }

        this.matrixFlag = value;
      }
    }

    /// <summary>
    /// This auto-property has no initializer, so it stays null unless an OffsetMatrix element is
    /// present.
    /// </summary>
    [XmlElement]
    public Matrix34Xml OffsetMatrix { get; set; }

    #endregion
  }
}
