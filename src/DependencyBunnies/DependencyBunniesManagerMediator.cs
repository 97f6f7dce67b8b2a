/*
 * Implements the bunnies displayer on top of the manager view and registers itself with the
 * display manager when mediated. Each call looks the bunny up by type. A missing bunny makes the
 * call do nothing, and calls that return a promise then resolve at once. Moves and jumps start
 * from the bunny's current position unless a start point is given, and they return the bunny's own
 * promise. A talk dispatches the mayor chat and returns a promise that the next chat-ended signal
 * settles.
 */
using BoardKings.Cutscenes.Action;
using BoardKings.DependencyBunnies.Signals;
using BoardKings.Game.DisplayManager;
using RSG;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.DependencyBunnies
{
    /// <summary>
    /// Serves the bunnies of the manager view as the bunnies displayer that cutscenes drive: spawning, moving,
    /// jumping, animating and talking. A talk is the mayor chat, done when the chat ends.
    /// </summary>
    public class DependencyBunniesManagerMediator : Mediator, IDependencyBunniesDisplayer
    {
        [Inject] public DependencyBunniesManagerView MediatedView { get; private set; }
        [Inject] public IDisplayManager DisplayManager { get; private set; }
        [Inject] public StartMayorChatSignal StartMayorChatSignal { get; private set; }
        [Inject] public MayorChatEndedSignal MayorChatEndedSignal { get; private set; }

        public override void OnRegister()
        {
            // Registering in OnRegister makes the displayer available once the view is mediated.
            DisplayManager.RegisterDisplayer<IDependencyBunniesDisplayer>(this);
        }

        public void SpawnBunnyAtLocation(DependencyBunnyType bunnyType, Vector3 location, Quaternion rotation)
        {
            var bunny = MediatedView.GetBunny(bunnyType);
            if (bunny == null)
            {
                return;
            }
            // Activated before Spawn so that a bunny hidden by ShowHideBunny appears again.
            bunny.gameObject.SetActive(true);
            bunny.Spawn(MediatedView, location, rotation);
        }

        public void ShowHideBunny(DependencyBunnyType bunnyType, bool show)
        {
            var bunny = MediatedView.GetBunny(bunnyType);
            if (bunny != null)
            {
                bunny.gameObject.SetActive(show);
            }
        }

        public void StopBunnyMovement(DependencyBunnyType bunnyType)
        {
            var bunny = MediatedView.GetBunny(bunnyType);
            if (bunny != null)
            {
                bunny.StopAllMovement();
            }
        }

        public IPromise MoveBunnyToLocation(DependencyBunnyType bunnyType, Vector3 moveLocation, Quaternion rotation, Vector3? startPoint = null)
        {
            var bunny = MediatedView.GetBunny(bunnyType);
            // startPoint lets a caller begin the move somewhere other than where the bunny stands.
            return bunny == null ? Promise.Resolved() : bunny.MoveBunny(startPoint ?? bunny.transform.position, moveLocation, rotation);
        }

        public IPromise MoveBunnyToBunny(DependencyBunnyType bunnyType, DependencyBunnyType toBunnyType, Vector3 bunnyDirection, float distance, Vector3? startPoint = null)
        {
            var bunny = MediatedView.GetBunny(bunnyType);
            var target = MediatedView.GetBunny(toBunnyType);
            if (bunny == null || target == null)
            {
                return Promise.Resolved();
            }
            // The end point sits distance units from the target along bunnyDirection. For example,
            // a target at (0,0,0), a direction of (2,0,0) and a distance of 1.5 give (1.5,0,0).
            Vector3 end = target.transform.position + bunnyDirection.normalized * distance;
            // The bunny faces back along -bunnyDirection, toward the target.
            return bunny.MoveBunny(startPoint ?? bunny.transform.position, end, Quaternion.LookRotation(-bunnyDirection));
        }

        public IPromise JumpBunnyToLocation(DependencyBunnyType bunnyType, Vector3 jumpLocation, Quaternion rotation, float? jumpDuration = null, Vector3? startPoint = null)
        {
            var bunny = MediatedView.GetBunny(bunnyType);
            // JumpBunny takes a facing vector, so the rotation is turned into its forward
            // direction.
            return bunny == null ? Promise.Resolved()
                : bunny.JumpBunny(startPoint ?? bunny.transform.position, jumpLocation, rotation * Vector3.forward, jumpDuration);
        }

        public IPromise JumpBunnyToBunny(DependencyBunnyType bunnyType, DependencyBunnyType toBunnyType, Vector3 bunnyDirection, float distance, float? jumpDuration = null, Vector3? startPoint = null)
        {
            var bunny = MediatedView.GetBunny(bunnyType);
            var target = MediatedView.GetBunny(toBunnyType);
            if (bunny == null || target == null)
            {
                return Promise.Resolved();
            }
            Vector3 end = target.transform.position + bunnyDirection.normalized * distance;
            // A null jumpDuration is passed through for JumpBunny to handle.
            return bunny.JumpBunny(startPoint ?? bunny.transform.position, end, -bunnyDirection, jumpDuration);
        }

        public IPromise BunnyTalk(DependencyBunnyType bunnyType, MayorChatType mayorChatType)
        {
            var promise = new Promise();
            var bunny = MediatedView.GetBunny(bunnyType);
            // The listener is added before the dispatch so that a chat ending during the dispatch
            // still resolves the promise. AddOnce removes the listener after one firing.
            MayorChatEndedSignal.AddOnce(() => promise.Resolve());
            // When no bunny is found, the chat still starts, with a null mayor transform.
            StartMayorChatSignal.Dispatch(new StartMayorChatSignalContext
            {
                NewMayorTransform = bunny != null ? bunny.BunnyTransform : null,
                MayorChatType = mayorChatType
            });
            return promise;
        }

        public Transform GetBunnyTransform(DependencyBunnyType bunnyType)
        {
            var bunny = MediatedView.GetBunny(bunnyType);
            // Null when the view has no bunny of that type.
            return bunny != null ? bunny.BunnyTransform : null;
        }

        public void AnimateBunny(DependencyBunnyType bunnyType, BunnyAnimationType animationType)
        {
            var bunny = MediatedView.GetBunny(bunnyType);
            if (bunny != null)
            {
                bunny.PlayAnimation(animationType);
            }
        }
    }
}
