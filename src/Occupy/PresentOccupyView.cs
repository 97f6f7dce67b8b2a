/*
 * Wraps a building in a two-part box as a variant of the occupy sign. The bottom box is scaled to
 * the building's bounds, the top box sits near the building's height, and an extra piece is placed
 * on the top box. Setup runs once immediately and again one frame later. Box textures are chosen
 * from the building's position, so the same spot always gets the same texture.
 */
using System.Collections;
using BoardKings.Building;
using BoardKings.GUI.Base;
using BoardKings.Player;
using BoardKings.Player.Profile;
using MideRel.Utils;
using UnityEngine;

namespace BoardKings.Occupy
{
	public class PresentOccupyView : Player3DProfileView
	{
		private const string TEXTURE_NAME = "_Color_Map";

		private const float X_BOUND = 0.439002693f;

		private const float Y_BOUND = 0.589240742f;

		private const float Z_BOUND = 0.423850983f;

		private const float X_TOP_BOUND = 1.0508f;

		private const float Z_TOP_BOUND = 1.0226f;

		private const float Y_TOP_BOUND = 0.5906f;

		private const float EXTRA_TOP_PAD = 0.15f;

		private const float BOUND_WRAP_MUL = 1.1f;

		private const float TOP_SIT_HEIGHT = 0.5f;

		private const float EXTRA_TOP_OFFSET = 0.485f;

		[SerializeField]
		private Texture2D[] _colorVariations;

		[SerializeField]
		private MeshRenderer[] _colorRenderers;

		[SerializeField]
		private Transform _topBox;

		[SerializeField]
		private Transform _bottomBox;

		[SerializeField]
		private Transform _extraStuff;

		private Vector3 _topVector;

		public Vector3 TopVector => _topVector;

		public override void SetupView(BasePlayer player, IProfilePictureProvider profilePictureProvider, Transform buildingModelRoot = null, Transform occupyAnchor = null)
		{
			base.SetupView(player, profilePictureProvider, buildingModelRoot, occupyAnchor);
			if (!(buildingModelRoot == null))
			{
				SetupBoxes(buildingModelRoot);
				if (Application.isPlaying)
				{
					// The coroutine runs on a shared helper object, so it keeps going even if this
					// view is disabled.
					JellyMonoHelper.HelperGameObject.StartCoroutine(FixBoxWrapHack(buildingModelRoot));
				}
			}
		}

		public void PrepareBoxForOccupyMinigame()
		{
			_topBox.localPosition = Vector3.zero;
			_extraStuff.position = _topBox.TransformPoint(Vector3.forward * EXTRA_TOP_OFFSET);
		}

		private IEnumerator FixBoxWrapHack(Transform buildingModelRoot)
		{
			yield return null;
			SetupBoxes(buildingModelRoot);
		}

		private void SetupBoxes(Transform buildingModelRoot)
		{
			Bounds buildingBounds = BuildingUtils.GetBuildingBounds(buildingModelRoot);
			SetupColors(buildingModelRoot);
			// Width and depth get 10% slack and height gets none; for example, bounds of 2 x 3 x 2
			// give a wrap of 2.2 x 3 x 2.2.
			Vector3 wrapSize = new Vector3(Mathf.Abs(buildingBounds.size.x) * BOUND_WRAP_MUL, Mathf.Abs(buildingBounds.size.y), Mathf.Abs(buildingBounds.size.z) * BOUND_WRAP_MUL);
			// Each scale is the wrap size divided by a fixed per-axis constant. For example, width
			// 2.2 / 0.439 ≈ 5.01.
			_bottomBox.localScale = new Vector3(wrapSize.x / X_BOUND, wrapSize.y / Y_BOUND, wrapSize.z / Z_BOUND);
			// The top box keeps a y scale of 1 and adds 0.15 to x and z. For example, 2.2 / 1.0508
			// + 0.15 ≈ 2.24.
			_topBox.localScale = new Vector3(wrapSize.x / X_TOP_BOUND + EXTRA_TOP_PAD, 1f, wrapSize.z / Z_TOP_BOUND + EXTRA_TOP_PAD);
			Vector3 basePosition = new Vector3(buildingBounds.center.x, buildingModelRoot.position.y, buildingBounds.center.z);
			base.transform.position = basePosition;
			_bottomBox.transform.position = basePosition;
			// The top box sits 0.5 below the wrapped height. For example, root y 0 and height 3
			// put it at y 2.5.
			Vector3 topPosition = new Vector3(buildingBounds.center.x, buildingModelRoot.position.y + wrapSize.y - TOP_SIT_HEIGHT, buildingBounds.center.z);
			_topVector = topPosition;
			_topBox.transform.position = topPosition;
			_extraStuff.position = _topBox.TransformPoint(Vector3.forward * EXTRA_TOP_OFFSET);
		}

		private void SetupColors(Transform buildingModelRoot)
		{
			// Root x 1 and z 3 give a hash of 10, which picks index 2 when there are 4 textures.
			// Abs keeps negative coordinates from producing a negative index.
			int positionHash = Mathf.RoundToInt(buildingModelRoot.position.x * 7f + buildingModelRoot.position.z);
			int colorIndex = Mathf.Abs(positionHash) % _colorVariations.Length;
			foreach (MeshRenderer meshRenderer in _colorRenderers)
			{
				// Reading .material gives each renderer its own material instance, so the shared
				// material is left unchanged.
				meshRenderer.material.SetTexture(TEXTURE_NAME, _colorVariations[colorIndex]);
			}
		}

		public override void Cleanup()
		{
			base.Cleanup();
			_topVector = Vector3.zero;
		}
	}
}
