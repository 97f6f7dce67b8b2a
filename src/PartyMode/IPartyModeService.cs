/*
 * A manager updates from player state flags, starts a party with optional package and transaction
 * ids, and reports a pending party; the service also registers managers.
 */
namespace BoardKings.PartyMode
{
	public interface IPartyModeManager
	{
        void UpdatePartyStatus (Player.PlayerStateFlags playerState);
        void StartParty (string jellyPackageId = null, string transactionId = null);
		bool HasPartyPending { get; }
	}

    public interface IPartyModeService : IPartyModeManager
    {
        void RegisterManager(IPartyModeManager manager);
    }
}
