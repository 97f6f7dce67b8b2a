/*
 * Applies a tournament action's score, with an optional world origin point.
 */
using BoardKings.Tournament.Data;
using UnityEngine;

namespace BoardKings.Tournament
{
    public interface ITournamentScoreSetter
    {
        void SetScore(TournamentActionData actionData, Vector3? scoreOrigin = null);
    }
}
