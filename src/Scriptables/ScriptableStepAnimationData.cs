/*
 * Asset that maps movement animation types to step animation data.
 */
using System.Linq;

using UnityEngine;

using BoardKings.Player;
using BoardKings.Player.Base;

namespace BoardKings.Scriptables {
    [CreateAssetMenu(menuName = "Scriptables/Step Animation Data")]
    public class ScriptableStepAnimationData : ScriptableObject {

        [SerializeField]
        private StepAnimationTypePair[] _playerStepsData = default;
        public StepAnimationTypePair[] PlayerStepsData => _playerStepsData;

        /// <summary>
        /// Returns the StepData of the first pair whose Type matches, or null when none does; a
        /// later pair that repeats a type is never reached.
        /// </summary>
        public PlayerStepAnimationData this[PlayerViewMovementAnimationType type] => _playerStepsData.FirstOrDefault(pair => pair.Type == type)?.StepData;

        [System.Serializable]
        public class StepAnimationTypePair {
            public PlayerViewMovementAnimationType Type;
            public PlayerStepAnimationData StepData;
        }

    }
}
