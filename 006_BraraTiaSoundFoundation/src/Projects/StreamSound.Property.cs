using System.Diagnostics.CodeAnalysis;

using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Parameters;

namespace BraraTia.SoundFoundation.Projects
{
	/// <summary>
	/// Stream sound whose encoding and pan settings are stored as named parameters.
	/// </summary>
	public class StreamSound : Sound
	{
		/// <summary>
		///   Gets and sets the wave encoding.
		/// </summary>
		public WaveEncoding Encoding
		{
			get
			{
				return this.GetWaveEncodingValue( "WaveEncoding" );
			}

			set
			{
				this.SetWaveEncodingValue( "WaveEncoding", value );
			}
		}

		/// <summary>
		///   Gets and sets the pan mode.
		/// </summary>
		public PanMode PanMode
		{
			get
			{
				return this.GetPanModeValue( "PanMode" );
			}

			set
			{
				this.SetPanModeValue( "PanMode", value );
			}
		}

		/// <summary>
		///   Gets and sets the pan curve.
		/// </summary>
		public PanCurve PanCurve
		{
			get
			{
				return this.GetPanCurveValue( "PanCurve" );
			}

			set
			{
				this.SetPanCurveValue( "PanCurve", value );
			}
		}

		/// <summary>
		///   OnInitializeParameters method that is call to initialize parameters.
		/// </summary>
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1" )]
		protected override void InitializeParameters()
		{
			// The base parameters are set first, so these defaults are added on top of them.
			base.InitializeParameters();

			// Defaults are ADPCM encoding, balance pan mode and a square-root pan curve.
			this.SetInstanceWaveEncodingValue( "WaveEncoding", WaveEncoding.Adpcm );

			this.SetInstancePanModeValue( "PanMode", PanMode.Balance );
			this.SetInstancePanCurveValue( "PanCurve", PanCurve.Sqrt );
		}
	}
}
