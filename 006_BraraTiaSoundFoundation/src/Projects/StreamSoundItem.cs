namespace BraraTia.SoundFoundation.Projects
{
	/// <summary>
	///	  Represents a component that contains streamsound to be shared in the soundset.
	/// </summary>
	public class StreamSoundItem : Component
	{
		/// <summary>
		/// Plain field, so assigning it raises no parameter change event.
		/// </summary>
		private StreamSound streamSound;

		/// <summary>
		///	  A streamsound for the streamsoundItem.
		/// </summary>
		public StreamSound StreamSound
		{
			get
			{
				return this.streamSound;
			}

			set
			{
				this.streamSound = value;
			}
		}
	}
}
