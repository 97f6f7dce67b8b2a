/*
 * Runs the popup announcing that the gacha is not yet available. The OK button, the close button
 * and the background all close it. The unlock amount from the vending machine model is written
 * into its text once, at initialization, and is not refreshed on later shows. Each time the view
 * is shown, a player whose score has reached that amount gets the popup's animator enabled.
 */
using BoardKings.Gatcha;
using BoardKings.Player;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Popup
{
    public class PopupGatchaComingSoonMediator : BasePopupMediator
    {
        private const string OK_BUTTON_NAME = "okButton";
        private const string CLOSE_BUTTON_NAME = "closeButton";
        private const string BACKGROUND_NAME = "background";
        private const string AMOUNT_OF_BUNNIES_TO_UNLOCK_TEXT = "AmountOfBunniesToUnlock";
        private const string ANIMATOR_NAME = "animator";

        /// <summary>
        /// Hash of the "Text" state, computed once per mediator and passed to Animator.Play.
        /// </summary>
        private readonly int TEXT_ANIMATION_STATE = Animator.StringToHash("Text");

        [Inject]
        public PopupGatchaComingSoonView MedaitedPopupGatchaComingSoonView { get; private set; }
        [Inject]
        public IVendingMachineModel VendingMachineModel { get; private set; }
        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        protected override PopupType PopupType
        {
            get
            {
                return PopupType.GatchaComingSoon;
            }
        }

        protected override PopupView MediatedBasePopupView
        {
            get
            {
                return MedaitedPopupGatchaComingSoonView;
            }
        }

        protected override void OnInitialize()
        {
            MedaitedPopupGatchaComingSoonView.OnShow.AddListener(OnShowPopup);
            PopupConfig popupConfig = new PopupConfig();
            popupConfig.SetClickToClose(OK_BUTTON_NAME);
            popupConfig.SetClickToClose(CLOSE_BUTTON_NAME);
            popupConfig.SetClickToClose(BACKGROUND_NAME);
            popupConfig.SetText(AMOUNT_OF_BUNNIES_TO_UNLOCK_TEXT, VendingMachineModel.BunniesToUnlockAmount.ToString());
            popupConfig.ApplyToPopup(MedaitedPopupGatchaComingSoonView);
        }

        private void OnShowPopup(PopupView popupView)
        {
            // Uses >=, so reaching the amount is enough; e.g. a score of 10 against an amount of
            // 10 enables the animator.
            if (PlayerModel.Score >= VendingMachineModel.BunniesToUnlockAmount)
            {
                PopupConfig popupConfig = new PopupConfig();
                Animator animator = popupConfig.GetAnimator(ANIMATOR_NAME, MedaitedPopupGatchaComingSoonView);
                animator.enabled = true;
                // Only when the popup has no context does it jump to the end of the Text state on
                // animator layer 1, since normalized time 1 is the state's end.
                if (popupView.Context == null)
                {
                    animator.Play(TEXT_ANIMATION_STATE, 1, 1f);   
                }
                popupConfig.ApplyToPopup(MedaitedPopupGatchaComingSoonView);
            }
        }
    }
}
