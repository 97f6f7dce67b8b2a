/*
 * Holds five fixed materials (a base map, three matcaps and a transparent glass), plus
 * per-AvatarType epic avatar maps and large and small particle objects.
 */
using System.Collections.Generic;
using BoardKings.Player;
using UnityEngine;

namespace BoardKings.Themes.Data
{
    public class FixedMaterialsData
    {
        public Material FixedMap { get; set; }
        public Material FixedMatcapGlass { get; set; }
        public Material FixedMatcapMetal { get; set; }
        public Material FixedMatcapGold { get; set; }
        public Material FixedTransparentGlass { get; set; }
        /// <summary>
        /// Indexer lookups throw KeyNotFoundException for an AvatarType that was never added to
        /// these dictionaries.
        /// </summary>
        public Dictionary<AvatarType, Material> FixedAvatarMapEpic { get; set; }
        public Dictionary<AvatarType, GameObject> FixedAvatarParticle { get; set; }
        public Dictionary<AvatarType, GameObject> FixedAvatarSmallParticle { get; set; }
    }
}
