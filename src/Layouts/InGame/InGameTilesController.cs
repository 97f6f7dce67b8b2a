/*
 * Builds the board's tiles and keeps their looks in step with the game state. InitController must
 * run first: it stores the tile prefab and passes the theme to PrepareThemedMaterials. InitTile
 * then clones that prefab for each definition, wraps it in a TileContext, configures its
 * controller and remembers it for showing and hiding. Most setters first write the new state into
 * the TileContext and then push it to the controller. Type and broken changes reapply the whole
 * tile through RefreshTile, while occupancy only swaps the body material. Party colours tint a
 * per-tile copy of the mesh's vertex colours.
 */
using System.Collections.Generic;
using BoardKings.Layouts.Definitions;
using BoardKings.Layouts.Theme;
using BoardKings.Layouts.Tool;
using UnityEngine;

namespace BoardKings.Layouts.InGame
{
    /// <summary>
    /// Builds the board's tiles from their definitions and keeps each tile's look in step with its
    /// state (type, broken, occupied, progress, highlight, extras).
    /// </summary>
    public class InGameTilesController : BaseTiles
    {
        /// <summary>
        /// HALF maps the sine's -1..1 range onto 0..1, and MAX_COLOR_OFFSET scales that to a tint
        /// of at most 0.1.
        /// </summary>
        private const float HALF = 0.5f;
        private const float MAX_COLOR_OFFSET = 0.1f;

        /// <summary>
        /// Holds only tiles made by InitTile; Hide/ShowAllTiles walk this list, not the list passed
        /// to SetTheme.
        /// </summary>
        private readonly List<TileContext> _tiles = new List<TileContext>();
        private GameObject _tileControllerPrefab;
        /// <summary>
        /// Empty until InitPartyColors is called, and SetPartyColor does nothing while it is empty.
        /// </summary>
        private List<Color> _partyColors = new List<Color>();

        public void InitController(ThemeTileData themeData, GameObject tileControllerPrefab)
        {
            _tileControllerPrefab = tileControllerPrefab;
            PrepareThemedMaterials(themeData);
        }

        /// <summary>
        /// Needs InitController first, so the prefab is set.
        /// </summary>
        public TileContext InitTile(DefinitionTile definition)
        {
            GameObject tileObject = Instantiate(_tileControllerPrefab, definition.transform.position, definition.transform.rotation);
            // The clone is created at the definition's world pose; setting parent afterwards keeps
            // that world position.
            tileObject.transform.parent = transform;
            TileController controller = tileObject.GetComponent<TileController>();

            // CurrentTileType, FlipUV and ModelName used below are read from this context, which
            // is built from the definition.
            var tile = new TileContext(definition, controller);
            controller.SetModel(definition.ModelName);
            controller.SetTileType(tile.CurrentTileType, GetMaterialByState(tile), tile.FlipUV, tile.ModelName);
            controller.Body.Direction.rotation = definition.Direction;
            controller.SetActiveProgressType(definition.ActiveProgress);
            controller.SetProgressUv(definition.FlipUVProgress, definition.ModelName);

            _tiles.Add(tile);
            return tile;
        }

        /// <summary>
        /// Prepares materials for the new theme, then swaps only the body material of the given
        /// tiles, chosen from each tile's current state.
        /// </summary>
        public void SetTheme(List<TileContext> tiles, ThemeTileData themeData)
        {
            PrepareThemedMaterials(themeData);
            foreach (TileContext tile in tiles)
            {
                tile.Controller.SetTileMaterial(GetMaterialByState(tile).Body);
            }
        }

        public void HideAllTiles()
        {
            SetTilesActive(false);
        }

        public void ShowAllTiles()
        {
            SetTilesActive(true);
        }

        public void SetTileType(TileContext tile, TileType type)
        {
            tile.CurrentTileType = type;
            // RefreshTile reapplies type, material, UV flip and model together, so the new type
            // and the broken state are both reflected.
            RefreshTile(tile);
        }

        public void SetStateBroken(TileContext tile, TileBrokenStateType brokenState)
        {
            tile.BrokenState = brokenState;
            RefreshTile(tile);
        }

        public void SetStateOccupy(TileContext tile, TileOccupyStateType occupyState)
        {
            tile.OccupyState = occupyState;
            // Only the body material changes here, unlike the type and broken setters, which go
            // through RefreshTile.
            tile.Controller.SetTileMaterial(GetMaterialByState(tile).Body);
        }

        public void SetActiveProgressType(TileContext tile, TileActiveProgressType progressType)
        {
            tile.ActiveProgressType = progressType;
            tile.Controller.SetActiveProgressType(progressType);
        }

