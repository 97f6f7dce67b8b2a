/*
 * Strange command that moves the game camera to a district's predefined viewpoint. Execute
 * requests the board's current layout and retains the command while the layout promise is pending.
 * On resolution it looks up the district's camera anchor, dispatches a move to the anchor point's
 * position and rotation, looking one unit ahead along its forward, then releases. A district
 * without an anchor or camera point makes the command fail and release instead.
 */
using BoardKings.Board;
using BoardKings.Board.Services;
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using BoardKings.Layouts.Definitions;
using BoardKings.MissionPanel.Signals;
using BoardKings.Path.Data;
using MideRel.Extensions;
using strange.extensions.command.impl;

namespace BoardKings.MissionPanel.Commands
{
    public class ShowDistrictAreaCommand : Command
    {
        [Inject]
        public IGameCameraService GameCameraService { get; private set; }
        [Inject]
        public ILayoutProvider LayoutProvider { get; private set; }
        [Inject]
        public IBoardModel BoardModel { get; private set; }
        [Inject]
        public ShowDistrictAreaSignal ShowDistrictAreaSignal { get; private set; }

        private DistrictType _districtType;

        public ShowDistrictAreaCommand(DistrictType districtType)
        {
            _districtType = districtType;
        }

        public override void Execute()
        {
            // The layout is looked up by the board model's current layout id.
            LayoutProvider.GetLayout(BoardModel.LayoutId)
                .Then(layout => {
                    ZoomToLayoutDistrict(layout.Layout.Anchors.DistrictsCameras, _districtType);
                });
            
            Retain();
        }

        private void ZoomToLayoutDistrict(DistrictsCamerasDefinitions districtsCamerasDefinitions, DistrictType districtType)
        {
            CameraDefinition layoutCameraAnchor = GetLayoutCameraAnchorForDistrict(districtsCamerasDefinitions, districtType);

            // Both a missing definition and an unset camera point end the command as failed.
            if (layoutCameraAnchor == null || layoutCameraAnchor.CameraPoint.IsNull())
            {
                Fail();
                Release();
                return;
            }

            // The look-at target is one unit along the camera point's forward vector, so the
            // camera faces the way the point does.
            MoveCameraData moveData = new MoveCameraData
            {
                WorldPosition = layoutCameraAnchor.CameraPoint.position,
                LookAt = layoutCameraAnchor.CameraPoint.position + layoutCameraAnchor.CameraPoint.forward,
                Rotation = layoutCameraAnchor.CameraPoint.rotation,
                ReleaseCameraOnFinish = true
            };
            GameCameraService.MoveCameraToPosition.Dispatch(moveData);
            Release();
        }

        private CameraDefinition GetLayoutCameraAnchorForDistrict(DistrictsCamerasDefinitions districtsCamerasDefinitions, DistrictType districtType)
        {
            // Only four district types map to anchors; any other returns null, which makes the
            // command fail.
            switch (districtType)
            {
                case DistrictType.Piggy:
                    return districtsCamerasDefinitions.Piggy;
                case DistrictType.Police:
                    return districtsCamerasDefinitions.Police;
                case DistrictType.TownHall:
                    return districtsCamerasDefinitions.TownHall;
                case DistrictType.Train:
                    return districtsCamerasDefinitions.Train;                    
            }
            return null;
        }
    }
}
