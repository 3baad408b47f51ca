namespace BraraTia.ToolDevelopmentKit.Parameters
{
  /// <summary>
  /// Filter which limits the parameter value to the specified range.
  /// </summary>
  public class ParameterIntValueRangeFilter : ParameterValueRangeFilter<int>
  {
    #region Method (Public)

    /// <summary>
    /// Performs the value of the conversion.
    /// </summary>
    public override object Filter( object objectValue )
    {
      // Only a boxed int passes; long, short or null input is rejected before the cast.
      Ensure.Argument.True( objectValue.GetType() == typeof( int ) );

      var value = ( int )objectValue;
      var maxima = ( int )MaximumValue;
      var minima = ( int )MinimumValue;
      // For example, -5 with limits 0 to 10 becomes 0.
      var result = IntUtility.Clamp( value, minima, maxima );

      return result;
    }
    /// <summary>
    /// Constructor
    /// </summary>
    public ParameterIntValueRangeFilter() : this( 0, 0 )
    {
    } 

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="minimum">Minimum value.</param>
    /// <param name="maximum">Maximum value.</param>
    public ParameterIntValueRangeFilter( int minimum, int maximum )
    {
      Ensure.Argument.True( minimum <= maximum );

      MinimumValue = minimum;
      MaximumValue = maximum;
    }
    #endregion
  }
}
