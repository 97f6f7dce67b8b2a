/*
 * Engage button state that sets up the view like the mingle board state, with the fixed bar text,
 * hidden bar and rolls info and the MingleBoard visual, but never touches the Amanda bar. It keeps
 * the base OnExit, so leaving it only dispatches the exit signal and drops the view.
 */
using System;
using BoardKings.EngageButton;
using BoardKings.Player;

namespace BoardKings.Game.EngageButton
{
    public class TransitionBoardEngageButtonState : BaseEngageButtonState
    {
        private const string BUTTON_BAR_TEXT = "Free";
        
        public TransitionBoardEngageButtonState(Action onPress, ILocalPlayerService localPlayerService) : base(onPress,
            EngageButtonVisualType.MingleBoard, localPlayerService)
        {
        }

        public override void OnEnter(IEngageButton engageButton, EngageButtonView engageButtonView,
            IEngageButtonState previousState)
        {
            base.OnEnter(engageButton, engageButtonView, previousState);

            EngageButtonBarData buttonBarData = new EngageButtonBarData(BUTTON_BAR_TEXT);
            engageButtonView.SetBarData(buttonBarData);
            engageButtonView.IsBarVisible = false;

            engageButtonView.IsRollsInfoVisible = false;

            engageButtonView.SetVisualState(EngageButtonVisualType.MingleBoard, engageButton.CurrentState.Immediately);
        }
    }
}
