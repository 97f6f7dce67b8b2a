/*
 * Loads theme art for boards, players, dice, avatars, glue pieces and vending-machine boxes:
 * materials, colors, sprites, prefabs and models. Theme-relative requests go through LoadAsset or
 * LoadAssetAsync. These find the theme id from the inventory data, ask the provider whether that
 * theme is served from an asset bundle or from Resources, and dispatch to the matching loader.
 * Synchronous builders such as the board and player skins call LoadAsset once per asset.
 * Promise-based methods start coroutines on JellyMonoHelper's helper GameObject and settle their
 * promise from the load callbacks. Inventory data is read lazily from the inventory model on first
 * use, and the default board skin is built once and cached.
 */
using System;
using System.Collections;
using System.Linq;
using BoardKings.Inventory;
using BoardKings.Gatcha;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Scriptables;
using BoardKings.Themes.ContentData;
using BoardKings.Themes.Data;
using BoardKings.Themes.Signals;
using BoardKings.Utils.RSGPromiseExtensions;
using MideRel.Configuration.Interfaces;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.Utils;
using RSG;
using UnityEngine;

namespace BoardKings.Themes
{
    public class ThemeAssetsLoader : IThemeAssetsLoader
    {
        /// <summary>
        /// Fallback dice id used by LoadFlatDice when the requested dice's flat sprite does not
        /// load.
        /// </summary>
        private const int DEFAULT_DICE_ID = 10;

        /// <summary>
        /// Format arguments are the board size first and the theme id second; both glue loaders use
        /// it for their rejection message.
        /// </summary>
        private const string NO_GLUE_FOUND = "No glue found for size {0} theme {1}";

        /// <summary>
        /// Set only by the [Construct] constructor; InventoryData reads its InventoryData the first
        /// time the cached field is still null.
        /// </summary>
        private readonly IInventoryModel _inventoryModel;

        /// <summary>
        /// Either supplied directly by the single-argument constructor or copied from the inventory
        /// model on first access; once non-null it is never refreshed.
        /// </summary>
        private IInventoryData _inventoryData;

        /// <summary>
        /// Reports each theme's source type, hands out loaded bundles and gives the theme-ready
        /// promise used by LoadStealLockSprite.
        /// </summary>
        private IThemeAssetsProvider _provider;
        /// <summary>
        /// Used by the synchronous bundle loader and LoadVendingMachineBox; the async bundle loader
        /// logs through the injected BkLoggingService instead.
        /// </summary>
        private IBKLoggingService _logger;
        /// <summary>
        /// Cache filled by GetDefaultSkin on its first call.
        /// </summary>
        private IBoardSkinData _defaultSkinData;


        /// <summary>
        /// Stores the model, provider and logger only; no inventory data is read here, so the model
        /// may still be filling it at construction time.
        /// </summary>
        [Construct]
        public ThemeAssetsLoader(IInventoryModel inventoryModel, IThemeAssetsProvider provider, IBKLoggingService logger)
        {
            _inventoryModel = inventoryModel;
            _provider = provider;
            _logger = logger;
        }

        /// <summary>
        /// Sets only the inventory data, so InventoryData returns it without ever consulting a
        /// model.
        /// </summary>
        public ThemeAssetsLoader(IInventoryData inventoryData)
        {
            _inventoryData = inventoryData;
        }

        /// <summary>
        /// Only LoadFromAssetBundleAsync logs through this property.
        /// </summary>
        [Inject]
        public IBKLoggingService BkLoggingService { get; private set; }

        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }

        /// <summary>
        /// Lazy getter: while the cached field is null each access re-reads the model, so a model
        /// that has no data yet is asked again on the next call.
        /// </summary>
        private IInventoryData InventoryData
        {
            get
            {
                if (_inventoryData == null)
                {
                    _inventoryData = _inventoryModel.InventoryData;
                }
                return _inventoryData;
            }
        }

