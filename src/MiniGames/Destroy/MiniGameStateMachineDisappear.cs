/*
 * Animator state type whose Exited event MiniGameDestroyView waits on before finishing.
 */
using BoardKings.MiniGames.BaseDropMiniGame;

namespace BoardKings.MiniGames.Destroy {
	public class MiniGameStateMachineDisappear : BaseMiniGameStateMachine { }
}
