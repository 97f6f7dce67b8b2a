/*
 * Player skin materials, including one alpha map per AvatarType, plus avatar objects looked up by
 * name and a gold box lid material.
 */
using System.Collections.Generic;
using BoardKings.Player;
using UnityEngine;

namespace BoardKings.Themes.Data
{
	public interface IPlayerSkinAssets
	{
		Material PlayerSkinMap { get; }
		Dictionary<AvatarType, Material> PlayerSkinAlphaMap { get; }
		Material PlayerSkinMapSpecial { get; }
		Dictionary<string, GameObject> AvatarsByName { get; set; }
		
		Material GoldBoxBottomLid { get; set; }
	}
}
