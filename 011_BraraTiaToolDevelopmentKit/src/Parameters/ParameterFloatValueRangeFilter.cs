namespace BraraTia.ToolDevelopmentKit.Parameters
{
  /// <summary>
  /// Filter which limits the parameter value to the specified range.
  /// </summary>
  public class ParameterFloatValueRangeFilter : ParameterValueRangeFilter<float>
  {
    #region Methods (Public)
    /// <summary>
    /// Performs the value of the conversion.
    /// </summary>
    public override object Filter( object objectValue )
    {
      // Requires an exact float; a boxed double or int fails the check instead of being converted,
      // and a null argument throws NullReferenceException.
      Ensure.Argument.True( objectValue.GetType() == typeof( float ) );

      var value = ( float )objectValue;
      var maxima = ( float )MaximumValue;
      var minima = ( float )MinimumValue;
      // For example, 3.5 with limits 0 to 2 becomes 2.
      var result = FloatUtility.Clamp( value, minima, maxima );

      return result;
    }
    /// <summary>
    /// Constructor
    /// </summary>
    public ParameterFloatValueRangeFilter() : this( 0f, 0f )
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="minimum">Minimum value.</param>
    /// <param name="maximum">Maximum value.</param>
    public ParameterFloatValueRangeFilter( float minimum, float maximum )
    {
      // Equal limits are allowed and pin the value to that single number.
      Ensure.Argument.True( minimum <= maximum );

      MinimumValue = minimum;
      MaximumValue = maximum;
    }
    #endregion
  }
}
