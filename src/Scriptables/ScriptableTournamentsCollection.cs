/*
 * Unity asset holding an array of ScriptableTournamentBundle assets in Inspector order.
 */
using UnityEngine;

namespace BoardKings.Scriptables {
    [CreateAssetMenu(menuName = "Scriptables/Tournaments Collection Data")]
    public class ScriptableTournamentsCollection : ScriptableObject {
        public ScriptableTournamentBundle[] Tournaments;
    }
}
