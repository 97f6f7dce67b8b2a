namespace BoardKings.MiniGames.BaseMiniGame
{
	/// <summary>
	/// The settings a mini game is set up with.
	/// </summary>
	public interface IMiniGameConfig
	{
	}
}
