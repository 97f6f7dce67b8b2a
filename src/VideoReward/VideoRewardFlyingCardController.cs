/*
 * Drives the 3D video reward card through its stages: pulling it from the deck, flying it to a
 * target, revealing a configured card face, floating, hiding and resetting. Movement goes through
 * the card tweener and returns promises, so callers chain the steps; display states go through the
 * animator. A configurable card face is instantiated once under the UI pivot, and its clicks are
 * forwarded through CardFaceClicked. The back object's layer switches between two named layers as
 * the card leaves or returns to the deck.
 */
using System;
using BoardKings.Cards;
using BoardKings.Utils;
using BoardKings.Utils.Animation;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.RSGPromiseExtensions;
using MideRel.Extensions;
using RSG;
using UnityEngine;
using Utils.GUI;

namespace BoardKings.VideoReward
{
    public class VideoRewardFlyingCardController : MonoBehaviour, IScreenUIAdjustable
    {
        #region Constants

        /// <summary>
        /// Layer names are looked up with LayerMask.NameToLayer, and a name missing from the
        /// project settings gives -1.
        /// </summary>
        private const string IN_DECK_LAYER_NAME = "Default";
        private const string OUT_OF_DECK_LAYER_NAME = "Inventory3DItem";

        #endregion

        #region Events and delegates

        public event Action CardFaceClicked;

        #endregion

        #region Inspector referenced fields
        [SerializeField] private GameObject _physicalCardBackGameObject;
        [SerializeField] private Transform _cardOutOfDeckPivot;
        [SerializeField] private CardTweener _cardTweener;

        [SerializeField] private ConfigurableCardController _configurableCardPrefab;
        [SerializeField] private Transform _cardUIDisplayPivot;

        [Header("Card display animator")]
        [SerializeField] private Animator _cardDisplayAnimator;

        #endregion

        #region Other fields

        /// <summary>
        /// Created in Awake or on the first SetCardData, and destroyed in OnDestroy.
        /// </summary>
        private ConfigurableCardController _configurableCard;

        [SerializeField] [Header("Take out of deck part")]
        private AnimationCurve _takeOutOfDeckCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

        [SerializeField] private float _takeOutOfDeckDuration = 0.2f;

        [SerializeField] [Header("Fly to camera part")]
        private AnimationCurve _flyToTargetCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

        [SerializeField] private float _flyToTargetDuration = 0.4f;

        [SerializeField] [Header("Reveal animation")]
        private AnimationCurve _revealCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

        [SerializeField] private float _revealDuration = 0.4f;

        private static readonly int FloatingCardAnimationState = Animator.StringToHash("Card_Floating");
        private static readonly int IdleCardAnimationState = Animator.StringToHash("Idle");
        private static readonly int HideCardAnimationState = Animator.StringToHash("Hide");

        #endregion

        #region Public methods

        public bool IsVisible
        {
            get => gameObject.activeSelf;
            set => gameObject.SetActive(value);
        }

        public IPromise DrawCardFromDeck(Vector3 targetPosition, Quaternion targetRotation)
        {
            // The back starts on the in-deck layer and moves to the out-of-deck layer only after
            // it has left the deck, just before flying.
            ApplyLayerToCard(IN_DECK_LAYER_NAME);

            return TakeOutOfDeck().Then(() =>
            {
                ApplyLayerToCard(OUT_OF_DECK_LAYER_NAME);

                return FlyToTarget(targetPosition, targetRotation);
            });
        }

        public IPromise RevealCardFace(CardData cardData, Vector3 targetPosition, Quaternion targetRotation)
        {
            SetCardData(cardData);

            // The face is set first, so the card is already configured while it turns to the
            // target pose.
            return _cardTweener.TweenTo(targetPosition, targetRotation, _revealCurve, _revealDuration);
        }

        public void PlayFloatingAnimation()
        {
            _cardDisplayAnimator.Play(FloatingCardAnimationState);
        }

