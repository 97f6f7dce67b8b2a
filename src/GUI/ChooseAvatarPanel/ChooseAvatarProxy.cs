/*
 * Holds the avatar chooser's buttons and display image, forwards button clicks to actions supplied
 * by the view, and scales its container to the screen. The view calls InitializeButtons right
 * after instantiating it.
 */
using System;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;
using Utils.GUI;

namespace BoardKings.GUI.ChooseAvatarPanel {
    public class ChooseAvatarProxy : MonoBehaviour, IScreenUIAdjustable {
        public Button SelectButton;
        public Image SelectionDisplay;
        public Button RefreshButton;

        [SerializeField] private RectTransform _containerRectTransform;

        private Action _refreshAction;
        private Action _selectAction;

        public void InitializeButtons(Action refreshAction, Action selectAction) {
            _refreshAction = refreshAction;
            _selectAction = selectAction;
        }

        public void OnRefreshClicked() {
            _refreshAction.SafeInvoke();
        }

        public void OnSelectClicked() {
            _selectAction.SafeInvoke();
        }
        
        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            var scale = 1f / canvasScreenManager.GoldenAspectRatio;
            // Only x and y scale; for example, a golden ratio of 1.25 gives (0.8, 0.8, 1).
            _containerRectTransform.localScale = new Vector3(scale, scale, 1f);
        }
    }
}
