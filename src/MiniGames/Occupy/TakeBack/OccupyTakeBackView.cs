/*
 * View that plays the take-back animation on an occupied building and reports when it ends.
 * Initialize stores the occupier and resets the animator. It then creates a new finished signal,
 * starts the animation and, when a sign is assigned, sets the sign up. PlayAnimation listens once
 * to the exit behaviour's ExitSignal, sets the trigger and shakes the camera. When the exit state
 * signals, the animator is rebound and OnTakeBackAnimationFinished is dispatched. The finished
 * signal is null until Initialize runs, so PlayAnimation depends on Initialize having been called.
 */
using BoardKings.GameCamera;
using BoardKings.GUI.Base;
using BoardKings.Player;
using BoardKings.Player.Profile;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Minigames.Occupy.TakeBack
{
    public class OccupyTakeBackView : View
    {
        /// <summary>
        /// The trigger name is hashed once and shared by all instances.
        /// </summary>
        private static readonly int AnimationTriggerTakeback = Animator.StringToHash("PlayTakeBack");

        [SerializeField] private CameraShakeData _actionShake;

        [SerializeField] private Player3DProfileView _occupySign;
        
        [SerializeField] private Animator _animator;
        public BasePlayer Occupier { get; private set; }
        public Signal OnTakeBackAnimationFinished { get; private set; }

        public void Initialize(BasePlayer occupier, IProfilePictureProvider profilePictureProvider, IGameCameraService gameCameraService,
            Transform buildingModelRoot = null, Transform occupyAnchor = null)
        {
            Occupier = occupier;
            _animator.Rebind();   // This explicitly resets the animator to the state on the disk
            _animator.Update(0f); // This is just to make sure everything is 100% reseted
            
            // A new signal on each Initialize drops listeners from a previous run; subscribers
            // must attach after Initialize returns.
            OnTakeBackAnimationFinished = new Signal();
            PlayAnimation(gameCameraService);
            
            if (_occupySign != null)
            {
                _occupySign.SetupView(Occupier, profilePictureProvider, buildingModelRoot, occupyAnchor);
            }
        }

        public void PlayAnimation(IGameCameraService gameCameraService)
        {
            // GetBehaviour returns the first matching behaviour on the animator's controller.
            var occupyTakeBackAnimationState = _animator.GetBehaviour<OccupyTakeBackExitStateMachineBehaviour>();
            // AddOnce removes the listener after one exit, so repeated plays do not stack
            // handlers.
            occupyTakeBackAnimationState.ExitSignal.AddOnce((animator, state, layer) => TakeBackAnimationFinished());

            _animator.SetTrigger(AnimationTriggerTakeback);

            // The shake starts together with the trigger, not when the animation ends.
            gameCameraService.ShakeCamera.Dispatch(_actionShake);
        }

        private void TakeBackAnimationFinished()
        {
            _animator.Rebind();   // This explicitly resets the animator to the state on the disk
            OnTakeBackAnimationFinished.Dispatch();
        }

        public void Cleanup()
        {
            _occupySign.Cleanup();
        }
    }
}
