/*
 * Plays the opening of a purchased vending machine box: the box flies to the camera, opens to
 * reveal the avatar or merges a duplicate into it, idles, then the avatar flies to the inventory.
 * Both public start methods store the delegate and run one promise chain in StartOpenSequence.
 * _boxOpenState records the current stage so OnSkipAnimationClicked knows what to shortcut.
 * Animation events reached through AnimationEventDelegator trigger sounds and the duplicate merge,
 * and tweens move the avatar. InitializeMembers must run before a sequence because sounds use
 * _sfxManager, and Definition must be set before loading a box because InnerLoadBox reads it.
 */
using MideRel.Extensions;
using MideRel.JellyTween;
using MideRel.JellyTween.Base;
using RSG;
using System.Collections.Generic;
using UnityEngine;
using BoardKings.Animation;
using BoardKings.Audio.SFX;
using BoardKings.GUI.InventoryPanel;
using BoardKings.GUI.MainPanel;
using BoardKings.Game.DisplayManager;
using BoardKings.Player;
using BoardKings.Utils;
using BoardKings.Utils.DelayDispatch;

namespace BoardKings.Gatcha
{
    public class VendingMachineBox : BaseVendingMachineBox, IDisplayBorrower
    {
        /// <summary>
        /// Names of events fired from the box animation clips, awaited through
        /// AnimationEventDelegator.
        /// </summary>
        private const string ANIMATION_EVENT_AVATAR_OUT_OF_BOX_NAME = "AnimationEventAvatarOutOfBox";
        private const string ANIMATION_EVENT_SEND_AVATAR_TO_BOX_NAME = "AnimationEventSendAvatarToBox";
        private const string ANIMATION_EVENT_AVATARS_MERGE_NAME = "AnimationEventAvatarsMerge";
        private const string ANIMATION_EVENT_DUPE_SOUND = "AnimationEventDupeSound";
        private const string ANIMATION_EVENT_REVEAL_SOUND = "AnimationEventRevealSound";
        private const string ANIMATION_EVENT_IDLE_SOUND = "AnimationEventIdleSound";
        /// <summary>
        /// Layer put on the avatar before the complete-set flight so it renders on the layer this
        /// name refers to.
        /// </summary>
        private const string ABOVE_UI_LAYER_NAME = "Inventory3DItem";
        /// <summary>
        /// The same flight time is given to the tweens and to the delayed promise that ends the
        /// flight, so the promise resolves as the tweens finish.
        /// </summary>
        private const float AVATAR_SEND_TO_INVENTORY_ICON_TIME = 0.8f;
        private const float AVATAR_SEND_FROM_INVENTORY_ICON_TIME = 0.2f;

        /// <summary>
        /// Hashed once with Animator.StringToHash for the states, triggers and bool the sequence
        /// drives.
        /// </summary>
        private static readonly int AnimationStateOpen = Animator.StringToHash("Open");
        private static readonly int AnimationStateIdle = Animator.StringToHash("Idle");
        private static readonly int AnimationTriggerStopIdle = Animator.StringToHash("Stop_Idle");
        private static readonly int AnimationBoolIsDuplicate = Animator.StringToHash("isDuplicate");
        private static readonly int AnimationStateToInventory = Animator.StringToHash("ToInventory");
        private static readonly int AnimationSkipTrigger = Animator.StringToHash("Skip");

        [SerializeField]
        protected Rigidbody _body;

        [SerializeField]
        private AnimationCurve _animationCurveSendAvatarFromInventoryToBox;

        /// <summary>
        /// Scale the avatar shrinks to at the inventory, and the start scale of a duplicate copy
        /// flying out of it.
        /// </summary>
        [SerializeField]
        private Vector3 _avatarSizeOnInventory = new Vector3(0.3182f, 0.3182f, 0.3182f);

        /// <summary>
        /// Rotation the avatar holder turns toward during every flight to the inventory.
        /// </summary>
        private readonly Quaternion _avatarQuaternionOnInventory = Quaternion.Euler(4.68f, 234.473f, 356.249f);

        /// <summary>
        /// Idle length handed to DelayedPromise before the box closes on its own.
        /// </summary>
        [SerializeField]
        private int _idleBoxDuration = 2;

