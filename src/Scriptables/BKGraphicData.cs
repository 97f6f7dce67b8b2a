/*
 * Serializable color tables edited in the Inspector, keyed by BKColorType, BuildingType and
 * DistrictType. Each getter does a linear Find over its list, so when a key appears more than once
 * the first entry wins.
 */
using System;
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Path.Data;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.Rendering;

namespace BoardKings.Scriptables
{
    [Serializable]
    public class BKGraphicData
    {
        [SerializeField]
        private List<BKColorTypePair> _bkColors;
        
        [SerializeField]
        private List<BKBuildingColorGroup> _bkBuildingTypeColorGroups;
        
        [SerializeField]
        private Color _bkDefaultBuildingColor;

        [SerializeField]
        private List<BKDistrictTypeColorPair> _bkDistrictTypeColorPairs;
        
        [Serializable]
        private class BKColorTypePair
        {
            public BKColorType Type;
            public Color Color;
        }
        
        [Serializable]
        public class BKBuildingColorGroup
        {
            public BuildingType Type;
            public Color MainColor;
            public Color UnlitColor;
            public Color SecondaryColor;
            public Color FadeColor;
        }
        
        [Serializable]
        public class BKDistrictTypeColorPair
        {
            public DistrictType Type;
            public Color DarkColor;
            public Color LightColor;
        }
        
        /// <summary>
        /// Requires an entry for type: without one, Find returns null and reading Color throws a
        /// NullReferenceException.
        /// </summary>
        public Color GetColor(BKColorType type)
        {
            return _bkColors.Find(arg => arg.Type == type).Color;
        }
        
        public Color GetBuildingTypeColor(BuildingType type)
        {
            BKBuildingColorGroup colorGroup = GetBuildingTypeColorGroup(type);
            if (colorGroup == null)
            {
                return _bkDefaultBuildingColor;
            }
            return colorGroup.MainColor;
        }
        /// <summary>
        /// Falls back to the same _bkDefaultBuildingColor as GetBuildingTypeColor when no group
        /// matches, so a missing type gets one color whether lit or unlit.
        /// </summary>
        public Color GetBuildingTypeUnlitColor(BuildingType type)
        {
            BKBuildingColorGroup colorGroup = GetBuildingTypeColorGroup(type);
            if (colorGroup == null)
            {
                return _bkDefaultBuildingColor;
            }
            return colorGroup.UnlitColor;
        }
        /// <summary>
        /// Returns null when no group matches; callers that read other fields such as
        /// SecondaryColor or FadeColor must check for that.
        /// </summary>
        public BKBuildingColorGroup GetBuildingTypeColorGroup(BuildingType type)
        {
            return _bkBuildingTypeColorGroups.Find(arg => arg.Type == type);
        }

        /// <summary>
        /// Likewise returns null for a district type that has no pair.
        /// </summary>
        public BKDistrictTypeColorPair GetDistrictTypeColorPair(DistrictType type)
        {
            return _bkDistrictTypeColorPairs.Find(arg => arg.Type == type);
        }
    }
}
