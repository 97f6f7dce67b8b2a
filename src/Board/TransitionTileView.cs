/*
 * Tile view that, after base initialization, marks its tile in the tiles controller as a
 * transition tile with no active progress display.
 */
namespace BoardKings.Board
{
    using BoardKings.Layouts.Definitions;
    using BoardKings.Layouts.InGame;
    using BoardKings.Layouts.Tool;
    public class TransitionTileView : BaseTileView
    {
        public override void Initialize(InGameTilesController tilesController, DefinitionTile definition)
        {
            base.Initialize(tilesController, definition);
            // Both calls use this tile's TileContext and the controller passed to the base
            // Initialize just before.
            _tilesController.SetActiveProgressType(TileContext, TileActiveProgressType.None);
            _tilesController.SetTileType(TileContext, TileType.Transition);
        }
    }
}