        /// <summary>
        /// One of these three controllers is chosen in InnerLoadBox from the box type.
        /// </summary>
        [SerializeField]
        private RuntimeAnimatorController plainBoxController;

        [SerializeField]
        private RuntimeAnimatorController goldBoxController;

        [SerializeField]
        private RuntimeAnimatorController utilityBoxController;

        /// <summary>
        /// Runs the fly-to-camera stage; its promise starts the open stage, and SkipToEnd is used
        /// by the skip handler.
        /// </summary>
        [SerializeField]
        private BaseToCameraAnimationController _firstAnimationController;

        /// <summary>
        /// Shared by the duplicate fly-in and the inventory rotation; OnValueChanged is reassigned
        /// on each use, so only one of them drives it at a time.
        /// </summary>
        private ValueToTween _actionTween;
        private AnimationEventDelegator _animationEventDelegator;
        private ISFXManager _sfxManager;
        private VendingMachineBoxOpenStateType _boxOpenState;
        /// <summary>
        /// Set only during the idle stage so a skip click can resolve it; cleared when the sequence
        /// finishes.
        /// </summary>
        private Promise _idleDelayPromise;

        private IVendingMachineBoxDelegate _delegate;

        public Vector3 OriginalSlot { get; set; }
        
        /// <summary>
        /// Setting false turns off collisions and makes the body kinematic so physics stops moving
        /// it; true restores both. The getter reports only detectCollisions.
        /// </summary>
        public bool PhysicsEnabled
        {
            get
            {
                return _body.detectCollisions;
            }
            set
            {
                _body.detectCollisions = value;
                _body.isKinematic = !value;
            }
        }

        public VendingMachineBoxDefinition Definition { get; set; }

        private AnimationEventDelegator AnimationEventDelegator
        {
            get
            {
                return _animationEventDelegator ?? (_animationEventDelegator = gameObject.GetComponentInChildren<AnimationEventDelegator>());
            }
        }

        /// <summary>
        /// Caches the ValueToTween on this GameObject that the avatar flights depend on.
        /// </summary>
        public void Awake()
        {
            _actionTween = gameObject.GetComponent<ValueToTween>();
        }

        /// <summary>
        /// Utility and Gold get their own controllers; every other box type, such as Generic or
        /// Theme, gets the plain one.
        /// </summary>
        protected override void InnerLoadBox()
        {
            base.InnerLoadBox();
            switch (this.Definition.GatchaData.BoxType)
            {
                case GatchaBoxType.Utility:
                    Animator.runtimeAnimatorController = utilityBoxController;
                    break;
                case GatchaBoxType.Gold:
                    Animator.runtimeAnimatorController = goldBoxController;
                    break;
                default:
                    Animator.runtimeAnimatorController = plainBoxController;
                    break;
            }
        }

        /// <summary>
        /// Single open: no result avatar, no duplicate events, and an optional complete-set ending.
        /// </summary>
        public IPromise StartSingleOpenSequence(IDelayedDispatcher delayedDispatcher,
                                                IDisplayManager displayManager,
                                                IVendingMachineBoxDelegate Delegate,
                                                GameObject avatar,
                                                GatchaContentsData content, VendingMachineCompleteSetData completeSetData)
        {
            _delegate = Delegate;
            return StartOpenSequence(delayedDispatcher, displayManager, avatar, null, false, content, completeSetData);
        }

        /// <summary>
        /// Duplicate open: completeSetData is null, so this path never takes the complete-set
        /// ending.
        /// </summary>
        public IPromise StartDuplicateOpenSequence(IDelayedDispatcher delayedDispatcher, IDisplayManager displayManager, IVendingMachineBoxDelegate Delegate, GameObject currentAvatar, GameObject resultAvatar, GatchaContentsData content)
        {
            _delegate = Delegate;
            return StartOpenSequence(delayedDispatcher, displayManager, currentAvatar, resultAvatar, true, content, null);
        }

