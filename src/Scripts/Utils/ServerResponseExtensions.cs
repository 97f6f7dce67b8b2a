/*
 * Reports a double only when a response holds exactly two dice results and both are equal.
 */
using BoardKings.Dice.Communication;

namespace BoardKings.Scripts.Utils
{
    public static class ServerResponseExtensions
    {
        public static bool IsDouble(this IDiceResultsServerResponse response)
        {
            return response.DiceResults.Count == 2 && response.DiceResults[0] == response.DiceResults[1];
        }
    }
}