        /// <summary>
        /// Builds the board skin from a ThemeChangeData created with (0, 0, true), flags it as
        /// Default and caches it. Every later call returns that same instance, so any change a
        /// caller makes to it is seen by all other callers.
        /// </summary>
        public IBoardSkinData GetDefaultSkin()
        {
            if (_defaultSkinData == null)
            {
                var res = LoadBoardSkinDataConcrete(new ThemeChangeData(0, 0, true));
                res.Default = true;
                _defaultSkinData = res;
            }
            return _defaultSkinData;
        }

        /// <summary>
        /// Builds a fresh BoardSkinData on every call with no caching, loading each asset
        /// synchronously.
        /// </summary>
        public IBoardSkinData GetBoardSkinData(ThemeChangeData themeChangeData)
        {
            var boardSkinData = LoadBoardSkinDataConcrete(themeChangeData);
            return boardSkinData;
        }


        /// <summary>
        /// Returns the promise at once; the coroutine fills a BoardSkinData and resolves the
        /// promise only after all of its asset loads have finished.
        /// </summary>
        public IPromise<IBoardSkinData> GetBoardSkinDataPromise(ThemeChangeData themeChangeData)
        {
            var skinDataPromise = new Promise<IBoardSkinData>();
            JellyMonoHelper.HelperGameObject.StartCoroutine(LoadBoardSkinDataPromiseConcrete(themeChangeData, skinDataPromise));
            return skinDataPromise;
        }

        

        /// <summary>
        /// The theme's idol ids become the avatar ids whose models are loaded, and its dice ids are
        /// passed along with them.
        /// </summary>
        public IPlayerSkinAssets GetPlayerSkinData(int themeId)
        {
            var themeData = InventoryData.GetThemeData(themeId);
            var playerSkinData = LoadPlayerSkinDataConcrete(themeId, themeData.GetAllIdols().Select(idol => idol.Id).ToArray(), themeData.GetAllDice().Select(dice => dice.Id).ToArray()    );
            return playerSkinData;
        }

        /// <summary>
        /// Looks the dice material up by the dice's name inside the given theme: a dice named D
        /// gives the path Materials/D.mat.
        /// </summary>
        public IDiceSkinAssets GetDiceSkinData(int themeId, int diceId)
        {
            var diceSkinData = new DiceSkinAssets();
            var diceName = GetDiceName(diceId);
            var diceSkinResourceName = string.Format("Materials/{0}.mat", diceName);
            var themeName = GetThemeName(themeId);
            var diceSkinMap = LoadAsset<Material>(themeName, diceSkinResourceName);
            diceSkinData.DiceSkinMap = diceSkinMap;
            return diceSkinData;
        }

        /// <summary>
        /// The theme is found from the avatar's name rather than passed in, so the sprite always
        /// comes from the theme that owns that avatar.
        /// </summary>
        public Sprite LoadAvatarSprite(int avatarId)
        {
            var avatarName = GetAvatarName(avatarId);
            var themeName = InventoryData.GetAvatarTheme(avatarName).ThemeName;
            var avatarSprite = LoadAsset<Sprite>(themeName, string.Format("AvatarSprites/{0}.png", avatarName));
            return avatarSprite;
        }


	    /// <summary>
	    /// Same theme lookup as LoadAvatarSprite, but reads from the FlatAvatars folder.
	    /// </summary>
	    public Sprite LoadFlatAvatarSprite(int avatarId)
	    {
	        var avatarName = GetAvatarName(avatarId);
	        var themeName = InventoryData.GetAvatarTheme(avatarName).ThemeName;

	        var avatarSprite = LoadAsset<Sprite>(themeName, string.Format("FlatAvatars/{0}.png", avatarName));

	        return avatarSprite;
	    }