        /// <summary>
        /// Stages run in order: fly to camera, open and reveal, idle or complete-set display, close
        /// and fly to inventory, then cleanup.
        /// </summary>
        private IPromise StartOpenSequence(IDelayedDispatcher delayedDispatcher, IDisplayManager displayManager, GameObject currentAvatar, GameObject resultAvatar, bool isDuplicate, GatchaContentsData content,
            VendingMachineCompleteSetData completeSetData)
        {
            // Set before the first animation starts so a skip during the flight is already
            // handled.
            _boxOpenState = VendingMachineBoxOpenStateType.BoxFlyingToCamera;
            PlayBoxOpenSound();
            return _firstAnimationController.StartAnimating().Then(() =>
            {

                // After the flight the avatar goes under the holder and Open plays; this stage
                // ends when the Idle state is entered.
                LoadItemIntoBox(currentAvatar);
                Animator.Play(AnimationStateOpen);
                Animator.SetBool(AnimationBoolIsDuplicate, isDuplicate);
                _delegate.OnStartOpenBox();
                _boxOpenState = VendingMachineBoxOpenStateType.ShowAvatarsAnimation;
                if (isDuplicate)
                {
                    // Duplicate events are registered only for duplicates, so the merge steps
                    // never run for a single open.
                    AssignDuplicateAnimationEvents(displayManager, currentAvatar, resultAvatar);
                }
                AssignAvatarRevealSoundEvents(content);
                return AnimatorBehaviour.GetEnterPromise(AnimationStateIdle);
            }).Then(() =>
            {
                // With complete-set data there is no idle wait; the inventory displayer's
                // ShowOnTheme promise takes its place.
                if (completeSetData != null)
                {
                    _boxOpenState = VendingMachineBoxOpenStateType.CompleteSetAnimation;

                    IPromise showOnThemePromise = null;
                    displayManager.UseDisplayer<IInventoryDisplayer>(this, (displayer) => { showOnThemePromise = displayer.ShowOnTheme(OpenInventorySourceType.CompleteSet,completeSetData.AvatarTheme); });
                    return showOnThemePromise;
                }

                _boxOpenState = VendingMachineBoxOpenStateType.IdleAnimation;
                // A separate promise wraps the delay so a skip click can resolve idle early;
                // the delay only resolves it if it is still pending.
                var idlePromise = new Promise();
                _idleDelayPromise = idlePromise;
                // The delay may finish after a skip has already resolved idlePromise, so it
                // resolves only while the promise is still pending.
                delayedDispatcher.DelayedPromise(_idleBoxDuration).Then(() =>
                {
                    if (idlePromise.CurState == PromiseState.Pending)
                    {
                        idlePromise.Resolve();
                    }
                });
                return idlePromise;
            }).Then(() =>
            {
                // From here on the stage is CloseAnimation, which the skip handler ignores.
                Animator.SetTrigger(AnimationTriggerStopIdle);
                _delegate.OnStopIdleAnimation();
                _boxOpenState = VendingMachineBoxOpenStateType.CloseAnimation;

                // Resolves when the ToInventory state exits; the box is hidden then.
                IPromise waitingPromise = AnimatorBehaviour.GetExitPromise(AnimationStateToInventory);
                // With a holder, the chain instead continues from the avatar-out-of-box event into
                // the inventory flight; without one it simply waits for the exit.
                if (AvatarHolder != null)
                {
                    waitingPromise.Then(() => HideBox());
                    return this.AnimationEventDelegator.GetPromiseToAnimationEvent(ANIMATION_EVENT_AVATAR_OUT_OF_BOX_NAME).Then(() =>
                    {
                        _boxOpenState = VendingMachineBoxOpenStateType.InventoryAnimation;
                        return SendAvatarToInventory(_delegate, delayedDispatcher, displayManager, completeSetData);
                    });
                }
                return waitingPromise;
            }).Finally(() =>
            {
                if (currentAvatar != null)
                {
                    Destroy(currentAvatar);
                }
                if (resultAvatar != null)
                {
                    Destroy(resultAvatar);
                }
                _idleDelayPromise = null;
            });
        }

        private void PlayBoxOpenSound()
        {
            _sfxManager.Play("BoxClicked");
        }

