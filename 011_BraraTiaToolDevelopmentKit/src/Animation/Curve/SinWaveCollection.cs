namespace BraraTia.ToolDevelopmentKit.Animation.Curve
{
	using BraraTia.ToolDevelopmentKit.Collections;

	/// <summary>
	/// Collection of sin wave.
	/// </summary>
	public class SinWaveCollection : ListDecorator<ISinWave>, ISinWaveCollection
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SinWaveCollection"/> class.
		/// </summary>
		public SinWaveCollection() : base(new ObservableInstanceList<ISinWave>())
		{
		}
	}
}
