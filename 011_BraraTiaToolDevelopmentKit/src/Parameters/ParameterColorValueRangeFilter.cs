/*
 * Clamps a color value channel by channel between a minimum and a maximum color of the same kind,
 * and returns the clamped copy. The constructor only accepts bounds that are non-null, of the
 * exact same runtime type, and ordered channel by channel. Filter picks the RGBA or HSVA branch
 * from the incoming value's own interface, then writes the clamped channels into the result of
 * Clone() rather than into the passed object.
 */
namespace BraraTia.ToolDevelopmentKit.Parameters
{
  /// <summary>
  /// Filter which limits the parameter value to the specified range.
  /// </summary>
  public class ParameterColorValueRangeFilter : ParameterValueRangeFilter<IColor>
  {
    #region Methods (Public)
    /// <summary>
    /// Performs the value of the conversion.
    /// </summary>
    public override object Filter( object objectValue )
    {
      Ensure.Argument.NotNull( objectValue );
      Ensure.Argument.True( objectValue is IColor );

      // The bounds are read through IColor, and the branch taken by the value decides which of
      // their channels are used. For example, an RGBA value with R 1.5 and bounds R 0 to 1 comes
      // out with R 1.
      var maxColorValue = ( IColor )MaximumValue;
      var minColorValue = ( IColor )MinimumValue;
      IColor clamedValue = null;

      if( objectValue is IRgbaColor )
      {
        var rgba = objectValue as IRgbaColor;
        var rgbaClone = rgba.Clone() as IRgbaColor;

        rgbaClone.R = FloatUtility.Clamp( rgbaClone.R, minColorValue.R, maxColorValue.R );
        rgbaClone.G = FloatUtility.Clamp( rgbaClone.G, minColorValue.G, maxColorValue.G );
        rgbaClone.B = FloatUtility.Clamp( rgbaClone.B, minColorValue.B, maxColorValue.B );
        rgbaClone.A = FloatUtility.Clamp( rgbaClone.A, minColorValue.A, maxColorValue.A );

        clamedValue = rgbaClone;
      }
      else if( objectValue is IHsvaColor)
      {
        var hsva = objectValue as IHsvaColor;
        var hsvaClone = hsva.Clone() as IHsvaColor;

        hsvaClone.H = FloatUtility.Clamp( hsvaClone.H, minColorValue.H, maxColorValue.H );
        hsvaClone.S = FloatUtility.Clamp( hsvaClone.S, minColorValue.S, maxColorValue.S );
        hsvaClone.V = FloatUtility.Clamp( hsvaClone.V, minColorValue.V, maxColorValue.V );
        hsvaClone.A = FloatUtility.Clamp( hsvaClone.A, minColorValue.A, maxColorValue.A );

        clamedValue = hsvaClone;
      }
      else
      {
        // A value that is an IColor but neither IRgbaColor nor IHsvaColor fails here, so null is
        // never returned on success.
        Ensure.Operation.True( false, "Unexpected Value! (ParameterColorValueRangeFilter.Filter)");
      }

      return clamedValue;
    }
    #endregion

    #region Methods (Public)
    /// <summary>
    /// Constructor
    /// </summary>
    public ParameterColorValueRangeFilter()
      : this( new RgbaColor( 0f, 0f, 0f, 0f ), new RgbaColor( 0f, 0f, 0f, 0f ) )
    {
    } 

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="minimum">Minimum value.</param>
    /// <param name="maximum">Maximum value.</param>
    public ParameterColorValueRangeFilter( IColor minimum, IColor maximum )
    {
      Ensure.Argument.NotNull( minimum );
      Ensure.Argument.NotNull( maximum );

      // This compares exact runtime types, so an RGBA minimum paired with an HSVA maximum, or two
      // different classes of the same interface, is rejected.
      Ensure.Argument.True( minimum.GetType() == maximum.GetType() );
      
      // α値は無条件でチェック出来る。
      Ensure.Argument.True( minimum.A <= maximum.A );
      
      // The branch is chosen from the minimum alone, which is enough because the previous check
      // forces the maximum to the same type.
      if( minimum is IRgbaColor )
      {
        Ensure.Argument.True( minimum.R <= maximum.R );
        Ensure.Argument.True( minimum.G <= maximum.G );
        Ensure.Argument.True( minimum.B <= maximum.B );
      }
      else if( minimum is IHsvaColor )
      {
        Ensure.Argument.True( minimum.H <= maximum.H );
        Ensure.Argument.True( minimum.S <= maximum.S );
        Ensure.Argument.True( minimum.V <= maximum.V );
      }
      else
      {
        Ensure.Operation.True( false, "Unexpected Case!" );
      }

      // These setters cast to IColor, so the bounds are stored only after every ordering check has
      // passed.
      MinimumValue = minimum;
      MaximumValue = maximum;
    }
    #endregion
  }
}
