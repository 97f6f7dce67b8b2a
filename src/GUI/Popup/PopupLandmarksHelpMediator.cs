/*
 * Mediates the landmarks help popup. After injection, it asks the photo booth service to render a
 * level-1 regular building with skin variation 1, and hands the sprite to the view once that
 * promise resolves. Each time the popup is enabled it closes the landmarks bottom panel. When it
 * is disabled, it reopens the landmark bar with ImmediateAnimation set and then runs the base
 * teardown.
 */
using BoardKings.Building;
using BoardKings.GUI.BottomPanel;
using BoardKings.GUI.BottomPanel.Signals;
using BoardKings.Landmarks;
using BoardKings.Landmarks.Data;
using BoardKings.Landmarks.Signals;
using RSG;
using UnityEngine;

namespace BoardKings.GUI.Popup
{
    public class PopupLandmarksHelpMediator : BasePopupHelpMediator
    {
        [Inject] public PopupLandmarksHelpView PopupLandmarksHelpView { get; private set; }
        
        [Inject] public IBuildingPhotoBoothService BuildingPhotoBoothService { get; private set; }

        [Inject] public BottomPanelViewCloseSignal BottomPanelViewCloseSignal { get; private set; }

        [Inject] public OpenLandmarkBarSignal OpenLandmarkBarSignal { get; private set; }

        protected override PopupType PopupType => PopupType.LandmarksHelp;

        protected override PopupView MediatedBasePopupView => PopupLandmarksHelpView;

        [PostConstruct]
        public void SetBuildingImage()
        {
            BuildingData buildingData = new BuildingData() { SkinVariation = 1, Level = 1, Type = BuildingType.Regular };
            // The sprite arrives asynchronously and only Then is attached, so the view's images
            // keep their previous sprites until the promise resolves, and keep them if it never
            // does.
            BuildingPhotoBoothService.GetSpriteForBuilding(buildingData, false)
                .Then(buildingImg => PopupLandmarksHelpView.SetBuildingImage(buildingImg));
        }

        public override void OnEnabled()
        {
            base.OnEnabled();
            BottomPanelViewCloseSignal.Dispatch(BottomPanelViewType.Landmarks, false);
        }
        
        public override void OnDisabled()
        {
            // The landmark bar is dispatched before base.OnDisabled runs, so the bar request is
            // sent while the popup is still being torn down.
            LandmarkBarTriggerData landmarkBarTriggerData = new LandmarkBarTriggerData() { ImmediateAnimation = true };
            OpenLandmarkBarSignal.Dispatch(landmarkBarTriggerData);
            base.OnDisabled();
        }
    }
}