	    /// <summary>
	    /// If the requested sprite does not load, the sprite for DEFAULT_DICE_ID is loaded instead
	    /// and returned as is, even when that one is also null.
	    /// </summary>
	    public Sprite LoadFlatDice(int diceId)
	    {
            var dice = LoadInnerFlatDice(diceId);

	        if (dice == null || dice.Equals(null)) { dice = LoadInnerFlatDice(DEFAULT_DICE_ID); }

	        return dice;
	    }

	    /// <summary>
	    /// The theme comes from the dice name's owning theme, and the path is FlatDices/&lt;dice
	    /// name&gt;.png.
	    /// </summary>
	    private Sprite LoadInnerFlatDice(int diceId)
	    {
	        var diceName = InventoryData.GetDiceName(diceId);
	        var themeName = InventoryData.GetDiceTheme(diceName).ThemeName;
	        var sprite = LoadAsset<Sprite>(themeName, string.Format("FlatDices/{0}.png", diceName));
	        return sprite;
	    }

        /// <summary>
        /// The theme name is looked up eagerly, before any waiting. The returned promise resolves
        /// with the sprite once the provider reports the theme ready, and is rejected with the
        /// provider's error otherwise. A missing sprite still resolves, with null.
        /// </summary>
        public IPromise<Sprite> LoadStealLockSprite(int themeId)
        {
            var themeName = InventoryData.GetThemeData(themeId).ThemeName;
            var resourceName = string.Format("Sprites/StealLock.png");

            //Use this extra promise simply to check if the assetBundle even exists
            var assetPromise = new Promise<Sprite>();

            _provider.GetThemeReadyPromise(themeId).Then(() =>
                {
                    assetPromise.Resolve(LoadAsset<Sprite>(themeName, resourceName));
                }
            ).Catch(e =>
            {
                assetPromise.Reject(e);
            });
            return assetPromise;
        }


        /// <summary>
        /// Each path is built from the theme name; for a theme named Castle, ColorMap is read from
        /// Materials/Castle_ColorMap_2Set.mat. The loads run one after another on the calling
        /// thread.
        /// </summary>
        private BoardSkinData LoadBoardSkinDataConcrete(ThemeChangeData themeChangeData)
        {
            var themeName = GetThemeName(themeChangeData.CurrentSkin);
            var boardSkinData = new BoardSkinData
            {
                SkinId = themeChangeData.CurrentSkin,
                Immediate = themeChangeData.Immediate,
                ColorMap = LoadAsset<Material>(themeName, string.Format("Materials/{0}_ColorMap_2Set.mat", themeName)),
                ColorMapDiffuse = LoadAsset<Material>(themeName, string.Format("Materials/{0}_ColorMap_Diffuse.mat", themeName)),
                ColorMapUnlit = LoadAsset<Material>(themeName, string.Format("Materials/{0}_ColorMap_Unlit.mat", themeName)),
                Unlit = LoadAsset<Material>(themeName, string.Format("Materials/{0}_Unlit.mat", themeName)),
                MatcapGlass = LoadAsset<Material>(themeName, string.Format("Materials/{0}_Matcap_Glass.mat", themeName)),
                ShadowColor = LoadAsset<ScriptableColor>(themeName, string.Format("Colors/{0}_Shadows.asset", themeName)),
                LayoutNameColor = LoadAsset<ScriptableColor>(themeName, string.Format("Colors/{0}_LayoutName.asset", themeName)),
                LayoutOutlineColor = LoadAsset<ScriptableColor>(themeName, string.Format("Colors/{0}_LayoutOutline.asset", themeName)),
                BGData = LoadAsset<ScriptableBGData>(themeName, string.Format("Data/{0}_BG.asset", themeName))
            };
            // This layout path is the same for every theme. When the asset does not load,
            // ThemeLayoutData keeps its default value.
            var themeLayout = LoadAsset<ScriptableThemeLayoutData>(themeName, "LayoutData/ThemeLayoutConnection.asset");

            if (themeLayout != null)
            {
                boardSkinData.ThemeLayoutData = themeLayout.themeLayoutData;
            }
            return boardSkinData;
        }

