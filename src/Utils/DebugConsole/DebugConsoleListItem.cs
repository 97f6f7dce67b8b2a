/*
 * One row of the debug console list. It shows a message's text in its color and raises Clicked
 * when its button handler runs. Cleanup drops all Clicked subscribers so the pool can reuse the
 * row without old handlers.
 */
using System;
using MideRel.Extensions;
using MideRel.UI.DynamicScrollList;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Utils.DebugConsole
{
    public class DebugConsoleListItem : MonoBehaviour, IDynamicListItem
	{
		public event Action Clicked;

		[SerializeField] private Text _text;

		private GameObject _gameObject;

		private RectTransform _cachedRectTransform;

		public void OnButtonClicked()
		{
			Clicked.SafeInvoke();
		}

		public void OnListItemClick()
		{
		}

		/// <summary>
		/// Caches the game object on first access.
		/// </summary>
		private GameObject MyGameObject
		{
			get
			{
				if (_gameObject == null)
				{
					_gameObject = gameObject;
				}

				return _gameObject;
			}
		}

		/// <summary>
		/// Looks up the RectTransform once and reuses it after that.
		/// </summary>
		public RectTransform RectTransform
		{
			get
			{
				if (_cachedRectTransform == null)
				{
					_cachedRectTransform = GetComponent<RectTransform>();
				}

				return _cachedRectTransform;
			}
		}

		public void Setup(string text, Color textColor)
		{
			Text = text;
			TextColor = textColor;
		}

		public void Cleanup()
		{
			Clicked = null;
		}

		public Color TextColor
		{
			get { return _text.color; }
			private set { _text.color = value; }
		}

		public string Text
		{
			get { return _text.text; }
			private set { _text.text = value; }
		}

		/// <summary>
		/// Visibility maps directly to the game object's own active flag.
		/// </summary>
		public bool IsVisible
		{
			get { return MyGameObject.activeSelf; }
			set { MyGameObject.SetActive(value); }
		}
	}
}