        /// <summary>
        /// Flying: the flight jumps to its end and the Skip trigger fires. Showing avatars: only
        /// the trigger fires. Idle: the idle promise resolves early. Any other stage is ignored.
        /// </summary>
        public void OnSkipAnimationClicked()
        {
            switch (_boxOpenState)
            {
                case VendingMachineBoxOpenStateType.BoxFlyingToCamera:
                    _firstAnimationController.SkipToEnd();
                    Animator.SetTrigger(AnimationSkipTrigger);
                    _delegate.OnBoxSkipedToIdle();
                    break;

                case VendingMachineBoxOpenStateType.ShowAvatarsAnimation:
                    Animator.SetTrigger(AnimationSkipTrigger);
                    _delegate.OnBoxSkipedToIdle();
                    break;

                case VendingMachineBoxOpenStateType.IdleAnimation:
                    _idleDelayPromise.Resolve();
                    break;
            }
        }

        /// <summary>
        /// Common, unknown rarity, missing content and missing avatar all play RevealCommon;
        /// Legendary plays RevealLegendary and Rare plays ShowCard.
        /// </summary>
        private void AssignAvatarRevealSoundEvents(GatchaContentsData content)
        {
            AnimationEventDelegator.GetPromiseToAnimationEvent(ANIMATION_EVENT_REVEAL_SOUND).Then(() =>
            {
                if (content == null || content.Avatar == null)
                {
                    _sfxManager.Play("RevealCommon");
                }
                else
                {
                    switch (content.Avatar.Rarity)
                    {
                        case IdolRarityType.Common:
                            _sfxManager.Play("RevealCommon");
                            break;

                        case IdolRarityType.Legendary:
                            _sfxManager.Play("RevealLegendary");
                            break;

                        case IdolRarityType.Rare:
                            _sfxManager.Play("ShowCard");
                            break;

                        default:
                            _sfxManager.Play("RevealCommon");
                            break;
                    }
                }
            });
            AnimationEventDelegator.GetPromiseToAnimationEvent(ANIMATION_EVENT_IDLE_SOUND).Then(() => _sfxManager.Play("IdleAvatar"));
        }

        /// <summary>
        /// Send-to-box launches a copy from the inventory, merge swaps the box content for the
        /// result avatar, and the dupe event plays its sound.
        /// </summary>
        private void AssignDuplicateAnimationEvents(IDisplayManager displayManager, GameObject currentAvatar, GameObject resultAvatar)
        {
            AnimationEventDelegator.GetPromiseToAnimationEvent(ANIMATION_EVENT_SEND_AVATAR_TO_BOX_NAME).Then(() => SendAvatarFromInventory(displayManager, currentAvatar));
            AnimationEventDelegator.GetPromiseToAnimationEvent(ANIMATION_EVENT_AVATARS_MERGE_NAME).Then(() => LoadItemIntoBox(resultAvatar));
            AnimationEventDelegator.GetPromiseToAnimationEvent(ANIMATION_EVENT_DUPE_SOUND).Then(() => _sfxManager.Play("DupeMerge"));
        }

        /// <summary>
        /// Clones the avatar at its world scale under a temporary holder, then tweens that holder
        /// from the inventory position to AvatarDuplicateHolder. The inventory position is taken at
        /// the camera's distance from AvatarHolder.
        /// </summary>
        private void SendAvatarFromInventory(IDisplayManager displayManager, GameObject avatar)
        {
            var duplicatedAvatar = Instantiate(avatar).transform;
            duplicatedAvatar.localScale = avatar.transform.lossyScale;
            var temporaryDuplicateAvatarHolder = new GameObject();
            duplicatedAvatar.SetParent(temporaryDuplicateAvatarHolder.transform);

            Vector3 inventoryPosition = Vector3.zero;
            displayManager.UseDisplayer<IMainPanelDisplayer>(this, (displayer) => { inventoryPosition = displayer.GetInventoryWorldPosition(Vector3.Distance(GameCamera.RootCamera.MainGameCamera.gameObject.transform.position, AvatarHolder.position)); });

            _actionTween.OnValueChanged = SendAvatarFromInventoryToBoxTween(temporaryDuplicateAvatarHolder.transform, inventoryPosition, AvatarDuplicateHolder, _avatarSizeOnInventory, Vector3.one);
            _actionTween.Play(0.0f, 1.0f, AVATAR_SEND_FROM_INVENTORY_ICON_TIME);
            _actionTween.OnTweenComplete = () => OnDuplicateAvatarReachBox(temporaryDuplicateAvatarHolder, duplicatedAvatar);
        }