        /// <summary>
        /// All ten loads are started before any is awaited, so they run concurrently. Each callback
        /// writes a different field, so the order in which they finish does not matter.
        /// </summary>
        private IEnumerator LoadBoardSkinDataPromiseConcrete(ThemeChangeData themeChangeData, Promise<IBoardSkinData> skinDataPromise)
        {
            var boardSkinData = new BoardSkinData();
            var themeName = GetThemeName(themeChangeData.CurrentSkin);

            boardSkinData.SkinId = themeChangeData.CurrentSkin;
            boardSkinData.Immediate = themeChangeData.Immediate;

            var colorMapRoutine = JellyMonoHelper.HelperGameObject.StartCoroutine(LoadAssetAsync<Material>(themeName, string.Format("Materials/{0}_ColorMap_2Set.mat", themeName), (mat) =>
            {
                boardSkinData.ColorMap = mat;
            }));

            var colorMapDiffuseRoutine = JellyMonoHelper.HelperGameObject.StartCoroutine(LoadAssetAsync<Material>(themeName, string.Format("Materials/{0}_ColorMap_Diffuse.mat", themeName), (mat) =>
            {
                boardSkinData.ColorMapDiffuse = mat;
            }));

            var colorMapUnlitRoutine = JellyMonoHelper.HelperGameObject.StartCoroutine(LoadAssetAsync<Material>(themeName, string.Format("Materials/{0}_ColorMap_Unlit.mat", themeName), (mat) =>
            {
                boardSkinData.ColorMapUnlit = mat;
            }));

            var unlitRoutine = JellyMonoHelper.HelperGameObject.StartCoroutine(LoadAssetAsync<Material>(themeName, string.Format("Materials/{0}_Unlit.mat", themeName), (mat) =>
            {
                boardSkinData.Unlit = mat;
            }));

            var matcapGlassRoutine = JellyMonoHelper.HelperGameObject.StartCoroutine(LoadAssetAsync<Material>(themeName, string.Format("Materials/{0}_Matcap_Glass.mat", themeName), (mat) =>
            {
                boardSkinData.MatcapGlass = mat;
            }));

            var shadowColorRoutine = JellyMonoHelper.HelperGameObject.StartCoroutine(LoadAssetAsync<ScriptableColor>(themeName, string.Format("Colors/{0}_Shadows.asset", themeName), (color) =>
            {
                boardSkinData.ShadowColor = color;
            }));

            var layoutNameColorRoutine = JellyMonoHelper.HelperGameObject.StartCoroutine(LoadAssetAsync<ScriptableColor>(themeName, string.Format("Colors/{0}_LayoutName.asset", themeName), (color) =>
            {
                boardSkinData.LayoutNameColor = color;
            }));

            var layoutOutlineColorRoutine = JellyMonoHelper.HelperGameObject.StartCoroutine(LoadAssetAsync<ScriptableColor>(themeName, string.Format("Colors/{0}_LayoutOutline.asset", themeName), (color) =>
            {
                boardSkinData.LayoutOutlineColor = color;
            }));


            var bgDataRoutine = JellyMonoHelper.HelperGameObject.StartCoroutine(LoadAssetAsync<ScriptableBGData>(themeName, string.Format("Data/{0}_BG.asset", themeName), (bgData) =>
            {
                boardSkinData.BGData = bgData;
            }));

            var themeLayoutRoutine = JellyMonoHelper.HelperGameObject.StartCoroutine(LoadAssetAsync<ScriptableThemeLayoutData>(themeName, "LayoutData/ThemeLayoutConnection.asset", (themeLayoutData) =>
            {
                if (themeLayoutData != null)
                {
                    boardSkinData.ThemeLayoutData = themeLayoutData.themeLayoutData;
                }
            }));


            // Yielding a started Coroutine waits until it completes. Waiting on each in turn
            // ensures that every field has been written before the promise resolves.
            yield return colorMapRoutine;
            yield return colorMapDiffuseRoutine;
            yield return colorMapUnlitRoutine;
            yield return unlitRoutine;
            yield return matcapGlassRoutine;
            yield return shadowColorRoutine;
            yield return layoutNameColorRoutine;
            yield return layoutOutlineColorRoutine;
            yield return bgDataRoutine;
            yield return themeLayoutRoutine;

            // Fields whose load produced null stay null; the promise is resolved regardless.
            skinDataPromise.Resolve(boardSkinData);
        }