        public IPromise PlayHidingAnimation()
        {
            // Seconds to wait before the promise is rejected if the enter signal never fires.
            int timeout = 5;

            var promise = new Promise();
            Action<Animator, AnimatorStateInfo, int> animationStateCallback = (animator, state, layer) =>
            {
                promise.Resolve();
            };


            // Resolves the first time the animator's first BasicAnimationState behaviour reports
            // an entered state; AddOnce limits this to one call.
            _cardDisplayAnimator.GetBehaviour<BasicAnimationState>().EnterSignal.AddOnce(animationStateCallback);
            _cardDisplayAnimator.Play(HideCardAnimationState);

            // A new dispatcher is made for each call to run the timeout.
            IDelayedDispatcher delayedDispatcher = new DelayedDispatcher();
            delayedDispatcher.DelayedPromise(timeout).Then(() =>
            {
                // If the hide has already resolved, the timeout does nothing.
                if (promise.CurState != PromiseState.Pending)
                {
                    return;
                }
                
                promise.RejectWithGenericException($"Hiding animation timeout");
                // Removing the listener keeps a late state entry from resolving the rejected
                // promise.
                _cardDisplayAnimator.GetBehaviour<BasicAnimationState>().EnterSignal.RemoveListener(animationStateCallback);
            });
            
            return promise;
        }

        /// <summary>
        /// Returns the card to the idle state, the in-deck layer, an empty face and its parent
        /// pose.
        /// </summary>
        public void ResetCard()
        {
            _cardDisplayAnimator.Play(IdleCardAnimationState);

            ApplyLayerToCard(IN_DECK_LAYER_NAME);

            _configurableCard.Clear();

            _cardTweener.ResetToParent();
        }

        #endregion

        #region IScreenUIAdjustable

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            // A golden aspect ratio of 2 gives a uniform scale of 0.5; unlike the in-deck card,
            // this scale is absolute, not relative to the original scale.
            float invertedAspectRatio = 1f / canvasScreenManager.GoldenAspectRatio;

            transform.localScale = new Vector3(invertedAspectRatio, invertedAspectRatio, invertedAspectRatio);
        }

        #endregion

        #region Private methods

        private void ApplyLayerToCard(string layerName)
        {
            int layerIndex = LayerMask.NameToLayer(layerName);
            // The layer goes to the card back object; the UI face is not passed.
            GameObjectUtils.ApplyLayerToAllChildren(_physicalCardBackGameObject, layerIndex);
        }

        private void SetCardData(CardData cardData)
        {
            CacheConfigurableCardIfNeeded();

            _configurableCard.SetCardData(cardData, false);
        }

        #endregion

        #region Unity methods

        protected void Awake()
        {
            CacheConfigurableCardIfNeeded();
        }

        protected void OnDestroy()
        {
            UncacheConfigurableCard();
        }

        #endregion

        #region Private methods

        private void CacheConfigurableCardIfNeeded()
        {
            // Returns early when a face already exists, so Awake and SetCardData never create a
            // second face.
            if (_configurableCard != default(ConfigurableCardController))
            {
                return;
            }

            _configurableCard = Instantiate(_configurableCardPrefab);

            Transform cardTransform = _configurableCard.transform;
            // Passing false keeps local values; position and rotation are then zeroed so the face
            // sits exactly on the pivot.
            cardTransform.SetParent(_cardUIDisplayPivot, false);
            cardTransform.localRotation = Quaternion.identity;
            cardTransform.localPosition = Vector3.zero;

            _configurableCard.Clicked += OnCardFaceClicked;
        }

        private void UncacheConfigurableCard()
        {
            // Unsubscribing before destroying stops clicks from reaching this handler afterwards.
            _configurableCard.Clicked -= OnCardFaceClicked;

            Destroy(_configurableCard.gameObject);
            _configurableCard = null;
        }

        private void OnCardFaceClicked()
        {
            // Re-raises face clicks as this controller's own event.
            CardFaceClicked.SafeInvoke();
        }

        private IPromise TakeOutOfDeck()
        {
            // Clearing the face and snapping to the parent first means each draw starts from the
            // deck pose.
            _configurableCard.Clear();

            _cardTweener.ResetToParent();

            return _cardTweener.TweenTo(_cardOutOfDeckPivot.position, _cardOutOfDeckPivot.rotation, _takeOutOfDeckCurve, _takeOutOfDeckDuration);
        }

        private IPromise FlyToTarget(Vector3 targetPosition, Quaternion targetRotation)
        {
            return _cardTweener.TweenTo(targetPosition, targetRotation, _flyToTargetCurve, _flyToTargetDuration);
        }

        #endregion
    }
}
