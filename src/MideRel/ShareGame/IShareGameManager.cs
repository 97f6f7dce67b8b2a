namespace MideRel.ShareGame
{
	public interface IShareGameManager
	{
		/// <summary>
		/// Opens the platform's share sheet with the text; false when it could not be opened.
		/// </summary>
		bool ShareMessage(string title, string message);
	}
}
