/*
 * A value-type piggy bank mini-game config holding world position, facing and an interactivity
 * flag, beside a carrot amount scale from None to Large.
 */
using BoardKings.MiniGames.BaseMiniGame;
using UnityEngine;

namespace BoardKings.MiniGames.PiggyBank
{
    public enum CarrotAmountType
    {
        None,
        Small,
        Medium,
        Large,
    }

    public struct MiniGamePiggyBankConfig : IMiniGameConfig
    {
        public Vector3 PiggyBankPosition;
        public Vector3 PiggyBankForward;
        public bool IsInteractive;
    }
}
