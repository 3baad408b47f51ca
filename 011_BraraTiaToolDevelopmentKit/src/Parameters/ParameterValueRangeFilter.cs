using System;

namespace BraraTia.ToolDevelopmentKit.Parameters
{
  /// <summary>
  /// Filter which limits the parameter value to the specified range.
  /// </summary>
  public abstract class ParameterValueRangeFilter<TValue> : IParameterValueRangeFilter
  {
    #region Fields
    /// <summary>
    /// Both limits start at default(TValue), e.g. 0 for numbers and null for reference types such
    /// as IColor.
    /// </summary>
    private TValue _maximumValue = default( TValue );
    private TValue _minimumValue = default( TValue );
    #endregion

    #region Properties
    /// <summary>
    /// Value that represents the upper limit.
    /// </summary>
    public object MaximumValue
    {
      get { return _maximumValue; }
      // The cast throws InvalidCastException when the value is not a TValue; the setters do not
      // check minimum against maximum, only the derived constructors do.
      set { _maximumValue = ( TValue )value; }
    }


    /// <summary>
    /// Value that represents the lower limit.
    /// </summary>
    public object MinimumValue
    {
      get { return _minimumValue; }
      set { _minimumValue = ( TValue )value; }
    }

    /// <summary>
    /// Type of value that was completed by the range.
    /// </summary>
    public Type ValueType
    {
      get { return typeof( TValue ); }
    }
    #endregion

    #region Methods (Public)
    /// <summary>
    /// Performs the value of the conversion.
    /// </summary>
    public abstract object Filter( object objectValue );
    #endregion
  }


}
