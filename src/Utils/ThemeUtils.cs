/*
 * Applies and clears skins by walking the child renderers of a GameObject and letting a theme
 * strategy set each renderer's material from its lowercased name. Board, fixed-dependency and dice
 * skins have named wrappers. Mesh renderers and particle renderers are walked separately. Cleaning
 * means passing null skin data, whose effect each strategy decides. A lazily loaded, process-wide
 * FixedMaterialsData read from Resources is also kept, and ApplyFixedMapSkin copies its contents
 * into a caller's object.
 */
using System;
using System.Collections.Generic;
using BoardKings.Player;
using BoardKings.Themes.Data;
using BoardKings.Utils.ThemeStrategies;
using UnityEngine;

namespace BoardKings.Utils
{
    public static class ThemeUtils
    {
        /// <summary>
        /// Filled once by LoadFixedMapSkin on the first ApplyFixedMapSkin call and reused after
        /// that; nothing here resets it.
        /// </summary>
        private static FixedMaterialsData _fixedMaterialsData;

        public static void ChangeBoardSkin(GameObject target, IBoardSkinData skinData)
        {
            ChangeSkin<IBoardSkinData>(target, skinData, BoardSkinThemeStrategy.Instance);
        }

        public static void ChangeDependencySkin(GameObject target, FixedMaterialsData fixedData)
        {
            ChangeSkin<FixedMaterialsData>(target , fixedData, DependencyThemeStrategy.Instance);
        }

        public static void CleanDependencySkin(GameObject target)
        {
            CleanSkin<FixedMaterialsData>(target, DependencyThemeStrategy.Instance);
        }

        public static void CleanBoardSkin(GameObject target)
        {
            CleanSkin<IBoardSkinData>(target, BoardSkinThemeStrategy.Instance);
        }

        public static void ChangeDiceSkin(this GameObject target, IDiceSkinAssets diceSkinData)
        {
            // Dice use a new strategy object on each call; DiceThemeStrategy has no fields, so
            // every instance behaves the same.
            ChangeSkin<IDiceSkinAssets>(target, diceSkinData, new DiceThemeStrategy());
        }

        public static void CleanDiceSkin(this GameObject target)
        {
            // Cleaning passes null data, which DiceThemeStrategy treats as clearing every renderer
            // visited.
            ChangeSkin<IDiceSkinAssets>(target, null, new DiceThemeStrategy());
        }

        public static void ChangeDiceParticleSkin(this GameObject target, IDiceSkinAssets diceSkinData)
        {
            // Same strategy, but applied to ParticleSystemRenderer children instead of
            // MeshRenderer children.
            ApplyParticleMaterials<IDiceSkinAssets>(target, diceSkinData , new DiceThemeStrategy());
        }

        public static void CleanDiceParticleSkin(this GameObject target)
        {
            ApplyParticleMaterials<IDiceSkinAssets>(target, null, new DiceThemeStrategy());
        }

        public static void ChangeSkin<T>(this GameObject target, T skinData , IThemeStrategy< T > strategy) where T : class
        {
            ApplySkinMaterials(target, skinData, strategy);
        }

        public static void CleanSkin<T>(GameObject target, IThemeStrategy<T> strategy) where T : class
        {
            ApplySkinMaterials<T>(target, null, strategy);
        }

        private static void ApplySkinMaterials<T>(GameObject target, T skinData , IThemeStrategy< T > strategy) where T : class
        {
            // A null target or strategy makes the call do nothing.
            if (target == null ||
                strategy == null)
            {
                return;
            }

            target.ApplyActionOnAllChildren<MeshRenderer>((childRenderer) => 
            {
                // Lowercasing lets mixed-case node names match the lowercase prefixes the
                // strategies test; for example "Fixed_Map_A" is seen as "fixed_map_a".
                string nodeName = childRenderer.name.ToLower();
                strategy.SetNodeRendererMaterial(childRenderer, nodeName, skinData);
            });
        }

