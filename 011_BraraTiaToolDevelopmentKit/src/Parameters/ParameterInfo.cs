using System;

using System.Reflection;

namespace BraraTia.ToolDevelopmentKit.Parameters
{
  /// <summary>
  /// Parameter information.
  /// </summary>
  public class ParameterInfo : IParameterInfo
  {
    #region Member Variables
    private PropertyInfo _propertyInfo;
    private object _defaultValue;
    private IParameterValueFilter _valueFilter;
    #endregion

    #region Properties (Public)
    /// <summary>
    /// Accessor path to the parameter value.
    /// </summary>
    public string Path
    {
      get { return _path; }
    }
    private string _path = string.Empty;


    /// <summary>
    /// Value type of the parameter.
    /// </summary>
    public Type ValueType
    {
      // Reads the stored PropertyInfo, so the checks in DefaultValue and ValueFilter depend on
      // _propertyInfo being set before them.
      get { return _propertyInfo.PropertyType; }
    }


    /// <summary>
    /// Default value of parameter is described on the parameter description.
    /// </summary>
    public object DefaultValue
    {
      get
      {
        return _defaultValue;
      }
      set
      {

        if( value != null )
        {
          // The default must be of the property's type, derive from it or implement it; null is
          // always accepted.
          var checkResult = ParameterTypeUtility.CheckImplement( value.GetType(), ValueType.FullName );
          Ensure.Argument.True( checkResult != ParameterTypeUtility.CheckResult.None );
        }
        _defaultValue = value;
      }
    }

    /// <summary>
    /// Filter for values of the parameter.
    /// </summary>
    public IParameterValueFilter ValueFilter
    {
      get { return _valueFilter; }
      set
      {
        if( value != null )
        {
          // Compares the filter's ValueType with the property type, so for example a float filter
          // on an int property is rejected.
          var checkResult = ParameterTypeUtility.CheckImplement( value.ValueType, ValueType.FullName );
          Ensure.Argument.True( checkResult != ParameterTypeUtility.CheckResult.None );
        }
        _valueFilter = value;
      }
    }
    #endregion

    #region Methods (Public)
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="path">Contains the accessor path to the parameter value.</param>
    /// <param name="propertyInfo">Contains reflection information of the parameter value.</param>
    public ParameterInfo( string path, PropertyInfo propertyInfo )
      : this( path, propertyInfo, null, null )
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="path">Contains the accessor path to the parameter value.</param>
    /// <param name="propertyInfo">Contains reflection information of the parameter value.</param>
    /// <param name="defaultValue">Default value of the parameter.</param>
    /// <param name="valueFilter">Filter for values of the parameter.</param>
    public ParameterInfo( string path, PropertyInfo propertyInfo, object defaultValue, IParameterValueFilter valueFilter )
    {
      Ensure.Argument.NotNull( propertyInfo );

      // _propertyInfo is set before the property setters run, because their type checks read
      // ValueType.
      _path = path;
      _propertyInfo = propertyInfo;
      DefaultValue = defaultValue;
      ValueFilter = valueFilter;
    }

    /// <summary>
    /// Gets the parameter value from the target of parameter.
    /// </summary>
    /// <param name="valueOwner">
    /// The target of parameter.<para/>
    /// Used when <see cref="IParameter.Value"/> of <see cref="IParameter"/> is invoked.
    /// </param>
    /// <returns>Parameter value.</returns>
    public virtual object GetValue( object valueOwner )
    {
      Ensure.Argument.NotNull( valueOwner );
      // Passes no index arguments, so only non-indexed properties are supported.
      return _propertyInfo.GetValue( valueOwner, null );
    }

    /// <summary>
    /// Sets the parameter value for the target of parameter.
    /// </summary>
    /// <param name="valueOwner">
    /// The target of parameter.<para/>
    /// Used when <see cref="IParameter.Value"/> of <see cref="IParameter"/> is invoked.
    /// </param>
    /// <param name="value">New value of parameter.</param>
    public virtual void SetValue( object valueOwner, object value )
    {
      Ensure.Argument.NotNull( valueOwner );

      var parameterValue = value;
      if( ValueFilter != null )
      {
        // The filter may return a new object (a clamped clone for colours), and that object is
        // what gets written.
        parameterValue = ValueFilter.Filter( parameterValue );
      }

      _propertyInfo.SetValue( valueOwner, parameterValue, null );
    }
    #endregion
  }
}
