using BoardKings.RemoteEventService.Messages.Players.Common;

namespace BoardKings.RemoteEventService.Messages.Players
{
    /// <summary>
    /// A message broadcasted by the server when a remote player stole from the piggy bank
    /// </summary>
    public sealed class RemotePlayerStealPiggyBankMessage : BaseResourcesTransferMessage
    {
        public RemotePlayerStealPiggyBankMessage()
        {
        }
    }
}
