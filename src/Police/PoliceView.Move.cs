/*
 * Runs as a coroutine that jumps the car over the tiles in order and waits for each jump before
 * the next one. PathTileIndex is updated after every landing. The start event comes before the
 * first jump, and the finish event with the end index comes after the turn trigger.
 */
using System.Collections;
using System.Collections.Generic;
using BoardKings.Path.Data;
using BoardKings.Player.Base;
using BoardKings.Scriptables;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Police
{
    public partial class PoliceView
    {
        /// <summary>
        /// Jumps the car tile by tile along the path, the last jump with the landing animation, and
        /// turns it to face along the last tile.
        /// </summary>
        private IEnumerator StartMoveSequenceRoutine(List<PathTileViewData> tiles, ScriptableStepAnimationData animationData)
        {
            OnPoliceStartTweensSequence.SafeInvoke();
            for (int i = 0; i < tiles.Count; i++)
            {
                PathTileViewData tile = tiles[i];
                bool isLast = i == tiles.Count - 1;
                var stepData = animationData[isLast ? PlayerViewMovementAnimationType.LastMove : PlayerViewMovementAnimationType.Normal];
                // A zero Forward gives no direction to look along, so the car keeps its current
                // rotation for that tile.
                Quaternion rotation = tile.Forward == Vector3.zero ? transform.rotation : Quaternion.LookRotation(tile.Forward);
                // The distance is clamped to at least 1 before it reaches the jumper; for example,
                // 0.4 becomes 1.
                yield return StartCoroutine(_jumper.AnimateToTile(stepData, tile.Position, rotation, Mathf.Max(1f, tile.DistanceFromPreviousTile)));
                PathTileIndex = tile.PathTileIndex;
            }

            // With an empty tile list, the loop is skipped, the end index is the current
            // PathTileIndex, and the finish event still fires.
            _endPathTileIndex = PathTileIndex;
            if (_animator != null)
            {
                _animator.SetTrigger(TurnHash);
            }
            OnPoliceFinishTweensSequence.SafeInvoke(_endPathTileIndex);
        }
    }
}
