/*
 * Kinds of challenge: tournament, single player, top-X players, or raffle.
 */
namespace BoardKings.Challenge.Data
{
    public enum TrialTypes
    {
        Tournament,
        SinglePlayer,
        TopXPlayers,
        Raffle
    }
}
