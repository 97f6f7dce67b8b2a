/*
 * Owns the town hall office object, created on first preparation from a prefab loaded from a
 * Resources path. It caches the office's camera and animator, remembers the mayor prefab so one
 * set before creation is applied afterwards, and plays the entry animation through a promise.
 * InitializeTownHall must run before the animator, camera or toggle members are used, since they
 * read the cached references.
 */
using BoardKings.Utils;
using RSG;
using strange.extensions.mediation.impl;
using BoardKings.Utils.Animation;
using UnityEngine;

namespace BoardKings.LevelUp
{
    /// <summary>
    /// Town Hall and HQ specific View for displaying UI related to level-ups with dice or progress-panel.
    /// </summary>
    public class TownHallControllerView : View
    {
        [SerializeField] private string _townhallPrefabPath;
        /// <summary>
        /// Hashes are computed once per instance so the animator is not given strings on every
        /// call.
        /// </summary>
        private readonly int PLAY_TRIGGER_HASH = Animator.StringToHash("Play");
        private readonly int ENTER_TOWNHALL_ANIMATION_HASH = Animator.StringToHash("Mayor_Office_Enter");

        private BasicAnimationState _townhallEnterAnimationState;

        private TownHallOffice _townhallHolder;
        private Animator _townhallSequenceAnimator;
        private Camera _townhallCamera;

        private GameObject _currentMayor;

        public Camera TownHallCamera { get { return _townhallCamera; } }

        public void InitializeTownHall()
        {
            if (_townhallHolder == null)
            {
                // Instantiated as a child of this view without keeping world position, so the
                // office follows the view's transform.
                var holderPrefab = Resources.Load(_townhallPrefabPath);
                var holderObject = Instantiate(holderPrefab, transform, false) as GameObject;
                _townhallHolder = holderObject.GetComponent<TownHallOffice>();
                _townhallCamera = _townhallHolder.OfficeCamera;
                _townhallSequenceAnimator = _townhallHolder.SequenceAnimator;

                // A mayor stored by SetMayor before the office existed is applied now.
                if (_currentMayor != null)
                {
                    _townhallHolder.SetMayor(_currentMayor);
                }
            }
            // The office camera starts disabled on every call; the mediator enables it only for
            // the entry sequence.
            TownHallCamera.enabled = false;
        }

        public void SetMayor(GameObject mayorPrefab)
        {
            // Stored even when the office does not exist yet, so InitializeTownHall can apply it
            // later.
            _currentMayor = mayorPrefab;
            if (_townhallHolder == null)
                return;
            // A null prefab means the layout has no specific mayor, so the default mayor is shown.
            if (mayorPrefab == null)
            {
                _townhallHolder.ShowDefaultMayor();
            }
            else
            {
                _townhallHolder.SetMayor(mayorPrefab);
            }
        }

        public void ResetAnimator()
        {
            // Rebind returns the animator to its default state and Update(0) applies it at once,
            // so each entry starts from the beginning.
            _townhallSequenceAnimator.Rebind();
            _townhallSequenceAnimator.Update(0);
            _townhallSequenceAnimator.enabled = true;
        }

        public IPromise PlayEnterTownhall()
        {
            // The state behaviour is looked up once and cached for later entries.
            if (_townhallEnterAnimationState == null)
                _townhallEnterAnimationState = _townhallSequenceAnimator.GetBehaviour<BasicAnimationState>();

            // The exit promise is taken before the trigger is set, so the animation's exit cannot
            // be missed.
            IPromise showTownhallPromise = _townhallEnterAnimationState.GetExitPromise(ENTER_TOWNHALL_ANIMATION_HASH);
            _townhallSequenceAnimator.SetTrigger(PLAY_TRIGGER_HASH);

            return showTownhallPromise;
        }

        public void ToggleTownhallOffice(bool show)
        {
            // Requires InitializeTownHall to have run; the holder is null before that.
            GameObjectUtils.SafeSetActive(_townhallHolder.gameObject, show);
        }
    }
}