        public void SetProgressValue(TileContext tile, float value)
        {
            // The progress value and colours are not stored in TileContext; only the controller
            // holds them.
            tile.Controller.SetProgressValue(value);
        }

        public void SetProgressColors(TileContext tile, Color color)
        {
            tile.Controller.SetProgressColors(color);
        }

        public void SetTileHighlight(TileContext tile, float value)
        {
            // Stored so that GetHeighlightValue returns the last value set without asking the
            // controller.
            tile.HighlightValue = value;
            tile.Controller.SetHeighlight(value);
        }

        public float GetHeighlightValue(TileContext tile)
        {
            return tile.HighlightValue;
        }

        public void SetTileAtRiskState(TileContext tile, TileAtRiskStateType atRiskState)
        {
            tile.Controller.SetTileAtRiskState(atRiskState);
        }

        public void AnimateAtRiskOpen(TileContext tile)
        {
            tile.Controller.AnimateAtRiskOpen();
        }

        public void AnimateAtRiskHalf(TileContext tile)
        {
            tile.Controller.AnimateAtRiskHalf();
        }

        public void AnimateAtRiskClose(TileContext tile)
        {
            tile.Controller.AnimateAtRiskClose();
        }

        public void SetStealState(TileContext tile, bool isOpen)
        {
            // The controller also needs the tile's UV flip and model name to show the steal state.
            tile.Controller.SetStealState(isOpen, tile.FlipUV, tile.ModelName);
        }

        public void SetStealFxActiveState(TileContext tile, bool active)
        {
            tile.Controller.SetStealFxActiveState(active);
        }

        public void SetStealText(TileContext tile, string text)
        {
            // SetGatchaText writes to the same controller text, so whichever call comes last wins.
            tile.Controller.SetText(text);
        }

        /// <summary>
        /// A locked vending machine tile shows how many bunnies unlock it; an open one shows no text.
        /// </summary>
        public void SetGatchaState(TileContext tile, bool isLocked)
        {
            // Only toggles the extra object; the text is set separately through SetGatchaText.
            if (isLocked)
            {
                tile.Controller.ShowExtraObject();
            }
            else
            {
                tile.Controller.HideExtraObject();
            }
        }

        public void SetGatchaText(TileContext tile, string text)
        {
            tile.Controller.SetText(text);
        }

        public void InitPartyColors(List<Color> partyColors)
        {
            // A copy, so later changes to the caller's list do not change the palette.
            _partyColors = new List<Color>(partyColors);
        }

        /// <summary>
        /// A random party colour, shaded a little by the tile's position; fixed tiles keep their
        /// atlas cell in the alpha.
        /// </summary>
        public void SetPartyColor(TileContext tile)
        {
            if (_partyColors.Count == 0)
            {
                return;
            }

            // Random.Range with int bounds excludes the upper bound, so any index from 0 to
            // Count-1 can be picked.
            Color color = _partyColors[UnityEngine.Random.Range(0, _partyColors.Count)];
            Vector3 position = tile.Controller.transform.position;
            // Depends only on position, so a tile always gets the same shade. Example: at (1, 2,
            // 0.5) the sum is 3.5, sin gives about -0.351, ×0.5+0.5 gives 0.325, and ×0.1 gives an
            // offset of about 0.0325.
            float offset = (Mathf.Sin(position.x + position.y + position.z) * HALF + HALF) * MAX_COLOR_OFFSET;
            // Only red and green are raised; blue keeps the palette value.
            color.r += offset;
            color.g += offset;
            if (tile.CurrentTileType.IsFixed())
            {
                // Overwrites the alpha that came with the palette colour.
                color.a = MeshHelper.TypeToAlpha(tile.CurrentTileType);
            }

            // A model without a MeshFilter is left untinted.
            MeshFilter filter = tile.Controller.Body.Model.GetComponent<MeshFilter>();
            if (filter != null)
            {
                // The colours go on a fresh copy assigned to this filter's mesh, so the shared
                // mesh asset is left untouched.
                Mesh mesh = TilesMeshCtrl.CopyMeshData(filter.sharedMesh);
                mesh.colors = TilesMeshCtrl.SetColors(color, mesh.vertices);
                filter.mesh = mesh;
            }
        }

        public void ResetTilePartyColor(TileContext tile)
        {
            // Resets by reapplying type, material, UV flip and model name from the tile's current
            // state.
            RefreshTile(tile);
        }

        private void RefreshTile(TileContext tile)
        {
            tile.Controller.SetTileType(tile.CurrentTileType, GetMaterialByState(tile), tile.FlipUV, tile.ModelName);
        }

        private void SetTilesActive(bool isActive)
        {
            foreach (TileContext tile in _tiles)
            {
                tile.Controller.gameObject.SetActive(isActive);
            }
        }
    }
}
