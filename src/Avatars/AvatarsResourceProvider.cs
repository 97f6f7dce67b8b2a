/*
 * Builds avatar game objects and sprites for an avatar id, and falls back to avatar 0 whenever the
 * theme that owns the requested avatar is not available. GetAvatar looks up the avatar's theme in
 * the inventory data and gets that theme's player skin assets from the theme loader. It then
 * instantiates the prefab registered under the avatar's name, applies skin materials through
 * ThemeUtils with a theme strategy, scales the result from the main configuration and, for
 * non-Basic types, attaches a particle child. Non-Basic materials and particles come from a
 * FixedMaterialsData instance that Initialize passes to ThemeUtils.ApplyFixedMapSkin, so
 * Initialize is expected to run before such avatars are requested. ReturnAvatar undoes the skin
 * and destroys the instance.
 */
using UnityEngine;
using BoardKings.Game.Configuration;
using MideRel.Configuration.Interfaces;
using BoardKings.Inventory;
using BoardKings.Themes.Data;
using BoardKings.Utils;
using BoardKings.Utils.ThemeStrategies;
using BoardKings.Themes;
using BoardKings.Player;

namespace BoardKings.Avatars
{
	public class AvatarsResourceProvider : IAvatarsResourceProvider
	{
		/// <summary>
		/// Fallback id used whenever the requested avatar's theme is not available; the theme, skin
		/// and name lookups that follow all use this id instead.
		/// </summary>
		private const int DEFAULT_AVATAR_ID = 0;

		#region Dependencies

		/// <summary>
		/// Used by the overload that takes no strategy, and by DestroyThemedAvatar for cleanup.
		/// </summary>
		private static readonly AvatarThemeStrategy DefaultThemeStrategy = AvatarThemeStrategy.Instance;

		[Inject]
		public IThemeAssetsProvider ThemeAssetsProvider { get; private set; }

		[Inject]
		public IThemeAssetsLoader ThemeAssetsLoader { get; private set; }

		[Inject]
		public IConfigurationManager ConfigurationManager { get; private set; }

		private BoardKingsConfiguration _mainConfiguration;

		/// <summary>
		/// Fetched from ConfigurationManager on first use and cached after that; it is read only
		/// when scaling a new avatar instance.
		/// </summary>
		private BoardKingsConfiguration MainConfiguration
		{
			get
			{
				return _mainConfiguration ?? (_mainConfiguration = ConfigurationManager.GetConfiguration<BoardKingsConfiguration>());
			}
		}

		[Inject]
		public IInventoryModel InventoryModel { get; private set; }

		#endregion Dependencies

		/// <summary>
		/// Holds the fixed epic materials and particle prefabs keyed by AvatarType, which
		/// GetPlayerSkinMap and AddAvatarParticle read for non-Basic avatars.
		/// </summary>
		private FixedMaterialsData _fixedMaterialsData = new FixedMaterialsData();

		#region Implementation of IAvatarsResourceProvider

		public void Initialize()
		{
			ThemeUtils.ApplyFixedMapSkin(_fixedMaterialsData);
		}

		public GameObject GetAvatar(int avatarId, AvatarType avatarType = AvatarType.Basic,
			AvatarSizeType avatarSize = AvatarSizeType.Small, bool useSmallParticles = false)
		{
			return GetAvatar(avatarId, DefaultThemeStrategy, avatarType, avatarSize, useSmallParticles);
		}

		public GameObject GetAvatar(int avatarId, AvatarThemeStrategy themeStrategy, AvatarType avatarType = AvatarType.Basic,
			AvatarSizeType avatarSize = AvatarSizeType.Small, bool useSmallParticles = false)
		{
			//If the avatar theme is not available, set the id to the default
			if (!ThemeAssetsProvider.IsThemeAvailable(InventoryModel.InventoryData.GetAvatarTheme(avatarId).ThemeId))
			{
				avatarId = DEFAULT_AVATAR_ID;
			}

			// Looked up again because avatarId may have been replaced above; for example,
			// requesting id 12 whose theme is unavailable loads the theme, skin data and name of
			// avatar 0.
			var avatarThemeData = InventoryModel.InventoryData.GetAvatarTheme(avatarId);

			var playerSkinData = ThemeAssetsLoader.GetPlayerSkinData(avatarThemeData.ThemeId);

			string avatarName = GetAvatarName(avatarId);

			// The prefab is picked from the theme's skin data by the avatar's inventory name, so
			// the id, theme and name must all refer to the same avatar.
			GameObject instance = InstantiateThemedAvatar(playerSkinData.AvatarsByName[avatarName], playerSkinData, themeStrategy, avatarType, avatarSize);

			AddAvatarParticle(instance, avatarType, useSmallParticles);

			return instance;
		}

