/*
 * Base for tile views: Initialize binds the view to one tile definition, copying its id and world
 * pose and having the tiles controller build the tile's context.
 */
using BoardKings.Layouts.InGame;
using BoardKings.Layouts.Definitions;
using strange.extensions.mediation.impl;

namespace BoardKings.Board
{
    public abstract class BaseTileView : View
    {
        public int Id { get; private set; }
        public TileContext TileContext { get; private set; }

        protected InGameTilesController _tilesController;

        public virtual void Initialize(InGameTilesController tilesController, DefinitionTile definition)
        {
            _tilesController = tilesController;
            Id = definition.Id;
            TileContext = _tilesController.InitTile(definition);

            transform.position = definition.transform.position;
            transform.rotation = definition.transform.rotation;
            // Needs TileContext set above; Unity keeps the controller's world pose when
            // reparenting it under this view.
            TileContext.Controller.transform.parent = transform;
        }
    }
}
