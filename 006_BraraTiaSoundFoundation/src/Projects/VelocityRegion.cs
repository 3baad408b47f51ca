using System.Diagnostics.CodeAnalysis;

using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Parameters;

namespace BraraTia.SoundFoundation.Projects
{
	/// <summary>
	/// Bank item for one velocity region; changing its file path notifies the router.
	/// </summary>
	public class VelocityRegion : BankItem
	{
		/// <summary>
		///   Constant value indicating the parameter name of envelope.
		/// </summary>
		public const string ParameterNameOfEnvelope = "Envelope";

		/// <summary>
		///   Constant value indicating the parameter name of dataSize.
		/// </summary>
		public const string ParameterNameOfDataSize = "DataSize";

		/// <summary>
		/// These three are plain fields, not parameters, so InitializeParameters never sets them
		/// and changing them raises no change event.
		/// </summary>
		private string waveTime;
		private string waveTick;
		private bool waveLoop;
	   
		/// <summary>
		///   Gets and sets the wave time.
		/// </summary>
		public string WaveTime
		{
			get { return this.waveTime; }
			set { this.waveTime = value; }
		}

		/// <summary>
		///   Gets and sets the wave tick.
		/// </summary>
		public string WaveTick
		{
			get { return this.waveTick; }
			set { this.waveTick = value; }
		}

		/// <summary>
		///   Gets and sets the wave is loop?
		/// </summary>
		public bool WaveLoop
		{
			get { return this.waveLoop; }
			set { this.waveLoop = value; }
		}

		/// <summary>
		///   Gets and sets the file path.
		/// </summary>
		public string FilePath
		{
			get
			{
				return this.GetFilePathValue( "FilePath" );
			}

			set
			{
				this.SetFilePathValue( "FilePath", value );
			}
		}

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
		///   Gets and sets the original key after playing this sound.
		/// </summary>
		public int OriginalKey
		{
			get
			{
				return this.GetIntValue( "OriginalKey" );
			}

			set
			{
				this.SetIntValue( "OriginalKey", value );
			}
		}
		
		/// <summary>
		///   Gets and sets the envelope of this sound.
		/// </summary>
		public Envelope Envelope
		{
			get
			{
				return this.GetEnvelopeValue( ParameterNameOfEnvelope );
			}

			set
			{
				this.SetEnvelopeValue( ParameterNameOfEnvelope, value );
			}
		}

		/// <summary>
		///   Gets and sets the minimum velocity range in the velocity range list.
		/// </summary>
		public int VelocityMin
		{
			get
			{
				return this.GetIntValue( "VelocityMin" );
			}

			set
			{
				this.SetIntValue( "VelocityMin", value );
			}
		}
		
		/// <summary>
		///   Gets and sets the maximum velocity range in the velocity range list.
		/// </summary>
		public int VelocityMax
		{
			get
			{
				return this.GetIntValue( "VelocityMax" );
			}

			set
			{
				this.SetIntValue( "VelocityMax", value );
			}
		}

		/// <summary>
		///   Gets and sets the volume.
		/// </summary>
		public int Volume
		{
			get
			{
				return this.GetIntValue( "Volume" );
			}

			set
			{
				this.SetIntValue( "Volume", value );
			}
		}

		/// <summary>
		///   Gets and sets the wave channel panning.
		/// </summary>
		public int Pan
		{
			get
			{
				return this.GetIntValue( "Pan" );
			}

			set
			{
				this.SetIntValue( "Pan", value );
			}
		}

		/// <summary>
		///   Gets and sets the semitone-based wave pitch.
		/// </summary>
		public int PitchSemitones
		{
			get
			{
				return this.GetIntValue( "PitchSemitones" );
			}

			set
			{
				this.SetIntValue( "PitchSemitones", value );
			}
		}

		/// <summary>
		///   Gets and sets the cent-based wave pitch.
		/// </summary>
		public int PitchCents
		{
			get
			{
				return this.GetIntValue( "PitchCents" );
			}

			set
			{
				this.SetIntValue( "PitchCents", value );
			}
		}
		
