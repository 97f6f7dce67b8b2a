/*
 * Repeats a UnityEvent while a UI element is held down. Pointer down sets a pressed flag and the
 * pressed tint. While the flag holds, FixedUpdate fires the callback at most once per half second.
 * Pointer up or the end of a drag clears the flag and restores the normal tint.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

namespace BoardKings.GUI.MainPanel
{
	public class UIButtonZombieClickerController : MonoBehaviour, IEventSystemHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
	{
		[SerializeField]
		private Image _highlightImage;
		[SerializeField]
		private Color _normalColor;
		[SerializeField]
		private Color _pressedColor;
		[SerializeField]
		private UnityEvent _callback;
		private bool _isPressed;
		/// <summary>
		/// This is the time before which no further callback may fire. It starts at 0, so the first
		/// press fires on the next fixed step.
		/// </summary>
		private float _nextSampleTime;
		private float _sampleInterval = 0.5f;

		private void Awake()
		{
			_highlightImage.color = _normalColor;
			_highlightImage.gameObject.SetActive(true);
		}

	    public void FixedUpdate()
		{
			// Example: a press at t=3.0 with _nextSampleTime at 0 fires at once and sets the next
			// time to 3.5. If the element is still held at 3.6, it fires again at the first fixed
			// step after 3.5.
			if (_isPressed && _nextSampleTime < Time.time)
			{
				_callback.Invoke();
				_nextSampleTime = Time.time + _sampleInterval;
			}
		}
		#region UIInterface
		public void OnPointerDown(PointerEventData eventData)
		{
			_isPressed = true;
			_highlightImage.color = _pressedColor;
		}
		public void OnPointerUp(PointerEventData eventData)
		{
			_isPressed = false;
			_highlightImage.color = _normalColor;
		}
		public void OnEndDrag(PointerEventData eventData)
		{
			// Ending a drag counts as a release, so the repeat and the pressed tint stop when a
			// drag ends.
			OnPointerUp(eventData);
		}
		#endregion
	}
}
