/*
 * A view that pairs a serialized camera shake setting with the injected game camera service.
 */
using BoardKings.GameCamera;
using strange.extensions.mediation.impl;
using UnityEngine;

public class CameraShakerHelper :View
{
    [SerializeField]
    CameraShakeData _actionShake;
    [Inject]
    public IGameCameraService GameCameraService { get; private set; }
}
