/*
 * Inherits BasicAnimationState unchanged, giving rebuild states a type of their own.
 */
using BoardKings.Utils.Animation;

namespace BoardKings.Building
{
	public class RebuildAnimationStateMachineBehaviour : BasicAnimationState
	{
	}
}
