namespace BraraTia.SoundFoundation.Projects
{
	/// <summary>
	///   Represents a component that contains all sound set banks in the active sound set.
	/// </summary>
	public class SoundSetBankPack : SoundSetItemPack
	{
		/// <summary>
		/// Every pack gets this same fixed name through the base constructor.
		/// </summary>
		public const string ComponentName = "@SoundSetBanks";

		/// <summary>
		///   Initializes a new instance of the <see cref="SoundSetBankPack"/> class.
		/// </summary>
		public SoundSetBankPack() : base( ComponentName )
		{
		}
	}
}
