/*
 * Presents the coming-soon bar. It holds one badge controller for landmarks and one for gatcha,
 * and at most one of them is active after any setup. Open and Close turn the panel-manager calls
 * into signals for the mediator, which answers with SetUpComingSoon, Show and Hide. Show and Hide
 * either act at once or run the tweener animation, and both return a promise for that work.
 */
using BoardKings.Utils.Animation;
using RSG;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using BoardKings.Utils;
using BoardKings.Utils.Extensions;
using BoardKings.Utils.GUI;

namespace BoardKings.GUI.BottomPanel.ComingSoon
{
    public class ComingSoonPanelView : View, IUIPanel
    {
        public readonly Signal<ComingSoonPanelContext> OnOpenRequestedSignal = new Signal<ComingSoonPanelContext>();
        public readonly Signal<bool> OnCloseRequestedSignal = new Signal<bool>();

        [SerializeField] private ComingSoonController _landmarksComingSoonController;
        [SerializeField] private ComingSoonController _gatchaComingSoonController;
        [SerializeField] private PanelSimpleShowHideTweener _panelStateTweener;

        [PostConstruct]
        public void OnInitialize()
        {
            // Runs after injection, so both badges start hidden.
            HideAll();
        }

        public void Open(object context)
        {
            if (context == null)
            {
                // A null context opens nothing.
                return;
            }

            OnOpenRequestedSignal.Dispatch(context as ComingSoonPanelContext);
        }

        public void Close(object context)
        {
            if (context == null)
            {
                return;
            }

            // The context must be a boxed bool; it becomes the immediate flag that the mediator
            // passes to Hide.
            OnCloseRequestedSignal.Dispatch((bool) context);
        }

        public void SetUpComingSoon(ComingSoonType typeToShow, int unlockAt, float scale = 1f, bool playAnimation = false)
        {
            // Clearing both badges first means only the chosen one is visible after a type switch.
            HideAll();

            ComingSoonController controllerToShow;

            switch (typeToShow)
            {
                case ComingSoonType.Gatcha:
                    controllerToShow = _gatchaComingSoonController;
                    break;
                case ComingSoonType.Landmarks:
                    controllerToShow = _landmarksComingSoonController;
                    break;
                default:
                    // An unknown type leaves both badges hidden.
                    return;
            }

            controllerToShow.gameObject.SafeSetActive(true);
            controllerToShow.SetUp(unlockAt, playAnimation, scale);
        }

        public IPromise Show(bool immediate)
        {
            // Both branches activate the object; the immediate branch relies on HidePanel having
            // snapped the panel to its shown position.
            gameObject.SafeSetActive(true);

            if (immediate)
            {
                return Promise.Resolved();
            }

            return AnimatedShowHideInventory(true);
        }

        public IPromise Hide(bool immediate)
        {
            if (immediate)
            {
                HidePanel();
                return Promise.Resolved();
            }

            return AnimatedShowHideInventory(false)
                .Finally(HidePanel);
        }

        private void HidePanel()
        {
            // Snapping to the shown position before deactivating leaves the panel where an
            // immediate Show expects it.
            SnapToShowHidePosition(true);
            gameObject.SafeSetActive(false);
        }

        private IPromise AnimatedShowHideInventory(bool show)
        {
            return _panelStateTweener.AnimateShowHidePanel(show);
        }

        private void SnapToShowHidePosition(bool show)
        {
            _panelStateTweener.SnapToShowHidePosition(show);
        }

        private void HideAll()
        {
            _landmarksComingSoonController.gameObject.SafeSetActive(false);
            _gatchaComingSoonController.gameObject.SafeSetActive(false);
        }
    }
}
