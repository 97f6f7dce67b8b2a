/*
 * Tool-side tile definition. It stores editing state (broken, occupied, at-risk, progress,
 * highlight, steal, linked building) and can swap its model through its TileController.
 */
using BoardKings.Layouts.Definitions;
using BoardKings.Themes.Data;
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    public class ToolDefinitionTile : DefinitionTile , IGizmoActiveSelection
    {
        public TileController Controller;
        public TileBrokenStateType BrokenState;
        public TileOccupyStateType OccupyState;
        public TileAtRiskStateType AtRiskState;

        public float ProgressValue;
        public float HeighlightValue;

        public ToolBuilding Building;
        public bool IsStealOpen;
        public int IndexType;
        public Color ProgressColor;

        /// <summary>
        /// Records the new name as the scene's ToolTiles LastModelName, then rebuilds the model and
        /// type visuals and adds a HelperRedirectFocus on the new model object that points back to
        /// this tile. The flip flags and the progress model name come from the tile argument, not
        /// from this tile.
        /// </summary>
        public void ChangeModel(string modelName, TileMaterials materials, ToolDefinitionTile tile)
        {
            FindObjectOfType<ToolTiles>().LastModelName = modelName;
            
            ModelName = modelName;
            Controller.SetModel(modelName);
            Controller.SetTileType(Type, materials,tile.FlipUV, modelName);
            Controller.SetProgressUv(tile.FlipUVProgress, tile.ModelName);

            var tt = (Controller.Body.Model.AddComponent<HelperRedirectFocus>());
            tt.Tile = this;

        }
    }
}
