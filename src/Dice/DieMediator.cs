/*
 * Connects one die view to shared signals. The die's ground hits go to the global hit signal, a
 * new throw resets the die's bounce counter, and the hide signal deactivates the die. Listeners
 * added in OnRegister are removed in OnRemove.
 */
using BoardKings.Dice.Signals;
using strange.extensions.mediation.impl;
using System.Collections.Generic;

namespace BoardKings.Dice
{
    public class DieMediator : Mediator
    {
        [Inject] public DieHitGroundSignal DieHitGroundSignal { get; private set; }
        [Inject] public ShowDiceThrowSignal ShowDiceThrowSignal { get; private set; }
        [Inject] public DiceHideSignal DiceHideSignal { get; private set; }
        [Inject] public DieView MediatedDieView { get; private set; }

        public override void OnRegister()
        {
            base.OnRegister();

            MediatedDieView.OnDieHitGroundSignal.AddListener(DieHitGroundSignal.Dispatch);
            DiceHideSignal.AddListener(OnDiceHide);
            ShowDiceThrowSignal.AddListener(OnShowDiceThrow);
        }

        public override void OnRemove()
        {
            base.OnRemove();

            MediatedDieView.OnDieHitGroundSignal.RemoveListener(DieHitGroundSignal.Dispatch);
            DiceHideSignal.RemoveListener(OnDiceHide);
            ShowDiceThrowSignal.RemoveListener(OnShowDiceThrow);
        }

        /// <summary>
        /// The thrown values are ignored; only the counter reset matters.
        /// </summary>
        private void OnShowDiceThrow(IList<byte> unused)
        {
            MediatedDieView.ResetHitSequenceCounter();
        }

        private void OnDiceHide()
        {
            MediatedDieView.Hide();
        }
    }
}
