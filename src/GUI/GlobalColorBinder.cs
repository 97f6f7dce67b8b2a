/*
 * Gives this object's Graphic the shared graphic-settings colour for the chosen colour type, once,
 * in Awake.
 */
using BoardKings.Scriptables;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI
{
	public class GlobalColorBinder : MonoBehaviour
	{
		[SerializeField]
		private BKColorType _colorType;

		private void Awake()
		{
			GetComponent<Graphic>().color = BKGraphicSettings.Settings.GetColor(_colorType);
		}
	}
}
