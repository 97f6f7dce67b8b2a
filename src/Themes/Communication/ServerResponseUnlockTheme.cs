/*
 * Response to a theme unlock, carrying player metadata and a nullable skin id typed as byte.
 */
using BoardKings.Player;
using BoardKings.Game.Communication;

namespace BoardKings.Themes.Communication
{
	public class ServerResponseUnlockTheme : BaseServerResponse
	{
		public PlayerMetaData MetaData { get; set; }
        public byte? CurrentSkinId { get; set; }
	}
}
