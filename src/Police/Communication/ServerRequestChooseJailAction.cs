/*
 * Request telling the server which jail action the player chose.
 */
using BoardKings.Game.Communication;

namespace Police.Communication
{
    public class ServerRequestChooseJailAction : BaseServerResourceRequest
    {
        public JailActionType ActionType { get; set; }
    }
}
