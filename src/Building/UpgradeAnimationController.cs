/*
 * Plays a building's creation, upgrade or landmark animation. PlayUpgradeAnimation chooses an
 * Animator state or trigger and, for most types, a curve set from the asset container. A coroutine
 * then drives the target's height, yaw and scale from those curves over the curve set's duration.
 * OnUpgradeSwitchBuilding fires once at the set's switch time so listeners can swap the model, and
 * OnUpgradeAnimationComplete fires when it finishes. ShadowRecordingSignal reports true while an
 * animation is in progress and false afterwards. A new request is ignored while one is still
 * running.
 */
using BoardKings.Utils.Animation;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using System.Collections;
using UnityEngine;
using BoardKings.Scriptables;

namespace BoardKings.Building
{
    public class UpgradeAnimationController : View
    {
        /// <summary>
        /// Hashed once so later Animator calls skip string lookups. The Creation hash is passed to
        /// Play as a state name. The others are passed to SetTrigger.
        /// </summary>
        private static readonly int AnimationTriggerCreation = Animator.StringToHash("Creation");
        private static readonly int AnimationTriggerUpgrade = Animator.StringToHash("Upgrade");
        private static readonly int AnimationTriggerDependencyUpgrade = Animator.StringToHash("DependencyUpgrade");
        private static readonly int AnimationTriggerLandmarkEquip = Animator.StringToHash("Landmark Equip");
        private static readonly int AnimationTriggerLandmarkRevertToEmpty = Animator.StringToHash("LandmarkRevertToEmpty");
        private static readonly int AnimationTriggerLandmarkUpgrade = Animator.StringToHash("LandmarkUpgrade");

        /// <summary>
        /// State hashes used only to obtain enter and exit promises from BasicAnimationState, not
        /// as triggers.
        /// </summary>
        private static readonly int LandmarkUpgradeState = Animator.StringToHash("Landmark_Upgrade");
        private static readonly int LandmarkEquiptState = Animator.StringToHash("Landmark_Equip");

        /// <summary>
        /// A time fraction of 1 ends the curve loop. SkipToEnd sets _time to the duration times
        /// this fraction.
        /// </summary>
        private const float COMPLETE_TIME_FRACTION = 1F;
        /// <summary>
        /// yRotationCurve returns a fraction of a full turn, so a value of 0.25 becomes 90 degrees
        /// of yaw.
        /// </summary>
        private const float FULL_ROTATION = 360F;

        [SerializeField]
        private GameObject _animationTarget;
        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private ScriptableBuildingAssetContainer _assetContainer;

        /// <summary>
        /// _duration and _upgradeSwitchTime are copied from the chosen curve set. _time holds
        /// elapsed seconds and is shared with SkipToEnd. _isSwitched makes the switch signal fire
        /// once per animation. _isAnimating blocks overlapping requests.
        /// </summary>
        private float _duration;
        private float _upgradeSwitchTime;
        private bool _isSwitched;
        private bool _isAnimating;
        private float _time;

        public Signal OnUpgradeSwitchBuilding { get; private set; }
        public Signal OnUpgradeAnimationComplete { get; private set; }

        public Signal<bool> ShadowRecordingSignal { get; private set; }

        /// <summary>
        /// Signals are built in the constructor so the mediator can subscribe in OnRegister before
        /// any animation plays.
        /// </summary>
        public UpgradeAnimationController()
        {
            OnUpgradeAnimationComplete = new Signal();
            OnUpgradeSwitchBuilding = new Signal();
            ShadowRecordingSignal = new Signal<bool>();
        }

        /// <summary>
        /// currentOffset shapes the height curve before the switch time and nextOffset after it.
        /// baseOffset is the resting height that both are measured against.
        /// </summary>
        public void PlayUpgradeAnimation(UpgradeAnimationType animationType, float currentOffset, float nextOffset, float baseOffset)
        {
            // A request made while another animation runs is dropped, not queued.
            if (_isAnimating)
            {
                return;
            }

            _isAnimating = true;
            _time = 0.0F;
            _isSwitched = false;

            UpgradeAnimationData animationCurves = null;
            var animationBehaviour = _animator.GetBehaviour<BasicAnimationState>();
            // Recording starts for every type. OnAnimationEnd stops it when the curves or the
            // landmark upgrade state finish.
            StartRecordingShadows();

            switch (animationType)
            {
                case UpgradeAnimationType.Creation:
                    // Creation jumps straight into the state on layer 0 instead of waiting for a
                    // trigger transition.
                    _animator.Play(AnimationTriggerCreation, 0);
                    animationCurves = _assetContainer.CreationAnimationCurves;
                    break;
                case UpgradeAnimationType.Upgrade:
                case UpgradeAnimationType.LandmarkRevertToBuilding:
                    _animator.SetTrigger(AnimationTriggerUpgrade);
                    animationCurves = _assetContainer.UpgradeAnimationCurves;
                    break;
                case UpgradeAnimationType.UpgradeToLandmark:
                    _animator.SetTrigger(AnimationTriggerUpgrade);
                    animationCurves = _assetContainer.UpgradeAnimationCurves;
                    // At the switch moment, the curve animation is forced to its last frame, which
                    // ends the coroutine and reports completion on its next step. The landmark
                    // equip state then plays with its own shadow recording window. AddOnce limits
                    // this handler to a single switch.
                    OnUpgradeSwitchBuilding.AddOnce(() => {
                        SkipToEnd();
                        animationBehaviour.GetEnterPromise(LandmarkEquiptState).Then(StartRecordingShadows);
                        _animator.SetTrigger(AnimationTriggerLandmarkEquip);
                        animationBehaviour.GetExitPromise(LandmarkEquiptState).Then(EndRecordingShadows);
                    });
                    break;
                case UpgradeAnimationType.LandmarkCreation:
                    animationBehaviour.GetEnterPromise(LandmarkEquiptState).Then(StartRecordingShadows);
                    _animator.SetTrigger(AnimationTriggerLandmarkEquip);
                    animationBehaviour.GetExitPromise(LandmarkEquiptState).Then(EndRecordingShadows);
                    animationCurves = _assetContainer.CreationAnimationCurves;
                    break;
                case UpgradeAnimationType.LandmarkRevertToEmpty:
                    _animator.SetTrigger(AnimationTriggerLandmarkRevertToEmpty);
                    animationCurves = _assetContainer.UpgradeAnimationCurves;
                    break;
                case UpgradeAnimationType.DependencyUpgrade:
                    _animator.SetTrigger(AnimationTriggerDependencyUpgrade);
                    animationCurves = _assetContainer.DependancyUpgradeAnimationCurves;
                    break;
                // No curve set is chosen here. Completion comes from the exit promise of the
                // Landmark_Upgrade state instead of from the coroutine.
                case UpgradeAnimationType.LandmarkUpdate:
                    _animator.SetTrigger(AnimationTriggerLandmarkUpgrade);
                    animationBehaviour.GetExitPromise(LandmarkUpgradeState).Then(() => OnAnimationEnd());
                    break;
            }

            // With no curve set, no coroutine will reach a switch time, so the switch is signalled
            // immediately.
            if (animationCurves == null)
            {
                OnUpgradeSwitchBuilding.Dispatch();
            }
            else
            {
                // With the default data (duration 1, switchTime 0.5), the switch fires on the
                // first frame where _time reaches 0.5.
                _duration = animationCurves.duration;
                _upgradeSwitchTime = animationCurves.switchTime;
                StartCoroutine(AnimateBuilding(animationCurves, currentOffset, nextOffset, baseOffset));
            }
        }

