/*
 * Engage button state for the mingle board. On entry it sets a fixed bar text but hides the bar
 * and rolls info, opens the Amanda bar and switches the view to the MingleBoard visual. The view
 * is also kept in its own field because the base OnExit clears _view before this class closes the
 * Amanda bar.
 */
using System;
using BoardKings.EngageButton;
using BoardKings.Player;
using UnityEngine;

namespace BoardKings.Game.EngageButton
{
    public class MingleBoardEngageButtonState : BaseEngageButtonState
    {
        private const string BUTTON_BAR_TEXT = "Free";
        
        private EngageButtonView _cachedView;
        
        public MingleBoardEngageButtonState(Action onPress, ILocalPlayerService localPlayerService) : base(onPress, EngageButtonVisualType.MingleBoard,
            localPlayerService)
        {
        }

        public override void OnEnter(IEngageButton engageButton, EngageButtonView engageButtonView, IEngageButtonState previousState)
        {
            base.OnEnter(engageButton, engageButtonView, previousState);

            EngageButtonBarData buttonBarData = new EngageButtonBarData(BUTTON_BAR_TEXT);
            engageButtonView.SetBarData(buttonBarData);
            engageButtonView.IsBarVisible = false;

            engageButtonView.IsRollsInfoVisible = false;
            engageButtonView.OpenAmandaBar();
            
            engageButtonView.SetVisualState(EngageButtonVisualType.MingleBoard, engageButton.CurrentState.Immediately);

            _cachedView = engageButtonView;
        }

        public override void OnExit(IEngageButtonState nextState)
        {
            base.OnExit(nextState);
            // This needs OnEnter to have run first, since _cachedView is only set there.
            _cachedView.CloseAmandaBar();
        }
    }
}
