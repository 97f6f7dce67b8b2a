/*
 * Supplies broken materials for damaged components, one per break category and texture. Initialize
 * loads a template material for each category from Resources and stores a clone under key 0.
 * GetBrokenMaterial then clones that template for each new texture, sets the texture on the clone,
 * and reuses the result for every later component with the same texture. Clean destroys every
 * stored material.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Building.Damage
{
    public class DamageMap : IDamageMap
    {
        private const string MATERIAL_PATH_FORMAT = "Damage/{0}BreakMaterial";
        private const string BREAK_TEXTURE_NAME = "_Color_Map";

        /// <summary>
        /// All categories, read once; Initialize loads one material resource for each of them.
        /// </summary>
        private static Array _breakTypes = Enum.GetValues(typeof(BreakCategoryType));

        /// <summary>
        /// Maps category to texture hash to material; key 0 holds the category's template.
        /// </summary>
        private Dictionary<BreakCategoryType, Dictionary<int, Material>> _brokenMaterialMap;

        public Material GetBrokenMaterial(IDamageableComponent damageableComponent)
        {
            // Initialize must have run first, so that the map exists for this category.
            var materialMap = _brokenMaterialMap[damageableComponent.BreakCategory];
            var texture = damageableComponent.Texture;

            EnsureMaterialExists(materialMap, texture);
            return materialMap[texture.GetHashCode()];
        }

        public void Initialize()
        {
            // Destroys the materials from an earlier Initialize before building a new map.
            Clean();

            _brokenMaterialMap = new Dictionary<BreakCategoryType, Dictionary<int, Material>>();

            for (int i = 0; i < _breakTypes.Length; i++)
            {
                BreakCategoryType breakCategoryType = (BreakCategoryType)_breakTypes.GetValue(i);

                var materialMap = new Dictionary<int, Material>();

                // For example, the Glass category loads "Damage/GlassBreakMaterial".
                var materialPath = String.Format(MATERIAL_PATH_FORMAT, breakCategoryType.ToString());
                var defaultMaterial = Resources.Load<Material>(materialPath);
                // Cloned so that Clean destroys a copy, not the loaded resource.
                var clonedDefaultMaterial = UnityEngine.Object.Instantiate(defaultMaterial);

                materialMap.Add(0, clonedDefaultMaterial);
                _brokenMaterialMap.Add(breakCategoryType, materialMap);
            }
        }

        public void Clean()
        {
            if (_brokenMaterialMap == null)
                return;

            foreach (var materialMap in _brokenMaterialMap.Values)
            {
                foreach (var material in materialMap.Values)
                {
                    UnityEngine.Object.Destroy(material);
                }

                materialMap.Clear();
            }

            _brokenMaterialMap.Clear();
        }

        /// <summary>
        /// Example: the first Sign component with texture T clones the Sign template, sets T on
        /// "_Color_Map" and stores the result under T's hash. Later components with T get that same
        /// material.
        /// </summary>
        private void EnsureMaterialExists(Dictionary<int, Material> materialMap, Texture texture)
        {
            if (materialMap.ContainsKey(texture.GetHashCode()))
                return;

            var newMaterial = UnityEngine.Object.Instantiate(materialMap[0]);
            newMaterial.SetTexture(BREAK_TEXTURE_NAME, texture);
            materialMap.Add(texture.GetHashCode(), newMaterial);
        }
    }
}
