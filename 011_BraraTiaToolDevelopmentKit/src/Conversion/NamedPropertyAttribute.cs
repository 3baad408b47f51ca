using System;

namespace BraraTia.ToolDevelopmentKit.Conversion
{
  /// <summary>
  /// Flags that binds the element name when the collection.
  /// </summary>
  public class NamedPropertyAttribute : Attribute
  {
    private string _name;

    /// <summary>
    /// Name contained in the XML.
    /// </summary>
    public string Name
    {
      get { return _name; }
      set 
      {
        // Only the setter checks for empty; the constructor stores the name as given.
        Ensure.Argument.StringNotEmpty( value );
        _name = value; 
      }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="name">Name contained in the XML.</param>
    public NamedPropertyAttribute( string name )
    {
      _name = name;
    }
  }
}