        /// <summary>
        /// Only ThemeAssetsSourceType.AssetBundle goes to the bundle path; every other source type
        /// is loaded from Resources.
        /// </summary>
        public T LoadAsset<T>(string themeName, string resourceName) where T : class
        {
            var themeId = InventoryData.GetThemeData(themeName).ThemeId;
            var themeSourceType = _provider.GetThemeSourceType(themeId);

            if (themeSourceType == ThemeAssetsSourceType.AssetBundle)
            {
                return LoadFromAssetBundle<T>(themeName, resourceName);
            }
            return LoadResource<T>(themeName, resourceName);  
        }


        /// <summary>
        /// The chosen loader runs as a nested coroutine. doneAction is called at most once, and is
        /// not called when a bundle request completes without an asset, because that path throws
        /// instead.
        /// </summary>
        public IEnumerator LoadAssetAsync<T>(string themeName, string resourceName, Action<T> doneAction) where T : class
        {
            var themeId = InventoryData.GetThemeData(themeName).ThemeId;
            var themeSourceType = _provider.GetThemeSourceType(themeId);

            if (themeSourceType == ThemeAssetsSourceType.AssetBundle)
            {
                yield return LoadFromAssetBundleAsync<T>(themeName, resourceName, doneAction);
            }
            else
            {
                yield return LoadResourceAsync<T>(themeName, resourceName, doneAction);
            }

        }

        /// <summary>
        /// Picks the first bundle asset name that contains the lowercased resource name, in the
        /// order the bundle lists its names. For example, Materials/Castle_Unlit.mat matches any
        /// listed path that contains materials/castle_unlit.mat. A missing bundle logs an Error and
        /// returns null; a failed load logs at Exception level and returns null.
        /// </summary>
        public T LoadFromAssetBundle<T>(string themeName, string resourceName) where T : class
        {
            var themeId = InventoryData.GetThemeData(themeName).ThemeId;

            var assetBundle = _provider.GetBundleIfAvailable(themeId);
            if (assetBundle == null)
            {
                _logger.Log("Couldn't find asset bundle for theme " + themeId + " ThemeAssetProvider:" + _provider, LogLevelType.Error);
                return null;
            }

            var assetPath = assetBundle.GetAllAssetNames().FirstOrDefault(s => s.Contains(resourceName.ToLower()));
            T loadedAsset = null;
            if (!assetPath.IsNullOrEmpty())
            {
                // A Sprite[] request loads every Sprite sub-asset of the matched file, such as all
                // the slices of a sprite sheet.
                if (typeof(T) == typeof(Sprite[]))
                    loadedAsset = assetBundle.LoadAssetWithSubAssets(assetPath, typeof (Sprite)).Cast<Sprite>().ToArray() as T;
                else 
                    loadedAsset = assetBundle.LoadAsset(assetPath, typeof(T)) as T;
            }


            if (loadedAsset == null)
            {
                _logger.Log(string.Format("Unable to load {0} for theme {1} asset name {2}", resourceName, themeName, assetPath), LogLevelType.Exception);
            }
            return loadedAsset;
        }