        /// <summary>
        /// Maps the tween value through the curve before lerping. For example, a value of 0.5 with
        /// a curve output of 0.8 puts the avatar 80% of the way. The end transform is read on each
        /// step, so a moving target is followed, and rotation is snapped to it each step.
        /// </summary>
        private ValueToTween.ValueToHandler SendAvatarFromInventoryToBoxTween(Transform duplicateAvatar, Vector3 startPosition, Transform endPosition, Vector3 startScale, Vector3 endScale)
        {
            // ReSharper disable once RedundantDelegateCreation
            return new ValueToTween.ValueToHandler(currentValue =>
            {
                var animationCurveValue = _animationCurveSendAvatarFromInventoryToBox.Evaluate(currentValue);
                duplicateAvatar.position = Vector3.Lerp(startPosition, endPosition.position, animationCurveValue);
                duplicateAvatar.localScale = Vector3.Lerp(startScale, endScale, animationCurveValue);
                duplicateAvatar.rotation = endPosition.rotation;
            });
        }

        /// <summary>
        /// Captures the holder's rotation when called and lerps from it to endRotation. Every
        /// inventory flight uses this, not only complete sets.
        /// </summary>
        private ValueToTween.ValueToHandler SendAvatarToInventoryOnCompleteSetTween(Quaternion endRotation)
        {
            Quaternion startRotation = AvatarHolder.rotation;
            // ReSharper disable once RedundantDelegateCreation
            return new ValueToTween.ValueToHandler(currentValue => { AvatarHolder.rotation = Quaternion.Lerp(startRotation, endRotation, currentValue); });
        }

        /// <summary>
        /// Once the tween ends, the copy moves under AvatarDuplicateHolder and the temporary holder
        /// is destroyed.
        /// </summary>
        private void OnDuplicateAvatarReachBox(GameObject temporaryDuplicateAvatarHolder, Transform duplicatedAvatar)
        {
            duplicatedAvatar.SetParent(AvatarDuplicateHolder);
            Destroy(temporaryDuplicateAvatarHolder);
        }

        /// <summary>
        /// The avatar is detached first so it can move while the box is hidden, and the camera
        /// distance is measured from the new holder.
        /// </summary>
        private IPromise SendAvatarToInventory(IVendingMachineBoxDelegate Delegate, IDelayedDispatcher delayedDispatcher, IDisplayManager displayManager, VendingMachineCompleteSetData completeSetData)
        {
            DetachAvatarFromBox();
           
            Vector3 inventoryPosition = Vector3.zero;
            float boxDistanceFromMainCamera = Vector3.Distance(GameCamera.RootCamera.MainGameCamera.gameObject.transform.position, AvatarHolder.position);
            if (completeSetData != null)
            {
                return SendAvatarToInventoryOnCompletSet(Delegate, delayedDispatcher, displayManager, completeSetData, boxDistanceFromMainCamera);
            }
            displayManager.UseDisplayer<IMainPanelDisplayer>(this, (displayer) => { inventoryPosition = displayer.GetInventoryWorldPosition(boxDistanceFromMainCamera); });
            return SendAvatarToInventoryTween(delayedDispatcher, inventoryPosition);
        }

        /// <summary>
        /// Targets the slot of the completed set's avatar. After the flight the holder is hidden
        /// and the delegate unlocks the avatar.
        /// </summary>
        private IPromise SendAvatarToInventoryOnCompletSet(IVendingMachineBoxDelegate Delegate, IDelayedDispatcher delayedDispatcher, IDisplayManager displayManager, VendingMachineCompleteSetData completeSetData,
            float boxDistanceFromMainCamera)
        {
            Vector3 inventoryPosition = Vector3.zero;
            displayManager.UseDisplayer<IInventoryDisplayer>(this, (displayer) =>
            {
                inventoryPosition = displayer.GetInventoryAvatarWorldPosition(completeSetData.AvatarId, boxDistanceFromMainCamera);
            });
            SetLayerToObject(AvatarHolder.gameObject);
            IPromise promise = SendAvatarToInventoryTween(delayedDispatcher, inventoryPosition);
            return promise.Then(() =>
            {
                AvatarHolder.gameObject.SetActive(false);
                Delegate.CompletSetUnlockAvatar();
            });
        }

