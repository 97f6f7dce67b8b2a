/*
 * Unity asset that wraps one BKGraphicData so its color tables live in an editable asset.
 */
using BoardKings.Scriptables;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.Rendering;

namespace BoardKings.Scriptables
{
	[CreateAssetMenu(menuName = "Scriptables/Graphic Settings")]
	public class ScriptableBKGraphicSettings : ScriptableObject
	{
		public BKGraphicData GraphicData;
	}
}
