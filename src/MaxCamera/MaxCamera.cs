/*
 * Holds inspector settings for a camera rig and reads mouse input for a camera through
 * ICameraMaxInput. Each ProcessInput call handles zoom, rotation and pan in that order, and all
 * three share one stored mouse position that each held button overwrites every frame. Only the
 * middle-button pan raises signals: StartPan on press, ProcessPan with the previous and current
 * positions while held, and FinishPan on release.
 */
using BoardKings.MaxCamera;
using MideRel.JellyTween;
using static MideRel.JellyTween.Base.Easing;
using UnityEngine;
using MideRel.Extensions;

/// <summary>
/// Serializable so the fields appear in the inspector; the Range attributes only limit the
/// inspector sliders, not values set from code.
/// </summary>
[System.Serializable]
public class CameraMaxData
{
    [Header("CORECTIONS")]
    [Space]
    public AnimationCurve fovCorection;

    [Header("HOLDERS")]
    [Space]
    public Transform target;
    public Transform cameraHolder;
    public Transform rotY;
    public Transform rotX;
    public Transform follower;
    public Transform defaultHolder;
    public Camera camera;

    [Range(20, 100)]
    public float outFov = 40;

    [Range(20, 100)]
    public float inFov = 80;

    public float maxDumpZoom;
    public float minDumpZoom;

    [Header("TRIGGER POINTS")]
    [Space]
    public float startFollow = 0.22f;


    [Space]
    [Header("PAN")]

    [Range(1, 30)]
    public float maxDistanceFromBoardCenter = 12;


    [Range(0, 0.1f)]
    public float minDumpPan = 0.01f;

    [Range(0, 0.6f)]
    public float maxDumpPan = 0.1f;


    [Space]
    [Header("ZOOM")]
    public float MaxDistanceFromTarget = 70;
    public float MinDistanceFromTarget = 3;

    [Range(0, 3)]
    public float YOffsetZoom = 1;


    [Header("ROTATION")]
    [Range(0, 90)]
    [Space]
    public float minXRot = 12;
    [Range(0, 90)]
    public float maxXRot = 80;

    [Range(0, 0.6f)]
    public float minDumpRot = 0.1f;
    [Range(0, 0.6f)]
    public float maxDumpRot = 0.3f;


}

namespace BoardKings.MaxCamera
{
    public class MaxMouseControl : ICameraMaxInput
    {
        /// <summary>
        /// Vertical mouse movement below this many pixels per frame is treated as zero.
        /// </summary>
        private const float MINIMUM_ZOOM_DISTANCE = 3.0F;

        public MaxMouseControl()
        {
            this.StartPan = new strange.extensions.signal.impl.Signal();
            this.ProcessPan = new strange.extensions.signal.impl.Signal<UnityEngine.Vector2, UnityEngine.Vector2>();
            this.FinishPan = new strange.extensions.signal.impl.Signal();

            FinishTouch = new strange.extensions.signal.impl.Signal();
        }

        public strange.extensions.signal.impl.Signal StartPan { get; private set; }
        public strange.extensions.signal.impl.Signal<Vector2, Vector2> ProcessPan { get; private set; }
        public strange.extensions.signal.impl.Signal FinishPan { get; private set; }

        public strange.extensions.signal.impl.Signal FinishTouch { get; private set; }

        private Vector3 _startMousePosition;

        /// <summary>
        /// Zoom and rotation run first and reset the stored position while their buttons are held.
        /// So holding the left or right button together with the middle one makes ProcessPan
        /// receive two equal points.
        /// </summary>
        public void ProcessInput()
        {
            this.Zoom();
            this.Rotation();
            this.Pan();
        }

        private void Rotation()
        {
            if (Input.GetMouseButtonDown(1))
            {
                this.SetStartMousePos();
            }

            if (Input.GetMouseButton(1))
            {
                this.SetStartMousePos();
            }
        }

        private void Zoom()
        {
            if (Input.GetMouseButtonDown(0))
            {
                this.SetStartMousePos();
            }

            if (Input.GetMouseButton(0))
            {
                // Positive when the mouse moved down since the last frame, since screen y grows
                // upward.
                float yDelta = (this._startMousePosition.y - Input.mousePosition.y);

                if (Mathf.Abs(yDelta) < MINIMUM_ZOOM_DISTANCE)
                {
                    yDelta = 0.0F;
                }

                this.SetStartMousePos();
            }
        }

        private void Pan()
        {
            if (Input.GetMouseButtonDown(2))
            {
                this.SetStartMousePos();
                this.StartPan.Dispatch();
            }
            // On the press frame GetMouseButton is also true, so the first ProcessPan carries no
            // movement. After that, the stored position is reset after each dispatch, so each call
            // covers one frame of movement.
            if (Input.GetMouseButton(2))
            {
                this.ProcessPan.Dispatch(new Vector2(this._startMousePosition.x, this._startMousePosition.y),
                        new Vector2(Input.mousePosition.x, Input.mousePosition.y));
                this.SetStartMousePos();
            }

            if (Input.GetMouseButtonUp(2))
            {
                this.FinishPan.Dispatch();
            }
        }

        private void SetStartMousePos()
        {
            _startMousePosition = Input.mousePosition;
        }
    }
}
