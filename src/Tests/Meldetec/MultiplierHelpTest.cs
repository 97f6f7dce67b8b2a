/*
 * A view with one method that asks for the multiplier charge help popup by dispatching the
 * injected show-popup signal, passing regular and critical priority types as its arguments.
 */
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using UnityEngine;
using BoardKings.FX;
using DG.Tweening;
using UnityEngine.UI;


namespace BoardKings.Tests.Meldetec
{
    public class MultiplierHelpTest : View
    {

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        public void ShowMultiplierHelpPopup()
        {
            ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.ChargeHelp,
                PopupPriorityType.Regular, PopupPriorityType.Critical));
        }

    }
}