        /// <summary>
        /// This takes effect on the coroutine's next step, which applies the curves once more,
        /// fires the switch if it has not yet fired, and then ends.
        /// </summary>
        public void SkipToEnd()
        {
            _time = _duration * COMPLETE_TIME_FRACTION;
        }

        private IEnumerator AnimateBuilding(UpgradeAnimationData animationData, float prevOffset, float nextOffset, float baseOffset)
        {
            Vector3 evaluatedPosition = new Vector3();
            Vector3 evaluatedRotation = new Vector3();
            Vector3 evaluatedScale = new Vector3();

            var timeFraction = 0.0F;
            while (timeFraction < COMPLETE_TIME_FRACTION)
            {
                _time += Time.deltaTime;
                timeFraction = _time / _duration;

                evaluatedPosition = _animationTarget.transform.position;
                float summedOffset;

                // The offset follows whichever model is currently shown: the previous one before
                // the switch time and the next one after it.
                if (_time < _upgradeSwitchTime)
                {
                    summedOffset = -prevOffset - baseOffset;
                }
                else
                {
                    summedOffset = -nextOffset - baseOffset;
                }
                // A curve value of 0 leaves y at baseOffset, and 1 gives y = -prevOffset. For
                // example, with curve 0.5, prevOffset 2 and baseOffset 1, the offset is -3 and y =
                // -1.5 + 1 = -0.5.
                evaluatedPosition.y = (animationData.yPositionCurve.Evaluate(timeFraction) * summedOffset) + baseOffset;
                _animationTarget.transform.position = evaluatedPosition;

                // Only yaw is replaced. The current x and z Euler angles are kept.
                evaluatedRotation = _animationTarget.transform.localRotation.eulerAngles;
                evaluatedRotation.y = animationData.yRotationCurve.Evaluate(timeFraction) * FULL_ROTATION;
                _animationTarget.transform.localRotation = Quaternion.Euler(evaluatedRotation);

                // Curves 0, 1 and 2 drive x, y and z scale, so scaleCurves needs at least three
                // entries.
                evaluatedScale.x = animationData.scaleCurves[0].Evaluate(timeFraction);
                evaluatedScale.y = animationData.scaleCurves[1].Evaluate(timeFraction);
                evaluatedScale.z = animationData.scaleCurves[2].Evaluate(timeFraction);
                _animationTarget.transform.localScale = evaluatedScale;

                // The switch is dispatched after this frame's transform is applied. In the
                // landmark case, its handler calls SkipToEnd.
                if (_time >= _upgradeSwitchTime && !_isSwitched)
                {
                    OnUpgradeSwitchBuilding.Dispatch();
                    _isSwitched = true;
                }

                yield return new WaitForEndOfFrame();
            }

            OnAnimationEnd();
        }

        /// <summary>
        /// The busy flag is cleared before the completion dispatch, so a completion listener can
        /// start the next animation.
        /// </summary>
        private void OnAnimationEnd()
        {
            _isAnimating = false;
            OnUpgradeAnimationComplete.Dispatch();
            EndRecordingShadows();
        }

        private void StartRecordingShadows()
        {
            ShadowRecordingSignal.Dispatch(true);
        }
        private void EndRecordingShadows()
        {
            ShadowRecordingSignal.Dispatch(false);
        }

        /// <summary>
        /// Drops switch and shadow listeners, including a landmark equip handler that has not run
        /// yet.
        /// </summary>
        public void Cleanup()
        {
            OnUpgradeSwitchBuilding.RemoveAllListeners();
            OnUpgradeSwitchBuilding.RemoveAllListeners();
            ShadowRecordingSignal.RemoveAllListeners();
        }
    }
}
