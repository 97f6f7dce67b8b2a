/*
 * Shows how long the party lasts and dispatches StartClickedSignal when start is pressed. The
 * mediator scales it to the screen and sets the duration.
 */
using InvalidOperationException = System.InvalidOperationException;
using Object = UnityEngine.Object;
using BoardKings.GUI;
using BoardKings.GUI.Popup;
using Utils.GUI;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;
using strange.extensions.signal.impl;

using UnityEngine;
using UnityEngine.UI;

using Animator = UnityEngine.Animator;


namespace BoardKings.GUI.Popup.PartyMode
{
    public class PopupBeginPartyConfirmView : PopupView, IScreenUIAdjustable
    {
        /// <summary>
        /// The duration replaces the placeholder, for example 30 gives "30 SECONDS". The color tags
        /// are rich-text markup inside the Text.
        /// </summary>
        private const string POPUP_TEXT_FORMAT = "YOU'VE GOT <color=\"#C430BEFF\">{0} SECONDS</color>\nTO GRAB AS MANY <color=\"#C430BEFF\">GIFTS</color>\nAS YOU CAN !";
    
        [SerializeField]
        private Text _popupText;

        [SerializeField]
        private RectTransform _popupRectTransform;
        
        public readonly Signal StartClickedSignal = new Signal();
        
        public void OnStartClicked()
        {
            StartClickedSignal.Dispatch();
        }

        public void SetPartyDuration(int duration)
        {
            _popupText.text = string.Format(POPUP_TEXT_FORMAT, duration);
        }

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            // The scale is the inverse of the golden aspect ratio, for example a ratio of 1.25
            // gives 0.8 on x and y, while z stays 1.
            var scale = 1f / canvasScreenManager.GoldenAspectRatio;
            _popupRectTransform.localScale = new Vector3(scale, scale, 1);
        }
    }
}
