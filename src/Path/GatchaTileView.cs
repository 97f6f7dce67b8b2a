/*
 * Tile view with two setters: one for the bunny requirement number text and one for the active
 * state of a UI root object.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Path
{
	public class GatchaTileView : View
	{
		[SerializeField] private Text _bunnieReqLabel;
		[SerializeField] private GameObject _uiRoot;

		public void SetBunniesRequirementLabel(int count)
		{
			_bunnieReqLabel.text = count.ToString();
		}

		public void SetTileTextState(bool bunniesToUnlockVisible)
		{
			_uiRoot.SetActive(bunniesToUnlockVisible);
		}
	}
}
