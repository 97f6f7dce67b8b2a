/*
 * Marker BasicAnimationState type that ImpactRingEffect looks up on its animator.
 */
using BoardKings.Utils.Animation;

namespace BoardKings.MiniGames.Destroy.Effects {
	public class ImpactRingAnimationState : BasicAnimationState { }
}
