namespace BoardKings.Player
{
	/// <summary>
	/// One avatar (idol) of the player's collection: how often it was collected and its looks.
	/// </summary>
	public class AvatarData
	{
		public int AvatarId { get; set; }
		public int TimesCollected { get; set; }
		public byte AvatarSize { get; set; }
		public byte AvatarType { get; set; }
		public byte HighestAvailableAvatarType { get; set; }
		public IdolRarityType Rarity { get; set; }
		/// <summary>
		/// Set when the avatar's type changed and the change is not shown yet.
		/// </summary>
		public bool DidAvatarTypeModified { get; set; }
	}
}
