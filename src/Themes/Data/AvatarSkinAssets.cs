/*
 * Groups three Unity materials for an avatar skin: a base map, an alpha map and a special map.
 */
using UnityEngine;

namespace BoardKings.Themes.Data
{
    public class AvatarSkinAssets {
        public Material PlayerSkinMap { get; set; }
        public Material PlayerSkinAlphaMap { get; set; }
        public Material PlayerSkinSpecialMap { get; set; } 
    }
}