        private static void ApplyParticleMaterials<T>(GameObject target, T skinData, IThemeStrategy<T> strategy) where T : class
        {
            if (target == null ||
                strategy == null)
            {
                return;
            }

            target.ApplyActionOnAllChildren<ParticleSystemRenderer>((childRenderer) =>
            {
                string nodeName = childRenderer.name.ToLower();
                strategy.SetNodeRendererMaterial(childRenderer, nodeName, skinData);
            });
        }

        public static void ApplyFixedMapSkin(FixedMaterialsData target)
        {
            if (target == null)
            {
                return;
            }

            if (_fixedMaterialsData == null)
            {
                LoadFixedMapSkin();
            }

            // Materials are shared by reference; the dictionaries below are copied, so changing
            // the target's maps does not change the cache, though both still hold the same assets.
            target.FixedMap = _fixedMaterialsData.FixedMap;
            target.FixedMatcapGlass = _fixedMaterialsData.FixedMatcapGlass;
            target.FixedMatcapGold = _fixedMaterialsData.FixedMatcapGold;
            target.FixedMatcapMetal = _fixedMaterialsData.FixedMatcapMetal;
            target.FixedTransparentGlass = _fixedMaterialsData.FixedTransparentGlass;
            target.FixedAvatarMapEpic = new Dictionary<AvatarType, Material>(_fixedMaterialsData.FixedAvatarMapEpic);
            target.FixedAvatarParticle = new Dictionary<AvatarType, GameObject>(_fixedMaterialsData.FixedAvatarParticle);
            target.FixedAvatarSmallParticle = new Dictionary<AvatarType, GameObject>(_fixedMaterialsData.FixedAvatarSmallParticle);
        }

        private static void LoadFixedMapSkin()
        {
            _fixedMaterialsData = new FixedMaterialsData();
            _fixedMaterialsData.FixedAvatarMapEpic = new Dictionary<AvatarType, Material>();
            _fixedMaterialsData.FixedAvatarParticle = new Dictionary<AvatarType, GameObject>();
            _fixedMaterialsData.FixedAvatarSmallParticle = new Dictionary<AvatarType, GameObject>();

            // Resources.Load returns null when no asset of that name and type exists, and the
            // as-cast keeps that null, so a missing asset leaves an empty field instead of
            // throwing.
            _fixedMaterialsData.FixedMap = (Resources.Load("Fixed_Map_2Set", typeof(Material)) as Material);
            _fixedMaterialsData.FixedMatcapGlass = (Resources.Load("Fixed_Matcap_Glass", typeof(Material)) as Material);
            _fixedMaterialsData.FixedMatcapGold = (Resources.Load("Fixed_Matcap_Gold", typeof(Material)) as Material);
            _fixedMaterialsData.FixedMatcapMetal = (Resources.Load("Fixed_Matcap_Metal", typeof(Material)) as Material);
            _fixedMaterialsData.FixedTransparentGlass = (Resources.Load("Fixed_Transparent_Glass", typeof(Material)) as Material);

            // Every AvatarType value gets an entry, which is null if its asset is missing; for
            // example a value X loads "Fixed_Avatar_X", "Fixed_Avatar_Particle_X" and
            // "Fixed_Avatar_Particle_X_VM".
            var avatarTypeArray = (AvatarType[])Enum.GetValues(typeof(AvatarType));
            foreach (AvatarType avatarType in avatarTypeArray)
            {
                _fixedMaterialsData.FixedAvatarMapEpic.Add(avatarType, (Resources.Load(string.Format("Fixed_Avatar_{0}", avatarType.ToString()), typeof(Material)) as Material));
            }
            foreach (AvatarType avatarType in avatarTypeArray)
            {
                _fixedMaterialsData.FixedAvatarParticle.Add(avatarType, (Resources.Load(string.Format("Fixed_Avatar_Particle_{0}", avatarType.ToString()), typeof(GameObject)) as GameObject));
                _fixedMaterialsData.FixedAvatarSmallParticle.Add(avatarType, (Resources.Load(string.Format("Fixed_Avatar_Particle_{0}_VM", avatarType.ToString()), typeof(GameObject)) as GameObject));
            }
        }
    }
}
