using System;

namespace BraraTia.ToolDevelopmentKit.Conversion
{
  /// <summary>
  /// Specify a type of another XML and Class that performs a conversion process.
  /// </summary>
  public class CoupledTypeAttribute : Attribute
  {
    /// <summary>
    /// Constructor that uses the default class conversion.
    /// The conversion mode is <see cref="F:BraraTia.ToolDevelopmentKit.Conversion.CoupledTypeAutoMode.None"/>
    /// </summary>
    public CoupledTypeAttribute( System.Type coupledType )
      : this( new Type[] { coupledType }, DefaultConverters.ConvertClass, DefaultConverters.ConvertClass, CoupledTypeAutoMode.None )
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="coupledType">Class name in the XML.</param>
    /// <param name="handlerType">Name of the class.</param>
    /// <param name="handlerName">Name of the method for both conversion.</param>
    public CoupledTypeAttribute( Type coupledType, Type handlerType, string handlerName )
      : this( coupledType, handlerType, handlerName, handlerName )
    {
    }

    /// <summary>
    /// Constructor for specifying the process of different conversion direction forward and backward.
    /// </summary>
    /// <param name="coupledType">Class name in the XML.</param>
    /// <param name="handlerType">Name of the class.</param>
    /// <param name="forwardHandlerName">Method name  that converts XML-> Class.</param>
    /// <param name="backWordHandlerName">Method name  that converts Class-> XML.</param>
    public CoupledTypeAttribute( Type coupledType, Type handlerType, string forwardHandlerName, string backWordHandlerName )
      : this( coupledType, handlerType, forwardHandlerName, backWordHandlerName, CoupledTypeAutoMode.None )
    {
    }


    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="coupledType">Class name in the XML.</param>
    /// <param name="handlerType">Name of the class.</param>
    /// <param name="forwardHandlerName">Method name  that converts XML-> Class.</param>
    /// <param name="backWordHandlerName">Method name  that converts Class-> XML.</param>
    /// <param name="coupledTypeAutoMode">Value that indicates how converts the expected type for conversion.</param>
    public CoupledTypeAttribute( Type coupledType, Type handlerType, string forwardHandlerName, string backWordHandlerName, CoupledTypeAutoMode coupledTypeAutoMode )
      : this( new Type[] { coupledType }, handlerType, forwardHandlerName, backWordHandlerName, coupledTypeAutoMode )
    {
    }

    /// <summary>
    /// Constructor for multiple conversion capable.
    /// </summary>
    /// <param name="coupledTypes">Class name in the XML.</param>
    /// <param name="handlerType">Name of the class.</param>
    /// <param name="forwardHandlerName">Method name  that converts XML-> Class.</param>
    /// <param name="backWordHandlerName">Method name  that converts Class-> XML.</param>
    public CoupledTypeAttribute( Type[] coupledTypes, Type handlerType, string forwardHandlerName, string backWordHandlerName )
      : this( coupledTypes, handlerType, forwardHandlerName, backWordHandlerName, CoupledTypeAutoMode.None )
    {
    }

    /// <summary>
    /// Constructor for multiple conversion capable.
    /// </summary>
    /// <param name="coupledTypes">Class name in the XML.</param>
    /// <param name="handlerType">Name of the class.</param>
    /// <param name="forwardHandlerName">Method name  that converts XML-> Class.</param>
    /// <param name="backWordHandlerName">Method name  that converts Class-> XML.</param>
    /// <param name="coupledTypeAutoMode">Value that indicates how converts the expected type for conversion.</param>
    public CoupledTypeAttribute( Type[] coupledTypes, Type handlerType, string forwardHandlerName, string backWordHandlerName, CoupledTypeAutoMode coupledTypeAutoMode )
      : this( coupledTypes, GetConvertHandler( handlerType, forwardHandlerName ), GetConvertHandler( handlerType, backWordHandlerName ), coupledTypeAutoMode )
    {
    }

    /// <summary>
    /// Constructor for multiple conversion capable.
    /// </summary>
    /// <param name="coupledTypes">Class name in the XML.</param>
    /// <param name="forwardConvertHandler">
    /// Delegate of conversion process when converting from XML to class.
    /// </param>
    /// <param name="backwardConvertHandler">
    /// Delegate of conversion process when converting from class to XML.
    /// </param>
    /// <param name="coupledTypeAutoMode">Value that indicates how converts the expected type for conversion.</param>
    public CoupledTypeAttribute( Type[] coupledTypes, ConvertHandler forwardConvertHandler, ConvertHandler backwardConvertHandler, CoupledTypeAutoMode coupledTypeAutoMode )
    {
      Ensure.Argument.NotNull( coupledTypes );
      Ensure.Argument.NotNull( forwardConvertHandler );
      Ensure.Argument.NotNull( backwardConvertHandler );

      this._coupledTypes = coupledTypes;
      this._forwardConvertHandler = forwardConvertHandler;
      this._backwardConvertHandler = backwardConvertHandler;
      this._coupledTypeAutoMode = coupledTypeAutoMode;
    }

    /// <summary>
    /// Class name in the XML.
    /// </summary>
    public Type[] CoupledTypes
    {
      get { return _coupledTypes; }
      set 
      { 
        Ensure.Argument.NotNull( value );
        _coupledTypes = value; 
      }
    }

    /// <summary>
    /// Value that indicates how converts the expected type for conversion.
    /// </summary>
    public CoupledTypeAutoMode CoupledTypeAutoMode
    {
      get { return _coupledTypeAutoMode; }
    }

    /// <summary>
    /// Delegate of conversion process when converting from XML to class.
    /// </summary>
    public ConvertHandler ForwardConvertHandler
    {
      get { return _forwardConvertHandler; }
    }

    /// <summary>
    /// Delegate of conversion process when converting from class to XML.
    /// </summary>
    public ConvertHandler BackwardConvertHandler
    {
      get { return _backwardConvertHandler; }
    }

    static private ConvertHandler GetConvertHandler( System.Type handlerType, string name )
    {
      try
      {
        // Binds a static method of handlerType by name to the ConvertHandler signature; a missing
        // or mismatched method throws.
        var d = Delegate.CreateDelegate( typeof( ConvertHandler ), handlerType, name ) as ConvertHandler;
        return d;
      }
      catch
      {
        throw new System.ArgumentException( "CoupledTypeAttribute : Can't find convert functions." );
      }
    }

    /// <summary>
    /// CoupledTypes has a setter, so only this field is not readonly.
    /// </summary>
    private Type[] _coupledTypes;
    private readonly ConvertHandler _forwardConvertHandler;
    private readonly ConvertHandler _backwardConvertHandler;
    private readonly CoupledTypeAutoMode _coupledTypeAutoMode;
  }
}
