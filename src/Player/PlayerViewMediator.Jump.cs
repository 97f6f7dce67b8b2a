using System;
using UnityEngine;

namespace BoardKings.Player
{
    public partial class PlayerViewMediator
    {
        /// <summary>
        /// Jumps the piece between two world positions; onEnd runs when it has landed.
        /// </summary>
        private void OnRequestJumpFromToWorldPosition(PlayerJumpFromPositionToPositionData jumpData, Action onEnd)
        {
            MediatedPlayerView.PlayerAnimationState = PlayerAnimationState.Idle;
            MediatedPlayerView.JumpPlayerToPosition(jumpData.FromPosition, jumpData.ToPosition, jumpData.TargetScale, jumpData.Forward)
                .Then(() =>
                {
                    if (onEnd != null)
                    {
                        onEnd();
                    }
                });
        }
    }
}
