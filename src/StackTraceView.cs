/*
 * A text panel showing a stack trace, which hides its own object when clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StackTraceView : MonoBehaviour, IPointerClickHandler
{
	[SerializeField] private Text _text;

	public void OnPointerClick(PointerEventData eventData)
	{
		gameObject.SetActive(false);
	}

	public void SetText(string text)
	{
		_text.text = text;
	}
}
