/*
 * Holds player skin materials: one base map, an alpha map per AvatarType, a special map, avatar
 * GameObjects looked up by name, and a gold box lid material.
 */
using System.Collections.Generic;
using BoardKings.Player;
using UnityEngine;

namespace BoardKings.Themes.Data
{
    public class PlayerSkinAssets : IPlayerSkinAssets
    {
        public Material PlayerSkinMap { get; set; }
        public Dictionary<AvatarType, Material> PlayerSkinAlphaMap { get; set; }

        public Material PlayerSkinMapSpecial { get; set; }

        public Dictionary<string, GameObject> AvatarsByName { get; set; }

        public Material GoldBoxBottomLid { get; set; }
    }
}
