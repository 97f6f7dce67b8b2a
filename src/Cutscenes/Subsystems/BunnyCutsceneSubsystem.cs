/*
 * Plays bunny cutscene steps as a coroutine. It borrows the bunnies displayer from the display
 * manager and turns each step into one displayer call. If the step should be waited for and the
 * call returned a promise, it yields each frame until that promise settles. Instant steps such as
 * spawn, stop, visibility and animation return no promise and finish in the same frame. A move to
 * a location keeps the bunny's current rotation unless UseRotation is set, and a move to another
 * bunny stops a fixed distance from it.
 */
using System.Collections;
using BoardKings.Cutscenes.Action;
using BoardKings.DependencyBunnies;
using BoardKings.Game.DisplayManager;
using RSG;
using UnityEngine;

namespace BoardKings.Cutscenes.Subsystems
{
    /// <summary>
    /// Plays the bunny actions of a cutscene on the bunnies displayer; actions that should be waited for hold the
    /// cutscene until the bunny is done.
    /// </summary>
    public class BunnyCutsceneSubsystem : BaseCutsceneSubsystem, IBunnyCutsceneSubsystem, IDisplayBorrower
    {
        /// <summary>
        /// Gap, in world units, left between a bunny and the bunny it moves to.
        /// </summary>
        private const float DISTANCE_TO_OTHER_BUNNY = 1.5f;

        [Inject] public IDisplayManager DisplayManager { get; private set; }

        public override GeneralCutsceneActionType CutsceneSubsystemType { get { return GeneralCutsceneActionType.BunnyAction; } }

        public override IEnumerator HandleCutsceneAction(CutsceneActionBase action)
        {
            var bunnyAction = action as BunnyCutsceneActionBase;
            // A step of any other kind ends the coroutine at once, without touching IsWorking.
            if (bunnyAction == null)
            {
                yield break;
            }

            IsWorking = true;
            IPromise promise = null;
            // promise stays null unless the callback runs and the action returns one.
            DisplayManager.UseDisplayer<IDependencyBunniesDisplayer>(this, displayer => promise = Perform(displayer, bunnyAction));

            if (promise != null && bunnyAction.ShouldWait)
            {
                bool isDone = false;
                // Rejection and resolution both end the wait, so a failed move does not stall the
                // cutscene.
                promise.Catch(exception => isDone = true).Then(() => isDone = true);
                while (!isDone)
                {
                    yield return null;
                }
            }
            IsWorking = false;
        }

        private IPromise Perform(IDependencyBunniesDisplayer displayer, BunnyCutsceneActionBase action)
        {
            switch (action.BunnyActionType)
            {
                case BunnyActionType.Spawn:
                    var spawn = (SpawnBunnyCutsceneAction)action;
                    displayer.SpawnBunnyAtLocation(spawn.Bunny, spawn.Position, spawn.Rotation);
                    return null;
                case BunnyActionType.StopMovement:
                    displayer.StopBunnyMovement(action.Bunny);
                    return null;
                case BunnyActionType.ToggleVisibility:
                    displayer.ShowHideBunny(action.Bunny, ((HideShowBunnyCutsceneAction)action).IsVisible);
                    return null;
                case BunnyActionType.Animate:
                    displayer.AnimateBunny(action.Bunny, ((AnimateBunnyCutsceneAction)action).AnimationType);
                    return null;
                case BunnyActionType.Talk:
                    return displayer.BunnyTalk(action.Bunny, ((BunnyTalkCutsceneAction)action).ChatType);
                case BunnyActionType.MoveToPosition:
                case BunnyActionType.JumpToPosition:
                    return MoveToLocation(displayer, (MoveBunnyToLocationCutsceneAction)action);
                case BunnyActionType.MoveToBunny:
                case BunnyActionType.JumpToBunny:
                    return MoveToBunny(displayer, (MoveBunnyToBunnyCutsceneAction)action);
                default:
                    return null;
            }
        }

        private static IPromise MoveToLocation(IDependencyBunniesDisplayer displayer, MoveBunnyToLocationCutsceneAction action)
        {
            Transform bunny = displayer.GetBunnyTransform(action.Bunny);
            // When the bunny transform is missing, the requested rotation is used instead.
            Quaternion rotation = action.UseRotation || bunny == null ? action.Rotation : bunny.rotation;
            if (!action.IsJump)
            {
                return displayer.MoveBunnyToLocation(action.Bunny, action.Position, rotation);
            }
            // Only jumps take a duration; zero or less becomes null, so the displayer uses its own
            // timing.
            float? duration = action.Duration > 0f ? action.Duration : (float?)null;
            return displayer.JumpBunnyToLocation(action.Bunny, action.Position, rotation, duration);
        }

        /// <summary>
        /// The bunny stops short of the other bunny, on the side it comes from.
        /// </summary>
        private static IPromise MoveToBunny(IDependencyBunniesDisplayer displayer, MoveBunnyToBunnyCutsceneAction action)
        {
            Transform bunny = displayer.GetBunnyTransform(action.Bunny);
            Transform target = displayer.GetBunnyTransform(action.TargetBunny);
            // Direction points from the target to the mover. For example, a mover at (3,0,0) and a
            // target at the origin give (1,0,0), so the mover stops at (1.5,0,0).
            Vector3 direction = bunny != null && target != null ? (bunny.position - target.position).normalized : Vector3.forward;
            // Two bunnies at the same spot give a zero vector, which is replaced by forward.
            if (direction == Vector3.zero)
            {
                direction = Vector3.forward;
            }
            return action.IsJump
                ? displayer.JumpBunnyToBunny(action.Bunny, action.TargetBunny, direction, DISTANCE_TO_OTHER_BUNNY)
                : displayer.MoveBunnyToBunny(action.Bunny, action.TargetBunny, direction, DISTANCE_TO_OTHER_BUNNY);
        }
    }
}