		public void ReturnAvatar(int avatarId, GameObject instance)
		{
			// avatarId is not used; cleanup works from the instance alone.
			DestroyThemedAvatar(instance);
		}

		/// <summary>
		/// Loads the sprite for the player avatar.
		/// </summary>
		public Sprite GetAvatarSprite(int avatarId)
		{
			//If the avatar theme is not available, set the id to the default
			if (!ThemeAssetsProvider.IsThemeAvailable(InventoryModel.InventoryData.GetAvatarTheme(avatarId).ThemeId))
			{
				avatarId = DEFAULT_AVATAR_ID;
			}

			// Only the id reaches the loader, so the fallback above is the only thing that keeps
			// an unavailable theme out of this call.
			return ThemeAssetsLoader.LoadAvatarSprite(avatarId);
		}

		public Sprite GetFlatAvatarSprite(int avatarId)
		{
			//If the avatar theme is not available, set the id to the default
			if (!ThemeAssetsProvider.IsThemeAvailable(InventoryModel.InventoryData.GetAvatarTheme(avatarId).ThemeId))
			{
				avatarId = DEFAULT_AVATAR_ID;
			}

			return ThemeAssetsLoader.LoadFlatAvatarSprite(avatarId);
		}

		#endregion Implementation of IAvatarsResourceProvider

		private GameObject InstantiateThemedAvatar(GameObject prefab, IPlayerSkinAssets playerSkinData, AvatarThemeStrategy themeStrategy,
			AvatarType avatarType, AvatarSizeType avatarSize)
		{
			// A new copy is made on each call; callers hand it back through ReturnAvatar to have
			// it cleaned and destroyed.
			GameObject instance = GameObject.Instantiate(prefab);

			// The alpha map is chosen by avatar type from the theme data, while the main map
			// depends on the type through GetPlayerSkinMap.
			AvatarSkinAssets skinAssets = new AvatarSkinAssets()
			{
				PlayerSkinMap = GetPlayerSkinMap(playerSkinData, avatarType),
				PlayerSkinAlphaMap = playerSkinData.PlayerSkinAlphaMap[avatarType],
				PlayerSkinSpecialMap = playerSkinData.PlayerSkinMapSpecial
			};

			ThemeUtils.ChangeSkin(instance, skinAssets, themeStrategy);

			// Scale is applied to the root, so a particle child added later by AddAvatarParticle
			// with unit local scale inherits it.
			instance.transform.localScale = MainConfiguration.GetAvatarSize(avatarSize);

			return instance;
		}

		private void DestroyThemedAvatar(GameObject instance)
		{
			// The skin is cleaned with the default strategy before destruction, whichever strategy
			// was passed when the avatar was built.
			ThemeUtils.CleanSkin<AvatarSkinAssets>(instance, DefaultThemeStrategy);
			GameObject.Destroy(instance);
		}

		Material GetPlayerSkinMap(IPlayerSkinAssets playerSkinData, AvatarType avatarType)
		{
			// Basic avatars use the theme's own skin map; any other type uses the fixed epic
			// material for that type, regardless of theme.
			return avatarType == AvatarType.Basic ? playerSkinData.PlayerSkinMap : _fixedMaterialsData.FixedAvatarMapEpic[avatarType];
		}

		void AddAvatarParticle(GameObject avatarInstance, AvatarType avatarType, bool useSmallParticles)
		{
			// Basic avatars get no particle effect.
			if (avatarType == AvatarType.Basic)
				return;

			GameObject particle = null;

			if (useSmallParticles)
				particle = GameObject.Instantiate(_fixedMaterialsData.FixedAvatarSmallParticle[avatarType]);
			else
				particle = GameObject.Instantiate(_fixedMaterialsData.FixedAvatarParticle[avatarType]);

			// The particle is parented to the avatar and reset to zero local position and unit
			// local scale, so it sits at the avatar's origin and follows its scale.
			particle.transform.parent = avatarInstance.transform;
			particle.transform.localPosition = Vector3.zero;
			particle.transform.localScale = Vector3.one;
		}

		string GetAvatarName(int avatarId)
		{
			return InventoryModel.InventoryData.GetAvatarName(avatarId);
		}
	}
}
