/*
 * Marker BasicAnimationState type from which MiniGameStateMachineDisappear derives.
 */
using BoardKings.Utils.Animation;

namespace BoardKings.MiniGames.BaseDropMiniGame {
	public class BaseMiniGameStateMachine : BasicAnimationState { }
}
