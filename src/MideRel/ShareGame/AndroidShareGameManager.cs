using MideRel.Logs;

namespace MideRel.ShareGame
{
	/// <summary>
	/// Share sheet of the Android build; without the platform's share intent nothing can be opened.
	/// </summary>
	public class AndroidShareGameManager : IShareGameManager
	{
		public bool ShareMessage(string title, string message)
		{
			JalsaVio.Log("No share sheet for \"{0}\": {1}", LogLevelType.Warn, title, message);
			return false;
		}
	}
}