		/// <summary>
		///   Gets and sets a true/false value indicating whether the velocity region is percussion mode.
		/// </summary>
		public bool PercussionMode
		{
			get
			{
				return this.GetBoolValue( "PercussionMode" );
			}

			set
			{
				this.SetBoolValue( "PercussionMode", value );
			}
		}
		
		/// <summary>
		///   Gets and sets the key group.
		/// </summary>
		public int KeyGroup
		{
			get
			{
				return this.GetIntValue( "KeyGroup" );
			}

			set
			{
				this.SetIntValue( "KeyGroup", value );
			}
		}

		/// <summary>
		///   Gets and sets the interpolation.
		/// </summary>
		public InterpolationType InterpolationType
		{
			get
			{
				return this.GetValue<InterpolationType>( "InterpolationType" );
			}

			set
			{
				this.SetValue<InterpolationType>( "InterpolationType", value );
			}
		}

		/// <summary>
		///   Gets and sets the Data size of this sound.
		/// </summary>
		public int DataSize
		{
			get
			{
				return GetIntValue( ParameterNameOfDataSize );
			}

			set
			{
				SetIntValue( ParameterNameOfDataSize, value );
			}
		}


		/// <summary>
		///   OnInitializeParameters method that is call to initialize parameters.
		/// </summary>
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1" )]
		protected override void InitializeParameters()
		{
			base.InitializeParameters();

			// An empty path is the default until a wave file is assigned.
			this.SetInstanceFilePathValue( "FilePath", string.Empty );

			this.SetInstanceWaveEncodingValue( "WaveEncoding", WaveEncoding.Adpcm );

			// The original key defaults to 60 within 0 to 127.
			this.SetInstanceIntValue( "OriginalKey", 60, 0, 127 );

			// Attack, decay, sustain and release default to 127; hold defaults to 0.
			this.SetInstanceEnvelopeValue( ParameterNameOfEnvelope, new Envelope() {
				Attack = 127,
				Hold    = 0,
				Decay  = 127,
				Sustain   = 127,
				Release  = 127
			} );

			// Min defaults to 0 and Max to 127. Each is clamped to 0 to 127 on its own, and nothing here
			// keeps Min at or below Max.
			this.SetInstanceIntValue( "VelocityMin", 0, 0, 127 );
			this.SetInstanceIntValue( "VelocityMax", 127, 0, 127 );

			// Same volume and pan ranges and defaults as a stream sound track.
			this.SetInstanceIntValue( "Volume", 127, 0, 255 );
			this.SetInstanceIntValue( "Pan", 64, 0, 127 );

			// Semitones range over ±50 and cents over ±100. For example, +2 semitones and -30
			// cents give 170 cents in total.
			this.SetInstanceIntValue( "PitchSemitones", 0, -50, 50 );
			this.SetInstanceIntValue( "PitchCents", 0, -100, 100 );

			// Sixteen key groups, numbered 0 to 15.
			this.SetInstanceIntValue( "KeyGroup", 0, 0, 15 );

			this.SetInstanceParameterValue( "InterpolationType", new InterpolationTypeParameterValue( InterpolationType.Polyphase ) );

			this.SetInstanceBoolValue( "PercussionMode", false );

			// DataSize starts at -1 and, unlike the other integers, gets no range.
			this.SetInstanceIntValue( ParameterNameOfDataSize, -1 );
		}

		/// <summary>
		///   OnParameterValueChanged method that is call when parameters are changed.
		/// </summary>
		/// 
		/// <param name="e">
		///   A <see cref="ParameterEventArgs">ParameterEventArgs</see>.
		/// </param>
		protected override void OnParameterValueChanged( ParameterEventArgs e )
		{
			base.OnParameterValueChanged( e );

			// Only file path changes raise the extra bubbled event.
			if ( e.Key == "FilePath" )
			{
				this.Router.BubbleEvent( new VelocityRegionFilePathChangedEventArgs() );
			}
		}
	}
}
