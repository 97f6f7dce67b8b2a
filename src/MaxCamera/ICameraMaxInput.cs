/*
 * Defines camera states and an input processor that reports pan start, pan movement as two
 * vectors, and pan or touch end through signals.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace BoardKings.MaxCamera
{
	public enum CameraMaxStatesType
	{
		UserFree,
        UserZoom,
		Cinematic
	}
	public interface ICameraMaxInput
	{
		void ProcessInput();
		Signal StartPan { get; }
		Signal<Vector2,Vector2> ProcessPan { get; }
		Signal FinishPan { get; }
		Signal FinishTouch { get; }

	}
}