        /// <summary>
        /// Mirrors LoadFromAssetBundle, but a missing bundle or an unmatched name reports null
        /// through doneAction. A bundle request that finishes without an asset throws, listing
        /// every asset name in the bundle.
        /// </summary>
        public IEnumerator LoadFromAssetBundleAsync<T>(string themeName, string resourceName, Action<T> doneAction) where T : class
        {
            var themeId = InventoryData.GetThemeData(themeName).ThemeId;
            var assetBundle = _provider.GetBundleIfAvailable(themeId);
            if (assetBundle == null)
            {
                BkLoggingService.Log("Couldn't find asset bundle for theme " + themeId + " ThemeAssetProvider:" + _provider, LogLevelType.Error);
                doneAction(null);
                yield break;
            }
            var assetPath = assetBundle.GetAllAssetNames().FirstOrDefault(s => s.Contains(resourceName.ToLower()));

            // When no bundle name matches, doneAction receives null, so the field the caller
            // would set keeps its default.
            if (assetPath == null)
            {
                doneAction(null);
                yield break;
            }

            // Unlike the synchronous path, this has no Sprite[] branch and always loads a single
            // asset of type T.
            var assetFromBundleRequest = assetBundle.LoadAssetAsync(assetPath, typeof(T));
            // Polls once per frame until the bundle request completes.
            while (!assetFromBundleRequest.isDone)
                yield return null;

            if (assetFromBundleRequest.asset == null)
            {
                throw new Exception(string.Format("Unable to load {0} for theme {1} asset name {2}. available assets are: {3}", resourceName, themeName, assetPath, string.Join("\r\n", assetBundle.GetAllAssetNames())));
            }

            doneAction(assetFromBundleRequest.asset as T);
        }

        /// <summary>
        /// Resources paths are rooted at Themes/&lt;theme folder&gt;/ and have no extension, so
        /// Materials/Castle_Unlit.mat under folder F becomes Themes/F/Materials/Castle_Unlit. A
        /// Sprite[] request uses LoadAll to return every Sprite at that path.
        /// </summary>
        private T LoadResource<T>(string themeName, string resourceName) where T : class
        {
            var themeFolder = ThemeNamingConsts.GetThemeRelativeFolderName(InventoryData.GetThemeData(themeName).ThemeId, themeName);
            var resourcePath = string.Format("Themes/{0}/{1}", themeFolder, resourceName).RemoveExtension();
            T loadedResource;
          
            if (typeof(T) == typeof(Sprite[]))
                loadedResource = Resources.LoadAll<Sprite>(resourcePath) as T;
            else
                loadedResource = Resources.Load(resourcePath, typeof(T)) as T;
            return loadedResource;
        }

        /// <summary>
        /// Uses the same path rule as LoadResource, without the Sprite[] branch. doneAction
        /// receives null when Resources finds nothing at the path.
        /// </summary>
        private IEnumerator LoadResourceAsync<T>(string themeName, string resourceName, Action<T> doneAction) where T : class
        {
            var themeFolder = ThemeNamingConsts.GetThemeRelativeFolderName(InventoryData.GetThemeData(themeName).ThemeId, themeName);
            var resourcePath = string.Format("Themes/{0}/{1}", themeFolder, resourceName).RemoveExtension();
            var asyncRequest = Resources.LoadAsync(resourcePath, typeof (T));
            while (!asyncRequest.isDone)
                yield return null;

            doneAction(asyncRequest.asset as T);
        }

        /// <summary>
        /// Used for fixed, non-theme paths such as the generic box prefabs.
        /// </summary>
        private T LoadResource<T>(string resourcePath) where T : UnityEngine.Object
        {
            return Resources.Load<T>(resourcePath);
        }

