/*
 * Request to unlock a single theme, identified only by its integer ThemeId.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Themes.Communication
{
	public class ServerRequestUnlockTheme : BaseServerRequest
	{
		public int ThemeId { get; set; }
	}
}
