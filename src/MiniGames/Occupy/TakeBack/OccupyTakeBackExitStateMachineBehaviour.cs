/*
 * Animation state behaviour whose ExitSignal OccupyTakeBackView listens to.
 */
using BoardKings.Utils.Animation;

namespace BoardKings.Minigames.Occupy.TakeBack
{
    public class OccupyTakeBackExitStateMachineBehaviour : BasicAnimationState
    {
    }
}
