/*
 * Drives the card line effect. When a card flow starts, the lines are tinted white, or with the
 * current multiplier's colour when the multiplier is not 1, and shown after the view's delay. A
 * god-rays show request shows them white at once, and both dismissal and hide requests play the
 * hide state.
 */
using BoardKings.Cards.Signals;
using BoardKings.Services;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Cards
{
    public class CardLineEffectsMediator : Mediator
    {
        [Inject]
        public StartCardFlowSignal StartCardFlowSignal { get; set; }
        [Inject]
        public CardDismissedSignal CardDismissedSignal { get; set; }
        [Inject]
        public HideCardGodRaysEffectSignal HideCardGodRaysEffectSignal { get; set; }
        [Inject]
        public ShowCardGodRaysEffectSignal ShowCardGodRaysEffectSignal { get; set; }
        [Inject]
        public CardLineEffectsView MediatedEffectsView { get; set; }
        [Inject]
        public IMultiplierService MultiplierService { get; private set; }

        public override void OnRegister()
        {
            StartCardFlowSignal.AddListener(OnStartCardFlow);
            CardDismissedSignal.AddListener(OnHideRequested);
            ShowCardGodRaysEffectSignal.AddListener(OnShowRequested);
            HideCardGodRaysEffectSignal.AddListener(OnHideRequested);
        }

        public override void OnRemove()
        {
            StartCardFlowSignal.RemoveListener(OnStartCardFlow);
            CardDismissedSignal.RemoveListener(OnHideRequested);
            ShowCardGodRaysEffectSignal.RemoveListener(OnShowRequested);
            HideCardGodRaysEffectSignal.RemoveListener(OnHideRequested);
        }

        private void OnStartCardFlow(Dice.Communication.ServerResponseDiceThrow diceThrow)
        {
            var lineColor = UnityEngine.Color.white;

            // A multiplier of 1 keeps the lines white. Any other value uses the multiplier's HTML
            // colour string.
            if (MultiplierService.CurrentMultiplier.Multiplier != 1)
            {
                ColorUtility.TryParseHtmlString(MultiplierService.CurrentMultiplier.Color, out lineColor);
            }

            MediatedEffectsView.SetLineColor(lineColor);
            MediatedEffectsView.StartDelayedAnimation();
        }

        private void OnShowRequested()
        {
            // God rays ignore the multiplier colour and always use white.
            MediatedEffectsView.SetLineColor(UnityEngine.Color.white);
            MediatedEffectsView.StartImmediateAnimation();
        }

        private void OnHideRequested()
        {
            MediatedEffectsView.Hide();
        }
    }
}
