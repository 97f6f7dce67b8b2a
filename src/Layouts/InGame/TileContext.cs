/*
 * Wraps a tile definition with the state the game changes at runtime. Id, FlipUV and ModelName are
 * read through from the definition each time, while tile type and active progress are copied once
 * and then live here.
 */
using BoardKings.Layouts.Definitions;
using BoardKings.Layouts.Tool;

namespace BoardKings.Layouts.InGame
{
    /// <summary>
    /// The runtime state of one board tile: its controller, its look and the states that pick its
    /// materials.
    /// </summary>
    public class TileContext
    {
        public TileContext(DefinitionTile definition, TileController controller)
        {
            Definition = definition;
            Controller = controller;
            // Later changes to CurrentTileType or ActiveProgressType leave the definition
            // untouched; broken, occupy and highlight start at their defaults.
            CurrentTileType = definition.Type;
            ActiveProgressType = definition.ActiveProgress;
        }

        public DefinitionTile Definition { get; private set; }
        public TileController Controller { get; private set; }
        public int Id { get { return Definition.Id; } }
        public bool FlipUV { get { return Definition.FlipUV; } }
        public string ModelName { get { return Definition.ModelName; } }

        public TileType CurrentTileType { get; set; }
        public TileBrokenStateType BrokenState { get; set; }
        public TileOccupyStateType OccupyState { get; set; }
        public TileActiveProgressType ActiveProgressType { get; set; }
        public float HighlightValue { get; set; }
    }
}
