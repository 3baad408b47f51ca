using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;

using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Parameters;

using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Projects
{
	/// <summary>
	///   Represents a StreamSoundTrack that corresponds StreamSound's track.
	/// </summary>
	[TypeConverter( typeof( ExpandableObjectConverter ) )]
	public class StreamSoundTrack : Component
	{
		/// <summary>
		///   Gets the maximum number of stream track.
		/// </summary>
		public static int TrackNumberMaximum
		{
			// Fixed at 4 and the same for every instance.
			get
			{
				return 4;
			}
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
		///   Gets and sets the pan.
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
		///   OnInitializeParameters method that is call to initialize parameters.
		/// </summary>
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1" )]
		protected override void InitializeParameters()
		{
			base.InitializeParameters();

			// An empty path is the default until a file is assigned.
			this.SetInstanceFilePathValue( "FilePath", string.Empty );
			// Volume is 0 to 255 with a default of 127, so it can be raised above the default. Pan
			// is 0 to 127 with a default of 64, just above the 63.5 midpoint.
			this.SetInstanceIntValue( "Volume", 127, 0, 255 );
			this.SetInstanceIntValue( "Pan", 64, 0, 127 );
		}
	}
}
