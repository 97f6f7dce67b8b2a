using BoardKings.MiniGames.BaseMiniGame.StateMachine;

namespace BoardKings.MiniGames.PiggyBank.StateMachine
{
    /// <summary>
    /// Its distinct type lets GetBehaviour find the aiming idle animator state.
    /// </summary>
    public class MiniGamePiggyBankIdleState : BaseMiniGameState { }
}
