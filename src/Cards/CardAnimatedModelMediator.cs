/*
 * Runs the 3D card's entry and exit. When a card flow starts, the mediator scales the view for the
 * screen, disables camera input and starts the view's sequence. The view plays particles, waits,
 * hides the decoy, moves the card to the out-of-deck layer and flies it with the to-camera
 * controller. When that promise resolves, it restores the decoy, plays the floating state and
 * raises OnEntryAnimationFinished, which the mediator forwards as ShowCardAnimationFinished. On
 * dismissal, camera input returns, and the view plays Hide and resets its layer, card and
 * controller.
 */
using BoardKings.Animation;
using BoardKings.Cards.Signals;
using BoardKings.Dice.Communication;
using BoardKings.GameCamera;
using BoardKings.Utils.StrangeIOC;
using BoardKings.Utils;
using System.Collections;
using BoardKings.Utils.Animation;
using Utils.GUI;

namespace BoardKings.Cards
{
    public class CardAnimatedModelMediator : BaseMediator<CardAnimatedModelView>
    {
        [Inject]
        public StartCardFlowSignal StartCardFlowSignal { get; set; }
        [Inject]
        public CardDismissedSignal CardDismissedSignal { get; set; }
        [Inject]
        public IGameCameraService GameCameraService { get; set; }
        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }
        [Inject]
        public ShowCardAnimationFinished CardDidAnimateAppearSignal { get; set; }

        public override void OnRegister()
        {
            StartCardFlowSignal.AddListener(OnStartCardFlow);
            CardDismissedSignal.AddListener(OnCardDismissed);
        }

        public override void OnRemove()
        {
            StartCardFlowSignal.RemoveListener(OnStartCardFlow);
            CardDismissedSignal.RemoveListener(OnCardDismissed);
        }

        private void OnStartCardFlow(ServerResponseDiceThrow diceThrow)
        {
            // Scaling runs before the sequence starts so the flight uses the adjusted sizes.
            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
            // A one-shot listener is added per flow, so the appearance signal fires once for each
            // card.
            MediatedView.OnEntryAnimationFinished.AddOnce(CardDidAnimateAppearSignal.Dispatch);
            MediatedView.StartAnimationFlow();
            // Camera input stays disabled until CardDismissedSignal re-enables it.
            GameCameraService.SetUserInteractionEnabled.Dispatch(false);
        }

        private void OnCardDismissed()
        {
            GameCameraService.SetUserInteractionEnabled.Dispatch(true);
            MediatedView.Hide();
        }
    }

    public class CardAnimatedModelView : global::strange.extensions.mediation.impl.View, IScreenUIAdjustable
    {
        private static readonly int FloatingCardAnimationState = UnityEngine.Animator.StringToHash("Card_Floating");
        private static readonly int FlyingCardAnimationState = UnityEngine.Animator.StringToHash("Card_Flying");
        private static readonly int IdleCardAnimationState = UnityEngine.Animator.StringToHash("Idle");
        private static readonly int HideCardAnimationState = UnityEngine.Animator.StringToHash("Hide");

        /// <summary>
        /// The card sits on Default while in the deck and on Inventory3DItem from the start of its
        /// flight until cleanup.
        /// </summary>
        private const string IN_DECK_LAYER_NAME = "Default";
        private const string OUT_OF_DECK_LAYER_NAME = "Inventory3DItem";

        [UnityEngine.SerializeField]
        private SimpleToCameraAnimationController _cardAnimator;
        [UnityEngine.SerializeField]
        private UnityEngine.Animator _animator;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject _decoyCard;
        [UnityEngine.SerializeField]
        private CardManagerView _cardView;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject _particlesParent;
        /// <summary>
        /// Seconds the particles play before the card starts flying.
        /// </summary>
        [UnityEngine.SerializeField]
        private float _preAnimationParticlesDuration = 1.0f;

        /// <summary>
        /// Baseline scales captured in Awake. Each adjustment divides from these values, so
        /// repeated calls do not compound.
        /// </summary>
        private float _originalScale = 1f;
        private float _originalAnimatorScale = 1f;

        public readonly global::strange.extensions.signal.impl.Signal OnEntryAnimationFinished = new global::strange.extensions.signal.impl.Signal();

        public void StartAnimationFlow()
        {
            ApplyLayerToCard(IN_DECK_LAYER_NAME);
            StartCoroutine(StartFlowCoroutine());
        }

        public void Hide()
        {
            // The card's content is stopped before the Hide state plays.
            _cardView.StopCard();
            _animator.Play(HideCardAnimationState);
            // CleanUp waits for the next EnterSignal from the animator's BasicAnimationState, and
            // AddOnce makes it run a single time.
            _animator.GetBehaviour<BasicAnimationState>().EnterSignal.AddOnce((animator, state, layer) =>
            {
                CleanUp();
            });
        }

        /// <summary>
        /// Changes the scale to show lesser card in more extended aspect ratios.
        /// </summary>
        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            // For example, an original scale of 1 and a ratio of 1.25 give 0.8. The view's own
            // transform and the decoy both use the decoy's original scale.
            var animationSizeFactor = _originalScale / canvasScreenManager.GoldenAspectRatio;

            transform.localScale = new UnityEngine.Vector3(animationSizeFactor, animationSizeFactor, animationSizeFactor);

            _decoyCard.transform.localScale = new UnityEngine.Vector3(animationSizeFactor, animationSizeFactor,
                animationSizeFactor);

            // The to-camera controller has its own baseline, so it is scaled separately.
            var mainCameraAnimationSizeFactor = _originalAnimatorScale / canvasScreenManager.GoldenAspectRatio;
            _cardAnimator.transform.localScale = new UnityEngine.Vector3(mainCameraAnimationSizeFactor,
                mainCameraAnimationSizeFactor, mainCameraAnimationSizeFactor);
        }

        #region private

        protected void Awake()
        {
            // Only the x component is read, so these scales are treated as uniform.
            _originalScale = _decoyCard.transform.localScale.x;
            _originalAnimatorScale = _cardAnimator.transform.localScale.x;
            ApplyLayerToCard(IN_DECK_LAYER_NAME);
        }

        private IEnumerator StartFlowCoroutine()
        {
            _particlesParent.SetActive(true);

            // The card is not moved until the particle lead-in has elapsed.
            yield return new UnityEngine.WaitForSeconds(_preAnimationParticlesDuration);

            _decoyCard.SetActive(false);
            ApplyLayerToCard(OUT_OF_DECK_LAYER_NAME);

            _animator.Play(FlyingCardAnimationState);
            // The callback runs once the controller's flight promise resolves.
            _cardAnimator.StartAnimating()
            .Then(() =>
            {
                _particlesParent.SetActive(false);

                _decoyCard.SetActive(true);
                _animator.Play(FloatingCardAnimationState);
                OnEntryAnimationFinished.Dispatch();
            });
        }

        private void CleanUp()
        {
            ApplyLayerToCard(IN_DECK_LAYER_NAME);
            _cardView.ClearCard();
            // Returns the flight controller to its starting pose so the next card can fly again.
            _cardAnimator.ResetToInitialState();
        }

        private void ApplyLayerToCard(string layerName)
        {
            int layerInt = UnityEngine.LayerMask.NameToLayer(layerName);
            GameObjectUtils.ApplyLayerToAllChildren(gameObject, layerInt);
        }
        #endregion
    }
}