        /// <summary>
        /// The move, scale and rotation tweens share one duration. The returned delay promise, not
        /// the tweens themselves, marks the end of the flight.
        /// </summary>
        private IPromise SendAvatarToInventoryTween(IDelayedDispatcher delayedDispatcher, Vector3 inventoryPosition)
        {
            MoveTween moveTweenTool = Vector3JellyTween.Play<MoveTween>(AvatarHolder.gameObject, inventoryPosition, AVATAR_SEND_TO_INVENTORY_ICON_TIME, Easing.EaseType.easeInOutCubic, 0f, false);
            moveTweenTool.PlayOnStart = true;
            ScaleTween scaleTween = Vector3JellyTween.Play<ScaleTween>(AvatarHolder.gameObject, _avatarSizeOnInventory, AVATAR_SEND_TO_INVENTORY_ICON_TIME, Easing.EaseType.easeInOutCubic, 0f, false);
            scaleTween.PlayOnStart = true;
            _actionTween.OnValueChanged = SendAvatarToInventoryOnCompleteSetTween(_avatarQuaternionOnInventory);
            _actionTween.Play(0.0f, 1.0f, time: AVATAR_SEND_TO_INVENTORY_ICON_TIME);
            _sfxManager.Play("HideCard");
            return delayedDispatcher.DelayedPromise(AVATAR_SEND_TO_INVENTORY_ICON_TIME);
        }

        private void SetLayerToObject(GameObject obj)
        {
            int aboveUILayer = LayerMask.NameToLayer(ABOVE_UI_LAYER_NAME);
            GameObjectUtils.ApplyLayerToAllChildren(obj, aboveUILayer);
        }

        /// <summary>
        /// Creates an empty transform under the box at local zero, moves it to the centre of the
        /// holder's children, makes it the new AvatarHolder and moves the children under it. The
        /// children are collected first because reparenting inside the loop would change the
        /// holder's child list.
        /// </summary>
        private void DetachAvatarFromBox()
        {
            var currentAvatarParent = new GameObject().transform;
            currentAvatarParent.SetParent(transform, false);
            currentAvatarParent.localPosition = Vector3.zero;

            List<Transform> transforms = new List<Transform>();
            foreach (var transformToRemove in AvatarHolder)
            {
                transforms.Add((Transform) transformToRemove);
            }
            currentAvatarParent.position = GetCenterPosition(transforms);
            AvatarHolder = currentAvatarParent;

            foreach (var transformToRemove in transforms)
            {
                transformToRemove.parent = currentAvatarParent.transform;
            }
        }

        /// <summary>
        /// Averages the world positions; for example, children at (0,0,0) and (2,0,0) give (1,0,0).
        /// It also moves the current AvatarHolder, which during DetachAvatarFromBox is still the
        /// original holder, to that point.
        /// </summary>
        private Vector3 GetCenterPosition(List<Transform> transforms)
        {
            var center = Vector3.zero;
            foreach (var transform in transforms)
            {
                center += transform.position;
            }
            Vector3 centerPosition = center / transforms.Count;
            AvatarHolder.position = centerPosition;
            return centerPosition;
        }

        /// <summary>
        /// The metadata's rotation offset is added to the first animation's final rotation, so it
        /// accumulates on repeated calls. The box is then loaded under this transform.
        /// </summary>
        public void LoadContent(GameObject content, VendingMachineBoxPrefabMetadata metadata)
        {
            if (metadata != null)
            {
                _firstAnimationController.FinalLocalRotation += metadata.AdditionalRotationOffset;
            }
            LoadBox(content);
        }

        /// <summary>
        /// Must run before any open sequence, since all sounds go through _sfxManager.
        /// </summary>
        public void InitializeMembers(ISFXManager sfxManager) { _sfxManager = sfxManager; }
    }
}