        /// <summary>
        /// Loads the main avatar material, an optional special material, one alpha material per
        /// AvatarType, one model per avatar name, and the mini-board material.
        /// </summary>
        private PlayerSkinAssets LoadPlayerSkinDataConcrete(int themeId, int[] avatarIds, int[] diceIds)
        {
            var themeName = GetThemeName(themeId);
            var playerSkinData = new PlayerSkinAssets
            {
                PlayerSkinMap = LoadAsset<Material>(themeName, string.Format("Materials/{0}_Avatar.mat", themeName)),
            };
            // Falls back to the main material only when loading throws. A load that just returns
            // null leaves PlayerSkinMapSpecial null.
            try
            {
                playerSkinData.PlayerSkinMapSpecial = LoadAsset<Material>(themeName, string.Format("Materials/{0}_Avatar_SpecialMat.mat", themeName));
            }
            catch (Exception)
            {
                playerSkinData.PlayerSkinMapSpecial = playerSkinData.PlayerSkinMap;
            }
            // Every value of AvatarType gets an entry; its name forms the file name, for example
            // Materials/Castle_Avatar_Alpha_<type>.mat.
            var avatarTypes = (AvatarType[])Enum.GetValues(typeof(AvatarType));
            playerSkinData.PlayerSkinAlphaMap = new System.Collections.Generic.Dictionary<AvatarType, Material>();
            
            foreach (var avatarType in avatarTypes)
            {
                playerSkinData.PlayerSkinAlphaMap.Add(avatarType,
                    LoadAsset<Material>(themeName,
                        string.Format("Materials/{0}_Avatar_Alpha_{1}.mat", themeName, avatarType.ToString())));
            }

            var avatarModels = new System.Collections.Generic.Dictionary<string, GameObject>();
            // The names are resolved lazily, during the loop below.
            var avatarNames = avatarIds.Select(id => GetAvatarName(id));

            foreach (var name in avatarNames)
            {
                var avatarResourceName = string.Format("Avatars/{0}.fbx", name);
                var model = LoadAsset<GameObject>(themeName, avatarResourceName);
                // Assigns through the indexer, so a repeated avatar name keeps the last model
                // loaded for it.
                avatarModels[name] = model;
            }

            playerSkinData.AvatarsByName = avatarModels;
            playerSkinData.GoldBoxBottomLid = LoadAsset<Material>(themeName, string.Format("Materials/{0}_MiniboardMap.mat", themeName));
            return playerSkinData;
        }

        /// <summary>
        /// Not theme-based: avatar type 2 loads Fixed/Tints/Tint_2 from Resources.
        /// </summary>
        public Sprite LoadAvatarTintBackground(byte avatarType)
        {
            return Resources.Load<Sprite>(string.Format("Fixed/Tints/Tint_{0}", avatarType));
        }

        /// <summary>
        /// Returns a new instance of the glue prefab, which the caller owns. When no prefab loads,
        /// the promise is rejected, for example with "No glue found for size 5 theme 3".
        /// </summary>
        public IPromise<GameObject> LoadInnerGlue(int themeId, int boardSize)
        {
            var themeName = GetThemeName(themeId);
            var loadGluePromise = new Promise<GameObject>();
            JellyMonoHelper.HelperGameObject.StartCoroutine(LoadAssetAsync<GameObject>(themeName, string.Format("Glue/Glue_{0}_{1}_inner.prefab", themeName, boardSize), (glue) =>
            {
                if (glue != null)
                {
                    loadGluePromise.Resolve(UnityEngine.Object.Instantiate(glue));
                }
                else
                {
                    loadGluePromise.Reject(new Exception(string.Format(NO_GLUE_FOUND, boardSize, themeId)));
                }
            }
            ));

           return loadGluePromise;
        }

        /// <summary>
        /// Same as LoadInnerGlue with the _outer prefab, but rejects through the
        /// RejectWithGenericException extension.
        /// </summary>
        public IPromise<GameObject> LoadOuterGlue(int themeId, int boardSize)
        {
            var themeName = GetThemeName(themeId);
            var loadGluePromise = new Promise<GameObject>();
            JellyMonoHelper.HelperGameObject.StartCoroutine(LoadAssetAsync<GameObject>(themeName, string.Format("Glue/Glue_{0}_{1}_outer.prefab", themeName, boardSize), (glue) =>
                {
                    if (glue != null)
                    {
                        loadGluePromise.Resolve(UnityEngine.Object.Instantiate(glue));
                    }
                    else
                    {
                        loadGluePromise.RejectWithGenericException(string.Format(NO_GLUE_FOUND, boardSize, themeId));
                    }
                }));
                            
            return loadGluePromise;
        }



