/*
 * Exposes the layout game view to the display manager and runs one game operation at a time
 * through it. OnRegister offers this mediator as the ILayoutGameDisplayer and caches the layer
 * masks. Borrowers then call Initialize, SetUpNotAvailableState or StartGameOperation, and each
 * call is forwarded to the view. StartGameOperation switches the UI into its alternative-layer
 * mode, hides the dice and runs the view's operation. When that operation completes, it switches
 * the UI back, dispatches the done signal, resolves its promise and stops shadow recording.
 * SwitchUI reads the static masks, so it relies on OnRegister having run first.
 */
using BoardKings.EffectCamera;
using BoardKings.Game.DisplayManager;
using BoardKings.GameCamera;
using BoardKings.GUI.UICanvas;
using BoardKings.LayoutGame.Signals;
using BoardKings.ResourcesIndication;
using BoardKings.Utils.StrangeIOC;
using RSG;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.LayoutGame
{
    public class LayoutGameMediator : BaseMediator<LayoutGameView>, IDisplayBorrower, IDisplayer, ILayoutGameDisplayer
    {
        /// <summary>
        /// The masks are static, so every instance shares them, and they stay zero until OnRegister
        /// assigns them.
        /// </summary>
        private static int AlternativeUILayer;
        private static int UILayer;
        private static int EffectsLayer;

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public IRootCameraController CameraController { get; private set; }

        [Inject]
        public ILayoutGameService LayoutGameService { get; private set; }

        [Inject]
        public IResourcesIndicationService ResourcesIndicationService { get; private set; }

        [Inject]
        public IMainUICanvas MainUICanvas { get; private set; }

        [Inject]
        public LayoutGameOperationDoneSignal LayoutGameOperationDoneSignal { get; private set; }

        [Inject]
        public ShadowRecordSignal ShadowRecordSignal { get; private set; }

        public Signal<Transform> OnPrepareForReward { get { return MediatedView.OnPrepareForReward; } }

        public Signal<Transform> OnGameFinishedReward { get { return MediatedView.OnGameFinishedReward; } }

        public override void OnRegister()
        {
            // This is how LayoutGameService reaches the view when it borrows an
            // ILayoutGameDisplayer.
            DisplayManager.RegisterDisplayer<ILayoutGameDisplayer>(this);

            // GetMask returns a bit mask rather than a layer index, which is the form cullingMask
            // takes below.
            AlternativeUILayer = LayerMask.GetMask("AlternativeUI");
            UILayer = LayerMask.GetMask("UI");
            EffectsLayer = LayerMask.GetMask("Inventory3DItem");
        }

        public void Dispose()
        {
            MediatedView.Dispose();
        }

        public global::MiniGames.MiniGameDataValues Initialize(LayoutGameData data, global::MiniGames.MiniGameExportData layoutGameAsset, ILayoutGameUIDispalyer ui, bool ownBoard)
        {
            return MediatedView.Initialize(data, layoutGameAsset, CameraController, ui, ownBoard);
        }

        public void SetUpNotAvailableState(global::MiniGames.MiniGameExportData layoutGameAsset)
        {
            MediatedView.SetUpNotAvailableState(layoutGameAsset.NotAvailableState);
        }

        public IPromise StartGameOperation()
        {
            Promise donePromise = new Promise();

            // Shadow recording is started with float.MaxValue as its duration and is stopped with
            // 0 in the completion callback, so it spans the whole operation.
            ShadowRecordSignal.Dispatch(true, float.MaxValue);

            DisplayManager.UseDisplayer<ILayoutGameUIDispalyer>(this, (ui) =>
            {
                SwitchUI(ui, true);
            });

            DisplayManager.UseDisplayer<Dice.IDiceDisplayer>(this, (ui) =>
            {
                ui.HideAllDice();
            });

            // The UI is restored before the done signal and the promise resolution, so
            // LayoutGameService.HandleEndGame, chained on the promise, runs with the normal UI and
            // cameras already back.
            MediatedView.StartGameOperation(() =>
            {
                DisplayManager.UseDisplayer<ILayoutGameUIDispalyer>(this, (ui) =>
                {
                    SwitchUI(ui, false);
                });

                LayoutGameOperationDoneSignal.Dispatch();
                donePromise.Resolve();
                ShadowRecordSignal.Dispatch(false, 0);
            });

            return donePromise;
        }

        /// <summary>
        /// With state true, both cameras render only the AlternativeUI layer, the bubble stops
        /// being interactable and the main canvas raycaster is off, so the regular UI takes no
        /// clicks. With false, the UI and Inventory3DItem masks come back.
        /// </summary>
        private void SwitchUI(ILayoutGameUIDispalyer ui, bool state)
        {
            ui.SetUILayer(state);
            ui.SetBubbleInteractable(!state);
            ResourcesIndicationService.SetAlternativeLayerSignal.Dispatch(state);
            CameraController.MainUICamera.cullingMask = state ? AlternativeUILayer : UILayer;
            CameraController.Camera3DEffects.cullingMask = state ? AlternativeUILayer : EffectsLayer;
            MainUICanvas.GraphicRaycaster.enabled = !state;
        }
    }
}
