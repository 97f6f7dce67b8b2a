/*
 * Links avatar info panels to their holders. The manager attaches a holder with a canvas, player
 * and picture provider, detaches one or all, and reports clicks with the holder; a controller
 * attaches with a viewport camera too. Holders expose pivot origin, radius and anchor and raise
 * anchor, shown and hidden events, and positions refresh through UpdatePosition or
 * UpdateAllPositions. The manager also focuses one holder, clears focus and sets visibility for
 * all.
 */
using System;
using UnityEngine;
using BoardKings.GUI.UICanvas;
using BoardKings.Player.Profile;

namespace BoardKings.Player.AvatarInfoPanel
{
	public interface IAvatarInfoPanelController
	{
		event Action<IAvatarInfoPanelHolder> Clicked;

		bool IsVisible{ get; }

		bool IsFocused{ get; }

		void SetVisible (bool value);

		void SetFocused (bool value);

		void Attach (IAvatarInfoPanelHolder holder, Camera viewPortCamera,
		             IMainUICanvas uiCanvas, BasePlayer player,
		             IProfilePictureProvider profilePictureProvider);

		void Detach ();

		void UpdatePosition ();
	}

	public interface IAvatarInfoPanelHolder
	{
		event Action AvatarPanelAnchorUpdated;

		event Action AvatarPanelHidden;
		event Action AvatarPanelShown;

		float AvatarPanelPivotDistanceRadius{ get; }

		Vector3 AvatarPanelPivotOrigin{ get; }

		AvatarPanelAnchorType AvatarPanelAnchor{ get; }

		void SetAvatarPanelPivot (AvatarPanelAnchorType anchor);
	}

	public interface IAvatarInfoPanelManager
	{
		event Action<IAvatarInfoPanelHolder> AvatarPanelClicked;
		
		/// <summary>
		/// Set-only, with no getter to read the camera back.
		/// </summary>
		Camera MainCamera {
			set;
		}

		void Attach (IAvatarInfoPanelHolder holder, IMainUICanvas uiCanvas, 
		             BasePlayer player, IProfilePictureProvider profilePictureProvider);

		void Detach (IAvatarInfoPanelHolder holder);

		void DetachAll ();

		Action GetPositionUpdateCallback (IAvatarInfoPanelHolder holder);

		void UpdateAllPositions ();

		void FocusAvatarOfHodler (IAvatarInfoPanelHolder focusedHolder);

		void UnfocusAllAvatars ();

		bool IsFocusingOnSpecific { get; }

		bool IsFocusedAvatar (IAvatarInfoPanelHolder avatarHolder);

		void SetVisibilityToAll (bool isVisible);
	}
}
