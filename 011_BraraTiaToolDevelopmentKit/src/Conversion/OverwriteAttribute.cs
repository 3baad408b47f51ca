using System;

namespace BraraTia.ToolDevelopmentKit.Conversion
{
  /// <summary>
  /// Specify how to overwrite the conversion destination object in conversions XML from or XML to.
  /// </summary>
  public class OverwriteAttribute : Attribute
  {
    /// <summary>
    /// Overwrite method enumeration.
    /// </summary>
    public enum KindType
    {
      /// <summary>
      /// The numeric values are explicit, so reordering members does not change them.
      /// </summary>
      None = 0, //!<  None.

      /// <summary>
      /// Three list modes separate replacing, appending and assigning items one by one; Set covers
      /// non-list values.
      /// </summary>
      ListSet = 1,            //!<  List contents are set.
      ListAppend = 2,         //!<  List contents are added.
      ListSetOneByOne = 3,    //!<  List contents are set one by one.
          
      Set = 4,                //!<  Value is set.

      Replace = ListSet,      //!<  Other name for ListSet.
      Overwrite = ListSetOneByOne, //!<  Other name for ListSetOneByOne.
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="kind">Overwrite method enumeration.</param>
    public OverwriteAttribute( KindType kind )
    {
      this.Kind = kind;
    }

    /// <summary>
    /// Overwrite method enumeration.
    /// </summary>
    public KindType Kind
    {
      get { return _kind; }
      set { _kind = value; }
    }

    private KindType _kind;
  }
}
