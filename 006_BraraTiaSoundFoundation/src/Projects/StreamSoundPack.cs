namespace BraraTia.SoundFoundation.Projects
{
	/// <summary>
	///   Represents a component that contains all streamsound items.
	/// </summary>
	public class StreamSoundPack : SoundSetItemPack
	{
		/// <summary>
		/// Every pack gets this same fixed name through the base constructor.
		/// </summary>
		public const string ComponentName = "@StreamSounds";

		/// <summary>
		///   Initializes a new instance of the <see cref="StreamSoundPack"/> class.
		/// </summary>
		public StreamSoundPack() : base( ComponentName )
		{
		}
	}
}
