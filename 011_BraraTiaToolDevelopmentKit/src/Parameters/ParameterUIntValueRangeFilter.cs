namespace BraraTia.ToolDevelopmentKit.Parameters
{
  /// <summary>
  /// Filter which limits the parameter value to the specified range.
  /// </summary>
  public class ParameterUIntValueRangeFilter : ParameterValueRangeFilter<uint>
  {
    #region Methods (Public)
    /// <summary>
    /// Performs the value of the conversion.
    /// </summary>
    public override object Filter( object objectValue )
    {
      // Requires an exact uint, so a boxed int such as 5 is rejected even though its value would
      // fit.
      Ensure.Argument.True( objectValue.GetType() == typeof( uint ) );

      var value = ( uint )objectValue;
      var maxima = ( uint )MaximumValue;
      var minima = ( uint )MinimumValue;
      // For example, 300 with limits 10 to 200 becomes 200; values below the minimum become the
      // minimum.
      var result = UIntUtility.Clamp( value, minima, maxima );
      return result;
    }
    #endregion

    #region Methods (Public)
    /// <summary>
    /// Constructor
    /// </summary>
    public ParameterUIntValueRangeFilter() : this( 0, 0 )
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="minimum">Minimum value.</param>
    /// <param name="maximum">Maximum value.</param>
    public ParameterUIntValueRangeFilter( uint minimum, uint maximum )
    {
      Ensure.Argument.True( minimum <= maximum );

      MinimumValue = minimum;
      MaximumValue = maximum;
    }
    #endregion
  }
}
