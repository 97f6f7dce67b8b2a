/*
 * Base for sequence commands that need the main camera. It injects the root camera controller and
 * offers helpers that read the main camera's world forward, position and up vectors at the moment
 * they are called.
 */
using BoardKings.Logs;
using BoardKings.Utils.StrangeIOC;
using MideRel.Logs;
using UnityEngine;
using GameCameraManager = BoardKings.GameCamera.IRootCameraController;

namespace BoardKings.VideoReward.Commands
{
    public abstract class BaseCameraAccessingRewardVideoSequenceCommand : BaseRewardVideoSequenceCommand
    {
        [Inject]
        public GameCameraManager RootCameraController { get; set; }

        public abstract override void RetainedExecute();

        protected Vector3 GetCameraForward()
        {
            return RootCameraController.MainCamera.transform.forward;
        }

        protected Vector3 GetCameraPosition()
        {
            return RootCameraController.MainCamera.transform.position;
        }

        protected Vector3 GetCameraUp()
        {
            return RootCameraController.MainCamera.transform.up;
        }
    }
}
