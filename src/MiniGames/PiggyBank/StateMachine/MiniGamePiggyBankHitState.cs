using BoardKings.MiniGames.BaseMiniGame.StateMachine;

namespace BoardKings.MiniGames.PiggyBank.StateMachine
{
    /// <summary>
    /// Its distinct type lets GetBehaviour find the hammer-hit animator state.
    /// </summary>
    public class MiniGamePiggyBankHitState : BaseMiniGameState { }
}
