/*
 * Shows a player's profile picture on a 3D mesh. SetupView attaches the provider's loader, and the
 * loader's UpdateSprite callback swaps in a per-instance copy of the shared material that holds
 * the avatar texture. Only one loader is attached at a time. Cleanup detaches it, puts the shared
 * material back and destroys the copy, so the view can be reused.
 */
using BoardKings.Player;
using BoardKings.Player.Profile;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.GUI.Base
{
	public class Player3DProfileView : View
	{
		private const string TEXTURE_NAME = "_MainTex";

		[SerializeField]
		private MeshRenderer _faceRenderer;

		private Material _savedMaterial;

		private Material _sharedMaterial;

		private IProfilePictureLoader _profilePictureLoader;

		public virtual void SetupView(BasePlayer player, IProfilePictureProvider profilePictureProvider, Transform buildingModelRoot = null, Transform occupyAnchor = null)
		{
			if (player == null)
			{
				Cleanup();
				return;
			}
			DetachProfilePictureLoader();
			if (profilePictureProvider != null)
			{
				IProfilePictureLoader profilePictureLoader = profilePictureProvider.GetProfilePictureLoader(player);
				profilePictureLoader.UpdateSprite = ApplySprite;
				_profilePictureLoader = profilePictureLoader;
			}
			// The view moves only when at least one transform is given, and the occupy anchor
			// takes priority over the model root.
			if (!(buildingModelRoot == null) || !(occupyAnchor == null))
			{
				base.transform.position = ((!(occupyAnchor == null)) ? occupyAnchor.position : buildingModelRoot.position);
				base.transform.localRotation = Quaternion.identity;
			}
		}

		private void ApplySprite(Sprite playerAvatarSprite)
		{
			if (_sharedMaterial == null)
			{
				_sharedMaterial = _faceRenderer.sharedMaterial;
			}
			Material previousMaterial = _savedMaterial;
			// The copy keeps the shared material unchanged. The previous copy is destroyed only
			// after the renderer has switched to the new one.
			_savedMaterial = new Material(_sharedMaterial);
			_savedMaterial.SetTexture(TEXTURE_NAME, playerAvatarSprite.texture);
			_faceRenderer.material = _savedMaterial;
			if (previousMaterial != null)
			{
				Object.Destroy(previousMaterial);
			}
		}

		private void DetachProfilePictureLoader()
		{
			if (_profilePictureLoader != null)
			{
				_profilePictureLoader.UpdateSprite = null;
				_profilePictureLoader = null;
			}
		}

		public virtual void Cleanup()
		{
			DetachProfilePictureLoader();
			if (_sharedMaterial != null)
			{
				_faceRenderer.material = _sharedMaterial;
			}
			if (_savedMaterial != null)
			{
				Object.Destroy(_savedMaterial);
			}
		}
	}
}
