using BoardKings.MiniGames.BaseMiniGame.StateMachine;

namespace BoardKings.MiniGames.PiggyBank.StateMachine
{
    /// <summary>
    /// Its distinct type lets GetBehaviour find the post-hit recoil animator state.
    /// </summary>
    public class MiniGamePiggyBankRecoilState : BaseMiniGameState { }
}