        /// <summary>
        /// Theme names from the inventory data key every theme-relative path built in this class.
        /// </summary>
        private string GetThemeName(int themeId)
        {
            string themeName = InventoryData.GetThemeData(themeId).ThemeName;
            return themeName;
        }

        private string GetAvatarName(int avatarId)
        {
            return InventoryData.GetAvatarName(avatarId);
        }

        private string GetDiceName(int diceId)
        {
            return InventoryData.GetDiceName(diceId);
        }

	    /// <summary>
	    /// Loads ThemeLogo.png as a sprite array and returns the sub-sprite named "Logo", or null
	    /// if the array or that sprite is missing.
	    /// </summary>
	    public Sprite LoadThemeLogo(int themeId)
	    {
	        var themeName = InventoryData.GetThemeData(themeId).ThemeName;
	        var sprites = LoadAsset<Sprite[]>(themeName, "Sprites/ThemeLogo.png");
            if (sprites != null)
	        {
	            return sprites.FirstOrDefault(sprite => sprite != null && sprite.name == "Logo");
	        }
	        return null;
	    }

	    /// <summary>
	    /// Box and MiniBoard are prefabs, not instances; the caller must instantiate them.
	    /// </summary>
	    public InventoryThemeBoxAssets LoadInventoryBox(int themeId)
	    {
	        var themeName = InventoryData.GetThemeData(themeId).ThemeName;
	        var vendingMachine = new InventoryThemeBoxAssets
	        {
	            Box = LoadVendingMachineBoxPrefab(GatchaBoxType.Theme, themeId),
                MiniBoard = LoadAsset<GameObject>(themeName, "VendingMachine/MiniMap.prefab"),
                Logo = LoadThemeLogo(themeId)
	        };
            return vendingMachine;
	    }

        /// <summary>
        /// When the requested prefab does not load, logs an error and falls back to the generic
        /// box, which ignores the theme. The result is always a new instance.
        /// </summary>
        public GameObject LoadVendingMachineBox(GatchaBoxType boxType, int themeId)
        {
            
            var boxPrefab = LoadVendingMachineBoxPrefab(boxType, themeId);
            if (boxPrefab == null)
            {
                _logger.Log("Couldn't find box prefab for type " + boxType + " theme id " + themeId, LogLevelType.Error);
                boxPrefab = LoadVendingMachineBoxPrefab(GatchaBoxType.Generic, 0);
            }
            return UnityEngine.Object.Instantiate(boxPrefab);
        }

	    /// <summary>
	    /// Theme boxes come from the theme's own assets; Gold, Generic and Utility come from fixed
	    /// Resources paths, and any other box type throws ArgumentOutOfRangeException.
	    /// </summary>
	    private UnityEngine.GameObject LoadVendingMachineBoxPrefab(GatchaBoxType boxType, int themeId)
	    {
	        GameObject prefab;
	        if (boxType == GatchaBoxType.Theme)
	        {
                var themeName = InventoryData.GetThemeData(themeId).ThemeName;
                prefab = LoadAsset<GameObject>(themeName, "VendingMachine/VMBox.prefab");
            }
	        else
	        {
	            string resourcePath;
	            switch (boxType)
	            {
                    case GatchaBoxType.Gold:
                        resourcePath = "Fixed/Boxes/VMBox_Gold";
                        break;
                    case GatchaBoxType.Generic:
                        resourcePath = "Fixed/Boxes/VMBox_Generic";
	                    break;
                    case GatchaBoxType.Utility:
                        resourcePath = "Fixed/Boxes/VMBox_Utility";
                        break;
	                default:
	                    throw new ArgumentOutOfRangeException("boxType", boxType, null);
	            }
	            prefab = LoadResource<GameObject>(resourcePath);
	        }
	        return prefab;
	    }
	}
}
