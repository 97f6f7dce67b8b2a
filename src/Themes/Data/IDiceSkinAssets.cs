/*
 * Holds the material for a dice skin, which can be set.
 */
using UnityEngine;

namespace BoardKings.Themes.Data
{
	public interface IDiceSkinAssets
	{
		Material DiceSkinMap { get; set; }
	}
}
