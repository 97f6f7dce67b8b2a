/*
 * Maps each holder to one panel and to an optional cached position callback. Attach swaps in a
 * fresh panel and applies the stored visibility and focus to it. Detach removes both entries,
 * clears focus for that holder, and unsubscribes and destroys the panel. Focus and visibility are
 * kept here, so panels attached later pick them up. Clicks from every panel are relayed through
 * AvatarPanelClicked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.GUI.UICanvas;
using BoardKings.Player.Profile;
using UnityEngine;

namespace BoardKings.Player.AvatarInfoPanel
{
	/// <summary>
	/// Gives every holder a panel made from the panel prefab, keeps them placed, and tracks which holder is focused.
	/// </summary>
	public class AvatarInfoPanelManager : MonoBehaviour, IAvatarInfoPanelManager
	{
		[SerializeField] private GameObject _panelPrefab;
		[SerializeField] private Transform _panelsParent;

		private readonly Dictionary<IAvatarInfoPanelHolder, IAvatarInfoPanelController> _panels =
			new Dictionary<IAvatarInfoPanelHolder, IAvatarInfoPanelController>();
		private readonly Dictionary<IAvatarInfoPanelHolder, Action> _positionCallbacks =
			new Dictionary<IAvatarInfoPanelHolder, Action>();
		private IAvatarInfoPanelHolder _focusedHolder;
		/// <summary>
		/// Panels start visible until SetVisibilityToAll says otherwise, for current and later
		/// panels alike.
		/// </summary>
		private bool _isVisible = true;

		public event Action<IAvatarInfoPanelHolder> AvatarPanelClicked;

		/// <summary>
		/// Read only in Attach, where it is passed to the panel, so a camera set afterwards does
		/// not reach panels that are already attached.
		/// </summary>
		public Camera MainCamera { private get; set; }

		public bool IsFocusingOnSpecific
		{
			get { return _focusedHolder != null; }
		}

		public void Attach(IAvatarInfoPanelHolder holder, IMainUICanvas uiCanvas, BasePlayer player, IProfilePictureProvider profilePictureProvider)
		{
			if (_panels.ContainsKey(holder))
			{
				Detach(holder);
			}
			IAvatarInfoPanelController panel = CreatePanel();
			// A null panel (no prefab, or a prefab without the controller component) is still
			// stored, so the holder counts as attached; the loops below skip null values.
			_panels[holder] = panel;
			if (panel == null)
			{
				return;
			}
			panel.Attach(holder, MainCamera, uiCanvas, player, profilePictureProvider);
			panel.Clicked += OnPanelClicked;
			panel.SetVisible(_isVisible);
			// A holder that was focused before it was attached again gets a panel that is already
			// focused.
			panel.SetFocused(holder == _focusedHolder);
		}

		public void Detach(IAvatarInfoPanelHolder holder)
		{
			IAvatarInfoPanelController panel;
			if (!_panels.TryGetValue(holder, out panel))
			{
				return;
			}
			_panels.Remove(holder);
			// Attach on an existing holder also passes through here, so GetPositionUpdateCallback
			// then returns a new delegate. An old delegate still works, because it looks up the
			// holder on each call.
			_positionCallbacks.Remove(holder);
			if (_focusedHolder == holder)
			{
				_focusedHolder = null;
			}
			if (panel == null)
			{
				return;
			}
			panel.Clicked -= OnPanelClicked;
			panel.Detach();
			// Only a Component has a GameObject to destroy; any other implementation is just
			// detached.
			var panelComponent = panel as Component;
			if (panelComponent != null)
			{
				Destroy(panelComponent.gameObject);
			}
		}

		public void DetachAll()
		{
			// The keys are copied because Detach removes entries from _panels during the loop.
			foreach (var holder in _panels.Keys.ToList())
			{
				Detach(holder);
			}
		}

		/// <summary>
		/// The same callback is handed out for a holder each time, so it can be removed from an event again.
		/// </summary>
		public Action GetPositionUpdateCallback(IAvatarInfoPanelHolder holder)
		{
			Action callback;
			if (!_positionCallbacks.TryGetValue(holder, out callback))
			{
				// The lambda captures the holder and looks up its panel on every call, so it does
				// nothing once the holder is detached.
				callback = () => UpdatePosition(holder);
				_positionCallbacks[holder] = callback;
			}
			return callback;
		}

		public void UpdateAllPositions()
		{
			foreach (var holder in _panels.Keys.ToList())
			{
				UpdatePosition(holder);
			}
		}

		public void FocusAvatarOfHodler(IAvatarInfoPanelHolder focusedHolder)
		{
			_focusedHolder = focusedHolder;
			// Passing null unfocuses every panel, the same as UnfocusAllAvatars.
			foreach (var pair in _panels.Where(pair => pair.Value != null))
			{
				pair.Value.SetFocused(pair.Key == focusedHolder);
			}
		}

		public void UnfocusAllAvatars()
		{
			_focusedHolder = null;
			foreach (var panel in _panels.Values.Where(panel => panel != null))
			{
				panel.SetFocused(false);
			}
		}

		public bool IsFocusedAvatar(IAvatarInfoPanelHolder avatarHolder)
		{
			// A null argument never counts as focused, even while no holder is focused.
			return avatarHolder != null && avatarHolder == _focusedHolder;
		}

		public void SetVisibilityToAll(bool isVisible)
		{
			_isVisible = isVisible;
			foreach (var panel in _panels.Values.Where(panel => panel != null))
			{
				panel.SetVisible(isVisible);
			}
		}

		private void UpdatePosition(IAvatarInfoPanelHolder holder)
		{
			IAvatarInfoPanelController panel;
			if (_panels.TryGetValue(holder, out panel) && panel != null)
			{
				panel.UpdatePosition();
			}
		}

		private IAvatarInfoPanelController CreatePanel()
		{
			if (_panelPrefab == null)
			{
				return null;
			}
			// Without a panels parent, new panels go under this object's transform.
			GameObject panelObject = Instantiate(_panelPrefab, _panelsParent != null ? _panelsParent : transform);
			return panelObject.GetComponent<IAvatarInfoPanelController>();
		}

		private void OnPanelClicked(IAvatarInfoPanelHolder holder)
		{
			if (AvatarPanelClicked != null)
			{
				AvatarPanelClicked(holder);
			}
		}
	}
}
