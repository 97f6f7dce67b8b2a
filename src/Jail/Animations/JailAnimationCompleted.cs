/*
 * Empty BasicAnimationState subclasses that exist as separate types so JailAnimationView can fetch
 * each with GetBehaviour<T>.
 */
using UnityEngine;
using BoardKings.Utils.Animation;

namespace BoardKings.Jail.Animations
{
    public class JailEnterAnimationCompleteStateMachineBehaviour : BasicAnimationState
    { 

    }
    
    public class JailExitAnimationCompleteStateMachineBehaviour : BasicAnimationState 
    { 

    }
}
