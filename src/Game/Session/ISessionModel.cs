/*
 * Holds session identity and counters, filled from the login response passed to Initalize.
 * IsInitialized and LastLoginResponse let callers check for and reread that response, and
 * TravelNumber is the only member with a setter.
 */
using BoardKings.Game.Communication;
using BoardKings.Player;

namespace BoardKings.Game.Session
{
    public interface ISessionModel
    {
        PlayerIdentifierData PlayerIdentifier {get;}
        string PlayerKey {get;}
        int TravelNumber { get; set; }
        int SessionNumber { get; }
		int ClientSessionNumber { get; }
        bool IsInitialized { get; }
        ServerResponseLogin LastLoginResponse { get; }
        void Initalize(ServerResponseLogin loginResponse);
        long? FetchLastLoginTime();
    }
}
